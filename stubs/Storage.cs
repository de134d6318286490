// Stand-in for Microsoft.Xna.Framework.Storage, which MonoGame does not have. The one storage
// device is a folder on this machine: the STORAGE_DEVICE_PATH environment variable names it, by
// default "StorageDevice" beside the program. A container is a subfolder of it. When the folder
// cannot be made, the selector answers no device, as when the player declines to pick one.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private readonly string root;

        private StorageDevice(string folder)
        {
            root = folder;
        }

        public bool IsConnected
        {
            get { return Directory.Exists(root); }
        }

        /// <summary>
        /// Picks the device at once and calls the callback, as XNA does when the player picks.
        /// </summary>
        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            string folder = Environment.GetEnvironmentVariable("STORAGE_DEVICE_PATH") ?? Path.Combine(AppContext.BaseDirectory, "StorageDevice");
            StorageDevice device = null;
            try
            {
                Directory.CreateDirectory(folder);
                device = new StorageDevice(folder);
            }
            catch (IOException)
            {
            }
            return Completed(Task.FromResult(device), callback);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return Completed(Task.FromResult(new StorageContainer(Directory.CreateDirectory(Path.Combine(root, displayName)).FullName)), callback);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }

        private static IAsyncResult Completed(IAsyncResult result, AsyncCallback callback)
        {
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string folder;

        internal StorageContainer(string path)
        {
            folder = path;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(folder, file), mode);
        }

        public Stream OpenFile(string file, FileMode mode, FileAccess access)
        {
            return File.Open(Path.Combine(folder, file), mode, access);
        }

        public void Dispose()
        {
        }
    }
}
