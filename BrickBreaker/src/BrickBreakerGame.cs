using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ScreenSystem;
using BrickBreaker.Audio;
using BrickBreaker.Levels;
using BrickBreaker.Menu;
using BrickBreaker.Storage;

namespace BrickBreaker
{
    /// <summary>
    /// The game: a 1280 by 720 window holding the screen stack, with the storage, audio and level
    /// data services the screens look up. It opens on the logos over the title screen.
    /// </summary>
    public class BrickBreakerGame : Game
    {
        #region Level Lists

        /// <summary>
        /// The standard levels in pyramid order: row r, from 1 to 9, holds 10 - r levels titled
        /// "r-1" onward, so there are 45 in all. The IDs name the level data, thumbnail and score
        /// files.
        /// </summary>
        public static readonly List<string> StandardLevelIDs = new List<string>();
        public static readonly List<string> StandardLevelTitles = new List<string>();

        /// <summary>
        /// The bonus levels, one ending each pyramid row, titled "B-1" to "B-9".
        /// </summary>
        public static readonly List<string> BonusLevelIDs = new List<string>();
        public static readonly List<string> BonusLevelTitles = new List<string>();

        #endregion

        #region Fields

        private GraphicsDeviceManager graphics;
        private ScreenManager screenManager;

        #endregion

        #region Initialization

        static BrickBreakerGame()
        {
            for (int row = 1; row <= 9; row++)
            {
                for (int column = 1; column <= 10 - row; column++)
                {
                    StandardLevelIDs.Add("level_" + row + "_" + column);
                    StandardLevelTitles.Add(row + "-" + column);
                }
                BonusLevelIDs.Add("bonus_" + row);
                BonusLevelTitles.Add("B-" + row);
            }
        }

        public BrickBreakerGame()
        {
            // Set before anything copies the root directory into a content manager of its own.
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            StorageManager storageManager = new StorageManager(screenManager);
            Components.Add(storageManager);
            Services.AddService(typeof(IStorageService), storageManager);

            BrickBreakerAudioManager audioManager = new BrickBreakerAudioManager(this);
            Components.Add(audioManager);
            Services.AddService(typeof(IBrickBreakerAudioService), audioManager);

            Services.AddService(typeof(ILevelDataService), new LevelDataManager(Content.RootDirectory));

            // The startup sequence: the title screen preloads everything while the logos play.
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new SplashScreen(), null);
            screenManager.AddScreen(new LogoScreen(), null);
        }

        #endregion

        #region Draw

        /// <summary>
        /// Clears the frame before the screens draw, since a full screen such as the logos hides
        /// the background screen that otherwise clears it.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }

        #endregion
    }
}
