/*
 * Moves a level between the running game engine and XML. Datuma is the serializable snapshot: it
 * flattens the engine's two-dimensional tile grid into parallel collected and type arrays, copies
 * enemy ids with their editor start locations, and keeps the player start. SaveLevel builds a
 * fresh snapshot from the engine and writes it into a storage container. LoadLevel reads a
 * snapshot from the title content folder and pushes each part back into the engine. Both
 * directions walk the grid with the horizontal index outside and the vertical index inside, so the
 * flat arrays line up only while both loops keep that order.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
namespace EvsaVex
{
    /// <summary>
    /// Every member is a public field, so XmlSerializer writes and reads all of them.
    /// </summary>
    public struct Datuma
    {
        public bool[] CollectedTiles;
        public byte[] IdTiles;
        public Vector2 StartLoc;
        public Vector2[] EnemyStartLoc;
        public byte[] Enemys;
        public byte NumberOfEnemys;

        public Datuma(GameEngineClass parent) 
        {
            // Each flat array holds Hoz times Ver entries; tile [x, y] lands at x * Ver + y, so
            // with a Ver of 10 the tile [2, 3] is entry 23.
            CollectedTiles = new bool[parent._Max_Tile_Hoz * parent._Max_Tile_Ver];
            IdTiles = new byte[parent._Max_Tile_Hoz * parent._Max_Tile_Ver];
            int look = 0;
            for (int looper = 0; looper < parent._Max_Tile_Hoz; looper++)
            {
                for (int looper2 = 0; looper2 < parent._Max_Tile_Ver; looper2++)
                {
                    CollectedTiles[look] = parent._Tiles[looper, looper2]._Collected;
                    IdTiles[look] = parent._Tiles[looper, looper2]._Type;
                    look++;
                }
            }
            EnemyStartLoc = new Vector2[parent.EnemyPointer];
            Enemys = new byte[parent.EnemyPointer];
           
            for (int looper = 0; looper < parent.EnemyPointer; looper++)
            {
                if (parent.Enemys[looper] != null)
                {
                    EnemyStartLoc[looper] =parent.Level_Editor_Enemys_StartLoc[looper];
                    Enemys[looper] = parent.Enemys[looper]._Id;
                }
                else
                {
                    // An empty enemy slot is written as the point (-1, -1) with its id left at 0,
                    // and LoadLevel reads that exact point back as an empty slot.
                    EnemyStartLoc[looper] = new Vector2(-1, -1);
                }
            }
            StartLoc = parent.StartLoc;
            NumberOfEnemys = parent.EnemyPointer;
        }
    }
	
    public class LevelData
    {
        public float PercentCompleate;
        public Datuma Level;
        public GameEngineClass Parent;
        public string Default_File_Loc = "";



        public LevelData(GameEngineClass TheParent, string BlackLevelLoc)
        {
            Parent = TheParent;
            Default_File_Loc = BlackLevelLoc;
        }

        /// <summary>
        /// The file is opened from title storage relative to the content root; a null name changes
        /// nothing, and any exception is caught, leaving whatever tiles or enemies were already
        /// copied in place.
        /// </summary>
        public void LoadLevel(string file, StorageDevice device)
        {
            try
            {
                if (file != null)
                {
                    using (Stream stream = TitleContainer.OpenStream(Path.Combine(Parent.Parent.Content.RootDirectory, file)))

                    {
                        XmlSerializer ser = new XmlSerializer(typeof(Datuma));
                        Level = (Datuma)ser.Deserialize(stream);
						int look = 0;
                        for (int counter = 0; counter < Parent._Max_Tile_Hoz; counter++)
                        {
                            for (int counter2 = 0; counter2 < Parent._Max_Tile_Ver; counter2++)
                            {
                                Parent._Tiles[counter, counter2]._Collected = Level.CollectedTiles[look];
                                Parent._Tiles[counter, counter2]._Type = Level.IdTiles[look];
                                look++;
                            }
                        }
                        // The enemy count comes from the file and is set before the loop, so the
                        // loop walks exactly the slots the file describes.
                        Parent.EnemyPointer = Level.NumberOfEnemys;
                        for (int looper = 0; looper < Parent.EnemyPointer; looper++)
                        {
                            if (Level.EnemyStartLoc[looper] != new Vector2(-1, -1))
                            {
								// A stored id of 0 is turned into 3 before the enemy is built, and
								// the change is also kept in Level; a slot saved with id 0 loads
								// as an enemy with id 3.
								if (Level.Enemys[looper] == 0)
								{
									Level.Enemys[looper] = 3;
								}
								
                                Parent.Enemys[looper] = new EnimyClass(Parent,Level.Enemys[looper], Parent.Parent.Content);
                                Parent.Level_Editor_Enemys_StartLoc[looper] = Level.EnemyStartLoc[looper];
                            }
                            else
                            {
                                Parent.Enemys[looper] = null;
                            }
                            
                            
                        }
                        Parent.StartLoc = Level.StartLoc;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes to the "Levels" container on the given device, overwriting any existing file.
        /// Returns false when that fails. The finally block always releases the container.
        /// </summary>
        public bool SaveLevel(string file, StorageDevice device)
        {
            StorageContainer container = null;
            try
            {
                // Waits in a busy loop until the asynchronous open finishes, so the method returns
                // only after the file is written or the open fails.
                IAsyncResult result = device.BeginOpenContainer("Levels", null, null);
                while (!result.IsCompleted)
                {
                }
                container = device.EndOpenContainer(result);

                using (Stream stream = container.OpenFile(file, FileMode.Create))
                {

                    // The snapshot is taken at save time and also replaces Level, so Level
                    // reflects the most recent save or load.
                    Level = new Datuma(Parent);
                    XmlSerializer ser = new XmlSerializer(typeof(Datuma));
                    ser.Serialize(stream, Level);
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (container != null)
                {
                    container.Dispose();
                }
            }
        }
    }
}
