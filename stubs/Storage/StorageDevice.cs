// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage, which MonoGame lacks: a small working
// replacement written from the game's calls. The one storage device is a folder on disk.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The one storage device: a folder, by default "BrickBreaker" under the user's local
    /// application-data folder, or the folder that the environment variable named by
    /// FolderSetting gives. The device is connected while its folder exists.
    /// </summary>
    public class StorageDevice
    {
        /// <summary>
        /// The environment variable that moves the device's folder.
        /// </summary>
        public const string FolderSetting = "BRICKBREAKER_STORAGE_DIR";

        private string path;

        /// <summary>
        /// Selects the device, creating its folder if there is none yet.
        /// </summary>
        public StorageDevice()
        {
            path = Environment.GetEnvironmentVariable(FolderSetting);
            if (string.IsNullOrEmpty(path))
                path = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrickBreaker");
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// False once the device's folder is gone, as when a memory unit is pulled out.
        /// </summary>
        public bool IsConnected
        {
            get { return Directory.Exists(path); }
        }

        /// <summary>
        /// Opens the container of the given name, a sub-folder that is created if need be.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            if (!IsConnected)
                throw new InvalidOperationException("The storage device is not connected.");
            return new StorageContainer(System.IO.Path.Combine(path, titleName));
        }
    }

    /// <summary>
    /// An open container: a folder in which the game reads and writes its own files.
    /// </summary>
    public class StorageContainer : IDisposable
    {
        private string path;

        internal StorageContainer(string path)
        {
            this.path = path;
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// The container's folder.
        /// </summary>
        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// Closes the container; its folder holds nothing open.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
