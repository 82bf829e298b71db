using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AchievementGet.Tests
{
    /// <summary>
    /// The real Game1, started by RunOneFrame (Initialize, LoadContent, one frame),
    /// then stepped one frame at a time with the keys that are held down.
    /// </summary>
    class TestGame : Game1
    {
        static MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.Static | BindingFlags.NonPublic);

        public TestGame()
        {
            Hold();
            RunOneFrame();
        }

        public void Hold(params Keys[] keys)
        {
            setKeys.Invoke(null, new object[] { new List<Keys>(keys) });
        }

        public void Frame(params Keys[] keys)
        {
            Hold(keys);
            Update(new GameTime());
            Draw(new GameTime());
        }

        //Holds the keys until done says so, for at most 400 frames
        public void FrameUntil(System.Func<bool> done, params Keys[] keys)
        {
            for (int r = 0; r < 400 && !done(); r++)
                Frame(keys);
            Assert.True(done());
        }

        public T Get<T>(string name)
        {
            return (T)typeof(Game1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);
        }

        public void Set(string name, object value)
        {
            typeof(Game1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, value);
        }

        public void PlaceAt(int cellX, int cellY, int layer)
        {
            Set("PlayerX", cellX * 16 + 8);
            Set("PlayerY", cellY * 16 + 8);
            Set("layer", layer);
        }

        public bool Has(int ID)
        {
            return Get<bool[]>("HasAchievement")[ID];
        }

        public Color Pixel(int x, int y)
        {
            Color[] pixel = new Color[1];
            GraphicsDevice.GetBackBufferData(new Rectangle(x, y, 1, 1), pixel, 0, 1);
            return pixel[0];
        }
    }
}
