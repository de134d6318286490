/*
 * Checks the services under the menus: sign-in and purchase messages, the storage device folder,
 * the clearing of menu items, a scale modifier, controller rumble and the music tracks. Sign-in
 * works through GamerServicesComponent, which puts a local profile in slot 0 on the update after
 * ShowSignIn. The storage selector creates its folder at once and answers no device when that
 * fails. Some tests build parts on their own, such as an AnimationEngine or a ProfileHandlerClass,
 * and one reads a private field by reflection.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using BelreRo;
using BelreRo.Modifyers;
using Xunit;

namespace EvsaVex.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void PurchaseGivesTheSignInMessagesAndTheProfileIsFollowed()
        {
            using (Session session = new Session())
            {
                GameEngineClass engine = session.Engine;
                session.Start();
                session.Frames(70);
                // By now the sign-in pane has put a local profile in slot 0. That profile is never
                // signed in to Live, so Purchase shows the Live message.
                Assert.Equal(1, Gamer.SignedInGamers.Count);
                session.Choose("Purchase", 1);
                Assert.Equal(new[] { "You must be signed in to live" }, engine.Handler_Message.Lines);
                session.Press(Keys.Enter);

                // The save is written with world 5 complete and the flag is then cleared in
                // memory, so only a reload can set it again.
                engine.Menu.WorldsCompleted[4] = true;
                engine.Hander_Player_Saving_And_Loading.SaveLevel(GameEngineClass.PlayerSaveFile, engine.Hander_Storage_Device.MainDevice);
                engine.Menu.WorldsCompleted[4] = false;
                // Emptying slot 0 drops Count to 0, and the purchase path then reports that nobody
                // is signed in at all.
                Gamer.SignedInGamers.Gamers[0] = null;
                engine.Menu.OnButtonClicked("purchase");
                Assert.Equal(new[] { "You must be signed in" }, engine.Handler_Message.Lines);

                session.Frames(1);
                Assert.Equal("Signed Out", engine.Handler_Message.Title);
                // The pane signs the profile in again, and its save is loaded again.
                session.Frames(2);
                Assert.Equal(1, Gamer.SignedInGamers.Count);
                Assert.True(engine.Menu.WorldsCompleted[4]);
            }
        }

        [Fact]
        public void TheDeviceIsAskedForAgainWhenRemovedAndFlaggedWhenDeclined()
        {
            // GetTempFileName creates a file, so no folder can be made beneath it. The selector
            // catches the IOException and returns no device, so GotDevice reads 1 and the menu's
            // colour is not what is drawn at (10,10).
            using (Session session = new Session(Path.Combine(Path.GetTempFileName(), "device")))
            {
                session.Start();
                Assert.Equal(1, session.Engine.Hander_Storage_Device.GotDevice);
                Assert.NotEqual(Session.Colour(session.Engine.Menu.MenuSelectScreen), session.Pixel(10, 10));
            }
            using (Session session = new Session())
            {
                session.Start();
                Assert.Equal(Session.Colour(session.Engine.Menu.MenuSelectScreen), session.Pixel(10, 10));
                // Deleting the folder makes IsConnected false. One frame later GotDevice is 0, and
                // within ten frames the selector has created the folder again and GotDevice is 2.
                Directory.Delete(session.Device, true);
                session.Frames(1);
                Assert.Equal(0, session.Engine.Hander_Storage_Device.GotDevice);
                session.Frames(10);
                Assert.Equal(2, session.Engine.Hander_Storage_Device.GotDevice);
                Assert.True(Directory.Exists(session.Device));
            }
        }

        [Fact]
        public void ClearButtonsShrinksTheOldItemsAndGrowsTheNewOnesWhenCleared()
        {
            using (Session session = new Session())
            {
                session.Start();
                session.Frames(70);
                int cleared = 0;
                session.Engine.Menu.Buttons.ClearedMenu += () => cleared++;
                // After only 30 frames, old and new items are both listed, 5 + 9 = 14. The old
                // first item is part-way shrunk, the new ones are at scale 0, and ClearedMenu has
                // not been raised yet.
                session.Choose("Gallery", 30);
                Assert.Equal(14, session.Items.Length);
                Assert.InRange(session.Engine.Menu.Buttons.TextAni[0]._Text_Animation[0].Scale, 0.01f, 0.99f);
                Assert.Equal(0, session.Engine.Menu.Buttons.TextAni[5]._Text_Animation[0].Scale);
                Assert.Equal(0, cleared);

                // Forty frames later the five old items are gone, leaving nine, and ClearedMenu
                // has fired once. Seventy more frames grow the new first item to 1.
                session.Frames(40);
                Assert.Equal(9, session.Items.Length);
                Assert.Equal(1, cleared);
                session.Frames(70);
                Assert.Equal(1, session.Engine.Menu.Buttons.TextAni[0]._Text_Animation[0].Scale);
            }
        }

        [Fact]
        public void ModifyerScaleWaitsItsDelayThenScalesOverItsTime()
        {
            using (Session session = new Session())
            {
                TextAnimation item = new TextAnimation(session.Engine.Hander_Font.DebugFont, "ab", Vector2.Zero);
                ModifyerScale shrink = new ModifyerScale(item, 0, 100, 800, ModifyerEffects.None);
                AnimationEngine engine = new AnimationEngine();
                engine.Add(shrink);
                // The asserts show a 100 ms wait followed by a fall from 1 to 0 over 800 ms on
                // each letter. At 500 ms, 400 of the 800 ms have passed, giving 0.5, and at 1000
                // ms the scale is 0 and the modifier is finished.
                engine.Update(100);
                Assert.Equal(1, item._Text_Animation[1].Scale);
                engine.Update(400);
                Assert.Equal(0.5f, item._Text_Animation[1].Scale);
                Assert.False(shrink.Finished);
                engine.Update(500);
                Assert.Equal(0, item._Text_Animation[0].Scale);
                Assert.True(shrink.Finished);
            }
        }

        [Fact]
        public void RumbleIsScaledByTheLevelAndStoppedWithoutAController()
        {
            using (Session session = new Session())
            {
                ProfileHandlerClass profile = new ProfileHandlerClass(session.Game);
                // Rumble_Large_Amount is private, so it is read by reflection.
                FieldInfo amount = typeof(ProfileHandlerClass).GetField("Rumble_Large_Amount", BindingFlags.NonPublic | BindingFlags.Instance);
                profile.RumbleLevel = 5;
                // A motor takes a new amount only once a call has marked it free.
                profile.SetLRumble(0.8f, 500);
                Assert.Equal(0f, amount.GetValue(profile));
                profile.SetLRumble(0.8f, 500, false);
                // At RumbleLevel 5, the 0.8 asked for is stored as 0.4. A further call while the
                // motor runs leaves its 500 ms unchanged.
                Assert.Equal(0.4f, amount.GetValue(profile));
                Assert.Equal(500, profile.Rumble_Large_Time);
                profile.SetLRumble(1, 900);
                Assert.Equal(500, profile.Rumble_Large_Time);

                GameTime time = new GameTime(TimeSpan.FromSeconds(2), TimeSpan.FromMilliseconds(16));
                // One check with 16 ms elapsed stops the motor: the amount reads 0 and the time
                // reads -16.
                profile.CheckRumbe(ref time);
                Assert.Equal(0f, amount.GetValue(profile));
                Assert.Equal(-16, profile.Rumble_Large_Time);
            }
        }

        [Fact]
        public void MusicFollowsTheModeAndANewCueFollowsAnEndedTrack()
        {
            using (Session session = new Session())
            {
                SoundSystem sound = session.Engine.Hander_Sound;
                Assert.Equal(0, sound.currenttrack);
                // Track 0 plays from the start. After setmode("game"), a frame has to pass before
                // track 1 is current and playing.
                Assert.True(sound.Tracks[0].IsPlaying);

                sound.setmode("game");
                session.Frames(1);
                Assert.Equal(1, sound.currenttrack);
                Cue first = sound.Tracks[1];
                Assert.True(first.IsPlaying);
                // After 150 frames, about 2.5 s, Tracks[1] holds a different Cue from the first
                // one, and that Cue is playing.
                session.Frames(150);
                Assert.NotSame(first, sound.Tracks[1]);
                Assert.True(sound.Tracks[1].IsPlaying);

                // The editor's mode goes round the three tracks; the second game mode plays one of them.
                sound.setmode("gallery");
                session.Frames(1);
                sound.setmode("leveleditor");
                session.Frames(1);
                Assert.Equal(0, sound.currenttrack);
                sound.setmode("game2");
                session.Frames(1);
                Assert.True(sound.Tracks[sound.currenttrack].IsPlaying);
            }
        }
    }
}
