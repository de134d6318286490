/*
 * Checks the main menu from the splash screen on: the items it lists, how its selection moves, and
 * the credits, gallery and exit choices. Each test opens its own Session, which runs the game one
 * frame at a time, and Start leaves the splash and waits for the storage device. Screens are told
 * apart by drawing a frame, reading one pixel and comparing it with the top-left pixel of a
 * texture. The Session only holds keyboard keys, so a pad press is made by setting Pad1 and
 * calling Menu.Update directly.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace EvsaVex.Tests
{
    public class MenuTests
    {
        [Fact]
        public void EnterLeavesTheSplashForTheMainMenuAndWritesTheSave()
        {
            string device;
            using (Session session = new Session())
            {
                // Before Start the splash is up and the button list is empty, and the back buffer
                // is 1280 by 720.
                Assert.Empty(session.Items);
                Assert.Equal(1280, session.Game.GraphicsDevice.Viewport.Width);
                Assert.Equal(720, session.Game.GraphicsDevice.Viewport.Height);
                session.Start();
                Assert.Equal(new[] { "Play", "Gallery", "Purchase", "Credits", "Exit" }, session.Items);
                // GotDevice reads 2 once the selector has handed back a device folder.
                // ServiceTests shows it reading 1 when no device comes back and 0 when the device
                // is lost.
                Assert.Equal(2, session.Engine.Hander_Storage_Device.GotDevice);
                Assert.Contains("<boolean>false</boolean>", File.ReadAllText(session.SaveFile));

                session.Engine.Menu.WorldsCompleted[2] = true;
                // The save is made with WorldsCompleted[2] set, and a second Session is opened on
                // the same folder, which Dispose leaves in place, to show that the flags survive a
                // restart.
                session.Engine.Hander_Player_Saving_And_Loading.SaveLevel(GameEngineClass.PlayerSaveFile, session.Engine.Hander_Storage_Device.MainDevice);
                device = session.Device;
            }
            using (Session session = new Session(device))
            {
                session.Start();
                Assert.True(session.Engine.Menu.WorldsCompleted[2]);
                Assert.False(session.Engine.Menu.WorldsCompleted[1]);

                // A corrupt save is passed over.
                File.WriteAllText(session.SaveFile, "<PlayerDatuma>");
                // After the failed load, the flag read from the earlier save is still set in
                // memory.
                session.Engine.Hander_Player_Saving_And_Loading.LoadLevel(GameEngineClass.PlayerSaveFile, session.Engine.Hander_Storage_Device.MainDevice);
                Assert.True(session.Engine.Menu.WorldsCompleted[2]);
            }
        }

        [Fact]
        public void ItemsGrowInAndTheSelectionWraps()
        {
            using (Session session = new Session())
            {
                session.Start();
                MenuHanderClass buttons = session.Engine.Menu.Buttons;
                // Right after Start the first item is still growing. Seventy frames of 16.7 ms,
                // about 1.2 s, bring it to full scale.
                Assert.True(buttons.TextAni[0]._Text_Animation[0].Scale < 1);
                session.Frames(70);
                Assert.Equal(1, buttons.TextAni[0]._Text_Animation[0].Scale);

                // With five items, Up from option 0 wraps to option 4 and Down wraps back to 0.
                // Right steps forward the same way Down does.
                session.Press(Keys.Up);
                Assert.Equal(4, buttons.Current_Option);
                session.Press(Keys.Down);
                Assert.Equal(0, buttons.Current_Option);
                session.Press(Keys.Right);
                Assert.Equal(1, buttons.Current_Option);
            }
        }

        [Fact]
        public void CreditsCoverTheMenuUntilBIsPressed()
        {
            using (Session session = new Session())
            {
                session.Start();
                session.Choose("Credits");
                // While the credits cover the menu, Down leaves Current_Option unchanged. After B,
                // the same key moves it on by one.
                int option = session.Engine.Menu.Buttons.Current_Option;
                session.Press(Keys.Down);
                Assert.Equal(option, session.Engine.Menu.Buttons.Current_Option);

                session.Press(Keys.B, Keys.Down);
                Assert.Equal(option + 1, session.Engine.Menu.Buttons.Current_Option);

                // The pad's A closes them, and the same press does not open them again.
                session.Press(Keys.Up, Keys.Enter);
                session.Engine.Pad1 = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A);
                session.Engine.Menu.Update(16);
                // The pixel at (10,10) matches the top-left of MenuSelectScreen, which shows the
                // credits were closed by A and not reopened by the same press.
                Assert.Equal(Session.Colour(session.Engine.Menu.MenuSelectScreen), session.Pixel(10, 10));
            }
        }

        [Fact]
        public void GalleryShowsACompletedWorldsPictureAndLocksTheOthers()
        {
            using (Session session = new Session())
            {
                session.Start();
                session.Choose("Gallery");
                // The gallery lists nine worlds, with the ninth at index 8, and it plays track 2.
                Assert.Equal("World 9", session.Items[8]);
                Assert.Equal(2, session.Engine.Hander_Sound.currenttrack);

                // Only world 2's flag is set. Enter on World 1 must not show Pics[0], while B,
                // Down and Enter on World 2 show Pics[1] at the screen centre, and the pad's A
                // then closes it.
                session.Engine.Menu.WorldsCompleted[1] = true;
                session.Press(Keys.Enter);
                Assert.NotEqual(Session.Colour(session.Engine.Pics[0]), session.Pixel(640, 360));
                session.Press(Keys.B, Keys.Down, Keys.Enter);
                Assert.Equal(Session.Colour(session.Engine.Pics[1]), session.Pixel(640, 360));
                session.Engine.Pad1 = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A);
                session.Engine.Menu.Update(16);
                Assert.NotEqual(Session.Colour(session.Engine.Pics[1]), session.Pixel(640, 360));

                // Y returns to the main menu at once, but the track only changes back to 0 after
                // the next frame.
                session.Press(Keys.Y);
                Assert.Equal(new[] { "Play", "Gallery", "Purchase", "Credits", "Exit" }, session.Items);
                session.Frames(1);
                Assert.Equal(0, session.Engine.Hander_Sound.currenttrack);
            }
        }

        [Fact]
        public void ExitClosesTheGame()
        {
            using (Session session = new Session())
            {
                bool exited = false;
                // The game's Exiting event records that choosing Exit shut the game down.
                session.Game.Exiting += (sender, args) => exited = true;
                session.Start();
                session.Choose("Exit");
                Assert.True(exited);
            }
        }
    }
}
