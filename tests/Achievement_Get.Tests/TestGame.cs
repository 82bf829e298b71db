using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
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
        /// <summary>
        /// Keyboard's key state is static and process-wide, so tests run one at a time. This
        /// non-public MonoGame method sets the keys that Keyboard.GetState reports as held.
        /// </summary>
        static MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.Static | BindingFlags.NonPublic);

        public TestGame()
        {
            // Clears any keys left held by an earlier test, so the first frame sees none.
            setKeys.Invoke(null, new object[] { new List<Keys>() });
            RunOneFrame();
        }

        public void Frame(params Keys[] keys)
        {
            setKeys.Invoke(null, new object[] { new List<Keys>(keys) });
            // Each call is exactly one Update and one Draw. The empty GameTime reports zero
            // elapsed time.
            Update(new GameTime());
            Draw(new GameTime());
        }

        //Holds the keys until done says so, for at most 1000 frames; returns how many it took
        public int FrameUntil(System.Func<bool> done, params Keys[] keys)
        {
            int frames = 0;
            // Stops after 1000 frames even if done never holds. The assert below then fails the
            // test instead of looping forever.
            for (; frames < 1000 && !done(); frames++)
                Frame(keys);
            Assert.True(done());
            // This is 0 when done already held before any frame.
            return frames;
        }

        public T Get<T>(string name)
        {
            // The field must be declared on Game1 itself. A wrong name makes GetField return null,
            // which throws here.
            return (T)typeof(Game1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);
        }

        public void Set(string name, object value)
        {
            typeof(Game1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, value);
        }

        public void PlaceAt(int cellX, int cellY, int layer)
        {
            // Cells are 16 pixels, and +8 centres the player in the cell; for example, cell (4,14)
            // gives (72,232).
            Set("PlayerX", cellX * 16 + 8);
            Set("PlayerY", cellY * 16 + 8);
            Set("layer", layer);
        }

        public bool Has(int ID)
        {
            return Get<bool[]>("HasAchievement")[ID];
        }

        public Color[] Pixels(Rectangle area)
        {
            Color[] pixels = new Color[area.Width * area.Height];
            // Reads what the last Draw left in the 640x480 back buffer; the area is in screen
            // pixels.
            GraphicsDevice.GetBackBufferData(area, pixels, 0, pixels.Length);
            return pixels;
        }
    }
}
