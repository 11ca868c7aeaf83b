// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices, which MonoGame lacks. Sign-in and
// the marketplace are services that are not rebuilt: one local profile signs in, the storage
// selector hands back the one folder device (or none when its folder cannot be made), and nothing
// is ever purchased, so the game stays a trial.
using System;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The system guide: sign-in, the marketplace and the storage device selector.
    /// </summary>
    public static class Guide
    {
        private static bool simulateTrialMode = true;

        /// <summary>
        /// Only a test's own call changes this; the game itself never does.
        /// </summary>
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        /// <summary>
        /// True: no purchase can be made, so the game is a trial.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return simulateTrialMode; }
        }

        /// <summary>
        /// False: there is no guide overlay.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// There is no marketplace: nothing is purchased.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Signs in the one local profile as player One.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Gamer.SignedInGamers.SignIn(PlayerIndex.One, new SignedInGamer(Environment.UserName));
        }

        /// <summary>
        /// Selects the one storage device, or none when its folder cannot be made, as when no
        /// device is chosen; the callback runs on another thread, as in XNA.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            StorageDeviceSelectorResult result = new StorageDeviceSelectorResult(state);
            ThreadPool.QueueUserWorkItem(delegate
            {
                StorageDevice device = null;
                try
                {
                    device = new StorageDevice();
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                }
                result.Complete(device);
                if (callback != null)
                    callback(result);
            });
            return result;
        }

        /// <summary>
        /// Waits for the selection and returns the device chosen.
        /// </summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            StorageDeviceSelectorResult selection = (StorageDeviceSelectorResult)result;
            selection.AsyncWaitHandle.WaitOne();
            return selection.Device;
        }

        /// <summary>
        /// The pending or finished selection of a storage device.
        /// </summary>
        private class StorageDeviceSelectorResult : IAsyncResult
        {
            private object asyncState;
            private ManualResetEvent waitHandle = new ManualResetEvent(false);
            private StorageDevice device;

            public StorageDeviceSelectorResult(object asyncState)
            {
                this.asyncState = asyncState;
            }

            public StorageDevice Device
            {
                get { return device; }
            }

            public object AsyncState
            {
                get { return asyncState; }
            }

            public WaitHandle AsyncWaitHandle
            {
                get { return waitHandle; }
            }

            public bool CompletedSynchronously
            {
                get { return false; }
            }

            public bool IsCompleted
            {
                get { return waitHandle.WaitOne(0); }
            }

            public void Complete(StorageDevice device)
            {
                this.device = device;
                waitHandle.Set();
            }
        }
    }

    /// <summary>
    /// Thrown when the guide is asked to open while it is already open.
    /// </summary>
    public class GuideAlreadyVisibleException : Exception
    {
    }
}
