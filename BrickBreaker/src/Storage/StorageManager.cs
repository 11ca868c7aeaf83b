using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using ScreenSystem;
using BrickBreaker.Menu;

namespace BrickBreaker.Storage
{
    /// <summary>
    /// A game component for managing storage access and saving of game data
    /// </summary>
    public class StorageManager : GameComponent, IStorageService
    {
        /// <summary>
        /// Frequency in seconds to poll the storage device to check for disconnection
        /// </summary>
        private const float POLL_FREQ_SECS = 1.0f;

        /// <summary>
        /// Constant for how high score lists are supposed to be sized
        /// </summary>
        public const int HIGH_SCORE_LIST_ENTRY_COUNT = 3;

        /// <summary>
        /// Event that occurs if the storage device was removed after querying game data
        /// </summary>
        public event EventHandler StorageDeviceDisconnected;

        /// <summary>
        /// Event that occurs if the full game was achieved in a trial mode session
        /// </summary>
        private event EventHandler FullGamePurchased;

        /// <summary>
        /// Handle to the screen manager for returning to the title screen on error
        /// </summary>
        private ScreenManager screenManager;

        /// <summary>
        /// State information of whether the storage device was connected last poll
        /// </summary>
        private bool wasStorageDeviceConnected;

        /// <summary>
        /// Gamertag of the signed in gamer
        /// </summary>
        private string gamertag;

        /// <summary>
        /// Gets the gamertag of the signed in gamer
        /// </summary>
        public string Gamertag
        {
            get { return gamertag; }
        }

        /// <summary>
        /// Holds a reference to the storage device being used
        /// </summary>
        private StorageDevice storageDevice;

        /// <summary>
        /// Gets the storage device chosen by the user
        /// </summary>
        public StorageDevice StorageDevice
        {
            get { return storageDevice; }
        }

        /// <summary>
        /// Holds the profile data loaded from disk
        /// </summary>
        private ProfileData profileData;

        /// <summary>
        /// Holds the savegame data loaded from disk
        /// </summary>
        private ProgressDescription? savegame;

        /// <summary>
        /// Holds the cached progressive high scores
        /// </summary>
        private List<HighScore> cachedProgressiveHighScores;

        /// <summary>
        /// Holds the cached challenge high scores
        /// </summary>
        private Dictionary<string, List<HighScore>> cachedChallengeHighScores;

        /// <summary>
        /// Gets and sets the desired SFX volume setting
        /// </summary>
        public int SFXVolume
        {
            get { return profileData.SFXVolume; }
            set
            {
                profileData.SFXVolume = value;
                SaveProfileData();
            }
        }

        /// <summary>
        /// Gets and sets the desired music volume setting
        /// </summary>
        public int MusicVolume
        {
            get { return profileData.MusicVolume; }
            set
            {
                profileData.MusicVolume = value;
                SaveProfileData();
            }
        }

        /// <summary>
        /// Gets and sets how many normal levels are unlocked
        /// </summary>
        public int UnlockedLevelCount
        {
            get { return profileData.UnlockedLevelCount; }
            set
            {
                // Unlock progress is never persisted in trial mode; the assignment is silently
                // dropped.
                if (IsTrialMode)
                    return;
                profileData.UnlockedLevelCount = value;
                SaveProfileData();
            }
        }

        /// <summary>
        /// Gets and sets the saved game state data, note that setting the savegame to null causes  
        /// the deletion of the savegame file
        /// </summary>
        public ProgressDescription? Savegame
        { 
            get { return savegame; }
            set
            {
                // In trial mode the savegame is neither changed nor written.
                if (IsTrialMode)
                    return;
                // Setting null still calls SaveSavegame, which serializes null into game.sav.
                savegame = value;
                SaveSavegame();
            }
        }

        /// <summary>
        /// Wrapper for the Guide's IsTrialMode flag, cached so the next poll after trial mode ends
        /// </summary>
        public bool IsTrialMode
        {
            get { return isTrialMode; }
        }
        private bool isTrialMode;
        private bool wasTrialMode;

        /// <summary>
        /// Constructs a new storage manager
        /// </summary>
        /// <param name="screenManager">
        /// Handle to the screen manager for returning to the title screen on error
        /// </param>
        public StorageManager(ScreenManager screenManager)
            : base(screenManager.Game)
        {
            this.screenManager = screenManager;
            this.wasStorageDeviceConnected = false;
            this.gamertag = "";
            this.storageDevice = null;
            this.cachedProgressiveHighScores = new List<HighScore>();
            this.cachedChallengeHighScores = new Dictionary<string, List<HighScore>>();
            // Both flags start from the current Guide value so a game launched as the full version
            // never reports a purchase.
            this.wasTrialMode = this.isTrialMode = Guide.IsTrialMode;
            this.fullGamePurchasedEventHandler = new EventHandler(StorageManager_FullGamePurchased);

            // Starting the timer full makes the first Update poll the device immediately.
            storageDevicePollingTimer = TimeSpan.FromSeconds(POLL_FREQ_SECS);
        }

        /// <summary>
        /// Generates a new profile data
        /// </summary>
        /// <returns>
        /// The default profile data
        /// </returns>
        private ProfileData GetNewProfileData()
        {
            // This also assigns the field, so calling it replaces the current profile as well as
            // returning it.
            profileData = new ProfileData();
            profileData.SFXVolume = 10;
            profileData.MusicVolume = 8;
            profileData.UnlockedLevelCount = 1;
            return profileData;
        }

        /// <summary>
        /// Generates a empty high score list
        /// </summary>
        /// <returns>
        /// Empty high score list
        /// </returns>
        private List<HighScore> GetEmptyHighScoreList()
        {
            // Lists always hold exactly HIGH_SCORE_LIST_ENTRY_COUNT entries with score 0, so any
            // positive score beats an empty slot.
            List<HighScore> emptyHighScoreList = new List<HighScore>();
            for (int i = 0; i < HIGH_SCORE_LIST_ENTRY_COUNT; ++i)
            {
                HighScore emptyHighScore = new HighScore();
                emptyHighScore.Name = "--";
                emptyHighScore.Score = 0;
                emptyHighScoreList.Add(emptyHighScore);
            }
            return emptyHighScoreList;
        }

        /// <summary>
        /// Loads all data from the storage device
        /// </summary>
        private void LoadAllData()
        {
            LoadProfileData();

            LoadSavegame();

            LoadHighScores();
            foreach (string standardLevelID in BrickBreakerGame.StandardLevelIDs)
                LoadHighScores(standardLevelID);
            foreach (string bonusLevelID in BrickBreakerGame.BonusLevelIDs)
                LoadHighScores(bonusLevelID);
        }

        /// <summary>
        /// Attempts to load the profile data from the storage device
        /// </summary>
        private void LoadProfileData()
        {
            try
            {
                if (storageDevice != null && storageDevice.IsConnected)
                {
                    // Profile data and savegames live in a per-gamertag container, while high
                    // scores share the "bonk_scores" container across gamers.
                    using (StorageContainer container = storageDevice.OpenContainer("bonk_" + gamertag + "_data"))
                    {
                        string filepath = Path.Combine(container.Path, "profile.dat");
                        FileStream file = null;
                        XmlSerializer serializer = new XmlSerializer(typeof(ProfileData));
                        if (File.Exists(filepath))
                        {
                            file = File.Open(filepath, FileMode.Open, FileAccess.Read);
                            try
                            {
                                this.profileData = (ProfileData)serializer.Deserialize(file);
                            }
                            finally
                            {
                                file.Close();
                            }
                        }
                        else
                            this.profileData = GetNewProfileData();
                    }
                }
                else
                    throw new Exception("storage device removed");
            }
            catch (Exception exception)
            {
                // Every load or save failure, including a missing device, is rethrown as a generic
                // exception carrying only the inner message.
                ThrowStorageAccessException(exception);
            }
        }
        
        /// <summary>
        /// Attempts to save the profile data to the storage device
        /// </summary>
        private void SaveProfileData()
        {
            try
            {
                if (storageDevice != null && storageDevice.IsConnected)
                {
                    using (StorageContainer container = storageDevice.OpenContainer("bonk_" + gamertag + "_data"))
                    {
                        string filepath = Path.Combine(container.Path, "profile.dat");
                        FileStream file = null;
                        XmlSerializer serializer = new XmlSerializer(typeof(ProfileData));
                        // File.Open with Truncate needs an existing file, so an empty one is
                        // created first.
                        if (!File.Exists(filepath))
                        {
                            file = File.Create(filepath);
                            file.Close();
                        }
                        // Truncating clears old contents so a shorter serialization leaves no
                        // stale trailing bytes.
                        file = File.Open(filepath, FileMode.Truncate, FileAccess.Write);
                        serializer.Serialize(file, this.profileData);
                        file.Close();
                    }
                }
                else
                    throw new Exception("storage device removed");
            }
            catch (Exception exception)
            {
                ThrowStorageAccessException(exception);
            }
        }

        /// <summary>
        /// Attempts to load the savegame from the storage device
        /// </summary>
        private void LoadSavegame()
        {
            try
            {
                if (storageDevice != null && storageDevice.IsConnected)
                {
                    using (StorageContainer container = storageDevice.OpenContainer("bonk_" + gamertag + "_data"))
                    {
                        string filepath = Path.Combine(container.Path, "game.sav");
                        FileStream file = null;
                        XmlSerializer serializer = new XmlSerializer(typeof(ProgressDescription?));
                        if (File.Exists(filepath))
                        {
                            file = File.Open(filepath, FileMode.Open, FileAccess.Read);
                            try
                            {
                                this.savegame = (ProgressDescription?)serializer.Deserialize(file);
                            }
                            finally
                            {
                                file.Close();
                            }
                        }
                        else
                            this.savegame = null;
                    }
                }
                else
                    throw new Exception("storage device removed");
            }
            catch (Exception exception)
            {
                ThrowStorageAccessException(exception);
            }
        }

        /// <summary>
        /// Attempts to save the savegame to the storage device
        /// </summary>
        private void SaveSavegame()
        {
            try
            {
                if (storageDevice != null && storageDevice.IsConnected)
                {
                    using (StorageContainer container = storageDevice.OpenContainer("bonk_" + gamertag + "_data"))
                    {
                        string filepath = Path.Combine(container.Path, "game.sav");
                        FileStream file = null;
                        XmlSerializer serializer = new XmlSerializer(typeof(ProgressDescription?));
                        if (!File.Exists(filepath))
                        {
                            file = File.Create(filepath);
                            file.Close();
                        }
                        file = File.Open(filepath, FileMode.Truncate, FileAccess.Write);
                        serializer.Serialize(file, this.savegame);
                        file.Close();
                    }
                }
                else
                    throw new Exception("storage device removed");
            }
            catch (Exception exception)
            {
                ThrowStorageAccessException(exception);
            }
        }

        /// <summary>
        /// Attempts to load the high scores from the storage device
        /// </summary>
        private void LoadHighScores()
        {
            try
            {
                if (storageDevice != null && storageDevice.IsConnected)
                {
                    using (StorageContainer container = storageDevice.OpenContainer("bonk_scores"))
                    {
                        string filepath = Path.Combine(container.Path, "progressive_scores.dat");
                        FileStream file = null;
                        XmlSerializer serializer = new XmlSerializer(typeof(List<HighScore>));
                        if (File.Exists(filepath))
                        {
                            file = File.Open(filepath, FileMode.Open, FileAccess.Read);
                            try
                            {
                                this.cachedProgressiveHighScores = (List<HighScore>)serializer.Deserialize(file);
                            }
                            finally
                            {
                                file.Close();
                            }
                        }
                        else
                            this.cachedProgressiveHighScores = GetEmptyHighScoreList();
                    }
                }
                else
                    throw new Exception("storage device removed");
            }
            catch (Exception exception)
            {
                ThrowStorageAccessException(exception);
            }
        }

        /// <summary>
        /// Attempts to save the high scores to the storage device
        /// </summary>
        private void SaveHighScores()
        {
            try
            {
                if (storageDevice != null && storageDevice.IsConnected)
                {
                    using (StorageContainer container = storageDevice.OpenContainer("bonk_scores"))
                    {
                        string filepath = Path.Combine(container.Path, "progressive_scores.dat");
                        FileStream file = null;
                        XmlSerializer serializer = new XmlSerializer(typeof(List<HighScore>));
                        if (!File.Exists(filepath))
                        {
                            file = File.Create(filepath);
                            file.Close();
                        }
                        file = File.Open(filepath, FileMode.Truncate, FileAccess.Write);
                        serializer.Serialize(file, this.cachedProgressiveHighScores);
                        file.Close();
                    }
                }
                else
                    throw new Exception("storage device removed");
            }
            catch (Exception exception)
            {
                ThrowStorageAccessException(exception);
            }
        }

        /// <summary>
        /// Attempts to load the high scores from the storage device
        /// </summary>
        private void LoadHighScores(string levelID)
        {
            try
            {
                if (storageDevice != null && storageDevice.IsConnected)
                {
                    using (StorageContainer container = storageDevice.OpenContainer("bonk_scores"))
                    {
                        string filepath = Path.Combine(container.Path, levelID + "_scores.dat");
                        FileStream file = null;
                        XmlSerializer serializer = new XmlSerializer(typeof(List<HighScore>));
                        if (File.Exists(filepath))
                        {
                            file = File.Open(filepath, FileMode.Open, FileAccess.Read);
                            try
                            {
                                this.cachedChallengeHighScores[levelID] = (List<HighScore>)serializer.Deserialize(file);
                            }
                            finally
                            {
                                file.Close();
                            }
                        }
                        else
                            this.cachedChallengeHighScores[levelID] = GetEmptyHighScoreList();
                    }
                }
                else
                    throw new Exception("storage device removed");
            }
            catch (Exception exception)
            {
                ThrowStorageAccessException(exception);
            }
        }

        /// <summary>
        /// Attempts to save the high scores to the storage device
        /// </summary>
        private void SaveHighScores(string levelID)
        {
            try
            {
                if (storageDevice != null && storageDevice.IsConnected)
                {
                    using (StorageContainer container = storageDevice.OpenContainer("bonk_scores"))
                    {
                        string filepath = Path.Combine(container.Path, levelID + "_scores.dat");
                        FileStream file = null;
                        XmlSerializer serializer = new XmlSerializer(typeof(List<HighScore>));
                        if (!File.Exists(filepath))
                        {
                            file = File.Create(filepath);
                            file.Close();
                        }
                        file = File.Open(filepath, FileMode.Truncate, FileAccess.Write);
                        serializer.Serialize(file, this.cachedChallengeHighScores[levelID]);
                        file.Close();
                    }
                }
                else
                    throw new Exception("storage device removed");
            }
            catch (Exception exception)
            {
                ThrowStorageAccessException(exception);
            }
        }

        /// <summary>
        /// Returns a copy of the high scores list
        /// </summary>
        /// <returns>
        /// The list of high scores
        /// </returns>
        public List<HighScore> GetHighScoresCopy()
        {
            // A shallow copy: callers may reorder or trim the list without touching the cache.
            return new List<HighScore>(cachedProgressiveHighScores);
        }

        /// <summary>
        /// Determines whether or not the provided high score should be added to
        /// the high score table and updates and saves the list if so.
        /// </summary>
        /// <param name="score">
        /// The challenger high score
        /// </param>
        /// <returns>
        /// Whether or not the HighScore was added to the list
        /// </returns>
        public bool PostHighScore(HighScore score, out int rank)
        {
            rank = 0;
            for (int scoreIndex = 0; scoreIndex < StorageManager.HIGH_SCORE_LIST_ENTRY_COUNT; ++scoreIndex)
            {
                // Strictly greater, so a score tying an existing entry does not displace it; rank
                // is 1-based, and 0 when the score is not placed.
                if (score.Score > cachedProgressiveHighScores[scoreIndex].Score)
                {
                    // Shifts lower entries down from the bottom up, dropping the last. Example:
                    // for [50, 30, 10], posting 40 gives [50, 40, 30].
                    for (int highScoreIndex = StorageManager.HIGH_SCORE_LIST_ENTRY_COUNT - 1; highScoreIndex > scoreIndex; --highScoreIndex)
                        cachedProgressiveHighScores[highScoreIndex] = cachedProgressiveHighScores[highScoreIndex - 1];
                    cachedProgressiveHighScores[scoreIndex] = score;
                    SaveHighScores();
                    rank = scoreIndex + 1;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a copy of the high scores list
        /// </summary>
        /// <returns>
        /// The list of high scores
        /// </returns>
        public List<HighScore> GetHighScoresCopy(string levelID)
        {
            List<HighScore> existingHighScores;
            // Unknown level IDs get a fresh empty list rather than throwing.
            cachedChallengeHighScores.TryGetValue(levelID, out existingHighScores);
            if (existingHighScores != null)
                return new List<HighScore>(cachedChallengeHighScores[levelID]);
            else
                return GetEmptyHighScoreList();
        }

        /// <summary>
        /// Determines whether or not the provided high score should be added to
        /// the high score table and updates and saves the list if so.
        /// </summary>
        /// <param name="score">
        /// The challenger high score
        /// </param>
        /// <returns>
        /// Whether or not the HighScore was added to the list
        /// </returns>
        public bool PostHighScore(HighScore score, string levelID)
        {
            // Only levels loaded by LoadAllData have tables; scores for unknown level IDs are
            // rejected without saving.
            if (!cachedChallengeHighScores.ContainsKey(levelID))
                return false;

            for (int scoreIndex = 0; scoreIndex < StorageManager.HIGH_SCORE_LIST_ENTRY_COUNT; ++scoreIndex)
            {
                if (score.Score > cachedChallengeHighScores[levelID][scoreIndex].Score)
                {
                    for (int highScoreIndex = StorageManager.HIGH_SCORE_LIST_ENTRY_COUNT - 1; highScoreIndex > scoreIndex; --highScoreIndex)
                        cachedChallengeHighScores[levelID][highScoreIndex] = cachedChallengeHighScores[levelID][highScoreIndex - 1];
                    cachedChallengeHighScores[levelID][scoreIndex] = score;
                    SaveHighScores(levelID);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Specifies which user is being used; which load or save data again
        /// </summary>
        /// <param name="gamertag">
        /// Gamertag of the gamer using this storage manager
        /// </param>
        /// <param name="storageDevice">
        /// The storage device that the gamer is using to save and load data
        /// </param>
        public void SetUser(string gamertag, StorageDevice storageDevice)
        {
            // Clears any prior registrations first so the handlers added below are not subscribed
            // twice; ClearUser also resets the polling timer.
            if (gamertag != "" || storageDevice != null)
                ClearUser();
            this.gamertag = gamertag;
            this.storageDevice = storageDevice;

            // you cannot easily use a wrapper to convert lambda expressions to delegates...
            // (you could but you wouldn't be able to remove the handlers afterwards)
            signOutEventHandler = new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            SignedInGamer.SignedOut += signOutEventHandler;
            // This adds a new delegate instance, but removing an equal delegate for the same
            // method and target in ClearUser or the handler still detaches it.
            StorageDeviceDisconnected += new EventHandler(storageService_StorageDeviceDisconnected);
            this.FullGamePurchased += fullGamePurchasedEventHandler;

            // Loading throws a wrapped exception if the device is null or disconnected, so callers
            // must pass a connected device.
            LoadAllData();

            storageDevicePollingTimer = TimeSpan.FromSeconds(POLL_FREQ_SECS);
        }

        /// <summary>
        /// Unsets all of the current user data
        /// </summary>
        public void ClearUser()
        {
            FullGamePurchased -= fullGamePurchasedEventHandler;
            SignedInGamer.SignedOut -= signOutEventHandler;
            signOutEventHandler = null;
            StorageDeviceDisconnected -= new EventHandler(storageService_StorageDeviceDisconnected);
            gamertag = "";
            storageDevice = null;

            storageDevicePollingTimer = TimeSpan.FromSeconds(POLL_FREQ_SECS);
        }

        /// <summary>
        /// Handles the unexpected removal of the storage device for data saving
        /// </summary>
        private void storageService_StorageDeviceDisconnected(object sender, EventArgs e)
        {
            // Unsubscribes before showing the dialog so a later poll cannot stack a second removal
            // dialog.
            StorageDeviceDisconnected -= new EventHandler(storageService_StorageDeviceDisconnected);
            screenManager.AddScreen(new DialogBox("Storage Device Removal", 
                "The storage device used to save Bonk! data was removed!  Returning to title screen.",
                "Next", ReturnToTitleScreen, null, null), null);
        }

        /// <summary>
        /// Event handler storageManager to respond to the purchase of the full game
        /// </summary>
        private void StorageManager_FullGamePurchased(object sender, EventArgs e)
        {
            // Detaches after the first purchase so the title-screen dialog is added only once.
            this.FullGamePurchased -= fullGamePurchasedEventHandler;
            screenManager.AddScreen(new DialogBox("Full Game Purchased", 
                "The full version of Bonk! has been purchased.  Bonk! will restart from the title screen.",
                "Next", ReturnToTitleScreen, null, null), null);
        }

        /// <summary>
        /// A full game purchase registrant to support the storage manager unregistering the event
        /// </summary>
        private EventHandler fullGamePurchasedEventHandler;

        /// <summary>
        /// A sign-out registrant to support the storage manager unregistering the event
        /// </summary>
        private EventHandler<SignedOutEventArgs> signOutEventHandler;

        /// <summary>
        /// Event handler storageManager to respond to the sign-out of a gamer
        /// </summary>
        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Only the gamer this manager was set up for triggers a return; other players signing
            // out are ignored.
            if (e.Gamer.Gamertag == this.Gamertag)
            {
                SignedInGamer.SignedOut -= signOutEventHandler;
                signOutEventHandler = null;
                screenManager.AddScreen(new DialogBox("Gamer Sign Out", 
                    e.Gamer.Gamertag + " signed out!  Returning to title screen.",
                    "Next", ReturnToTitleScreen, null, null), null);
            }
        }

        /// <summary>
        /// Removes all screens and returns to the title screen
        /// </summary>
        private void ReturnToTitleScreen()
        {
            // Clears every screen before adding the background and splash screens, so the title
            // screen starts from an empty stack.
            foreach (GameScreen gameScreen in screenManager.GetScreens())
                screenManager.RemoveScreen(gameScreen);
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new SplashScreen(), null);
        }

        /// <summary>
        /// State information to indicate when to check the storage device for disconnect
        /// </summary>
        private TimeSpan storageDevicePollingTimer;

        /// <summary>
        /// Allows the game component to update itself
        /// </summary>
        /// <param name="gameTime">
        /// Provides a snapshot of timing values
        /// </param>
        public override void Update(GameTime gameTime)
        {
            // poll to see if the storagedevice has been removed
            storageDevicePollingTimer += gameTime.ElapsedGameTime;
            if (storageDevicePollingTimer.TotalSeconds >= POLL_FREQ_SECS)
            {
                bool isStorageDeviceConnected = false;
                if (storageDevice != null)
                {
                    isStorageDeviceConnected = storageDevice.IsConnected;
                    // Fires once per removal, because wasStorageDeviceConnected becomes false on
                    // the same poll.
                    if (!isStorageDeviceConnected && wasStorageDeviceConnected)
                        if (StorageDeviceDisconnected != null)
                            StorageDeviceDisconnected(this, EventArgs.Empty);
                }
                // Recording "not connected" for a null device means the disconnected event fires
                // only on a connected-to-removed transition, never for the absence of a device.
                wasStorageDeviceConnected = storageDevice == null ? false : isStorageDeviceConnected;
                storageDevicePollingTimer = TimeSpan.Zero;
            }

            // poll to see if trial mode has ended after a purchase
            this.isTrialMode = Guide.IsTrialMode;
            // Reacts only to the falling edge of trial mode, so a purchase raises
            // FullGamePurchased once, not on every frame.
            if (wasTrialMode && !isTrialMode)
                if (FullGamePurchased != null)
                    FullGamePurchased(this, EventArgs.Empty);
            wasTrialMode = isTrialMode;
        }

        /// <summary>
        /// Wraps code to throw a common exception type for storage device problems
        /// </summary>
        /// <param name="innerException">
        /// The inner exception that indicates the initial storage problem
        /// </param>
        private void ThrowStorageAccessException(Exception innerException)
        {
            throw new Exception("Storage Access Error: " + innerException.Message);
        }
    }
}
