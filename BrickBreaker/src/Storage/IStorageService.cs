/*
 * Declares the save-data types and the storage service contract. The contract covers a signed-in
 * user set by SetUser and cleared by ClearUser, volume and unlock settings, an optional saved run
 * and the trial-mode flag. It also holds two high score tables: one general table whose post
 * returns a rank, and one kept per level ID.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Storage;


namespace BrickBreaker.Storage
{
    /// <summary>
    /// A run's running totals. The level-complete screen adds one completed level, the level score
    /// plus survival bonus, and any life bonus before passing them on.
    /// </summary>
    public struct ProgressDescription
    {
        public int CompletedLevelCnt;
        public int Score;
        public int Lives;
    }
    public struct HighScore
    {
        public string Name;
        public int Score;
    }
   

    /// <summary>
    /// Service providing user and other save game related data and predicates.
    /// </summary>
    public interface IStorageService
    {
        #region Events

        event EventHandler StorageDeviceDisconnected;

        #endregion

        #region Properties

        string Gamertag
        {
            get;
        }

        StorageDevice StorageDevice
        {
            get;
        }

        int SFXVolume
        {
            get;
            set;
        }
        int MusicVolume
        {
            get;
            set;
        }

        int UnlockedLevelCount
        {
            get;
            set;
        }

        ProgressDescription? Savegame
        { 
            get; 
            set;
            
        }

        bool IsTrialMode
        {
            get;
        }

        #endregion



        #region Methods

        void SetUser(string gamertag, StorageDevice storageDevice);
        void ClearUser();

        List<HighScore> GetHighScoresCopy();
        
        bool PostHighScore(HighScore score, out int rank);

        List<HighScore> GetHighScoresCopy(string levelID);

        bool PostHighScore(HighScore score, string levelID);

        #endregion
    }
}
