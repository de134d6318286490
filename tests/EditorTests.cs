/*
 * Drives the level editor with key presses in a Session, saves the edited first level to the
 * session's device folder, then reloads that file through the level loader to check that each edit
 * came through. It ends by making the save target unwritable. The session owns both the running
 * game and the device folder, and the asserts read engine fields directly.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace EvsaVex.Tests
{
    public class EditorTests
    {
        [Fact]
        public void AnEditedLevelIsSavedToTheDeviceAndReadsBack()
        {
            using (Session session = new Session())
            {
                GameEngineClass engine = session.Engine;
                session.Start();
                // Holding L for two frames switches the engine into editor mode before any menu
                // choice is made.
                session.Hold(Keys.L, 2);
                Assert.True(engine.LevelEditorMode);
                session.Choose("Play");
                session.Choose("World 1", 1);

                // Tile (0,0): type 0 to 1, collected, a new enemy turned to id 2.
                session.Press(Keys.T, Keys.C, Keys.E, Keys.E);
                // The start moves to tile (1,0); the enemy of tile (0,5) goes 1, 2, 3, off.
                session.Press(Keys.Right, Keys.P, Keys.Left, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.E, Keys.E, Keys.E, Keys.S);
                Assert.Equal("Level Editor", engine.Handler_Message.Title);

                // Clearing tile (0,0) and the start in memory first means the asserts below can
                // only pass if these values come back from the saved file.
                engine._Tiles[0, 0] = new TileStruct();
                engine.StartLoc = Vector2.Zero;
                string file = Path.Combine(AppContext.BaseDirectory, "Content", "levels", "edited.lvl");
                // The loader is given a path under Content and a null device, so the saved file is
                // copied there first and deleted once it has been read.
                File.Copy(Path.Combine(session.Device, "Levels", "level1.lvl"), file, true);
                engine.Hander_Level_Saving_And_Loading.LoadLevel("levels\\edited.lvl", null);
                File.Delete(file);

                Assert.Equal(1, engine._Tiles[0, 0]._Type);
                Assert.True(engine._Tiles[0, 0]._Collected);
                Assert.Equal(new Vector2(125, 5), engine.StartLoc);
                Assert.Equal(3, engine.EnemyPointer);
                Assert.Null(engine.Enemys[0]);
                Assert.Equal(2, engine.Enemys[2]._Id);
                Assert.Equal(new Vector2(25, 25), engine.Level_Editor_Enemys_StartLoc[2]);

                // A save that cannot be written is not said to be saved.
                File.Delete(Path.Combine(session.Device, "Levels", "level1.lvl"));
                // A folder with the file's name makes opening level1.lvl for writing fail.
                Directory.CreateDirectory(Path.Combine(session.Device, "Levels", "level1.lvl"));
                session.Press(Keys.Enter, Keys.S);
                Assert.Equal(new[] { "Could not save level1.lvl to the device" }, engine.Handler_Message.Lines);
            }
        }
    }
}
