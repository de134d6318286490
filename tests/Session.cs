using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using EvsaVex;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvsaVex.Tests
{
    /// <summary>
    /// Runs the game as Program does, one frame at a time, with keys held through MonoGame's own
    /// keyboard list and the storage device in a folder of its own.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public readonly Game1 Game = new Game1();
        public readonly string Device;

        public Session(string device = null)
        {
            Device = device ?? Directory.CreateTempSubdirectory("device").FullName;
            Environment.SetEnvironmentVariable("STORAGE_DEVICE_PATH", Device);
            // Nobody is signed in when a game starts.
            Gamer.SignedInGamers.Gamers[0] = null;
            Guide.IsVisible = false;
            Game.RunOneFrame();
        }

        public GameEngineClass Engine
        {
            get { return Game.Engine; }
        }

        public string SaveFile
        {
            get { return Path.Combine(Device, "Levels", GameEngineClass.PlayerSaveFile); }
        }

        static List<Keys> HeldKeys
        {
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // One update of 16.7 ms a frame, however long the last frame took.
                Game.ResetElapsedTime();
                Game.RunOneFrame();
            }
        }

        public void Hold(Keys key, int frames)
        {
            HeldKeys.Add(key);
            Frames(frames);
            HeldKeys.Remove(key);
            Frames(1);
        }

        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Hold(key, 1);
            }
        }

        /// <summary>
        /// Leaves the splash screen and waits for the storage device.
        /// </summary>
        public void Start()
        {
            Press(Keys.Enter);
            Frames(10);
        }

        /// <summary>
        /// Chooses a main menu item and waits until the items that replace it are in.
        /// </summary>
        public void Choose(string item, int frames = 70)
        {
            MenuHanderClass buttons = Engine.Menu.Buttons;
            while (buttons.TextAni[buttons.Current_Option]._Text != item)
            {
                Press(Keys.Down);
            }
            Press(Keys.Enter);
            Frames(frames);
        }

        public string[] Items
        {
            get { return Engine.Menu.Buttons.TextAni.Select(item => item._Text).ToArray(); }
        }

        /// <summary>
        /// Draws a frame as Game1 does and reads one pixel of it.
        /// </summary>
        public Color Pixel(int x, int y)
        {
            Game.GraphicsDevice.Clear(Color.CornflowerBlue);
            GameTime time = Engine.GloableTime;
            Engine.Draw(ref time);
            Color[] data = new Color[1];
            Game.GraphicsDevice.GetBackBufferData(new Rectangle(x, y, 1, 1), data, 0, 1);
            return data[0];
        }

        public static Color Colour(Texture2D texture)
        {
            Color[] data = new Color[1];
            texture.GetData(0, new Rectangle(0, 0, 1, 1), data, 0, 1);
            return data[0];
        }

        /// <summary>
        /// Disposing a game shuts OpenAL down but leaves MonoGame's sound system marked as started,
        /// so the next game's sounds would fail: the mark is set back.
        /// </summary>
        public void Dispose()
        {
            Game.Dispose();
            FieldInfo state = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            state.SetValue(null, Enum.ToObject(state.FieldType, 0));
        }
    }
}
