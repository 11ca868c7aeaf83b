using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ScreenSystem;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// Provides help instructions.
    /// </summary>
    public class HelpAndOptionsScreen : BaseBrickBreakerScreen
    {
        #region Fields

        /// <summary>
        /// The background texture.
        /// </summary>
        private Texture2D background;

        /// <summary>
        /// The help menu header.
        /// </summary>
        private Header header;

        /// <summary>
        /// The entry list.
        /// </summary>
        private EntryList entryList;

        /// <summary>
        /// Select prompt.
        /// </summary>
        private IconPrompt select;

        /// <summary>
        /// Back prompt.
        /// </summary>
        private IconPrompt back;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs new help screen.
        /// </summary>
        public HelpAndOptionsScreen()
        {
            // The screen leaves instantly and slides on over half a second.
            TransitionOffTime = TimeSpan.Zero;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            IsPopup = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads content onto the help screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // load background texture
            background = ScreenManager.Content.Load<Texture2D>("Menu/small_menu_background");

            // create the header
            header = new Header("Help & Options", H1Font, Color.White);

            // create the entry list
            entryList = new EntryList(4, ScreenManager.Content);
            Entry controls = new Entry("Controls", EntryFont);
            Entry howToPlay = new Entry("How To Play", EntryFont);
            Entry settings = new Entry("Settings", EntryFont);
            Entry credits = new Entry("Credits", EntryFont);
            // Each entry's Selected handler opens its sub-screen for the player who selected it.
            controls.Selected += controls_Selected;
            howToPlay.Selected += howToPlay_Selected;
            settings.Selected += settings_Selected;
            credits.Selected += credits_Selected;
            entryList.AddEntry(controls);
            entryList.AddEntry(howToPlay);
            entryList.AddEntry(settings);
            entryList.AddEntry(credits);

            // create the prompts
            select = new IconPrompt(
                ScreenManager.Content.Load<Texture2D>("Menu/buttons_a"),
                "Select",
                PromptFont,
                Color.White);
            back = new IconPrompt(
                ScreenManager.Content.Load<Texture2D>("Menu/buttons_b"),
                "Back",
                PromptFont,
                Color.White);

            // let base load as well
            base.LoadContent();
        }

        /// <summary>
        /// Handles the user input.
        /// </summary>
        /// <param name="input">The local input state.</param>
        /// <param name="gameTime">The game time to process.</param>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // move through entry list when requested
            if (input.IsMenuDown(ControllingPlayer))
            {
                AudioService.PlayMenuMoveSound();
                entryList.HighlightNext();
            }
            // Down and up are checked independently, so both can fire in one frame and cancel each
            // other out.
            if (input.IsMenuUp(ControllingPlayer))
            {
                AudioService.PlayMenuMoveSound();
                entryList.HighlightPrevious();
            }

            // make selection or back out of the game
            PlayerIndex playerIndex;
            // The playerIndex that made the selection is passed on, so sub-screens are controlled
            // by that player.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                AudioService.PlayMenuAcceptSound();
                entryList.SelectHighlighted(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                AudioService.PlayMenuBackSound();
                ExitScreen();
                // Backing out replaces this screen with a fresh main menu rather than revealing
                // one beneath.
                ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
            }

            // let base handle input
            base.HandleInput(input, gameTime);
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        /// <param name="gameTime">The game time to process.</param>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // start drawing
            spriteBatch.Begin();

            // draw the background
            spriteBatch.Draw(background, Vector2.Zero, Color.White);

            // draw the header
            header.Draw(
                new Vector2(
                    ScreenManager.ScreenCenter.X - (int)(0.5f * header.Size.X),
                    150 - (int)(0.5f * header.Size.Y)),
                spriteBatch,
                gameTime);

            // draw the entry list
            entryList.Draw(
                ScreenState == ScreenState.TransitionOn ?
                    TransitionPosition :
                    -TransitionPosition,
                new Vector2(
                    ScreenManager.ScreenCenter.X - (int)(0.5f * entryList.Size.X),
                    370 - (int)(0.5f * entryList.Size.Y)),
                spriteBatch,
                gameTime);

            // draw the prompts
            select.Draw(
                new Vector2(
                    860 - back.Size.X - ICON_PROMPT_SPACING - select.Size.X,
                    580 - (int)(0.5 * select.Size.Y)),
                spriteBatch,
                gameTime);
            // Back is rightmost at x = 860, with select ICON_PROMPT_SPACING to its left, both
            // centred on y = 580.
            back.Draw(
                new Vector2(
                    860 - back.Size.X,
                    580 - (int)(0.5 * back.Size.Y)),
                spriteBatch,
                gameTime);

            spriteBatch.End();

            // let base draw
            base.Draw(gameTime);
        }

        /// <summary>
        /// Event hander for when the Credits entry is selected.
        /// </summary>
        private void credits_Selected(object sender, PlayerIndexEventArgs e)
        {
            // This screen exits before the credits screen is added for the selecting player.
            ExitScreen();
            ScreenManager.AddScreen(new CreditsScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event hander for when the Settings entry is selected.
        /// </summary>
        private void settings_Selected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new SettingsScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the How to Play entry is selected.
        /// </summary>
        private void howToPlay_Selected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new HowToPlayScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Controls entry is selected.
        /// </summary>
        private void controls_Selected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            ScreenManager.AddScreen(new ControlsScreen(), e.PlayerIndex);            
        }
        #endregion
    }
}
