/*
 * Drives the title menus as a state machine keyed by the CurrentMenu string, which moves from
 * "splashscreen" to "mainmenu" and on to "levelselect" or "gallery"; the credits screen and a
 * gallery picture are overlays tracked by two flags. Update handles the overlay or current state
 * first and only then lets the shared MenuHanderClass read input, which raises OnButtonPressed
 * with a name that OnButtonClicked matches to rebuild the list, show an overlay, or load and start
 * a world. Draw reads the same state and flags to pick the background, grid cursor and overlay.
 * Several handlers copy the engine's current pad state into its last state so one press is not
 * handled twice in a frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace EvsaVex
{
    public class MenuClass
    {
        public Texture2D LevelSelectScreen;
        public Texture2D LevelSelectCursor;
        public Texture2D MenuSelectScreen;
        private Texture2D HiddenGirl;
        private Texture2D picturelocked;
        public MenuHanderClass Buttons;
        private GameEngineClass Parent;
        private string CurrentMenu = "splashscreen";
        /// <summary>
        /// Level number reached in each of the nine worlds, starting at 1; with the world it picks
        /// the level file, so world 3 with an entry of 2 loads level (3 - 1) * 6 + 2 = 14.
        /// </summary>
        public byte[] Worlds = new byte[9];
        /// <summary>
        /// One completion flag per world; eight or more set flags reveal the hidden level select
        /// overlay and unlock world 5, and each flag unlocks that world's gallery picture.
        /// </summary>
        public bool[] WorldsCompleted = new bool[9];
        /// <summary>
        /// Set to the zero-based index of the world just started.
        /// </summary>
        public byte CurrentWorld = 1;
        private Texture2D CreditsTexture;
        private bool ShowingCredits;
        private bool showingGalleryPic;

        public MenuClass(GameEngineClass theparent)
        {
            int look;

            for (look = 0; look < Worlds.Length; look++ )
            {
                Worlds[look] = 1;
            }
            Parent = theparent;
            // The constructor adds no items; the first main menu items are added when the splash
            // screen is passed.
            Buttons = new MenuHanderClass(theparent, new Vector2(480, 350));
            // Both events route back into this class: a pressed button goes to OnButtonClicked and
            // a cleared list to OnMenuCleared.
            Buttons.OnButtonPressed += new MenuHanderClass.ButtonPressed(OnButtonClicked);
            Buttons.ClearedMenu += new MenuHanderClass.MenuCleared(OnMenuCleared);
        }

        public void LoadContent(ContentManager Content)
        {
            MenuSelectScreen = Content.Load<Texture2D>("imgs\\gui\\menuscreen");
            LevelSelectScreen = Content.Load<Texture2D>("imgs\\gui\\selectlevel");
            LevelSelectCursor = Content.Load<Texture2D>("imgs\\gui\\selectlevelcursor");
            CreditsTexture = Content.Load<Texture2D>("imgs\\gui\\credits");
            HiddenGirl = Content.Load<Texture2D>("imgs\\gui\\selectlevel_HIDDENgirls");
            picturelocked = Content.Load<Texture2D>("imgs\\gui\\PICTUREnotUNLOCK");
            Buttons.LoadContent(Content);
        }

        /// <summary>
        /// Exactly one branch of the first chain runs per frame, and the credits overlay takes
        /// precedence over every menu state.
        /// </summary>
        public void Update(float dt)
        {
            if (ShowingCredits)
            {
                // Credits close on keyboard A, B or Y held, pad Y held, or a fresh pad A, B or
                // Start press, where fresh means pressed now and released in the last pad state.
                if ((Parent.kb.IsKeyDown(Keys.A) && Parent.lastkb.IsKeyUp(Keys.A)) ||
                    (Parent.Pad1.Buttons.A == ButtonState.Pressed && Parent.LastPad1.Buttons.A == ButtonState.Released) ||
                    (Parent.kb.IsKeyDown(Keys.Y) || Parent.Pad1.Buttons.Y == ButtonState.Pressed) ||
                    (Parent.kb.IsKeyDown(Keys.A) || (Parent.Pad1.Buttons.A == ButtonState.Pressed && Parent.LastPad1.Buttons.A == ButtonState.Released)) ||
                    Parent.kb.IsKeyDown(Keys.B) ||
                    (Parent.Pad1.Buttons.B == ButtonState.Pressed && Parent.LastPad1.Buttons.B == ButtonState.Released) || 
                    (Parent.Pad1.Buttons.Start == ButtonState.Pressed && Parent.LastPad1.Buttons.Start == ButtonState.Released))
			    {
					   ShowingCredits = false;
					   // Stops the same A press from reaching the buttons in this frame and opening
					   // the credits again.
					   Parent.LastPad1 = Parent.Pad1;
			    }
                
            }
            else if (CurrentMenu == "splashscreen")
            {
                UpdateSplashScreen();
            }
            else if (CurrentMenu == "levelselect")
            {
                UpdateLevelSelect();
            }
            else if (CurrentMenu == "gallery")
            {
                UpdateGallery();

            }
            else
            {
                // Any other state, including "mainmenu", switches the engine into level editor
                // mode while L is held; this branch sets the flag but never clears it.
                if (Parent.kb.IsKeyDown(Keys.L))
                {
                    Parent.LevelEditorMode = true;
                }
            }

            // Checked after UpdateGallery in the same frame; if the picture is still up it closes
            // on a fresh keyboard A press or a fresh pad A or B press.
            if (CurrentMenu == "gallery" && showingGalleryPic)
            {
                if ((Parent.kb.IsKeyDown(Keys.A) && Parent.lastkb.IsKeyUp(Keys.A)) ||
                   (Parent.Pad1.Buttons.A == ButtonState.Pressed && Parent.LastPad1.Buttons.A == ButtonState.Released) ||
                   (Parent.Pad1.Buttons.B == ButtonState.Pressed && Parent.LastPad1.Buttons.B == ButtonState.Released))
                {
                    
                    showingGalleryPic = false;
                    Parent.LastPad1 = Parent.Pad1;
                }

            }

            // While either overlay is up the buttons get no input; an overlay closed earlier in
            // this frame lets them run, which is why the closing code copies the pad state first.
            if (!ShowingCredits && !showingGalleryPic)
            {
                Buttons.Update(Parent.kb, Parent.lastkb, dt);
            }
        }

        public void UpdateLevelSelect()
        {
            // Y, held on keyboard or pad, returns to the main menu, rebuilds its items with
            // Purchase only in trial mode, and leaves game mode.
            if (Parent.kb.IsKeyDown(Keys.Y) || Parent.Pad1.Buttons.Y == ButtonState.Pressed)
            {
                CurrentMenu = "mainmenu";
                Buttons.Clear();
                Buttons.Add_Menu_Item("Play");
                Buttons.Add_Menu_Item("Gallery");
                if (Guide.IsTrialMode)
                {
                    Buttons.Add_Menu_Item("Purchase");
                }
                Buttons.Add_Menu_Item("Credits");
                Buttons.Add_Menu_Item("Exit");
                Parent.GameMode = false;
            }
        }

        /// <summary>
        /// Clears to black, then draws into a batch the caller has already begun; the credits and
        /// gallery picture overlays come last so they sit over whichever state is shown.
        /// </summary>
        public void Draw(float dt, ref SpriteBatch sb)
        {
			Parent.Parent.graphics.GraphicsDevice.Clear(Color.Black);
            if (CurrentMenu == "splashscreen")
            {
                DrawSplashScreen(ref sb);
            }
            else if (CurrentMenu == "levelselect" || CurrentMenu=="gallery")
            {
                sb.Draw(LevelSelectScreen, Vector2.Zero, Color.White);
                // Maps Current_Option 0 to 8 onto a three by three grid: the loop reduces X to the
                // option modulo 3 and the row comes from the ranges below, so option 4 gives
                // column 1, row 1 and a cursor at (1 * 150 + 398, 1 * 150 + 144) = (548, 294).
                Vector2 cursorpos = new Vector2(Buttons.Current_Option, 2);
                while (cursorpos.X > 2)
                {
                    cursorpos.X -= 3;
                }
                if (Buttons.Current_Option <= 2)
                {
                    cursorpos.Y = 0;
                }
                else if (Buttons.Current_Option <= 5)
                {
                    cursorpos.Y = 1;
                }
                else 
                {
                    cursorpos.Y = 2;
                }

                byte Worldscompleted_B = 0;

                foreach (bool Wold in WorldsCompleted)
                {
                    if (Wold)
                    {
                        Worldscompleted_B++;
                    }
                }

                // The hidden overlay appears once at least eight of the nine worlds are complete,
                // the same count that unlocks world 5 in OnButtonClicked.
                if (Worldscompleted_B >= 8)
                    sb.Draw(HiddenGirl, Vector2.Zero, Color.White);
               
                sb.Draw(LevelSelectCursor, (cursorpos * new Vector2(150, 150)) + new Vector2(398, 144), Color.White);
            }
            else
            {
                // The level select and gallery grids draw no button labels; every other state
                // draws them, with the menu background only under "mainmenu".
                if (CurrentMenu == "mainmenu")
                {
                    sb.Draw(MenuSelectScreen, Vector2.Zero, Color.White);
                }
                Buttons.Draw(ref sb);
            }

            if (ShowingCredits)
            {
                sb.Draw(CreditsTexture, Vector2.Zero, Color.White);
            }

            if (CurrentMenu == "gallery" && showingGalleryPic)
            {
                // Current_Option indexes the world directly, so option 0 shows world 1's picture
                // from Parent.Pics, or the locked image until that world is completed.
                if (!WorldsCompleted[Buttons.Current_Option])
                {
                    sb.Draw(picturelocked, Vector2.Zero, Color.White);
                }
                else
                {
                    sb.Draw(Parent.Pics[Buttons.Current_Option], Vector2.Zero, Color.White);
                }
            }

        }

        public void DrawSplashScreen(ref SpriteBatch sb)
        {
            // The same text is drawn four times in layers: a dark blue shadow offset by 6, two
            // blue copies offset by 2 either way, and the white copy at (380, 400) last so it is
            // on top.
            sb.Draw(MenuSelectScreen, Vector2.Zero, Color.White);
            sb.DrawString(Parent.Hander_Font.DebugFontExtraLarge, "Press A TO START", new Vector2(386, 406), Color.DarkBlue);
            sb.DrawString(Parent.Hander_Font.DebugFontExtraLarge, "Press A TO START", new Vector2(382, 402), Color.Blue);
            sb.DrawString(Parent.Hander_Font.DebugFontExtraLarge, "Press A TO START", new Vector2(378, 398), Color.Blue);
            sb.DrawString(Parent.Hander_Font.DebugFontExtraLarge, "Press A TO START", new Vector2(380, 400), Color.White);
        }

        public void UpdateSplashScreen()
        {
            // Polls all four pads and makes the first one holding A the engine's CurrentPad, which
            // the sign-in and marketplace checks in OnButtonClicked use.
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                GamePadState s = GamePad.GetState(i);

                if (s.Buttons.A == ButtonState.Pressed)
                {
                    Parent.CurrentPad = i;
                    break;
                }
            }

            // Leaving the splash screen creates the player save handler and the storage device
            // chooser, asks for a device, sets LoadPlayerData, then builds the main menu items.
            if (Parent.kb.IsKeyDown(Keys.Enter) || Parent.Pad1.Buttons.A == ButtonState.Pressed)
            {

                Parent.Hander_Player_Saving_And_Loading = new PlayerData(Parent);
                Parent.Hander_Storage_Device = new GetDeviceClass(Parent.Parent.Content, "imgs\\gui\\deviceflag", Parent);
                Parent.Hander_Storage_Device.getdevice(ref Parent.GloableTime, Parent.CurrentPad);
                Parent.LoadPlayerData = true;
                CurrentMenu = "mainmenu";
                Buttons.Clear();
                Buttons.Add_Menu_Item("Play");
                Buttons.Add_Menu_Item("Gallery");
                if (Guide.IsTrialMode)
                {
                    Buttons.Add_Menu_Item("Purchase");
                }
                Buttons.Add_Menu_Item("Credits");
                Buttons.Add_Menu_Item("Exit");
                // Copying the current input into the last states makes the same Enter or A press
                // look already held, so Buttons.Update later this frame does not also select Play.
                Parent.lastkb = Parent.kb;
                Parent.LastPad1 = Parent.Pad1;
                
            }
        }

        /// <summary>
        /// Names are compared as lower case strings; the gallery, play and back branches return
        /// early, so the world loop at the end runs only for other names.
        /// </summary>
        public void OnButtonClicked(string name)
        {
            if (name == "purchase")
            {
                // Purchase needs a signed-in gamer on CurrentPad who is on Live and allowed to buy
                // content; each failed check shows its own error message instead.
                if (Gamer.SignedInGamers.Count > 0)
                {
                    if (Gamer.SignedInGamers[Parent.CurrentPad] != null)
                    {
                        if (Gamer.SignedInGamers[Parent.CurrentPad].IsSignedInToLive)
                        {
                            if (Gamer.SignedInGamers[Parent.CurrentPad].Privileges.AllowPurchaseContent)
                            {
                                Guide.ShowMarketplace(Parent.CurrentPad);
                            }
                            else
                            {
                                Parent.Handler_Message.NewMsg("Error", "You must have permission", "to purchase content");
                            }
                        }
                        else
                        {
                            Parent.Handler_Message.NewMsg("Error", "You must be signed in to live");
                        }
                    }
                    else
                    {
                        Parent.Handler_Message.NewMsg("Error", "You must be signed in");
                    }
                }
                else
                {
                    Parent.Handler_Message.NewMsg("Error", "You must be signed in");
                }
            }

            if (name == "exit")
            {
                Parent.Parent.Exit();
            }

            if(name == "credits")
            {
                // Only raises the flag; Update shows and closes the credits overlay and holds back
                // button input meanwhile.
                ShowingCredits = true;
            }

            if (name == "gallery")
            {
                // Clears the old items and replaces running modifiers with a scale modifier on
                // each current text animation, then adds World 1 to World 9 in three columns at x
                // 300, 630 and 960 and rows at y 200, 300 and 400.
                Buttons.Clear_Buttons(1000);
                Buttons.AniEngine.ClearAllMods();
                for (int look = 0; look < Buttons.TextAni.Count; look++)
                {
                    Buttons.AniEngine.Add(new BelreRo.Modifyers.ModifyerScale(Buttons.TextAni[look], 0, 100, 800, BelreRo.ModifyerEffects.None));
                }

                Buttons.Add_Menu_Item("World 1", new Vector2(300, 200));
                Buttons.Add_Menu_Item("World 2", new Vector2(300, 300));
                Buttons.Add_Menu_Item("World 3", new Vector2(300, 400));
                Buttons.Add_Menu_Item("World 4", new Vector2(630, 200));
                Buttons.Add_Menu_Item("World 5", new Vector2(630, 300));
                Buttons.Add_Menu_Item("World 6", new Vector2(630, 400));
                Buttons.Add_Menu_Item("World 7", new Vector2(960, 200));
                Buttons.Add_Menu_Item("World 8", new Vector2(960, 300));
                Buttons.Add_Menu_Item("World 9", new Vector2(960, 400));
                CurrentMenu = "gallery";
                // Only the gallery switches the sound mode when its grid opens; the play grid
                // leaves it until a world starts.
                Parent.Hander_Sound.setmode("gallery");
                return;
            }

            if (name == "play")
            {
				Buttons.Clear_Buttons(100);
                Buttons.AniEngine.ClearAllMods();
                for (int look = 0; look < Buttons.TextAni.Count; look++)
                {
                    Buttons.AniEngine.Add(new BelreRo.Modifyers.ModifyerScale(Buttons.TextAni[look], 0, 100, 800, BelreRo.ModifyerEffects.None));
                }

                Buttons.Add_Menu_Item("World 1", new Vector2(300, 200));
                Buttons.Add_Menu_Item("World 2", new Vector2(300, 300));
                Buttons.Add_Menu_Item("World 3", new Vector2(300, 400));
                Buttons.Add_Menu_Item("World 4", new Vector2(630, 200));
                Buttons.Add_Menu_Item("World 5", new Vector2(630, 300));
                Buttons.Add_Menu_Item("World 6", new Vector2(630, 400));
                Buttons.Add_Menu_Item("World 7", new Vector2(960, 200));
                Buttons.Add_Menu_Item("World 8", new Vector2(960, 300));
                Buttons.Add_Menu_Item("World 9", new Vector2(960, 400));
                
                CurrentMenu = "levelselect";
                return;
            }

            if (name == "back")
            {
                // Back rebuilds the main menu items but leaves CurrentMenu unchanged.
                Buttons.Clear_Buttons(1000);
                Buttons.AniEngine.ClearAllMods();
                for (int look = 0; look < Buttons.TextAni.Count; look++)
                {
                    Buttons.AniEngine.Add(new BelreRo.Modifyers.ModifyerScale(Buttons.TextAni[look], 0, 100, 800, BelreRo.ModifyerEffects.None));
                }
                
                Buttons.Add_Menu_Item("Play");
                Buttons.Add_Menu_Item("Gallery");

                if (Guide.IsTrialMode)
                {
                    Buttons.Add_Menu_Item("purchase");
                }
                Buttons.Add_Menu_Item("Credits");
                Buttons.Add_Menu_Item("Exit");
                return;
            }

            // Cleared for every name that reaches this point, so the demo flag stays set only if
            // the world started below raises it again.
            Parent.IsNotavalibleindemo = false;
            for (int cnt = 1; cnt < 10; cnt++)
            {
                if (name == "world " + cnt)
                {
                    // The same world names serve both grids: in "levelselect" they start the
                    // world, in any other state they open its gallery picture.
                    if (CurrentMenu == "levelselect")
                    {
                        int worldscompleted = 0;

                        foreach (bool completed in WorldsCompleted)
                            if (completed)worldscompleted++;

                        // Picking world 5 with fewer than eight completed worlds does nothing.
                        if (name == "world 5" && worldscompleted < 8)
                        {

                        }
                        else
                        {
                            Parent.Hander_Sound.setmode("game");

                            // In trial mode a world past its first level still loads, but
                            // IsNotavalibleindemo is raised and Notavalibeindemotime is set to
                            // 4000.
                            if (!Guide.IsTrialMode)
                            {
                                Parent.IsNotavalibleindemo = false;
                            }
                            else if (Worlds[cnt - 1] > 1 && Guide.IsTrialMode)
                            {
                                Parent.IsNotavalibleindemo = true;
                                Parent.Notavalibeindemotime = 4000;
                                

                            }
							// World 1 at level 1 loads "levels\level1.lvl"; the load must come
							// before the enemy reset loop below, which reads the enemy slots and
							// start points it fills in.
							Parent.Hander_Level_Saving_And_Loading.LoadLevel("levels" + "\\" + "level" + ((cnt-1)*6+Worlds[cnt - 1]) + ".lvl", Parent.Hander_Storage_Device.MainDevice);
                            CurrentWorld = Convert.ToByte(cnt - 1);
                            Parent.ResetLevel();
                            Parent.Ufo_Pos = new Vector2(-300, 50);
                            Parent.Ufo_Vel = new Vector2(10, 0);
                            Parent.GameMode = true;
                            Parent.PlayerOne.Reset();

                            // Each non-empty enemy slot is moved back to the start location
                            // LoadLevel stored for it.
                            for (int lookenemy = 0; lookenemy < Parent.EnemyPointer; lookenemy++)
                            {
                                if (Parent.Enemys[lookenemy] != null)
                                {
                                    Parent.Enemys[lookenemy].Reset(ref Parent.Level_Editor_Enemys_StartLoc[lookenemy]);
                                }
                            }
                        }

                    }
                    else
                    {
                        showingGalleryPic = true;
                    }
                }
            }
        }

        public void OnMenuCleared()
        {
            // Outside the main menu, a cleared list queues a ModifyerScale with arguments 1, 0 and
            // 1000 on every text animation.
            if (CurrentMenu != "mainmenu")
            {
                for (int look = 0; look < Buttons.TextAni.Count; look++)
                {
                    Buttons.AniEngine.Add(new BelreRo.Modifyers.ModifyerScale(Buttons.TextAni[look], 1, 0, 1000, BelreRo.ModifyerEffects.None));
                }
            }
            
        }

        public void UpdateMainMenu()
        {

        }

        public void UpdateGallery()
        {
            if (showingGalleryPic)
            {
                // The picture closes on keyboard A, B or Y, pad Y held, or a fresh pad A, B or
                // Start press.
                if ((Parent.kb.IsKeyDown(Keys.Y) || Parent.Pad1.Buttons.Y == ButtonState.Pressed) ||
                    (Parent.kb.IsKeyDown(Keys.A) || (Parent.Pad1.Buttons.A == ButtonState.Pressed && Parent.LastPad1.Buttons.A == ButtonState.Released)) ||
                    (Parent.kb.IsKeyDown(Keys.B) || (Parent.Pad1.Buttons.B == ButtonState.Pressed && Parent.LastPad1.Buttons.B == ButtonState.Released)) ||
                    (Parent.Pad1.Buttons.Start == ButtonState.Pressed && Parent.LastPad1.Buttons.Start == ButtonState.Released))
                {
                    showingGalleryPic = false;
                    // Stops the same A press from reaching the buttons and reopening the picture.
                    Parent.LastPad1 = Parent.Pad1;
                }

            }
            else
            {
                // With no picture open, Y returns to the main menu, leaves game mode and sets the
                // sound mode back to "menu".
                if (Parent.kb.IsKeyDown(Keys.Y) || Parent.Pad1.Buttons.Y == ButtonState.Pressed)
                {
                    CurrentMenu = "mainmenu";
                    Buttons.Clear();
                    Buttons.Add_Menu_Item("Play");
                    Buttons.Add_Menu_Item("Gallery");
                    if (Guide.IsTrialMode)
                    {
                        Buttons.Add_Menu_Item("Purchase");
                    }
                    Buttons.Add_Menu_Item("Credits");
                    Buttons.Add_Menu_Item("Exit");
                    Parent.GameMode = false;
                    Parent.Hander_Sound.setmode("menu");
                }
            }
        }

        public void DrawGallery()
        {

        }

    }
}
