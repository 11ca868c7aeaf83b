using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ScreenSystem;

using BrickBreaker.Levels;
using BrickBreaker.Storage;
using BrickBreaker.Audio;


namespace BrickBreaker.Menu
{
    /// <summary>
    /// Popup shown when a standard level's lives run out: shows the score, then returns to the
    /// challenge menu for single levels, or in progression mode offers to continue the level on
    /// half the score with three lives, or to quit to the main menu.
    /// </summary>
    public class GameOverScreen : BaseBrickBreakerScreen
    {

        #region Fields

        LevelScreen levelScreen;

        #endregion


        #region Content and Rendering

        private Texture2D background;
        private Header header;
        private IconPrompt next;
        private IconPrompt quit;
        private SpriteFont font;

        #endregion


        #region Initialisation

        public GameOverScreen(LevelScreen levelScreen)
        {
            this.levelScreen = levelScreen;

            IsPopup = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            background = ScreenManager.Content.Load<Texture2D>("Menu/dialog_background");
            header = new Header("Game Over", H2Font, Color.White);
            next = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_a"),
                levelScreen.ProgressDescription.HasValue ? "Continue" : "Next", PromptFont, Color.White);
            quit = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_b"), "Quit", PromptFont, Color.White);
            font = BoldTextFont;

            AudioService.PlaySound("game_over");
            AudioService.PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset.None, StorageService.MusicVolume / 10.0f, false);
        }

        #endregion


        #region Input Handling

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                AudioService.PlayMenuAcceptSound();
                ExitScreen();
                levelScreen.ExitScreen();

                if (levelScreen.ProgressDescription.HasValue)
                {
                    // The level is played again from the progress screen, with the run's score
                    // halved and three lives.
                    ProgressDescription progress = levelScreen.ProgressDescription.Value;
                    progress.Score += levelScreen.ScoringSystem.Score;
                    ProgressScreen progressScreen = new ProgressScreen(progress);
                    progressScreen.TriggerContinue();
                    ScreenManager.AddScreen(progressScreen, ControllingPlayer);
                }
                else
                {
                    ScreenManager.AddScreen(new ChallengeModeScreen(levelScreen.Title), ControllingPlayer);
                }
            }
            else if (levelScreen.ProgressDescription.HasValue && input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                AudioService.PlayMenuBackSound();
                ExitScreen();
                levelScreen.ExitScreen();
                ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
            }

            base.HandleInput(input, gameTime);
        }

        #endregion


        #region Rendering

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            // Laid out as the level complete screen: the score is right-aligned at x 790.
            spriteBatch.Draw(background, new Vector2(370, 140), Color.White);

            header.Draw(new Vector2(ScreenManager.ScreenCenter.X -
                (int)(0.5f * header.Size.X), 230 - (int)(0.5f * header.Size.Y)),
                spriteBatch, gameTime);

            spriteBatch.DrawString(font, "Score", new Vector2(460, 290), Color.White);
            string score = levelScreen.ScoringSystem.Score.ToString();
            spriteBatch.DrawString(font, score, new Vector2(790, 290), Color.White, 0,
                new Vector2((int)font.MeasureString(score).X, 0), 1.0f, SpriteEffects.None, 0.0f);

            next.Draw(new Vector2(830 - next.Size.X,
                500 - (int)(0.5f * next.Size.Y)),
                spriteBatch, gameTime);

            // Only progression mode can quit here; a single level always returns to its menu.
            if (levelScreen.ProgressDescription.HasValue)
            {
                quit.Draw(new Vector2(830 - next.Size.X - ICON_PROMPT_SPACING - quit.Size.X,
                    500 - (int)(0.5f * quit.Size.Y)),
                    spriteBatch, gameTime);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion
    }
}
