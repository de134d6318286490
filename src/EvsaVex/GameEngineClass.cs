/*
 * Runs the game a frame at a time. Update keeps this frame's and last frame's keyboard and pad
 * states so Pressed can catch the frame a key goes down. It then updates sound, profile and
 * storage, lets a showing message take the frame, and runs the menu, the demo notice, the level
 * editor or play, chosen by GameMode, IsNotavalibleindemo and LevelEditorMode. Play moves the
 * player and enemies over the _Tiles board, sends a UFO across that drops bonuses, and counts
 * collected tiles; StageClear moves to the next stage and EndLevel returns to the menu. Draw fills
 * one SpriteBatch, with the storage and message overlays drawn last. LoadContent must run before
 * Update or Draw, since sb, PlayerOne and the textures are made there.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BelreRo;

namespace EvsaVex
{
    /// <summary>
    /// One tile of the board; type 0 is no tile.
    /// </summary>
    public struct TileStruct
    {
        /// <summary>
        /// Set by PlayerClass when the player stands on the tile; counted only on tiles whose _Type
        /// is not 0.
        /// </summary>
        public bool _Collected;
        /// <summary>
        /// Indexes TileColours; the editor cycles it through 0..TileColours.Length-1.
        /// </summary>
        public byte _Type;
    }

    /// <summary>
    /// Joins the menus, the sound, the saves and the services, and runs a level, or the level
    /// editor, while GameMode is set.
    /// </summary>
    public class GameEngineClass
    {
        /// <summary>
        /// The save of completed worlds, in the device's "Levels" container.
        /// </summary>
        public const string PlayerSaveFile = "PlayerSave.xml";

        /// <summary>
        /// The side of a tile on the screen, in pixels.
        /// </summary>
        public const int TileSize = 100;

        public Game1 Parent;
        public MenuClass Menu;
        public FontClass Hander_Font;
        public SoundSystem Hander_Sound;
        /// <summary>
        /// Update and Draw skip it while it is null.
        /// </summary>
        public GetDeviceClass Hander_Storage_Device;
        public PlayerData Hander_Player_Saving_And_Loading;
        public LevelData Hander_Level_Saving_And_Loading;
        public MessageHandlerClass Handler_Message;
        public ProfileHandlerClass Hander_Profile;

        /// <summary>
        /// kb and lastkb are shifted at the start of Update, so Pressed sees a held key only once.
        /// </summary>
        public KeyboardState kb;
        public KeyboardState lastkb;
        public GamePadState Pad1;
        public GamePadState LastPad1;
        /// <summary>
        /// The pad that is read, and the one passed to the profile and storage handlers.
        /// </summary>
        public PlayerIndex CurrentPad = PlayerIndex.One;
        /// <summary>
        /// The GameTime of the last Update, which Draw passes to the sprite animations.
        /// </summary>
        public GameTime GloableTime = new GameTime();

        public bool GameMode = false;
        public bool LevelEditorMode = false;
        /// <summary>
        /// Set by the SignedIn handler and cleared once the save is loaded in Update.
        /// </summary>
        public bool LoadPlayerData = false;
        public bool IsNotavalibleindemo = false;
        /// <summary>
        /// Milliseconds left of the demo notice.
        /// </summary>
        public float Notavalibeindemotime = 0;

        /// <summary>
        /// The gallery picture of each world.
        /// </summary>
        public Texture2D[] Pics = new Texture2D[9];

        public int _Max_Tile_Hoz = 10;
        public int _Max_Tile_Ver = 6;
        /// <summary>
        /// Indexed [x, y]; allocated in the constructor from the sizes above.
        /// </summary>
        public TileStruct[,] _Tiles;
        /// <summary>
        /// Colour of each tile type.
        /// </summary>
        public Color[] TileColours = { Color.DimGray, Color.Gold, Color.LimeGreen, Color.OrangeRed };
        /// <summary>
        /// The board's origin on the screen.
        /// </summary>
        public Vector2 DrawOffset = new Vector2(140, 100);
        /// <summary>
        /// The player's position after Reset; the editor's P key sets it.
        /// </summary>
        public Vector2 StartLoc;
        /// <summary>
        /// Slots below this index are in use or freed (null); it never shrinks.
        /// </summary>
        public byte EnemyPointer = 0;
        public EnimyClass[] Enemys = new EnimyClass[10];
        /// <summary>
        /// Each enemy's start, kept so the editor can find an enemy by its start tile and Reset it
        /// by ref.
        /// </summary>
        public Vector2[] Level_Editor_Enemys_StartLoc = new Vector2[10];
        public PlayerClass PlayerOne;
        public Vector2 Ufo_Pos;
        /// <summary>
        /// Added to Ufo_Pos once per frame, not scaled by dt.
        /// </summary>
        public Vector2 Ufo_Vel;
        public Texture2D[] Texture_bonuss = new Texture2D[2];
        public List<bonusClass> Bonuss = new List<bonusClass>();
        /// <summary>
        /// How many tiles the level has to collect.
        /// </summary>
        public int TilesToCollect = 0;
        /// <summary>
        /// Tile coordinates, kept within the board by the editor's arrow keys.
        /// </summary>
        public Point EditorCursor = Point.Zero;

        /// <summary>
        /// The screen x at which the UFO drops its bonus on this pass.
        /// </summary>
        float UfoDropX;
        /// <summary>
        /// Keeps the UFO to one bonus per pass.
        /// </summary>
        bool UfoDropped;
        Random Randomizer = new Random();
        AnimatedTexture2D Ufo;
        Texture2D TileTexture;
        SpriteBatch sb;

        public GameEngineClass(Game1 theparent)
        {
            Parent = theparent;
            // The board is sized by the field values at construction.
            _Tiles = new TileStruct[_Max_Tile_Hoz, _Max_Tile_Ver];
            Menu = new MenuClass(this);
            Hander_Level_Saving_And_Loading = new LevelData(this, "levels");
            Handler_Message = new MessageHandlerClass(this);
            Hander_Profile = new ProfileHandlerClass(theparent);
            // A profile that signs in gets its save loaded, once the splash screen is passed.
            Hander_Profile.SignedIn = delegate
            {
                // Without a save handler, signing in loads nothing.
                if (Hander_Player_Saving_And_Loading != null)
                {
                    LoadPlayerData = true;
                }
            };
            Hander_Profile.SignedOut = delegate
            {
                Handler_Message.NewMsg("Signed Out", "Your profile has signed out");
            };
        }

        public void LoadContent(ContentManager Content)
        {
            Hander_Font = new FontClass(Content);
            Hander_Sound = new SoundSystem(Content, this);
            Menu.LoadContent(Content);
            Handler_Message.LoadContent(Content);
            for (int look = 0; look < Pics.Length; look++)
            {
                // World index 0 loads "world1", so Pics[i] is world i+1.
                Pics[look] = Content.Load<Texture2D>("imgs\\gallery\\world" + (look + 1));
            }
            for (int look = 0; look < Texture_bonuss.Length; look++)
            {
                Texture_bonuss[look] = Content.Load<Texture2D>("imgs\\game\\bonus" + look);
            }
            TileTexture = Content.Load<Texture2D>("imgs\\game\\tile");
            Ufo = new AnimatedTexture2D(Content.Load<Texture2D>("imgs\\game\\ufo"), 3, 150);
            // PlayerOne exists only after this, so play cannot start before LoadContent.
            PlayerOne = new PlayerClass(this, Content);
            sb = new SpriteBatch(Parent.GraphicsDevice);
        }

        public bool Pressed(Keys key)
        {
            return kb.IsKeyDown(key) && lastkb.IsKeyUp(key);
        }

        public bool Pressed(Buttons button)
        {
            return Pad1.IsButtonDown(button) && LastPad1.IsButtonUp(button);
        }

        /// <summary>
        /// The tile under a board position.
        /// </summary>
        public Point TileOf(Vector2 pos)
        {
            // Truncates toward zero: (250, 130) gives tile (2, 1), and (-40, 30) gives (0, 0).
            // Takes board coordinates, without DrawOffset.
            return new Point((int)(pos.X / TileSize), (int)(pos.Y / TileSize));
        }

        public void Update(GameTime gameTime)
        {
            GloableTime = gameTime;
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // The old state must be saved before the new one is read, or Pressed would compare a
            // state with itself.
            lastkb = kb;
            kb = Keyboard.GetState();
            LastPad1 = Pad1;
            Pad1 = GamePad.GetState(CurrentPad);

            Hander_Sound.Update();
            Hander_Sound.engine.Update();

            Hander_Profile.Controler = CurrentPad;
            Hander_Profile.Update(ref GloableTime);

            if (Hander_Storage_Device != null)
            {
                Hander_Storage_Device.Update(CurrentPad, ref GloableTime);
                // The load waits until GotDevice is 2; clearing the flag keeps it to one load.
                if (LoadPlayerData && Hander_Storage_Device.GotDevice == 2)
                {
                    Hander_Player_Saving_And_Loading.LoadLevel(PlayerSaveFile, Hander_Storage_Device.MainDevice);
                    LoadPlayerData = false;
                }
            }

            // While a message shows, the rest of the frame is skipped, so the menu and the level
            // are frozen under it.
            if (Handler_Message.Update(dt))
            {
                return;
            }

            if (!GameMode)
            {
                Menu.Update(dt);
            }
            else if (IsNotavalibleindemo)
            {
                // A stage past the first in the demo: the text shows, then level select is back.
                Notavalibeindemotime -= dt;
                if (Notavalibeindemotime <= 0)
                {
                    IsNotavalibleindemo = false;
                    EndLevel();
                }
            }
            else
            {
                // Y leaves for the main menu, with the menu music.
                Menu.UpdateLevelSelect();
                // UpdateLevelSelect can clear GameMode, so it is checked again here.
                if (!GameMode)
                {
                    EndLevel();
                }
                else if (LevelEditorMode)
                {
                    UpdateLevelEditor();
                }
                else
                {
                    UpdateLevel(dt);
                }
            }
        }

        /// <summary>
        /// Clears the bonuses and counts the tiles that the loaded level has to collect.
        /// </summary>
        public void ResetLevel()
        {
            Bonuss.Clear();
            TilesToCollect = 0;
            // Tiles marked collected in the editor still count here, and also as collected in
            // play.
            foreach (TileStruct tile in _Tiles)
            {
                if (tile._Type != 0)
                {
                    TilesToCollect++;
                }
            }
            // Needs Texture_bonuss, so LoadContent must have run.
            NewUfoPass();
            EditorCursor = Point.Zero;
        }

        void NewUfoPass()
        {
            UfoDropped = false;
            // Random.Next excludes the upper bound: with the default 10 tiles and a 40-pixel
            // bonus, the drop x is in 140..1099, a screen x across the board.
            UfoDropX = Randomizer.Next((int)DrawOffset.X, (int)DrawOffset.X + _Max_Tile_Hoz * TileSize - Texture_bonuss[0].Width);
        }

        void UpdateLevel(float dt)
        {
            PlayerOne.Update(dt);
            // Only slots below EnemyPointer are used; freed slots are null and skipped.
            for (int look = 0; look < EnemyPointer; look++)
            {
                if (Enemys[look] != null)
                {
                    Enemys[look].Update(dt);
                }
            }

            Ufo_Pos += Ufo_Vel;
            if (Ufo_Pos.X > Parent.GraphicsDevice.Viewport.Width)
            {
                // Past the right edge the UFO restarts off screen to the left and picks a new drop
                // point.
                Ufo_Pos.X = -300;
                NewUfoPass();
            }
            if (!UfoDropped && Ufo_Pos.X >= UfoDropX)
            {
                UfoDropped = true;
                // The bonus appears under the middle of the UFO frame; its type is 0 or 1, one for
                // each bonus texture.
                Bonuss.Add(new bonusClass(Ufo_Pos + new Vector2(Ufo.FrameWidth / 2, Ufo.Height), (byte)Randomizer.Next(Texture_bonuss.Length), this));
            }
            foreach (bonusClass bonus in Bonuss)
            {
                bonus.Update(dt);
            }
            // Removed after the loop, since changing a List inside its foreach throws.
            Bonuss.RemoveAll(bonus => !bonus.Alive || bonus.Pos.Y > Parent.GraphicsDevice.Viewport.Height);

            int collected = 0;
            foreach (TileStruct tile in _Tiles)
            {
                if (tile._Type != 0 && tile._Collected)
                {
                    collected++;
                }
            }
            // With no tiles the percent is 100 rather than a division by zero; 8 of 20 collected
            // gives 40.
            Hander_Level_Saving_And_Loading.PercentCompleate = TilesToCollect == 0 ? 100 : collected * 100f / TilesToCollect;
            // A board with no tiles to collect clears at once, as 0 equals 0.
            if (collected == TilesToCollect)
            {
                StageClear();
            }
        }

        /// <summary>
        /// The next stage of the world; after the sixth the world is completed and saved.
        /// </summary>
        void StageClear()
        {
            // Worlds holds each world's stage, 1..6; the stage after 6 goes back to 1 and the
            // world is marked completed.
            Menu.Worlds[Menu.CurrentWorld]++;
            if (Menu.Worlds[Menu.CurrentWorld] > 6)
            {
                Menu.WorldsCompleted[Menu.CurrentWorld] = true;
                Menu.Worlds[Menu.CurrentWorld] = 1;
                // The save is written only when a whole world is completed.
                if (!Hander_Player_Saving_And_Loading.SaveLevel(PlayerSaveFile, Hander_Storage_Device.MainDevice))
                {
                    Handler_Message.NewMsg("Error", "Your progress could not be saved");
                }
            }
            EndLevel();
        }

        /// <summary>
        /// Ends play, with the menu music.
        /// </summary>
        void EndLevel()
        {
            GameMode = false;
            Hander_Sound.setmode("menu");
        }

        void UpdateLevelEditor()
        {
            if (Pressed(Keys.Left))
            {
                EditorCursor.X = Math.Max(EditorCursor.X - 1, 0);
            }
            if (Pressed(Keys.Right))
            {
                EditorCursor.X = Math.Min(EditorCursor.X + 1, _Max_Tile_Hoz - 1);
            }
            if (Pressed(Keys.Up))
            {
                EditorCursor.Y = Math.Max(EditorCursor.Y - 1, 0);
            }
            if (Pressed(Keys.Down))
            {
                EditorCursor.Y = Math.Min(EditorCursor.Y + 1, _Max_Tile_Ver - 1);
            }

            // The board-pixel top-left of the cursor's tile.
            Vector2 cell = new Vector2(EditorCursor.X, EditorCursor.Y) * TileSize;
            if (Pressed(Keys.T))
            {
                // With four colours the type goes 0, 1, 2, 3, then back to 0.
                _Tiles[EditorCursor.X, EditorCursor.Y]._Type = (byte)((_Tiles[EditorCursor.X, EditorCursor.Y]._Type + 1) % TileColours.Length);
            }
            if (Pressed(Keys.C))
            {
                _Tiles[EditorCursor.X, EditorCursor.Y]._Collected = !_Tiles[EditorCursor.X, EditorCursor.Y]._Collected;
            }
            if (Pressed(Keys.E))
            {
                // Offset 25 puts the 50-pixel enemy box in the middle of the 100-pixel tile.
                EditEnemy(cell + new Vector2(25, 25));
            }
            if (Pressed(Keys.P))
            {
                // The 50x90 player box is centred across the tile and 5 pixels from its top.
                StartLoc = cell + new Vector2(25, 5);
                PlayerOne.Reset();
            }
            if (Pressed(Keys.S))
            {
                // Numbered as MenuClass numbers the level files.
                string file = "level" + (Menu.CurrentWorld * 6 + Menu.Worlds[Menu.CurrentWorld]) + ".lvl";
                Handler_Message.NewMsg("Level Editor", (Hander_Level_Saving_And_Loading.SaveLevel(file, Hander_Storage_Device.MainDevice) ? "Saved " : "Could not save ") + file + " to the device");
            }
        }

        /// <summary>
        /// On a free tile an enemy goes in the next free slot; on an enemy's tile its id goes 1,
        /// 2, 3, and then it is taken off.
        /// </summary>
        void EditEnemy(Vector2 start)
        {
            for (int look = 0; look < EnemyPointer; look++)
            {
                if (Enemys[look] != null && TileOf(Level_Editor_Enemys_StartLoc[look]) == EditorCursor)
                {
                    // A new EnimyClass is built because the id picks the sprite loaded in its
                    // constructor; id 3 frees the slot.
                    Enemys[look] = Enemys[look]._Id < 3 ? new EnimyClass(this, (byte)(Enemys[look]._Id + 1), Parent.Content) : null;
                    if (Enemys[look] != null)
                    {
                        Enemys[look].Reset(ref Level_Editor_Enemys_StartLoc[look]);
                    }
                    return;
                }
            }

            // Takes the first freed slot below EnemyPointer, or EnemyPointer itself.
            int slot = 0;
            while (slot < EnemyPointer && Enemys[slot] != null)
            {
                slot++;
            }
            // Only when all ten slots are in use, in which case the key is ignored.
            if (slot == Enemys.Length)
            {
                return;
            }
            if (slot == EnemyPointer)
            {
                EnemyPointer++;
            }
            Enemys[slot] = new EnimyClass(this, 1, Parent.Content);
            Level_Editor_Enemys_StartLoc[slot] = start;
            Enemys[slot].Reset(ref Level_Editor_Enemys_StartLoc[slot]);
        }

        public void Draw(ref GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // One Begin and End for the whole frame; the overlays drawn after the screen appear on
            // top of it.
            sb.Begin();
            if (GameMode)
            {
                DrawLevel();
            }
            else
            {
                Menu.Draw(dt, ref sb);
            }
            if (Hander_Storage_Device != null)
            {
                Hander_Storage_Device.Draw(ref sb);
            }
            Handler_Message.Draw(ref sb);
            sb.End();
        }

        void DrawLevel()
        {
            SpriteFont font = Hander_Font.DebugFontLarge;
            if (IsNotavalibleindemo)
            {
                // In the demo the notice is all that is drawn.
                sb.DrawString(font, "This level is not available in the demo", new Vector2(380, 340), Color.White);
                return;
            }

            // Play shows the tiles still to collect; the editor shows every tile, collected ones faded.
            for (int x = 0; x < _Max_Tile_Hoz; x++)
            {
                for (int y = 0; y < _Max_Tile_Ver; y++)
                {
                    TileStruct tile = _Tiles[x, y];
                    // The editor also draws empty tiles (type 0, dim grey) so every cell can be
                    // seen.
                    if (LevelEditorMode || (tile._Type != 0 && !tile._Collected))
                    {
                        // Collected tiles are faded, which only shows in the editor, since play
                        // hides them.
                        Color colour = TileColours[tile._Type % TileColours.Length] * (tile._Collected ? 0.4f : 1);
                        sb.Draw(TileTexture, DrawOffset + new Vector2(x, y) * TileSize, colour);
                    }
                }
            }
            for (int look = 0; look < EnemyPointer; look++)
            {
                if (Enemys[look] != null)
                {
                    Enemys[look].Draw(ref sb);
                }
            }
            PlayerOne.Draw(ref sb);

            // CurrentWorld is zero-based, so World 1 is index 0.
            string stage = "World " + (Menu.CurrentWorld + 1) + "  Stage " + Menu.Worlds[Menu.CurrentWorld];
            if (LevelEditorMode)
            {
                // The cursor is a half-transparent tile over the cell.
                sb.Draw(TileTexture, DrawOffset + new Vector2(EditorCursor.X, EditorCursor.Y) * TileSize, Color.White * 0.5f);
                sb.DrawString(font, "Level Editor  " + stage, new Vector2(140, 20), Color.White);
                sb.DrawString(Hander_Font.DebugFont, "Arrows move  T tile type  C collected  E enemy  P start  S save  Y leave", new Vector2(140, 60), Color.White);
                // The editor does not draw the UFO, the bonuses or the percent.
                return;
            }

            Ufo.Draw(GloableTime, sb, Ufo_Pos, Color.White);
            foreach (bonusClass bonus in Bonuss)
            {
                bonus.Draw(ref sb);
            }
            // The cast drops the fraction, so 99.9 shows as 99%.
            sb.DrawString(font, stage + "   Collected " + (int)Hander_Level_Saving_And_Loading.PercentCompleate + "%", new Vector2(140, 30), Color.White);
        }
    }
}
