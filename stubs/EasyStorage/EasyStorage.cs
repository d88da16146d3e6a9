// Small working replacement for the EasyStorage library (save devices for XNA games), which
// no package registry serves. Only the members the game calls. A "device" is a folder named
// after the container, under the user's local application data folder, or under the folder
// that the EASYSTORAGE_ROOT environment variable names.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public delegate void FileAction(Stream stream);

    public interface ISaveDevice
    {
        bool Save(string fileName, FileAction saveAction);
        bool Load(string fileName, FileAction loadAction);
        bool Delete(string fileName);
        bool FileExists(string fileName);
    }

    public enum SaveDeviceEventResponse
    {
        Nothing,
        Prompt,
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
        public PlayerIndex PlayerToPrompt { get; set; }
    }

    /// <summary>
    /// A save device shared by all players. PromptForDevice selects the container's folder on
    /// the next Update and then raises DeviceSelected; a folder that cannot be made raises
    /// DeviceSelectorCanceled, whose handlers may ask for another prompt.
    /// </summary>
    public class SharedSaveDevice : GameComponent, ISaveDevice
    {
        private readonly string containerName;
        private string folder;
        private bool promptPending;

        public event EventHandler DeviceSelected;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        public SharedSaveDevice(string containerName) : base(null)
        {
            this.containerName = containerName;
        }

        public static string RootFolder
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("EASYSTORAGE_ROOT");
                return string.IsNullOrEmpty(root) ? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) : root;
            }
        }

        public bool IsReady
        {
            get { return folder != null && Directory.Exists(folder); }
        }

        public void PromptForDevice()
        {
            promptPending = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (folder != null && !Directory.Exists(folder))
            {
                folder = null;
                Raise(DeviceDisconnected);
            }
            if (!promptPending)
            {
                return;
            }
            promptPending = false;
            try
            {
                folder = Directory.CreateDirectory(Path.Combine(RootFolder, containerName)).FullName;
            }
            catch (Exception)
            {
                Raise(DeviceSelectorCanceled);
                return;
            }
            DeviceSelected?.Invoke(this, EventArgs.Empty);
        }

        private void Raise(EventHandler<SaveDeviceEventArgs> handler)
        {
            SaveDeviceEventArgs args = new SaveDeviceEventArgs { Response = SaveDeviceEventResponse.Nothing, PlayerToPrompt = PlayerIndex.One };
            handler?.Invoke(this, args);
            promptPending = args.Response != SaveDeviceEventResponse.Nothing;
        }

        public bool Save(string fileName, FileAction saveAction)
        {
            return Use(fileName, FileMode.Create, FileAccess.Write, saveAction);
        }

        public bool Load(string fileName, FileAction loadAction)
        {
            return Use(fileName, FileMode.Open, FileAccess.Read, loadAction);
        }

        public bool Delete(string fileName)
        {
            if (!FileExists(fileName))
            {
                return false;
            }
            File.Delete(Path.Combine(folder, fileName));
            return true;
        }

        public bool FileExists(string fileName)
        {
            return IsReady && File.Exists(Path.Combine(folder, fileName));
        }

        private bool Use(string fileName, FileMode mode, FileAccess access, FileAction action)
        {
            if (!IsReady)
            {
                return false;
            }
            try
            {
                using (FileStream stream = new FileStream(Path.Combine(folder, fileName), mode, access))
                {
                    action(stream);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
