/*
 * Runs a small top-down exploration game whose goal is to earn every entry in a list of
 * achievements. Each Update reads the keyboard into a bit mask. Depending on the state field, it
 * then moves the player through a two-layer 40×30 tile map, flips the camera between the map's
 * four screen-sized quadrants, runs the pause list or holds the win screen. Throughout, it calls
 * giveAchievement, which sets a flag and queues a popup. Tile behaviour comes from tilecols, a
 * per-ID bit set read through collision, while tile returns raw IDs for checks on particular
 * tiles. Draw renders the current layer at double scale from the camera offset and shows one
 * queued popup at a time, counting down its timer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace AchievementGet
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        Texture2D BG, player;

        /// <summary>
        /// Tile IDs indexed [column, row, layer], each cell covering 16 world units, so the map
        /// spans 640×480 world units and twice that in pixels. Only the player's current layer is
        /// collided with and drawn.
        /// </summary>
        int[, ,] map = new int[40, 30, 2];
        /// <summary>
        /// Behaviour bits per tile ID, read by collision: 1 blocks movement, 2 switches layer, 8 is
        /// a coin. Indexed 0..63 to match the folding in collision and BGSprite.
        /// </summary>
        int[] tilecols = new int[64];

        /// <summary>
        /// Player position in world units (one unit is two screen pixels), taken at the sprite
        /// centre; layer is the map layer the player occupies.
        /// </summary>
        int PlayerX, PlayerY, layer;

        SpriteFont font, fontSmol, fontSmoller;

        /// <summary>
        /// Camera offset in screen pixels, resting only at 0 or 640 horizontally and 0 or 480
        /// vertically; ScX/ScY hold the target of the current or last scroll.
        /// </summary>
        float CamX, CamY, ScX, ScY;

        /// <summary>
        /// facing picks the sprite-sheet row (0 right, 1 down, 2 left, 3 up); animSprite cycles
        /// 0..31 and, divided by 8, picks the column; moving counts consecutive frames with an
        /// arrow held.
        /// </summary>
        int facing, animSprite, moving;

        int state; //0 - top, 1 - scroll X, 2 - scroll Y, 3 - pause, 4 - win

        /// <summary>
        /// Bit masks from getKeys: 1 up, 2 down, 4 left, 8 right, 16 Z, 32 X, 64 C, 128 Escape.
        /// pressInput holds bits that went down this frame, relInput bits that went up.
        /// </summary>
        int input, oldInput, pressInput, relInput;

        //for timing things
        int counter;

        /// <summary>
        /// One queued popup: the name and criterion text plus time, the frames it stays on screen
        /// (180, three seconds at the fixed 60 Hz step), counted down by Draw.
        /// </summary>
        class AchievementGet
        {
            public string name, criteria;
            public int time = 180;
            public AchievementGet(string name2, string criteria2)
            {
                name = name2;
                criteria = criteria2;
            }
        }
        /// <summary>
        /// Popups waiting to be shown; Draw shows only the first and removes it when its timer runs
        /// out.
        /// </summary>
        List<AchievementGet> AchievementGets = new List<AchievementGet>();
        /// <summary>
        /// One earned flag per name/criterion pair, so flag i pairs with Achievements[2i] and
        /// [2i+1]; the static array is initialised before any instance, so its length is known
        /// here.
        /// </summary>
        bool[] HasAchievement = new bool[(Achievements.Length/2)];
        /// <summary>
        /// Flat list of pairs: even indices are names, odd ones criteria. IDs passed to
        /// giveAchievement are pair indices, e.g. ID 9 reads entries 18 and 19.
        /// </summary>
        static string[] Achievements =
        {
            "Achievement Get!",
            "Start the game",
            "Muscle mover",
            "Walk around",
            "amaZing Man",
            "Press the Z key",
            "eXtreme Man",
            "Press the X key",
            "aCtion Man",
            "Press the C key",
            "There's no escape",
            "Pause the game",
            "Dance Party",
            "Walk in place",
            "Bigger on the inside!",
            "Go indoors",
            "Fresh air",
            "Go outside",
            "Coin get!",
            "Collect a coin",
            "Achievement Finder",
            "Play for 10 seconds",
            "Achievement Hunter",
            "Play for one minute",
            "Flip-screen scrolling",
            "Walk to another screen",
            "Flip-screen failure",
            "Hit the boundaries of the map",
            "Room exits gone wrong",
            "Land on a solid tile with a exit",
            "What is that wall, anyways?",
            "Go in the enclosed area with the coin",
            "Sudden desert",
            "Go to the desert",
            "Harmless cacti",
            "Find out that the cacti is made of rubber",
            "Back from the desert",
            "Leave the desert",
            "Secret passage",
            "Find the secret passage in the house",
            "Walkathon",
            "Move your legs for ten seconds",
            "Deserted desert ruin",
            "Enter the desert \"ruins\"",
            "Missing secret",
            "Find nothing in the secret room",
            "Your reward is disappointment",
            "Get all the achievements"
        };
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Integer division drops an odd trailing string, so doubling the flag count equals the
            // length only when it is even; 49 strings would give 24 flags and 48 ≠ 49.
            if ((HasAchievement.Length*2) != Achievements.Length)
                throw new Exception("The amount of strings in Achievements[] is not even.");
            graphics.PreferredBackBufferWidth = 640;
            graphics.PreferredBackBufferHeight = 480;
            graphics.SynchronizeWithVerticalRetrace = true;
            // Fixed 60 Hz updates turn frame counts into time: 600 frames is ten seconds and 3600
            // one minute in Update.
            TargetElapsedTime = TimeSpan.FromMilliseconds(1000.0/60.0);
            IsFixedTimeStep = true;

            IsMouseVisible = true;
            Window.Title = "Achievement Get!";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Every layer-0 cell becomes tile 1, which tilecols marks passable; layer 1 stays at
            // tile 0, which is solid, until painted.
            for (int x = 0; x < 40; x++)
            {
                for (int y = 0; y < 30; y++)
                {
                    map[x, y, 0] = 1;
                }
            }

            // House block: tile 5 on layer 0 with floor tile 6 on layer 1.
            for (int x = 6; x < 15; x++)
            {
                for (int y = 2; y < 8; y++)
                {
                    map[x, y, 0] = 5;
                    map[x, y, 1] = 6;
                }
            }

            // Layer-1 corridor two rows high running east from the house.
            for (int x = 15; x < 30; x++)
            {
                for (int y = 4; y < 6; y++)
                {
                    map[x, y, 1] = 6;
                }
            }

            // Ring of solid wall and corner tiles around coin tile 14 at (31,3).
            for (int x = 27; x < 33; x++)
            {
                map[x, 2, 0] = 12;
                map[x, 7, 0] = 12;
            }
            for (int y = 2; y < 7; y++)
            {
                map[26, y, 0] = 13;
                map[33, y, 0] = 13;
            }
            map[31, 3, 0] = 14;
            map[26, 2, 0] = 8;
            map[33, 2, 0] = 9;
            map[26, 7, 0] = 11;
            map[33, 7, 0] = 10;

            // Switches pair up in different cells: layer-0 tile 7 at (29,5) enters layer 1, and
            // layer-1 tile 4 at (30,4)/(30,5) drops back onto layer-0 tile 15 inside the ring.
            // After a toggle the player must land on a non-switch cell, or the toggle would repeat
            // every frame.
            map[29, 5, 0] = 7;

            map[30, 4, 0] = 15;
            map[30, 5, 0] = 15;
            map[30, 4, 1] = 4;
            map[30, 5, 1] = 4;

            // House door: tile 3 on layer 0 goes in, tile 4 one row south on layer 1 comes out.
            map[10, 7, 0] = 3;
            map[10, 8, 1] = 4;

            // Desert tile 16 fills the lower-right part of layer 0; tile 17 is the solid tile
            // whose hit earns the cacti achievement.
            for (int x = 20; x < 40; x++)
            {
                for (int y = 15; y < 30; y++)
                {
                    map[x, y, 0] = 16;
                }
            }
            map[30, 24, 0] = 17;
            
            // Switch tile 18 leads onto the layer-1 floor of tile 19 covering x 23..36, y 16..28;
            // the switch at (25,18) returns to layer 0 onto solid tile 2.
            map[35, 27, 0] = 18;
            for (int y = 28; y > 15; y--)
            {
                for (int x = 36; x > 22; x--)
                {
                    map[x, y, 1] = 19;
                }
            }
            map[25, 18, 1] = 4;
            map[25, 18, 0] = 2;

            // Layer-1 passage of tile 20 from (5,3) down column 4 to row 18, crossing into the
            // lower-left screen.
            map[5, 3, 1] = 20;
            for (int y = 3; y < 19; y++)
            {
                map[4, y, 1] = 20;
            }

            // Start at cell (4,7) on layer 0, within the top-left screen.
            PlayerX = 64;
            PlayerY = 120;

            // Every ID not listed below is solid, including 0 (unpainted layer-1 cells) and the
            // wall IDs 2, 5 and 8..13.
            for (int r = 0; r < tilecols.Length; r++)
            {
                tilecols[r] = 1;
            }

            tilecols[1] = 0;

            tilecols[3] = 2;
            tilecols[4] = 2;
            tilecols[6] = 0;
            tilecols[7] = 2;

            tilecols[14] = 8;
            tilecols[15] = 0;
            tilecols[16] = 0;

            tilecols[17] = 17;
            tilecols[18] = 2;

            tilecols[19] = 0;
            tilecols[20] = 0;
            
            state = 0;
            // Achievement 0 is earned at start-up, so its popup is queued before the first frame.
            giveAchievement(0);
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            BG = Content.Load<Texture2D>("BG");
            player = Content.Load<Texture2D>("dudeWithBandanna");
            font = Content.Load<SpriteFont>("Delfino");
            fontSmol = Content.Load<SpriteFont>("smolDelfino");
            fontSmoller = Content.Load<SpriteFont>("smollerDelfino");
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            oldInput = input;
            input = getKeys();

            // Edge detection: with oldInput 0x01 and input 0x81, pressInput is 0x80, so Escape
            // counts once per press however long it is held.
            pressInput = input & ~oldInput;
            relInput = oldInput & ~input;

            switch (state)
            {
                case 0://Top
                    // Each direction probes two points just past the sprite edge, at offsets -6
                    // and +5 (the loop then reaches 16 and stops), moving 2 units only if neither
                    // is solid. A solid first probe breaks out with hit solid; otherwise the
                    // second probe decides.
                    if (T(input & 1))
                    {
                        int hit = 0;
                        for (int r = -6; r < 6; r += 11)
                        {
                            hit = collision(PlayerX + r, PlayerY - 10, layer);
                            // collision yields 5 only for points off the map, since no tilecols
                            // entry is 5; 17 comes only from tile 17.
                            if (hit == 5)
                                giveAchievement(13);
                            if (hit == 17)
                                giveAchievement(17);
                            if (T(hit & 1))
                                break;
                        }
                        if (!T(hit & 1))
                            PlayerY -= 2;
                        // Later directions overwrite facing, so with Up and Right held the sprite
                        // faces right.
                        facing = 3;
                    }
                    if (T(input & 2))
                    {
                        int hit = 0;
                        for (int r = -6; r < 6; r += 11)
                        {
                            hit = collision(PlayerX + r, PlayerY + 9, layer);
                            if (hit == 5)
                                giveAchievement(13);
                            if (hit == 17)
                                giveAchievement(17);
                            if (T(hit & 1))
                                break;
                        }
                        if (!T(hit & 1))
                            PlayerY += 2;
                        facing = 1;
                    }
                    if (T(input & 4))
                    {
                        int hit = 0;
                        for (int r = -6; r < 6; r += 11)
                        {
                            hit = collision(PlayerX - 10, PlayerY + r, layer);
                            if (hit == 5)
                                giveAchievement(13);
                            if (hit == 17)
                                giveAchievement(17);
                            if (T(hit & 1))
                                break;
                        }
                        if (!T(hit & 1))
                            PlayerX -= 2;
                        facing = 2;
                    }
                    if (T(input & 8))
                    {
                        int hit = 0;
                        for (int r = -6; r < 6; r += 11)
                        {
                            hit = collision(PlayerX + 9, PlayerY + r, layer);
                            if (hit == 5)
                                giveAchievement(13);
                            if (hit == 17)
                                giveAchievement(17);
                            if (T(hit & 1))
                                break;
                        }
                        if (!T(hit & 1))
                            PlayerX += 2;
                        facing = 0;
                    }

                    // Opposite arrows held together, e.g. Up+Down makes input & 3 equal 3.
                    if ((input & 3) == 3 || (input & 12) == 12)
                        giveAchievement(6);

                    // animSprite > 8 needs about nine frames of unbroken movement; releasing every
                    // arrow resets both counters.
                    if (T(input & (1 | 2 | 4 | 8)))
                    {
                        moving++;
                        animSprite = (animSprite + 1) % 32;
                        if (animSprite > 8)
                            giveAchievement(1);
                    }
                    else
                    {
                        moving = 0;
                        animSprite = 0;
                    }

                    if (T(pressInput & 16))
                        giveAchievement(2);
                    if (T(pressInput & 32))
                        giveAchievement(3);
                    if (T(pressInput & 64))
                        giveAchievement(4);
                    // Escape also leaves the map for the pause list.
                    if (T(pressInput & 128))
                    {
                        giveAchievement(5);
                        state = 3;
                    }
                    // PlayerX 320 is the right edge of the left screen (320 units × 2 = 640 px).
                    // Exact comparisons hold because a scroll snaps the camera to its target. A Y
                    // flip in the same frame overwrites state, and the X flip fires again once
                    // play resumes.
                    if ((CamX == 0) && (PlayerX > 320))
                    {
                        ScX = 640;
                        state = 1;
                    }
                    if ((CamX == 640) && (PlayerX < 320))
                    {
                        ScX = 0;
                        state = 1;
                    }
                    if ((CamY == 0) && (PlayerY > 240))
                    {
                        ScY = 480;
                        state = 2;
                    }
                    if ((CamY == 480) && (PlayerY < 240))
                    {
                        ScY = 0;
                        state = 2;
                    }
                    // On a switch tile, ID 7 is given when leaving layer 0 and 8 when leaving
                    // layer 1, then the layer toggles.
                    if (T(collision(PlayerX, PlayerY, layer) & 2))
                    {
                        giveAchievement(7 + layer);
                        layer = (layer + 1) % 2;
                    }
                    // Solid cell five units below the centre, e.g. after a switch lands the player
                    // on a solid tile.
                    if (T(collision(PlayerX, PlayerY + 5, layer) & 1))
                        giveAchievement(14);
                    // The cell becomes tile 1, so a coin is taken once. The index is in range
                    // because off-map points return 5, which lacks bit 8.
                    if (T(collision(PlayerX, PlayerY, layer) & 8))
                    {
                        giveAchievement(9);
                        map[PlayerX / 16, PlayerY / 16, layer] = 1;
                    }
                    // Exact IDs on the current layer; tile returns -1 outside its bounds, matching
                    // none of these.
                    if (tile(PlayerX, PlayerY, layer) == 15)
                        giveAchievement(15);
                    if (tile(PlayerX, PlayerY, layer) == 16)
                        giveAchievement(16);
                    // Stepping back onto tile 1 counts only once the desert flag (16) is set.
                    if (tile(PlayerX, PlayerY, layer) == 1 && HasAchievement[16])
                        giveAchievement(18);
                    if (tile(PlayerX, PlayerY, layer) == 20)
                        giveAchievement(19);
                    if (tile(PlayerX, PlayerY, layer) == 19)
                        giveAchievement(21);
                    
                    // ScX/ScY equal the camera after a scroll, so this means the lower-left screen
                    // while on layer 1.
                    if (ScX == 0 && ScY == 480 && layer == 1)
                        giveAchievement(22);

                    if (moving > 600)
                        giveAchievement(20);
                    
                    // Every ID except 23 is given elsewhere, so all flags but one means only 23 is
                    // left; giving it and entering state 4 ends play.
                    int completed = 0;
                    for (int r = 0; r < HasAchievement.Length; r++)
                    {
                        if (HasAchievement[r])
                            completed++;
                    }
                    if (completed == HasAchievement.Length-1)
                    {
                        giveAchievement(23);
                        state = 4;
                    }

                    break;
                case 1://Scroll along the X-Axis
                    // Each frame covers an eighth of the remaining gap, rounded away from the
                    // start so it moves at least a pixel: 0→640 goes 80, 150, 212, … and once the
                    // gap is under 8 it steps one pixel until equal, then snaps and returns to
                    // state 0.
                    if (CamX < ScX)
                        CamX = (float)Math.Ceiling(lerp(CamX, ScX, 0.125f));
                    if (CamX > ScX)
                        CamX = (float)Math.Floor(lerp(CamX, ScX, 0.125f));

                    if (Math.Abs(CamX-ScX) < 1)
                    {
                        CamX = ScX;
                        state = 0;
                    }
                    // Called every scroll frame; giveAchievement ignores repeats.
                    giveAchievement(12);
                    break;
                case 2://Scroll along the Y-Axis
                    if (CamY < ScY)
                        CamY = (float)Math.Ceiling(lerp(CamY, ScY, 0.125f));
                    if (CamY > ScY)
                        CamY = (float)Math.Floor(lerp(CamY, ScY, 0.125f));

                    if (Math.Abs(CamY - ScY) < 1)
                    {
                        CamY = ScY;
                        state = 0;
                    }
                    giveAchievement(12);
                    break;
                case 3://Pause menu
                    if (T(pressInput & 16))
                        giveAchievement(2);
                    if (T(pressInput & 32))
                        giveAchievement(3);
                    if (T(pressInput & 64))
                        giveAchievement(4);
                    // Holding C resumes play; the same press also earns achievement 4 above.
                    if (T(input & 64))
                        state = 0;
                    break;
                case 4://You win!
                    break;
                default:
                    state = 0;
                    break;
            }
            // counter runs in every state, paused and won included.
            counter++;
            
            if (counter > 600)
                giveAchievement(10);

            if (counter > 3600)
                giveAchievement(11);

            base.Update(gameTime);
        }
        /// <summary>
        /// Earns an achievement once: out-of-range or already-held IDs do nothing; otherwise
        /// entries 2·ID and 2·ID+1 are queued as a popup and the flag set.
        /// </summary>
        void giveAchievement(int ID)
        {
            if ((((HasAchievement.Length-1) < ID) || (ID < 0)))
                return;
            if (HasAchievement[ID])
                return;
            AchievementGets.Add(new AchievementGet(Achievements[ID*2], Achievements[ID*2+1]));
            HasAchievement[ID] = true;
        }
        /// <summary>
        /// Linear interpolation; t = 0.125 moves an eighth of the way from v0 to v1.
        /// </summary>
        float lerp(float v0, float v1, float t)
        {
            return ((1 - t) * v0 + t * v1);
        }
        /// <summary>
        /// Raw tile ID at world point (x,y) on layer l, each cell 16 units; -1 when a bounds check
        /// fails.
        /// </summary>
        int tile(int x, int y, int l)
        {
            if (x < 0)
                return -1;
            if (y < 0)
                return -1;
            if (x > 1279)
                return -1;
            if (y > 959)
                return -1;

            return map[x / 16, y / 16, l];
        }
        /// <summary>
        /// Behaviour bits at world point (x,y) on layer l. Points off the 640×480 map return 5
        /// (solid plus 4), which movement uses to detect the map edge.
        /// </summary>
        int collision(int x, int y, int l)
        {
            if (x < 0)
                return 5;
            if (y < 0)
                return 5;
            if (x > 639)
                return 5;
            if (y > 479)
                return 5;

            int ID = map[x / 16, y / 16, l];

            // Folds any int into 0..63, negatives too: -1 % 64 is -1, +64 gives 63, % 64 keeps 63.
            ID %= 64;
            ID += 64;
            ID %= 64;

            return tilecols[ID];
        }
        /// <summary>
        /// Packs the tracked keys into the bit mask Update works with.
        /// </summary>
        int getKeys()
        {
            int input = 0;

            if (Keyboard.GetState().IsKeyDown(Keys.Up))
                input |= 0x01;
            if (Keyboard.GetState().IsKeyDown(Keys.Down))
                input |= 0x02;

            if (Keyboard.GetState().IsKeyDown(Keys.Left))
                input |= 0x04;
            if (Keyboard.GetState().IsKeyDown(Keys.Right))
                input |= 0x08;

            if (Keyboard.GetState().IsKeyDown(Keys.Z))
                input |= 0x10;
            if (Keyboard.GetState().IsKeyDown(Keys.X))
                input |= 0x20;
            if (Keyboard.GetState().IsKeyDown(Keys.C))
                input |= 0x40;

            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                input |= 0x80;

            return input;
        }
        /// <summary>
        /// True when any masked bit is set.
        /// </summary>
        bool T(int x)
        {
            return (x != 0);
        }
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // PointClamp keeps the 16-pixel tiles sharp at scale 2; NonPremultiplied blending lets
            // the popup colour's alpha fade it.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp, DepthStencilState.None, RasterizerState.CullCounterClockwise);
            switch (state)
            {
                case 0:
                case 1:
                case 2:
                    // All 1200 cells of the current layer are drawn each frame at 32 pixels
                    // apiece, shifted by the camera; off-screen ones fall outside the view.
                    for (int r = 0; r < 40; r++)
                    {
                        for (int q = 0; q < 30; q++)
                        {
                            spriteBatch.Draw(BG, new Vector2((r*32)-CamX, (q*32)-CamY), BGSprite(map[r, q, layer]), Color.White, 0, Vector2.Zero,
                                2, SpriteEffects.None, 0);
                        }
                    }
                    // Twice the world position minus the camera; origin (8,8) centres the 16-pixel
                    // frame, column animSprite/8 (0..3), row facing.
                    spriteBatch.Draw(player, new Vector2((PlayerX*2)-CamX, (PlayerY*2)-CamY), new Rectangle((animSprite/8)*16, facing*16, 16, 16), Color.White,
                                0, new Vector2(8, 8),
                                2, SpriteEffects.None, 0);
                    break;
                case 3:
                    spriteBatch.DrawString(fontSmoller, "Achievements: Press C to continue playing", Vector2.Zero, Color.Black);
                    // One line per achievement numbered from 1, showing the criterion only once
                    // earned.
                    for (int r = 0; r < HasAchievement.Length; r++)
                    {
                        if (!HasAchievement[r])
                            spriteBatch.DrawString(fontSmoller, string.Format("{0}. {1}", r + 1, Achievements[r * 2]), new Vector2(0, (fontSmoller.MeasureString("A").Y) * (r + 1)), Color.Black);
                        else
                            spriteBatch.DrawString(fontSmoller, string.Format("{0}. {1} - {2} [RECEIVED]", r + 1, Achievements[r * 2], Achievements[r * 2 + 1]), new Vector2(0, (fontSmoller.MeasureString("A").Y) * (r + 1)), Color.Black);
                    }
                    break;
                case 4:
                    spriteBatch.DrawString(font, "You win or something!", new Vector2(320-(font.MeasureString("You win or something!").X/2), 120), Color.Red);
                    break;
            }
            // Only the oldest popup shows; its timer drops once per Draw, so how long it stays
            // follows the draw rate.
            if (AchievementGets.Count > 0)
            {
                spriteBatch.DrawString(font, "Achievement Get!", 
                    new Vector2(320-(font.MeasureString("Achievement Get!").X/2)+achiMov(AchievementGets[0].time), 320), 
                    new Color(255, 0, 0, achiCol(AchievementGets[0].time)));
                spriteBatch.DrawString(font, AchievementGets[0].name, 
                    new Vector2(320-(font.MeasureString(AchievementGets[0].name).X/2)+achiMov(AchievementGets[0].time), 360), 
                    new Color(255, 0, 0, achiCol(AchievementGets[0].time)));
                spriteBatch.DrawString(fontSmol, AchievementGets[0].criteria, 
                    new Vector2(320-(fontSmol.MeasureString(AchievementGets[0].criteria).X/2)+achiMov(AchievementGets[0].time), 408), 
                    new Color(255, 0, 0, achiCol(AchievementGets[0].time)));
                AchievementGets[0].time--;
                if (AchievementGets[0].time < 1)
                    AchievementGets.RemoveAt(0);
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Horizontal popup offset: slides in from 60 px right over the first 30 frames (time 180 →
        /// 60, 150 → 0) and out to 60 px left over the last 30 (time 0 → -60).
        /// </summary>
        int achiMov(int time)
        {
            if (time > 150)
                return (time-150)*2;
            if (time < 30)
                return (time-30)*2;
            return 0;
        }

        /// <summary>
        /// Popup alpha 0..255, ramping up over the first 30 frames and down over the last 30, full
        /// in between; time 165 gives col 15, alpha 127.
        /// </summary>
        int achiCol(int time)
        {
            int col = 30;
            if (time > 150)
                col = -(time-180);
            if (time < 30)
                col = time;
            return (255*col)/30;
        }


        /// <summary>
        /// Source rectangle in the BG atlas, 8 columns of 16-pixel tiles, after folding the ID into
        /// 0..63; ID 14 gives column 6, row 1, so (96,16).
        /// </summary>
        Rectangle BGSprite(int ID)
        {
            ID %= 64;
            ID += 64;
            ID %= 64;
            return new Rectangle((ID%8)*16, (ID/8)*16, 16, 16);
        }
    }
}
