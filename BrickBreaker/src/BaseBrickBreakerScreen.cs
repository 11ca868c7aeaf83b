using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ScreenSystem;

namespace BrickBreaker
{
    /// <summary>
    /// A base class for Bonk!'s screens.  This has shared management code not found in the basic
    /// GameScreen class.
    /// </summary>
    public abstract class BaseBrickBreakerScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Pixel gaps for icon prompts. Subclasses place ICON_PROMPT_SPACING between adjacent
        /// prompts when right-aligning them.
        /// </summary>
        protected const int ICON_PROMPT_INDENT = 20;
        protected const int ICON_PROMPT_SPACING = 30;

        /// <summary>
        /// Font for header text.
        /// </summary>
        private SpriteFont h1Font;

        /// <summary>
        /// Font for sub-header text.
        /// </summary>
        private SpriteFont h2Font;

        /// <summary>
        /// Font for entry text.
        /// </summary>
        private SpriteFont entryFont;

        /// <summary>
        /// Font for regular text.
        /// </summary>
        private SpriteFont textFont;

        /// <summary>
        /// Font for bold text.
        /// </summary>
        private SpriteFont boldTextFont;

        /// <summary>
        /// Font for input prompts.
        /// </summary>
        private SpriteFont promptFont;

        /// <summary>
        /// The storage service for this game.
        /// </summary>
        private Storage.IStorageService storageService;

        /// <summary>
        /// The audio service for this game.
        /// </summary>
        private Audio.IBrickBreakerAudioService audioService;

        /// <summary>
        /// The level data service for this game.
        /// </summary>
        private Levels.ILevelDataService levelDataService;

        #endregion

        #region Autoproperties

        /// <summary>
        /// Gets a loaded instance of the H1 font.
        /// </summary>
        protected SpriteFont H1Font
        {
            get { return h1Font; }
        }

        /// <summary>
        /// Gets a loaded instance of the H2 font.
        /// </summary>
        protected SpriteFont H2Font
        {
            get { return h2Font; }
        }

        /// <summary>
        /// Gets a loaded instance of the entry font.
        /// </summary>
        protected SpriteFont EntryFont
        {
            get { return entryFont; }
        }

        /// <summary>
        /// Gets a loaded instance of the text font.
        /// </summary>
        protected SpriteFont TextFont
        {
            get { return textFont; }
        }

        /// <summary>
        /// Gets a loaded instance of the bold text font.
        /// </summary>
        protected SpriteFont BoldTextFont
        {
            get { return boldTextFont; }
        }

        /// <summary>
        /// Gets a loaded instance of the prompt font.
        /// </summary>
        protected SpriteFont PromptFont
        {
            get { return promptFont; }
        }

        /// <summary>
        /// Gets the storage service used by all screens.
        /// </summary>
        public Storage.IStorageService StorageService
        {
            get { return storageService; }
        }

        /// <summary>
        /// Gets the audio service used by all screens.
        /// </summary>
        public Audio.IBrickBreakerAudioService AudioService
        {
            get { return audioService; }
        }

        public Levels.ILevelDataService LevelDataService
        {
            get { return levelDataService; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            // Every font is loaded through the screen manager's content manager, so screens must
            // be added to a ScreenManager before LoadContent runs.
            h1Font = ScreenManager.Content.Load<SpriteFont>("Fonts/h1");
            h2Font = ScreenManager.Content.Load<SpriteFont>("Fonts/h2");
            entryFont = ScreenManager.Content.Load<SpriteFont>("Fonts/entry");
            textFont = ScreenManager.Content.Load<SpriteFont>("Fonts/text");
            boldTextFont = ScreenManager.Content.Load<SpriteFont>("Fonts/boldText");
            promptFont = ScreenManager.Content.Load<SpriteFont>("Fonts/prompt");

            // The 'as' cast gives null if no service is registered for the type, or if the
            // registered object does not implement the interface. The property then returns null.
            storageService = ScreenManager.Game.Services.GetService(typeof(Storage.IStorageService))
                as Storage.IStorageService;

            audioService = ScreenManager.Game.Services.GetService(typeof(Audio.IBrickBreakerAudioService))
                as Audio.IBrickBreakerAudioService;

            levelDataService = ScreenManager.Game.Services.GetService(typeof(Levels.ILevelDataService))
                as Levels.ILevelDataService;
            
            // The base loads after the fonts and services are set, so anything it triggers can
            // already use them.
            base.LoadContent();
        }

        /// <summary>
        /// Restarts the game with a message telling the player of the error.  Used when a critical
        /// error is experienced.
        /// </summary>
        /// <param name="e">The exception thrown.</param>
        protected void RestartWithError(Exception e)
        {
            // No back label is passed, so the dialog only offers "Next", and cancel input is
            // ignored. Accepting clears every screen and shows the title again.
            ScreenManager.AddScreen(
                new Menu.DialogBox(
                    "Unexpected Error!",
                    "Bonk! encountered the following error and must " +
                        "return to the title screen:\n" + e.Message,
                    "Next",
                    LoadBackgroundAndTitleScreen,
                    null,
                    null),
                null);
        }

        /// <summary>
        /// Clears all screens and loads the background and title screen.
        /// </summary>
        private void LoadBackgroundAndTitleScreen()
        {
            // Every screen is removed, this one included, before the new ones are added.
            foreach (GameScreen screen in ScreenManager.GetScreens())
            {
                ScreenManager.RemoveScreen(screen);
            }

            // The background is added before the splash, so the splash is the newer screen.
            ScreenManager.AddScreen(new Menu.BackgroundScreen(), null);
            ScreenManager.AddScreen(new Menu.SplashScreen(), null);
        }

        #endregion
    }
}
