using System;
using System.Xml.Serialization;
using BrickBreaker.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ScreenSystem;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// The main menu of the game.
    /// </summary>
    public class MainMenuScreen : BaseBrickBreakerScreen
    {
        // Background and other textures.
        private Texture2D background;
        private Texture2D title;

        // Menu entries.
        private Entry exit;

        // Menu.
        private EntryList entryList;

        // Other prompts.
        private IconPrompt select;

        /// <summary>
        /// Creates a new main menu.
        /// </summary>
        public MainMenuScreen()
        {
            // Set transition times.
            TransitionOffTime = TimeSpan.Zero;
            // Switching away is instant, while coming in slides over half a second through the
            // transition offset used in Draw.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);

            // Set up as a popup.
            IsPopup = true;
        }

        /// <summary>
        /// Loads graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            // Load content from the content manager.
            base.LoadContent();

            // Load textures and other resources.
            this.background = ScreenManager.Content.Load<Texture2D>("Menu/main_menu_background");
            this.title = ScreenManager.Content.Load<Texture2D>("Menu/title");

            // Prepare entry lists.
            SpriteFont entryFont = EntryFont;
            if (StorageService.IsTrialMode)
            {
                // In trial mode every entry uses the bold text font, presumably to fit the extra
                // entry; the layout itself is not changed.
                entryFont = BoldTextFont;
            }
            entryList = new EntryList(5, ScreenManager.Content);

            // Create menu entries.
            Entry features = new Entry(
                "Full Game Features", entryFont);
            features.Selected += new EventHandler<PlayerIndexEventArgs>(features_Selected);
            Entry progressiveMode = new Entry(
                "Progressive Mode", entryFont);
            progressiveMode.Selected += new EventHandler<PlayerIndexEventArgs>(progressiveMode_Selected);
            Entry challengeMode = new Entry(
                "Challenge Mode", entryFont);
            challengeMode.Selected += new EventHandler<PlayerIndexEventArgs>(challengeMode_Selected);
            Entry helpAndOptions = new Entry(
                "Help & Options", entryFont);
            helpAndOptions.Selected +=
                new EventHandler<PlayerIndexEventArgs>(helpAndOptions_Selected);
            exit = new Entry(
                "Exit", entryFont);
            exit.Selected += new EventHandler<PlayerIndexEventArgs>(exit_Selected);

            // Add menu entries.
            if (StorageService.IsTrialMode)
            {
                // The upsell entry appears only in trial mode and always comes first.
                entryList.AddEntry(features);
            }
            entryList.AddEntry(progressiveMode);
            entryList.AddEntry(challengeMode);
            entryList.AddEntry(helpAndOptions);
            entryList.AddEntry(exit);

            // Create prompts.
            select = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_a"),
                "Select", PromptFont, Color.White);

            // Play background music.
            AudioService.PlayBackgroundMusic(
                BrickBreaker.Audio.BrickBreakerAudioManager.BackgroundMusicPreset.Menu,
                StorageService.MusicVolume / 10.0f, true);
        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                AudioService.PlayMenuMoveSound();
                entryList.HighlightNext();
            }

            // Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                AudioService.PlayMenuMoveSound();
                entryList.HighlightPrevious();
            }

            // Accept or cancel the menu?
            PlayerIndex playerIndex;
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Don't play any sound if the exit menu item was selected.
                if (entryList.HighlightedEntry != exit)
                {
                    AudioService.PlayMenuAcceptSound();
                }
                entryList.SelectHighlighted(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                AudioService.PlayMenuBackSound();
                ExitScreen();
                // Cancelling returns to the splash screen rather than closing the game.
                ScreenManager.AddScreen(new SplashScreen(), ControllingPlayer);
            }

            // Let base class handle input.
            base.HandleInput(input, gameTime);
        }

        /// <summary>
        /// Draws the main menu screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Get a reference to the sprite batch.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Begin sprite batch.
            spriteBatch.Begin();

            // Draw the background.
            spriteBatch.Draw(background, Vector2.Zero, Color.White);

            // Draw the title.
            spriteBatch.Draw(title, new Vector2(400, 120), Color.White);

            // Draw the entry list.
            float entryListOffset = ScreenState == ScreenState.TransitionOn ? TransitionPosition :
                -TransitionPosition;
            entryList.Draw(
                entryListOffset,
                new Vector2(
                    ScreenManager.ScreenCenter.X - (int)(0.5f * entryList.Size.X),
                    420 - (int)(0.5f * entryList.Size.Y)),
                spriteBatch, gameTime);

            // Draw the select prompt.
            select.Draw(new Vector2(860 - select.Size.X, 580 - (int)(0.5f * select.Size.Y)),
                spriteBatch, gameTime);

            // End the sprite batch.
            spriteBatch.End();

            // Let the base screen draw the scene.
            base.Draw(gameTime);
        }

        private void exit_Selected(object sender, PlayerIndexEventArgs e)
        {
            if (StorageService.IsTrialMode)
            {
                // In trial mode Exit shows the upsell screen instead of quitting; the true
                // argument is what distinguishes this path from the features entry.
                AudioService.PlayMenuAcceptSound();
                ExitScreen();
                ScreenManager.AddScreen(new SellScreen(true), ControllingPlayer);
            }
            else
            {
                ScreenManager.Game.Exit();
            }
        }

        private void helpAndOptions_Selected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new HelpAndOptionsScreen(), e.PlayerIndex);
        }

        private void challengeMode_Selected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new ChallengeModeScreen(), e.PlayerIndex);
        }

        private void progressiveMode_Selected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new ProgressiveModeScreen(), e.PlayerIndex);
        }

        private void features_Selected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            // The features entry opens the same upsell screen with false.
            ScreenManager.AddScreen(new SellScreen(false), e.PlayerIndex);
        }
    }
}
