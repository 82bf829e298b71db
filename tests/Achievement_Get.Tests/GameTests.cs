using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AchievementGet.Tests
{
    public class GameTests
    {
        static readonly Color Grass = new Color(64, 160, 64), Dude = new Color(200, 40, 40);

        //"name - criteria" of the achievement queued at index
        static string Banner(TestGame game, int index)
        {
            object get = game.Get<IList>("AchievementGets")[index];
            return get.GetType().GetField("name").GetValue(get) + " - " + get.GetType().GetField("criteria").GetValue(get);
        }

        [Fact]
        public void StartDrawsTheMapAndPlayerAndQueuesStartTheGame()
        {
            using (TestGame game = new TestGame())
            {
                Assert.Equal("Achievement Get!", game.Window.Title);
                Assert.Equal(640, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(480, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.Equal(0, game.Get<int>("state"));
                Assert.True(game.Has(0));
                Assert.Equal("Achievement Get! - Start the game", Banner(game, 0));
                game.Frame();
                Assert.Equal(Grass, game.Pixel(10, 10));
                Assert.Equal(Dude, game.Pixel(64 * 2, 120 * 2));
            }
        }
    }
}
