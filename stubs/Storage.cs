// Stand-in for Microsoft.Xna.Framework.Storage, the console's storage device, which MonoGame does
// not serve. Only the members the game calls are here. The selector picks the one device at once
// (its callback runs before BeginShowSelector returns); containers are folders under the root that
// the STORAGE_ROOT environment variable names (by default the user's local data folder, under the
// program's name). When that root cannot be made, no device comes back.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        readonly string root;

        StorageDevice(string root)
        {
            this.root = root;
        }

        public bool IsConnected
        {
            get { return Directory.Exists(root); }
        }

        static IAsyncResult Complete<T>(T value, AsyncCallback callback, object state)
        {
            TaskCompletionSource<T> done = new TaskCompletionSource<T>(state);
            done.SetResult(value);
            if (callback != null)
                callback(done.Task);
            return done.Task;
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            string root = Environment.GetEnvironmentVariable("STORAGE_ROOT");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                    AppDomain.CurrentDomain.FriendlyName);
            StorageDevice device = null;
            try
            {
                Directory.CreateDirectory(root);
                device = new StorageDevice(root);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return Complete(device, callback, state);
        }

        /// <summary>
        /// The chosen device, or null when there was none to choose.
        /// </summary>
        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(root, displayName);
            Directory.CreateDirectory(folder);
            return Complete(new StorageContainer(folder), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }
    }

    /// <summary>
    /// A container is a folder; its files are real files in it.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(folder, file));
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(folder, file), mode);
        }

        public void Dispose()
        {
        }
    }
}
