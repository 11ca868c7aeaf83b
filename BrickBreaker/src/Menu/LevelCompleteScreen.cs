/*
 * Pop-up shown when a level is won, listing its score, a 1000-point survival bonus when
 * AllBallsLostCnt is zero or less, and the total. Its behaviour depends on whether the level
 * carries a ProgressDescription. With one, confirming closes this screen and the level and opens a
 * ProgressScreen with updated running totals. Without one, LoadContent posts the score as a
 * per-level high score, and confirming opens a high score dialog or returns straight to the
 * challenge menu.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ScreenSystem;

using BrickBreaker.Levels;
using BrickBreaker.Storage;
using BrickBreaker.Audio;


namespace BrickBreaker.Menu
{
    public class LevelCompleteScreen : BaseBrickBreakerScreen
    {

        #region Fields

        LevelScreen levelScreen;

        #endregion


        #region Content and Rendering

        private Texture2D background;
        private Header header;
        private IconPrompt next;
        private SpriteFont font;
        private Texture2D lifeIcon;

        #endregion


        #region Fields

        bool isHighScore;

        #endregion


        #region Initialisation

        public LevelCompleteScreen(LevelScreen levelScreen)
        {
            this.levelScreen = levelScreen;

            IsPopup = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            background = ScreenManager.Content.Load<Texture2D>("Menu/dialog_background");
            header = new Header("Level Complete!", H2Font, Color.White);
            next = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_a"), "Next", PromptFont, Color.White);
            font = BoldTextFont;
            lifeIcon = ScreenManager.Content.Load<Texture2D>("Scoreboard/life_icon");

            // Only levels without a progress description post a high score, and the posted score
            // includes the survival bonus: a level score of 4200 with no lost balls posts 5200.
            if (!levelScreen.ProgressDescription.HasValue)
            {
                List<HighScore> highScores = StorageService.GetHighScoresCopy(levelScreen.ID);
                HighScore score = new HighScore();
                score.Name = StorageService.Gamertag;
                score.Score = levelScreen.ScoringSystem.Score
                    + (levelScreen.AllBallsLostCnt <= 0 ? 1000 : 0);
                try
                {
                    isHighScore = StorageService.PostHighScore(score, levelScreen.ID);
                }
                catch (Exception e)
                {
                    // A storage failure while posting goes to RestartWithError, and isHighScore
                    // then keeps its default of false.
                    RestartWithError(e);
                }
            }
            else
            {
                isHighScore = false;
            }

            AudioService.PlaySound("level_complete");
            // MusicVolume is divided by 10 for the volume passed on, so a stored setting of 7
            // gives 0.7.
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
                
                // Same test as HasValue in LoadContent: true when the level is played as part of a
                // run.
                if (levelScreen.ProgressDescription != null)
                {
                    // Both this pop-up and the level beneath it are closed before the progress
                    // screen is pushed.
                    ExitScreen();
                    levelScreen.ExitScreen();

                    ProgressDescription progress = new ProgressDescription();
                    progress.CompletedLevelCnt = levelScreen.ProgressDescription.Value.CompletedLevelCnt + 1;
                    // Carried lives gain 2 only after a StandardSoloLevelScreen, matching the Life
                    // Bonus row drawn below.
                    progress.Lives = levelScreen.ScoringSystem.Lives + (levelScreen is StandardSoloLevelScreen ? 2 : 0);
                    // The running score adds this level's score and survival bonus to the previous
                    // total: 10000 before, 4200 now and no lost balls give 15200.
                    progress.Score = levelScreen.ProgressDescription.Value.Score +
                        levelScreen.ScoringSystem.Score + (levelScreen.AllBallsLostCnt <= 0 ? 1000 : 0);
                    
                    ScreenManager.AddScreen(new ProgressScreen(progress),
                        ControllingPlayer);
                }
                else
                {
                    ExitScreen();
                    // The level screen stays open here; ReturnToChallengeMenu closes it, either
                    // directly or when the high score dialog invokes it as its callback.
                    if (isHighScore)
                    {
                        ScreenManager.AddScreen(new HighScoreDialog("Next",
                            ReturnToChallengeMenu, levelScreen.Title,
                            StorageService.GetHighScoresCopy(levelScreen.ID),
                            levelScreen.ScoringSystem.Score + (levelScreen.AllBallsLostCnt <= 0 ? 1000 : 0)),
                            ControllingPlayer);
                    }
                    else
                    {
                        ReturnToChallengeMenu();
                    }
                }
            }

            base.HandleInput(input, gameTime);
        }

        private void ReturnToChallengeMenu()
        {
            levelScreen.ExitScreen();
            ScreenManager.AddScreen(new ChallengeModeScreen(levelScreen.Title),
                    ControllingPlayer);
        }
        #endregion


        #region Rendering

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();

            // Positions are fixed pixel coordinates. Labels start at X 460, and values are
            // right-aligned at X 790 by using each string's measured width as the draw origin.
            spriteBatch.Draw(background, new Vector2(370, 140), Color.White);

            header.Draw(new Vector2(ScreenManager.ScreenCenter.X -
                (int)(0.5f * header.Size.X), 230 - (int)(0.5f * header.Size.Y)),
                spriteBatch, gameTime);

            next.Draw(new Vector2(830 - next.Size.X,
                500 - (int)(0.5f * next.Size.Y)),
                spriteBatch, gameTime);

            spriteBatch.DrawString(font, "Score",
                new Vector2(460, 290),
                Color.White);
            spriteBatch.DrawString(font, "Survival Bonus",
                new Vector2(460, 320),
                Color.White);
            spriteBatch.DrawString(font, "Total",
                new Vector2(460, 350),
                Color.White);

            spriteBatch.DrawString(font, levelScreen.ScoringSystem.Score.ToString(),
                    new Vector2(790, 290), Color.White, 0, new Vector2((int)font.MeasureString(
                    levelScreen.ScoringSystem.Score.ToString()).X, 0), 1.0f, SpriteEffects.None, 0.0f);
            string survivalBonus = (levelScreen.AllBallsLostCnt <= 0) ? "+1000" : "+0";
            spriteBatch.DrawString(font, survivalBonus,
                    new Vector2(790, 320), Color.White, 0, new Vector2((int)font.MeasureString(
                    survivalBonus).X, 0), 1.0f, SpriteEffects.None, 0.0f);
            // Same total as the posted score: the level score plus 1000 when AllBallsLostCnt is
            // zero or less.
            string total = (levelScreen.AllBallsLostCnt > 0) ? "" + levelScreen.ScoringSystem.Score : "" + (levelScreen.ScoringSystem.Score + 1000).ToString();
            spriteBatch.DrawString(font, total,
                    new Vector2(790, 350), Color.White, 0, new Vector2((int)font.MeasureString(total).X, 0), 1.0f, SpriteEffects.None, 0.0f);

            // The Life Bonus row appears only during a run on a StandardSoloLevelScreen. The New
            // High Score line appears only outside a run, when the posted score qualified.
            if (levelScreen.ProgressDescription != null)
            {
                if (levelScreen is StandardSoloLevelScreen)
                {
                    spriteBatch.DrawString(font, "Life Bonus",
                        new Vector2(460, 410),
                        Color.White);

                    spriteBatch.DrawString(font, "+2",
                        new Vector2(790, 410), Color.White, 0, new Vector2(font.MeasureString(
                        "+2").X, 0),1.0f, SpriteEffects.None, 0.0f);

                    // The icon's origin is its right edge, so it ends 10 pixels left of the
                    // right-aligned "+2".
                    spriteBatch.Draw(lifeIcon,
                        new Vector2(790 - font.MeasureString("+2").X - 10, 406),
                        null, Color.White, 0, new Vector2(lifeIcon.Width, 0), 1.0f, SpriteEffects.None, 0.0f);
                }


            }
            else if (isHighScore)
            {
                string s = "New High Score!";
                spriteBatch.DrawString(font, s, new Vector2(630, 410), Color.Yellow, 0, new Vector2((int)(0.5f * font.MeasureString(s).X), 0), 1.0f, SpriteEffects.None, 0.0f);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion
    }
}
