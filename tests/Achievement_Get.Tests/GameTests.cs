/*
 * Tests that drive the real game through TestGame, which steps it one frame at a time with chosen
 * keys held down. Each test builds a fresh game, often moves the player to a cell with PlaceAt,
 * and holds keys for one frame or until a condition holds. It then checks private fields read by
 * name (position, facing, state, layer, camera, map, counters), achievements by index through Has,
 * and back-buffer pixels. Positions are world pixels, and the screen shows them doubled and offset
 * by the camera, so a player at (64,120) is drawn at (128,240).
 */
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AchievementGet.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Exact colours the grass tile and the player's sprite are expected to leave in the back
        /// buffer.
        /// </summary>
        static readonly Color Grass = new Color(64, 160, 64), Dude = new Color(200, 40, 40);

        //A field (name, criteria or time) of the achievement queued at index
        static object Queued(TestGame game, int index, string field)
        {
            // Reads a field of an element in the game's AchievementGets list by name through
            // reflection, so the element's type need not be named here; index 0 is the banner
            // being shown.
            object get = game.Get<IList>("AchievementGets")[index];
            return get.GetType().GetField(field).GetValue(get);
        }

        /// <summary>
        /// Near-black text pixels: for example (40,40,40) sums to 120, which counts as dark.
        /// </summary>
        static bool Dark(Color c)
        {
            return c.R + c.G + c.B < 150;
        }

        /// <summary>
        /// Strong red with weak green and blue, as in the red banner band.
        /// </summary>
        static bool Red(Color c)
        {
            return c.R > 150 && c.G < 100 && c.B < 100;
        }

        [Fact]
        public void StartDrawsTheMapAndPlayerAndQueuesStartTheGame()
        {
            using (TestGame game = new TestGame())
            {
                Assert.Equal("Achievement Get!", game.Window.Title);
                Assert.Equal(640, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(480, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                // The game starts in state 0, and achievement 0 is already earned and queued
                // before any key is pressed.
                Assert.Equal(0, game.Get<int>("state"));
                Assert.True(game.Has(0));
                Assert.Equal("Start the game", Queued(game, 0, "criteria"));
                game.Frame();
                Assert.Equal(Grass, game.Pixels(new Rectangle(10, 10, 1, 1))[0]);
                // The player starts at world (64,120), drawn at twice that on screen.
                Assert.Equal(Dude, game.Pixels(new Rectangle(64 * 2, 120 * 2, 1, 1))[0]);
            }
        }

        [Fact]
        public void WalkingMovesTurnsAndAnimatesUntilSolidTilesAndTheEdgeStopIt()
        {
            using (TestGame game = new TestGame())
            {
                // Eight frames of Right move from 64 to 80, so each held frame moves 2 pixels.
                for (int r = 0; r < 8; r++)
                    game.Frame(Keys.Right);
                Assert.Equal(64 + 16, game.Get<int>("PlayerX"));
                // Facing values seen in these asserts: 0 right, 1 down, 2 left.
                Assert.Equal(0, game.Get<int>("facing"));
                Assert.False(game.Has(1));
                game.Frame(Keys.Down);
                Assert.Equal(122, game.Get<int>("PlayerY"));
                Assert.Equal(1, game.Get<int>("facing"));
                Assert.Equal(9, game.Get<int>("animSprite"));
                Assert.True(game.Has(1));
                game.Frame();
                // One idle frame resets the walking frame to 0.
                Assert.Equal(0, game.Get<int>("animSprite"));

                // Up and Down held together leave PlayerY at 122 and earn achievement 6.
                game.Frame(Keys.Up, Keys.Down);
                Assert.Equal(122, game.Get<int>("PlayerY"));
                Assert.True(game.Has(6));

                //the house's wall, tile 5, is east of (5,4)
                game.PlaceAt(5, 4, 0);
                // PlaceAt(5,4,0) puts the player at (88,72); Right leaves x at 88, so the wall
                // blocks the move, and it does not earn 13.
                game.Frame(Keys.Right);
                Assert.Equal(88, game.Get<int>("PlayerX"));
                Assert.False(game.Has(13));

                game.PlaceAt(0, 4, 0);
                // PlaceAt(0,4,0) gives x 8; Left cannot go past the map's edge, which turns the
                // player and earns 13.
                game.Frame(Keys.Left);
                Assert.Equal(8, game.Get<int>("PlayerX"));
                Assert.Equal(2, game.Get<int>("facing"));
                Assert.True(game.Has(13));

                // Achievement 20 arrives on the frame after the "moving" counter reaches 600 while
                // Left is held.
                game.FrameUntil(() => game.Get<int>("moving") == 600, Keys.Left);
                Assert.False(game.Has(20));
                game.Frame(Keys.Left);
                Assert.True(game.Has(20));
            }
        }

        [Fact]
        public void ActionKeysEarnTheirAchievementsInPlay()
        {
            using (TestGame game = new TestGame())
            {
                game.Frame(Keys.Z);
                game.Frame(Keys.X);
                Assert.True(game.Has(2) && game.Has(3));
                Assert.False(game.Has(4));
                game.Frame(Keys.C);
                Assert.True(game.Has(4));
                Assert.Equal(0, game.Get<int>("state"));
            }
        }

        [Fact]
        public void EscapePausesToTheListWhereActionKeysWorkAndCContinues()
        {
            using (TestGame game = new TestGame())
            {
                game.Frame(Keys.Escape);
                Assert.True(game.Has(5));
                // State 3 is the paused list; the Up press next must not move the player.
                Assert.Equal(3, game.Get<int>("state"));
                game.Frame(Keys.Up);
                Assert.Equal(120, game.Get<int>("PlayerY"));

                SpriteFont small = game.Get<SpriteFont>("fontSmoller");
                // Rows of the list are one "A" height tall, so row 6 starts at 6 × line; the
                // received entry must end in dark text within its last 20 pixels.
                int line = (int)small.MeasureString("A").Y;
                int received = (int)small.MeasureString("6. There's no escape - Pause the game [RECEIVED]").X;
                Assert.DoesNotContain(Grass, game.Pixels(new Rectangle(0, 0, 640, 480)));
                Assert.Contains(game.Pixels(new Rectangle(received - 20, line * 6, 20, line)), Dark);
                Assert.Contains(game.Pixels(new Rectangle(0, line * 24, 40, line)), Dark);
                // Row 7 must have no dark pixels between x 200 and 600.
                Assert.DoesNotContain(game.Pixels(new Rectangle(200, line * 7, 400, line)), Dark);

                game.Frame(Keys.Z);
                game.Frame(Keys.X);
                Assert.True(game.Has(2) && game.Has(3));
                Assert.Equal(3, game.Get<int>("state"));
                // Z and X still earn in the list without leaving it; C returns to state 0.
                game.Frame(Keys.C);
                Assert.True(game.Has(4));
                Assert.Equal(0, game.Get<int>("state"));
            }
        }

        [Fact]
        public void CrossingTheMiddleScrollsTheCameraOverSeveralFrames()
        {
            using (TestGame game = new TestGame())
            {
                // Cell (4,14) is y 232; five Down frames reach 242, where state 2 starts a
                // vertical scroll.
                game.PlaceAt(4, 14, 0);
                game.FrameUntil(() => game.Get<int>("state") == 2, Keys.Down);
                Assert.Equal(242, game.Get<int>("PlayerY"));
                // The scroll takes more than five frames and ends with CamY at 480, one screen
                // down in doubled pixels.
                Assert.True(game.FrameUntil(() => game.Get<int>("state") == 0) > 5);
                Assert.Equal(480f, game.Get<float>("CamY"));
                Assert.True(game.Has(12));
                Assert.False(game.Has(22));

                // Cell (19,16) is (312,264); Right reaches 322, where state 1 starts a horizontal
                // scroll.
                game.PlaceAt(19, 16, 0);
                game.FrameUntil(() => game.Get<int>("state") == 1, Keys.Right);
                Assert.Equal(322, game.Get<int>("PlayerX"));
                Assert.True(game.FrameUntil(() => game.Get<int>("state") == 0) > 5);
                Assert.Equal(640f, game.Get<float>("CamX"));
                // The player is drawn at 2 × world minus camera: (644 − 640, 528 − 480) = (4,48).
                Assert.Equal(Dude, game.Pixels(new Rectangle(322 * 2 - 640, 264 * 2 - 480, 1, 1))[0]);

                game.FrameUntil(() => game.Get<int>("state") == 1, Keys.Left);
                game.FrameUntil(() => game.Get<int>("state") == 0);
                Assert.Equal(0f, game.Get<float>("CamX"));
            }
        }

        [Fact]
        public void DoorsSwitchLayers()
        {
            using (TestGame game = new TestGame())
            {
                // Entering the door from cell (10,8) earns 7 and leaving it earns 8.
                game.PlaceAt(10, 8, 0);
                game.FrameUntil(() => game.Get<int>("layer") == 1, Keys.Up);
                Assert.True(game.Has(7));
                Assert.False(game.Has(8));
                game.FrameUntil(() => game.Get<int>("layer") == 0, Keys.Down);
                Assert.True(game.Has(8));

                // On layer 1 at (104,56): walk left until 19 is earned, then to x 72, then Down
                // until a vertical scroll starts, which earns 22.
                game.PlaceAt(6, 3, 1);
                game.FrameUntil(() => game.Has(19), Keys.Left);
                game.FrameUntil(() => game.Get<int>("PlayerX") == 72, Keys.Left);
                Assert.False(game.Has(22));
                game.FrameUntil(() => game.Get<int>("state") == 2, Keys.Down);
                Assert.True(game.Has(22));

                // Walking right from (28,4) and down from (25,17) on layer 1 both return to layer
                // 0, earning 15 and 14.
                game.PlaceAt(28, 4, 1);
                game.FrameUntil(() => game.Get<int>("layer") == 0, Keys.Right);
                Assert.True(game.Has(15));

                game.PlaceAt(25, 17, 1);
                Assert.False(game.Has(14));
                game.FrameUntil(() => game.Get<int>("layer") == 0, Keys.Down);
                Assert.True(game.Has(14));
            }
        }

        [Fact]
        public void TheCoinIsCollectedAndBecomesGrass()
        {
            using (TestGame game = new TestGame())
            {
                game.PlaceAt(31, 4, 0);
                game.FrameUntil(() => game.Has(9), Keys.Up);
                // The map is indexed [x, y, layer]; the cell just above (31,4) becomes tile 1 once
                // 9 is earned.
                Assert.Equal(1, game.Get<int[,,]>("map")[31, 3, 0]);
            }
        }

        [Fact]
        public void TheDesertItsCactusAndItsRuin()
        {
            using (TestGame game = new TestGame())
            {
                game.PlaceAt(19, 16, 0);
                // Right from (19,16) earns 16; walking back left earns 18.
                game.FrameUntil(() => game.Has(16), Keys.Right);
                Assert.False(game.Has(18));
                game.FrameUntil(() => game.Has(18), Keys.Left);

                game.PlaceAt(29, 24, 0);
                game.Frame(Keys.Right);
                Assert.True(game.Has(17));
                // A Right press from cell (29,24) earns 17 without moving the player: 29 × 16 + 8
                // = 472.
                Assert.Equal(29 * 16 + 8, game.Get<int>("PlayerX"));

                game.PlaceAt(35, 28, 0);
                game.FrameUntil(() => game.Get<int>("layer") == 1, Keys.Up);
                Assert.True(game.Has(21));
            }
        }

        [Fact]
        public void PlayTimeEarnsFinderThenHunter()
        {
            using (TestGame game = new TestGame())
            {
                // Achievement 10 needs one more frame after the counter reaches 600, and 11 one
                // more after 3600.
                while (game.Get<int>("counter") < 600)
                    game.Frame();
                Assert.False(game.Has(10));
                game.Frame();
                Assert.True(game.Has(10));
                while (game.Get<int>("counter") < 3600)
                    game.Frame();
                Assert.False(game.Has(11));
                game.Frame();
                Assert.True(game.Has(11));
            }
        }

        [Fact]
        public void EachBannerShowsFor180FramesThenTheNext()
        {
            using (TestGame game = new TestGame())
            {
                game.Frame(Keys.Z);
                game.Frame();
                game.Frame(Keys.Z);
                Assert.Equal(2, game.Get<IList>("AchievementGets").Count);
                // The front banner's time counts down once per frame: 180 minus RunOneFrame and
                // three frames gives 176.
                Assert.Equal(176, Queued(game, 0, "time"));

                for (int r = 0; r < 86; r++)
                    game.Frame();
                // Ninety frames in, the banner's red band covers y 320 to 360.
                Assert.Contains(game.Pixels(new Rectangle(0, 320, 640, 40)), Red);
                for (int r = 0; r < 89; r++)
                    game.Frame();
                // After 179 frames the first banner is still shown; frame 180 removes it, and the
                // next starts with its full 180, so a waiting entry does not count down.
                Assert.Equal("Start the game", Queued(game, 0, "criteria"));
                game.Frame();
                Assert.Equal("amaZing Man", Queued(game, 0, "name"));
                Assert.Equal(180, Queued(game, 0, "time"));
            }
        }

        [Fact]
        public void EarningTheOther23Wins()
        {
            using (TestGame game = new TestGame())
            {
                // Get returns the game's own array, so setting its items marks achievements 0 to
                // 22, all but 2, as earned.
                bool[] has = game.Get<bool[]>("HasAchievement");
                for (int r = 0; r < 23; r++)
                    has[r] = r != 2;
                game.Frame();
                Assert.Equal(0, game.Get<int>("state"));
                game.Frame(Keys.Z);
                // Earning the last missing achievement also earns 23 and moves to state 4.
                Assert.True(game.Has(23));
                Assert.Equal(4, game.Get<int>("state"));
                game.Frame();
                Assert.DoesNotContain(Grass, game.Pixels(new Rectangle(0, 0, 640, 480)));
                // The win screen has no grass, and red shows in the band from y 120 to 160.
                Assert.Contains(game.Pixels(new Rectangle(0, 120, 640, 40)), Red);
            }
        }
    }
}
