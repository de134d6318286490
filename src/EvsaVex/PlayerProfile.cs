/*
 * Saves and restores which of nine worlds are completed, as XML in a file inside a "Levels"
 * storage container. PlayerDatuma is the serialised shape, built from the menu's WorldsCompleted
 * flags. LoadLevel copies a saved file back into those flags, and when the file does not exist it
 * writes one from the current flags through SaveLevel. Both methods wait for the container to open
 * by spinning on the async result.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace EvsaVex
{
    public struct PlayerDatuma
    {
        public bool[] CompleatedLevels;

        public PlayerDatuma(GameEngineClass parent)
        {
            // Fixed at nine entries; the copy reads the first nine of the menu's flags.
            CompleatedLevels = new bool[9];

            for (byte i = 0; i < CompleatedLevels.Length; i++)
            {
                CompleatedLevels[i] = parent.Menu.WorldsCompleted[i];                
            }
        }
    }

    public class PlayerData
    {        
        public float PercentCompleate = 0;

        public PlayerDatuma Level;

        public GameEngineClass Parent;

        public PlayerData(GameEngineClass TheParent)
        {
            Parent = TheParent;
        }

        public void LoadLevel(string file, StorageDevice device)
        {

            bool donotsave = false;

            if (file != null)
            {
                // Get the Container
                IAsyncResult result = device.BeginOpenContainer("Levels", null, null);
                // Spins until the container has opened, blocking the calling thread meanwhile.
                do
                {
                } while (!result.IsCompleted);

                StorageContainer container = device.EndOpenContainer(result);

                //Check to see whether the save exists.
                if (container.FileExists(file))
                {
                    //Open the file.
                    Stream stream = container.OpenFile(file, FileMode.Open, FileAccess.Read);
                
                    try
                    {
                        //Read the data from the file.
                        XmlSerializer serializer = new XmlSerializer(typeof(PlayerDatuma));
                        Level = (PlayerDatuma)serializer.Deserialize(stream);

                        // Copies as many entries as the menu holds, reading each by index from the
                        // loaded array.
                        for (byte i = 0; i < Parent.Menu.WorldsCompleted.Length; i++)
                        {
                            Parent.Menu.WorldsCompleted[i] = Level.CompleatedLevels[i] ;
                        }
                    }                   
                    catch (Exception)
                    {
                        // A corrupt save leaves the worlds as they are; the container is still
                        // released below.
                    }
                    finally
                    {
                        //Close the file and Container once we're done.
                        stream.Close();
                    }                 

                }

                else
                {
                    // A missing file is created below from the current flags, so the next load
                    // finds it.
                    donotsave = true;
                }
                if (device != null)
                {
                     // The container is released before SaveLevel runs, since SaveLevel opens it
                     // again itself.
                     container.Dispose();
                }

                if (donotsave)
                {
                    SaveLevel(file, device);
                }
            }
        }

        /// <summary>
        /// Writes the current completed worlds to the file, replacing any previous save. Returns
        /// false when that fails.
        /// </summary>
        public bool SaveLevel(string file, StorageDevice device)
        {
            // Open a storage container.
            StorageContainer container = null;
            try
            {
                try
                {
                  
                    IAsyncResult result = device.BeginOpenContainer("Levels", null, null);
                    do
                    {
                    } while (!result.IsCompleted);
                    container = device.EndOpenContainer(result);

                    // FileMode.Create replaces any earlier save rather than appending to it.
                    Stream stream = container.OpenFile(file, FileMode.Create);

                    try
                    {
                        
                        // Rebuilt from the menu right before writing, so the file always matches
                        // the current flags.
                        Level = new PlayerDatuma(Parent);
                        XmlSerializer serializer = new XmlSerializer(typeof(PlayerDatuma));

                        serializer.Serialize(stream, Level);
                        return true;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    finally
                    {
                        // Runs before either return value leaves the method, so the stream is
                        // closed in both cases.
                        stream.Close();
                    }

                   
                }
                catch (Exception)
                {
                    return false;
                }
            }
            finally
            {
                try
                {
                    // If opening the container failed it is still null here; the resulting
                    // exception is swallowed so the false return stands.
                    container.Dispose();
                }
                catch { }
            }
        }
    }
}
