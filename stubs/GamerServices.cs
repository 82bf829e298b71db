// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices, which MonoGame lacks.
// Game1.cs and Program.cs name the namespace and call nothing in it, so it is declared empty.
namespace Microsoft.Xna.Framework.GamerServices
{
}
