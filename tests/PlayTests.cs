/*
 * Plays the level select and the first world from the menu. It checks the level loaded for World
 * 1, tile collection, stage clear, the trial-mode demo block, enemy contact, the dropped bonus,
 * and how the level loader reads a file written here. PlayWorldOne opens and starts a Session,
 * then enters World 1 with one frame's wait. CollectAll marks every tile collected so that the
 * next frames finish the stage. Tests that write level files put them under Content/levels, where
 * LoadLevel reads when it is given a null device, and delete them afterwards.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace EvsaVex.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// The caller owns the returned Session and disposes it.
        /// </summary>
        static Session PlayWorldOne()
        {
            Session session = new Session();
            session.Start();
            session.Choose("Play");
            session.Choose("World 1", 1);
            return session;
        }

        static void CollectAll(GameEngineClass engine)
        {
            // Covers every column below _Max_Tile_Hoz and every row below _Max_Tile_Ver, so every
            // tile of the grid ends up collected.
            for (int x = 0; x < engine._Max_Tile_Hoz; x++)
            {
                for (int y = 0; y < engine._Max_Tile_Ver; y++)
                {
                    engine._Tiles[x, y]._Collected = true;
                }
            }
        }

        [Fact]
        public void WorldOneLoadsItsLevelAndWalkingCollectsTiles()
        {
            using (Session session = PlayWorldOne())
            {
                GameEngineClass engine = session.Engine;
                Assert.True(engine.GameMode);
                Assert.Equal(1, engine.Hander_Sound.currenttrack);
                // level1 holds twelve tiles to collect and two enemies. The player starts at
                // StartLoc with nothing completed yet.
                Assert.Equal(12, engine.TilesToCollect);
                Assert.Equal(2, engine.EnemyPointer);
                Assert.Equal(engine.StartLoc, engine.PlayerOne._Pos);
                Assert.Equal(0, engine.Hander_Level_Saving_And_Loading.PercentCompleate);

                // Tile (0,3) of level1 lies straight below the start.
                session.Hold(Keys.Down, 70);
                Assert.True(engine._Tiles[0, 3]._Collected);
                // Collecting one of twelve tiles gives 100 / 12 ≈ 8.333 percent, which is compared
                // to three decimal places.
                Assert.Equal(100f / 12, engine.Hander_Level_Saving_And_Loading.PercentCompleate, 3);

                session.Press(Keys.Y);
                Assert.False(engine.GameMode);
                Assert.Equal("Play", session.Items[0]);
                Assert.Equal(0, engine.Hander_Sound.currenttrack);
            }
        }

        [Fact]
        public void WorldFiveOpensAndTheHiddenOverlayShowsOnceEightWorldsAreCompleted()
        {
            using (Session session = new Session())
            {
                GameEngineClass engine = session.Engine;
                session.Start();
                session.Choose("Play");
                // With worlds 1 to 7 complete, the level select still shows its own top-left
                // colour, and choosing World 5 does not start a game.
                for (int world = 0; world < 7; world++)
                {
                    engine.Menu.WorldsCompleted[world] = true;
                }
                Assert.Equal(Session.Colour(engine.Menu.LevelSelectScreen), session.Pixel(10, 10));
                session.Choose("World 5", 1);
                Assert.False(engine.GameMode);

                // Setting an eighth completed world changes the pixel at (10,10), and Enter on
                // World 5 then starts play.
                engine.Menu.WorldsCompleted[7] = true;
                Assert.NotEqual(Session.Colour(engine.Menu.LevelSelectScreen), session.Pixel(10, 10));
                session.Press(Keys.Enter);
                Assert.True(engine.GameMode);
            }
        }

        [Fact]
        public void StageClearAdvancesTheWorldAndTheDemoShutsStageTwo()
        {
            using (Session session = PlayWorldOne())
            {
                GameEngineClass engine = session.Engine;
                CollectAll(engine);
                // Two frames after every tile is collected, play has ended, world one's stage
                // counter reads 2 and the menu track is back.
                session.Frames(2);
                Assert.False(engine.GameMode);
                Assert.Equal(2, engine.Menu.Worlds[0]);
                Assert.Equal(0, engine.Hander_Sound.currenttrack);

                session.Press(Keys.Enter);
                Assert.True(engine.GameMode);
                Assert.True(engine.IsNotavalibleindemo);
                // A few frames have passed since the block began, so its time sits just under 4000
                // ms. While it is up, holding Right leaves the player in place.
                Assert.InRange(engine.Notavalibeindemotime, 3900, 4000);
                Vector2 start = engine.PlayerOne._Pos;
                session.Hold(Keys.Right, 10);
                Assert.Equal(start, engine.PlayerOne._Pos);

                // With 50 ms left, five frames of 16.7 ms, about 83 ms, run the block out, and
                // play ends with it.
                engine.Notavalibeindemotime = 50;
                session.Frames(5);
                Assert.False(engine.IsNotavalibleindemo);
                Assert.False(engine.GameMode);
            }
        }

        [Fact]
        public void TheSixthStageCompletesTheWorldAndWritesTheSave()
        {
            // Guide is static and shared by every test, so trial mode is turned off only inside
            // this test and restored in finally. Session's assembly attribute keeps tests from
            // running in parallel.
            Guide.IsTrialMode = false;
            try
            {
                using (Session session = new Session())
                {
                    GameEngineClass engine = session.Engine;
                    session.Start();
                    session.Choose("Play");
                    // Setting world one to stage 6 before choosing it loads a stage with one
                    // enemy, and outside trial mode there is no demo block.
                    engine.Menu.Worlds[0] = 6;
                    session.Choose("World 1", 1);
                    Assert.False(engine.IsNotavalibleindemo);
                    Assert.Equal(1, engine.EnemyPointer);

                    CollectAll(engine);
                    session.Frames(2);
                    Assert.False(engine.GameMode);
                    // Finishing that stage marks world one complete, resets its stage to 1 and
                    // writes true into the save file.
                    Assert.True(engine.Menu.WorldsCompleted[0]);
                    Assert.Equal(1, engine.Menu.Worlds[0]);
                    Assert.Contains("<boolean>true</boolean>", File.ReadAllText(session.SaveFile));
                }
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void AnEnemySendsThePlayerBackUnlessItIsHarmless()
        {
            using (Session session = PlayWorldOne())
            {
                GameEngineClass engine = session.Engine;
                // While bonus 1 has 5000 ms left, touching an enemy does not put the player back
                // at StartLoc. Once its time is 0, the same contact does.
                engine.PlayerOne.Setbonuss(1, 5000);
                engine.PlayerOne._Pos = engine.Enemys[0]._Pos;
                session.Frames(1);
                Assert.NotEqual(engine.StartLoc, engine.PlayerOne._Pos);

                engine.PlayerOne.BonussTime[1] = 0;
                engine.PlayerOne._Pos = engine.Enemys[0]._Pos;
                session.Frames(1);
                Assert.Equal(engine.StartLoc, engine.PlayerOne._Pos);
            }
        }

        [Fact]
        public void TheUfoDropsABonusThatThePlayerPicksUp()
        {
            using (Session session = PlayWorldOne())
            {
                GameEngineClass engine = session.Engine;
                engine.PlayerOne._Pos = new Vector2(0, 510);
                // The cap of 150 frames, about 2.5 s, keeps the wait finite if no bonus drops. The
                // asserts expect the drop to land with Y between 130 and 200.
                for (int frame = 0; frame < 150 && engine.Bonuss.Count == 0; frame++)
                {
                    session.Frames(1);
                }
                bonusClass bonus = Assert.Single(engine.Bonuss);
                Assert.InRange(bonus.Pos.Y, 130, 200);

                // Moving the bonus onto the player's position plus DrawOffset lets the next frame
                // pick it up. The bonus dies, leaves the list and sets a bonus time above 9000 ms.
                bonus.Pos = engine.PlayerOne._Pos + engine.DrawOffset;
                session.Frames(1);
                Assert.False(bonus.Alive);
                Assert.Empty(engine.Bonuss);
                Assert.Contains(engine.PlayerOne.BonussTime, time => time > 9000);
            }
        }

        [Fact]
        public void LevelDataReadsTilesXThenYAndKeepsEmptyEnemySlots()
        {
            using (Session session = PlayWorldOne())
            {
                GameEngineClass engine = session.Engine;
                Datuma level = new Datuma(engine);
                // Of the sixty tile bytes, only index 1 is set. The load puts type 2 at [0,1] and
                // not at [1,0], so the second index, y, runs fastest as the bytes are read.
                level.IdTiles = new byte[60];
                level.IdTiles[1] = 2;
                level.NumberOfEnemys = 2;
                // Slot 0, with byte 1 and start (-1,-1), comes back null. Slot 1, with byte 0,
                // comes back with id 3 and keeps its start of (300,300).
                level.EnemyStartLoc = new[] { new Vector2(-1, -1), new Vector2(300, 300) };
                level.Enemys = new byte[] { 1, 0 };
                string file = Path.Combine(AppContext.BaseDirectory, "Content", "levels", "rules.lvl");
                using (Stream stream = File.Create(file))
                {
                    new XmlSerializer(typeof(Datuma)).Serialize(stream, level);
                }

                engine.Hander_Level_Saving_And_Loading.LoadLevel("levels\\rules.lvl", null);
                File.Delete(file);
                Assert.Equal(2, engine._Tiles[0, 1]._Type);
                Assert.Equal(0, engine._Tiles[1, 0]._Type);
                Assert.Null(engine.Enemys[0]);
                Assert.Equal(3, engine.Enemys[1]._Id);
                Assert.Equal(new Vector2(300, 300), engine.Level_Editor_Enemys_StartLoc[1]);
            }
        }
    }
}
