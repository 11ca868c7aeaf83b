using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ScreenSystem;

using BrickBreaker.Menu;
using BrickBreaker.Levels;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// Pauses the game and provides the option to return to the main menu.
    /// </summary>
    public class PauseScreen : BaseBrickBreakerScreen
    {
        #region Fields

        /// <summary>
        /// The level to pause.
        /// </summary>
        private LevelScreen levelScreen;

        /// <summary>
        /// The background texture.
        /// </summary>
        private Texture2D background;

        /// <summary>
        /// The pause header.
        /// </summary>
        private Header header;

        /// <summary>
        /// The resume prompt.
        /// </summary>
        private IconPrompt resume;

        /// <summary>
        /// The quit prompt.
        /// </summary>
        private IconPrompt quit;

        #endregion


        #region Constructors

        /// <summary>
        /// Constructs a new pause screen for the specified level.
        /// </summary>
        /// <param name="levelScreen">The level to pause.</param>
        public PauseScreen(LevelScreen levelScreen)
        {
            this.levelScreen = levelScreen;
            // A popup, so the paused level stays drawn underneath.
            IsPopup = true;
        }

        #endregion


        #region Method

        /// <summary>
        /// Loads content onto the pause screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // load background texture
            background = ScreenManager.Content.Load<Texture2D>("Menu/dialog_background");

            // create the header
            header = new Header("Pause", H2Font, Color.White);

            // create the prompts
            resume = new IconPrompt(
                ScreenManager.Content.Load<Texture2D>("Menu/buttons_b"),
                "Resume",
                PromptFont,
                Color.White);
            quit = new IconPrompt(
                ScreenManager.Content.Load<Texture2D>("Menu/buttons_x"),
                "Quit",
                PromptFont,
                Color.White);
        }

        /// <summary>
        /// Handles the user input.
        /// </summary>
        /// <param name="input">The user input system info.</param>
        /// <param name="gameTime">The game time to process.</param>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // resume when the back key is pressed
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                AudioService.PlayMenuBackSound();
                // The level is unpaused before this screen exits.
                levelScreen.UnPause();
                ExitScreen();
            }

            // check for quitting
            bool isButtonX = input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex);
            bool isKeyQ = input.IsNewKeyPress(Keys.Q, ControllingPlayer, out playerIndex);
            // Quit is checked even when resume fired in the same frame; there is no else. X on a
            // gamepad and Q on a keyboard both quit.
            if (isButtonX || isKeyQ)
            {
                // start fading the background out quickly
                AudioService.FadeOutAllSounds(0.0f);

                // play sound effect
                AudioService.PlayMenuAcceptSound();

                // return to main menu
                if (levelScreen.ProgressDescription != null)
                {
                    // A non-null ProgressDescription leads to the main menu with a warning that
                    // progress is lost; otherwise quitting goes to the challenge mode menu.
                    // Because Cancel has no callback, cancelling only closes the dialog and leaves
                    // the pause screen up.
                    ScreenManager.AddScreen(
                        new DialogBox(
                            "Really Quit?",
                            "Are you sure you want to quit?  Your progress will not be saved!",
                            "Confirm",
                            ReturnToMainMenu,
                            "Cancel",
                            null),
                        ControllingPlayer);
                }
                else
                {
                    ScreenManager.AddScreen(
                        new DialogBox(
                            "Really Quit?",
                            "Are you sure you want to quit?",
                            "Confirm",
                            ReturnToChallengeModeMenu,
                            "Cancel",
                            null),
                        ControllingPlayer);
                }

            }

            base.HandleInput(input, gameTime);
        }

        /// <summary>
        /// Exits screens and returns to the main menu.
        /// </summary>
        private void ReturnToMainMenu()
        {
            // Both the pause screen and the level exit before the main menu is added.
            ExitScreen();
            levelScreen.ExitScreen();
            ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
        }

        /// <summary>
        /// Exits screens and returns to the challenge mode menu.
        /// </summary>
        private void ReturnToChallengeModeMenu()
        {
            ExitScreen();
            levelScreen.ExitScreen();
            // The level's title is passed so the challenge menu can reopen on that level.
            ScreenManager.AddScreen(
                new ChallengeModeScreen(levelScreen.Title), ControllingPlayer);
        }

        /// <summary>
        /// Draws the pause menu.
        /// </summary>
        /// <param name="gameTime">The game time to process.</param>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // start drawing
            spriteBatch.Begin();

            // draw the background
            spriteBatch.Draw(background, new Vector2(370.0f, 140.0f), Color.White);

            // draw the header
            header.Draw(
                new Vector2(
                    ScreenManager.ScreenCenter.X - (int)(0.5f * header.Size.X),
                    230 - (int)(0.5f * header.Size.Y)),
                spriteBatch,
                gameTime);

            // draw the prompts
            quit.Draw(
                new Vector2(
                    830 - resume.Size.X - ICON_PROMPT_SPACING - quit.Size.X,
                    500 - (int)(0.5f * quit.Size.Y)),
                spriteBatch,
                gameTime);
            resume.Draw(
                new Vector2(
                    830 - resume.Size.X,
                    500 - (int)(0.5f * resume.Size.Y)),
                spriteBatch,
                gameTime);

            spriteBatch.End();

            // let base draw
            base.Draw(gameTime);
        }

        #endregion
    }
}
