/*
 * Shows the progressive-mode screen between levels: score and lives, a quick tip, the progress
 * pyramid and a thumbnail of the next level, or after all 54 levels a trophy, the final total and
 * fireworks. LoadContent must run first. It adjusts the completed count in trial mode and maps
 * that count to an index into the standard or bonus level lists through GetNextLevelInfo. It also
 * raises the unlocked level count, and on completion it clears the save and posts the high score.
 * HandleInput offers next level, save and quit, quit, high scores or purchase, depending on trial
 * mode and the completed count. Update drives the firework timer, and Draw lays out the matching
 * prompts.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ScreenSystem;
using ProjectMercury;
using ProjectMercury.Renderers;
using BrickBreaker.Audio;
using BrickBreaker.Levels;
using BrickBreaker.Storage;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// A progress screen for a solo or co-op game.
    /// </summary>
    public class ProgressScreen : BaseBrickBreakerScreen
    {
        // The total number of levels in the game
        private const int TOTAL_LEVEL_CNT = 54;




        // Graphical content for this screen
        private Texture2D background;
        private Header header;
        private IconPrompt next, saveAndQuit, mainMenu, quit, leaderboard, purchase;

        /// <summary>
        /// The progress description for the game thus far.
        /// </summary>
        private ProgressDescription progressDescription;

        private SpriteFont font;

        private Texture2D lifeIcon, trophy;

        /// <summary>
        /// Created only while CompletedLevelCnt is below TOTAL_LEVEL_CNT, and drawn only in that
        /// case.
        /// </summary>
        private Thumbnail nextLevelThumbnail;


        private ProgressPyramidPane pyramid;

        /// <summary>
        /// Set by GetNextLevelInfo: an index into the bonus ID and title lists when
        /// nextLevelIsBonus is true, otherwise into the standard lists.
        /// </summary>
        private int nextLevelIndex;
        private bool nextLevelIsBonus;

        /// <summary>
        /// True when PostHighScore accepted the final total; scoreRank holds its rank, and rank 1
        /// gets its own trophy tint.
        /// </summary>
        private bool isHighScore;
        private int scoreRank;

        private FireworkEmitter fireworkEmitter;
        private SpriteBatchRenderer renderer;
        /// <summary>
        /// Seconds since the last firework launch; a new one fires once this passes 1.2.
        /// </summary>
        private float secondsSinceTrigger;

        /// <summary>
        /// Launch points for fireworks; Update moves between them so the same point is never used
        /// twice in a row.
        /// </summary>
        private Vector2[] fireworkPositions = { new Vector2(900f, 255f), new Vector2(960f, 260f), new Vector2(1020f, 250f) };
        private int fireworkPositionIndex;
        private int fireworkCount;
        
        private Texture2D quickTip;
        
        /// <summary>
        /// Shared by all instances; it picks the quick tip and the firework positions and jitter.
        /// </summary>
        private static Random rng = new Random();

        /// <summary>
        /// Constructs the screen.
        /// </summary>
        public ProgressScreen(ProgressDescription progressDescription)
            : base()
        {
            this.progressDescription = progressDescription;
            // Starting at zero delays the first firework until 1.2 seconds of updates have passed.
            this.secondsSinceTrigger = 0f;

            // Disable screen transitions just for aesthetic reasons - not necessary here
            TransitionOffTime = TimeSpan.Zero;
            TransitionOnTime = TimeSpan.Zero;
            IsPopup = true;
        }

        /// <summary>
        /// Loads the content of the screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // In trial mode a completed count of 17 becomes 18, and 19 becomes 27. This happens
            // before GetNextLevelInfo and the pyramid read the count, and it changes the
            // ProgressDescription instance that later screens receive. Traced through the pyramid
            // order, 18 makes the next level the second row's bonus, and 27 the first standard
            // level of the fourth row.
            if (StorageService.IsTrialMode && progressDescription.CompletedLevelCnt == 17)
            {
                progressDescription.CompletedLevelCnt = 18;
            }

            if (StorageService.IsTrialMode && progressDescription.CompletedLevelCnt == 19)
            {
                progressDescription.CompletedLevelCnt = 27;
            }


            // Load content for the screen
            font = BoldTextFont;
            background = ScreenManager.Content.Load<Texture2D>("Menu/large_menu_background");

            trophy = ScreenManager.Content.Load<Texture2D>("Menu/trophy");

            lifeIcon = ScreenManager.Content.Load<Texture2D>("Scoreboard/life_icon");

            header = new Header("Progressive Mode", H1Font, Color.White);
            next = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_a"), "Next Level",
                PromptFont, Color.White);
            saveAndQuit = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_x"), "Save & Quit",
                PromptFont, Color.White);
            mainMenu = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_b"), "Main Menu", 
                PromptFont, Color.White);
            quit = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_b"), "Quit",
                PromptFont, Color.White);
            leaderboard = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_y"), "High Scores",
                PromptFont, Color.White);
                
            purchase = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_x"), "Purchase Full Game", 
                PromptFont, Color.White);

            // rng.Next(6) yields 0 to 5, choosing one of six quick tip textures.
            quickTip = ScreenManager.Content.Load<Texture2D>("Menu/quicktip" + rng.Next(6));

            // Must come before the thumbnail load below, which indexes the level ID lists with its
            // results.
            GetNextLevelInfo();

            // Load the level to play next
            if (progressDescription.CompletedLevelCnt < TOTAL_LEVEL_CNT)
            {
                if (nextLevelIsBonus)
                {
                    this.nextLevelThumbnail = new Thumbnail(BrickBreakerGame.BonusLevelIDs[nextLevelIndex], ScreenManager.Content);
                }
                else
                {
                    nextLevelThumbnail = new Thumbnail(BrickBreakerGame.StandardLevelIDs[nextLevelIndex], ScreenManager.Content);
                }

                // Unlock the next level
                if (progressDescription.CompletedLevelCnt + 1 >= StorageService.UnlockedLevelCount)
                {
                    // The stored unlocked count only rises here: with 12 completed and 10 unlocked
                    // it becomes 13, while with 20 unlocked the condition fails and it stays 20. A
                    // storage failure is passed to RestartWithError.
                    try
                    {
                        StorageService.UnlockedLevelCount = progressDescription.CompletedLevelCnt + 1;
                    }
                    catch (Exception e)
                    {
                        RestartWithError(e);
                    }
                }
            }

            // Built after the trial adjustments, so the pyramid shows the adjusted count.
            pyramid = new ProgressPyramidPane(this.progressDescription.CompletedLevelCnt, ScreenManager.Content);

            if (progressDescription.CompletedLevelCnt == TOTAL_LEVEL_CNT)
            {
                StorageService.GetHighScoresCopy();
                HighScore highScore = new HighScore();
                highScore.Name = StorageService.Gamertag;
                // The final total adds 500 per remaining life; for example, a score of 12000 with
                // 3 lives posts 13500.
                highScore.Score = progressDescription.Score + progressDescription.Lives * 500;

                try
                {
                    // Setting Savegame to null clears the saved run once all levels are done; if
                    // that throws, RestartWithError runs and the rest of LoadContent is skipped.
                    StorageService.Savegame = null;
                }
                catch (Exception e)
                {
                    RestartWithError(e);
                    return;
                }

                try
                {
                    // PostHighScore reports whether the total made the table and returns its rank
                    // through scoreRank.
                    isHighScore = StorageService.PostHighScore(highScore, out scoreRank);
                }
                catch (Exception e)
                {
                    RestartWithError(e);
                }

                AudioService.PlaySound("trumpets");
            }
            else
            {
                isHighScore = false;
            }

            // Firework display
            fireworkEmitter = new FireworkEmitter(ScreenManager.Content);
            renderer = new SpriteBatchRenderer();
            // The renderer gets the graphics device service before its content is loaded.
            renderer.GraphicsDeviceService = ScreenManager.Game.Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
            renderer.LoadContent(ScreenManager.Content);

            AudioService.PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset.Menu,
                                  StorageService.MusicVolume / 10f, true);
        }

        /// <summary>
        /// Walks the levels in pyramid order (row i has 9 - i standard levels, then one bonus),
        /// counting each kind separately until the running total equals CompletedLevelCnt, which
        /// gives the next level to play. For example, with 10 completed, row 0 passes totals 0-8
        /// and its bonus at 9, then row 1's first standard level matches at 10, giving standard
        /// index 9. With 9 completed, the bonus check after row 0 matches, giving bonus index 0.
        /// </summary>
        private void GetNextLevelInfo()
        {
            int levelCount = 9;
            int standardLevelIndex = 0;
            int bonusLevelIndex = 0;
            int totalLevelCount = 0;

            for (int i = 0; i < levelCount; i++)
            {
                for (int j = 0; j < levelCount - i; j++)
                {
                    if (totalLevelCount == progressDescription.CompletedLevelCnt)
                    {
                        nextLevelIndex = standardLevelIndex;
                        nextLevelIsBonus = false;
                        return;
                    }
                    standardLevelIndex += 1;
                    totalLevelCount += 1;
                }

                if (totalLevelCount == progressDescription.CompletedLevelCnt)
                {
                    nextLevelIndex = bonusLevelIndex;
                    nextLevelIsBonus = true;
                    return;
                }
                standardLevelIndex += (9 - levelCount);
                bonusLevelIndex++;
                totalLevelCount++;
            }

            // Reached only when the count is 54 or more; LoadContent and Draw use these values
            // only while the count is below TOTAL_LEVEL_CNT.
            nextLevelIndex = bonusLevelIndex;
            nextLevelIsBonus = true;
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // Trial mode handles its own prompts and returns early, so base.HandleInput is not
            // reached in trial mode.
            if (StorageService.IsTrialMode)
            {
                // Below 28 completed, a trial player may continue; from 28 up, the only forward
                // option is the marketplace.
                if (progressDescription.CompletedLevelCnt < 28)
                {
                    // Accept goes to the next level
                    if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex) || input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex))
                    {
                        AudioService.PlayMenuAcceptSound();

                        // Return to the current screen first
                        ExitScreen();

                        // Load the new screen to travel to
                        if (nextLevelIsBonus)
                        {
                            // The same ProgressDescription instance goes to the level screen, so
                            // score, lives and count carry on from this screen.
                            ScreenManager.AddScreen(new BonusSoloLevelScreen(BrickBreakerGame.BonusLevelIDs[nextLevelIndex],
                                                                             BrickBreakerGame.BonusLevelTitles[nextLevelIndex],
                                                                             progressDescription), ControllingPlayer);
                        }
                        else
                        {
                            ScreenManager.AddScreen(new StandardSoloLevelScreen(BrickBreakerGame.StandardLevelIDs[nextLevelIndex],
                                                                                BrickBreakerGame.StandardLevelTitles[nextLevelIndex],
                                                                                progressDescription), ControllingPlayer);
                        }
                    }
                }
                else
                {
                    if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex) || input.IsNewKeyPress(Keys.P, ControllingPlayer, out playerIndex))
                    {
                        // The marketplace opens only for a signed-in gamer on the pressing
                        // controller whose privileges allow purchases; otherwise the unavailable
                        // sound plays.
                        if (Gamer.SignedInGamers[playerIndex] != null && Gamer.SignedInGamers[playerIndex].Privileges.AllowPurchaseContent)
                        {
                            AudioService.PlayMenuAcceptSound();
                            Guide.ShowMarketplace(playerIndex);
                        }
                        else
                        {
                            AudioService.PlayMenuUnavailableSound();
                        }

                    }
                }

                // Back goes to the main menu
                if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex) || input.IsNewKeyPress(Keys.Q, ControllingPlayer, out playerIndex))
                {
                    AudioService.PlayMenuAcceptSound();
                    // In trial mode, quitting always asks for confirmation and offers no save.
                    ScreenManager.AddScreen(new DialogBox("Really Quit?",
                        "Are you sure you want to quit?",
                        "Confirm", ReturnToMainMenu, "Cancel", null), ControllingPlayer);
                }

                return;
            }

            // Accept goes to the next level
            if (progressDescription.CompletedLevelCnt < TOTAL_LEVEL_CNT)
            {
                if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex) || input.IsNewKeyPress(Keys.Enter, ControllingPlayer, out playerIndex))
                {
                    AudioService.PlayMenuAcceptSound();

                    // Return to the current screen first
                    ExitScreen();

                    // Load the new screen to travel to
                    if (nextLevelIsBonus)
                    {
                        ScreenManager.AddScreen(new BonusSoloLevelScreen(BrickBreakerGame.BonusLevelIDs[nextLevelIndex],
                                                                         BrickBreakerGame.BonusLevelTitles[nextLevelIndex],
                                                                         progressDescription), ControllingPlayer);
                    }
                    else
                    {
                        ScreenManager.AddScreen(new StandardSoloLevelScreen(BrickBreakerGame.StandardLevelIDs[nextLevelIndex],
                                                                            BrickBreakerGame.StandardLevelTitles[nextLevelIndex],
                                                                            progressDescription), ControllingPlayer);
                    }
                }
            }

            // X goes to save and quit
            if (progressDescription.CompletedLevelCnt < TOTAL_LEVEL_CNT && progressDescription.CompletedLevelCnt > 0)
            {
                // Save and quit is offered only mid-run, with at least one level done and not all
                // of them; confirming stores the description through SaveAndReturnToMainMenu.
                if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex) || input.IsNewKeyPress(Keys.S, ControllingPlayer, out playerIndex))
                {
                    AudioService.PlayMenuAcceptSound();
                    ScreenManager.AddScreen(new DialogBox("Really Save & Quit?",
                        "Are you sure you want to save and quit?  You can continue later from this point.",
                        "Confirm", SaveAndReturnToMainMenu, "Cancel", null), ControllingPlayer);
                }
            }

            // Back goes to the main menu
            if (progressDescription.CompletedLevelCnt < TOTAL_LEVEL_CNT && progressDescription.CompletedLevelCnt > 0)
            {
                // Mid-run, quitting asks first; with 0 or all 54 levels completed, the check below
                // returns to the main menu at once.
                if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex) || input.IsNewKeyPress(Keys.Q, ControllingPlayer, out playerIndex))
                {
                    AudioService.PlayMenuAcceptSound();
                    ScreenManager.AddScreen(new DialogBox("Really Quit?",
                        "Are you sure you want to quit without saving?",
                        "Confirm", ReturnToMainMenu, "Cancel", null), ControllingPlayer);
                }
            }

            if (progressDescription.CompletedLevelCnt == TOTAL_LEVEL_CNT || progressDescription.CompletedLevelCnt == 0)
            {
                if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex) || input.IsNewKeyPress(Keys.Q, ControllingPlayer, out playerIndex))
                {
                    AudioService.PlayMenuAcceptSound();
                    ReturnToMainMenu();
                }
            }

            // Y goes to high scores if you won the game
            if (progressDescription.CompletedLevelCnt == TOTAL_LEVEL_CNT)
            {
                if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex) || input.IsNewKeyPress(Keys.Y, ControllingPlayer, out playerIndex))
                {
                    AudioService.PlayMenuAcceptSound();
                    // The dialog highlights the final total only if it was posted as a high score;
                    // otherwise it passes -1.
                    ScreenManager.AddScreen(new HighScoreDialog("Return", null, "High Scores", StorageService.GetHighScoresCopy(),
                                                                isHighScore ? progressDescription.Score +
                                                                    progressDescription.Lives * 500 : -1), ControllingPlayer);
                }
                
            }

            base.HandleInput(input, gameTime);
        }

        private void ReturnToMainMenu()
        {
            this.ExitScreen();

            ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
        }

        private void SaveAndReturnToMainMenu()
        {
            // Save the score
            try
            {
                // If saving throws, RestartWithError handles it and the screen does not go on to
                // the main menu.
                StorageService.Savegame = this.progressDescription;
            }
            catch (Exception e)
            {
                RestartWithError(e);
                return;
            }

            ReturnToMainMenu();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (progressDescription.CompletedLevelCnt == TOTAL_LEVEL_CNT)
            {
                // Fireworks run only once all levels are complete. Every 1.2 s one launches at the
                // current point, shifted by up to 10 pixels each way.
                this.secondsSinceTrigger += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (this.secondsSinceTrigger > 1.2f)
                {
                    fireworkEmitter.Trigger(fireworkPositions[this.fireworkPositionIndex] + new Vector2((float)rng.NextDouble() - 0.5f, (float)rng.NextDouble() - 0.5f) * new Vector2(20));
                    // Next(1, 3) advances the index by 1 or 2, modulo 3, so consecutive launches
                    // always use different points.
                    fireworkPositionIndex += rng.Next(1, this.fireworkPositions.Length);
                    fireworkPositionIndex %= this.fireworkPositions.Length;
                    this.secondsSinceTrigger = 0f;
                    AudioService.PlaySound("firework");
                    fireworkCount++;
                }
                // The emitter's particles are updated every frame, not only when a launch happens.
                fireworkEmitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            }
            

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Draw the background and the menu items
            spriteBatch.Begin();

            spriteBatch.Draw(background, Vector2.Zero, Color.White);

            // The header is centred horizontally, with its vertical centre at y = 150.
            header.Draw(new Vector2(ScreenManager.ScreenCenter.X - (int)(0.5f * header.Size.X),
                150 - (int)(0.5f * header.Size.Y)), spriteBatch, gameTime);

            // Draw the next level thumbnail
            if (progressDescription.CompletedLevelCnt < TOTAL_LEVEL_CNT)
            {
                spriteBatch.DrawString(font, nextLevelIsBonus ? "Bonus Round!" : "Next Level", new Vector2(860, 220), Color.White);
                nextLevelThumbnail.Draw(new Vector2(860, 260), 1f, spriteBatch);
            }
            else
            {
                // The trophy has a default tint, replaced by another for any high score and by a
                // third when the score ranks first.
                Color trophyColor = new Color(new Vector3(160, 90, 44) / 255);
                if (isHighScore) trophyColor = new Color(new Vector3(179, 179, 179) / 255);
                if (isHighScore && scoreRank == 1) trophyColor = new Color(new Vector3(255, 204, 0) / 255);

                spriteBatch.Draw(trophy, new Vector2(920f, 320f), trophyColor);
                spriteBatch.DrawString(font, "Congratulations!", new Vector2(970, 480), Color.Yellow, 0f,
                    new Vector2((int)(0.5f * font.MeasureString("Congratulations!").X), 0), 1f, SpriteEffects.None, 0);
            }

            // Draw the progress pyramid
            pyramid.Draw(new Vector2(420f, 218f), spriteBatch, gameTime);


            if (StorageService.IsTrialMode)
            {
                if (progressDescription.CompletedLevelCnt < 28)
                {
                    // Buttons are right-aligned to x = 1080, ICON_PROMPT_SPACING apart, and
                    // vertically centred on y = 580.
                    quit.Draw(new Vector2(1080 - next.Size.X - ICON_PROMPT_SPACING - quit.Size.X,
                        580 - (int)(0.5f * quit.Size.Y)), spriteBatch, gameTime);
                    next.Draw(new Vector2(1080 - next.Size.X,
                        580 - (int)(0.5f * next.Size.Y)), spriteBatch, gameTime);
                }
                else
                {
                    quit.Draw(new Vector2(1080 - purchase.Size.X - ICON_PROMPT_SPACING - quit.Size.X,
                        580 - (int)(0.5f * purchase.Size.Y)), spriteBatch, gameTime);
                    purchase.Draw(new Vector2(1080 - purchase.Size.X,
                        580 - (int)(0.5f * mainMenu.Size.Y)), spriteBatch, gameTime);
                }
            }
            else if (progressDescription.CompletedLevelCnt < TOTAL_LEVEL_CNT && progressDescription.CompletedLevelCnt > 0)
            {
                // Mid-run, three prompts sit from right to left: Next Level ends at 1080, then
                // Save & Quit, then Quit, each gap being ICON_PROMPT_SPACING.
                quit.Draw(new Vector2(1080 - next.Size.X - ICON_PROMPT_SPACING - saveAndQuit.Size.X - quit.Size.X - ICON_PROMPT_SPACING,
                    580 - (int)(0.5f * quit.Size.Y)), spriteBatch, gameTime);
                saveAndQuit.Draw(new Vector2(1080 - next.Size.X - ICON_PROMPT_SPACING - saveAndQuit.Size.X,
                    580 - (int)(0.5f * saveAndQuit.Size.Y)), spriteBatch, gameTime);
                next.Draw(new Vector2(1080 - next.Size.X,
                    580 - (int)(0.5f * next.Size.Y)), spriteBatch, gameTime);
            }
            else if (progressDescription.CompletedLevelCnt == 0)
            {
                quit.Draw(new Vector2(1080 - next.Size.X - ICON_PROMPT_SPACING - quit.Size.X,
                    580 - (int)(0.5f * quit.Size.Y)), spriteBatch, gameTime);
                next.Draw(new Vector2(1080 - next.Size.X,
                    580 - (int)(0.5f * next.Size.Y)), spriteBatch, gameTime);
            }
            else
            {
                // After completion, High Scores and Main Menu replace the progress prompts,
                // matching the Y and B handling in HandleInput.
                leaderboard.Draw(new Vector2(1080 - mainMenu.Size.X - ICON_PROMPT_SPACING - leaderboard.Size.X,
                    580 - (int)(0.5f * leaderboard.Size.Y)), spriteBatch, gameTime);
                mainMenu.Draw(new Vector2(1080 - mainMenu.Size.X,
                    580 - (int)(0.5f * mainMenu.Size.Y)), spriteBatch, gameTime);
            }

            if (progressDescription.CompletedLevelCnt < TOTAL_LEVEL_CNT)
            {
                // Display the score
                spriteBatch.DrawString(font, "Score", new Vector2(200, 220), Color.White);
                spriteBatch.DrawString(font, "Lives", new Vector2(200, 250), Color.White);
                // Numbers are right-aligned at x = 450 by subtracting their measured width, and
                // the life icon sits 10 pixels left of the lives figure.
                spriteBatch.DrawString(font, progressDescription.Score.ToString(),
                    new Vector2(450 - (int)font.MeasureString(progressDescription.Score.ToString()).X, 220), Color.White);
                spriteBatch.Draw(lifeIcon, new Vector2(450 - (int)font.MeasureString(progressDescription.Lives.ToString()).X - lifeIcon.Width - 10, 246), Color.White);
                spriteBatch.DrawString(font, progressDescription.Lives.ToString(),
                    new Vector2(450 - (int)font.MeasureString(progressDescription.Lives.ToString()).X, 250), Color.White);

                spriteBatch.Draw(quickTip, new Vector2(200f, 340f), Color.White);
            }
            else
            {
                // Display the score
                spriteBatch.DrawString(font, "Score", new Vector2(200, 220), Color.White);
                spriteBatch.DrawString(font, "Life Bonus", new Vector2(200, 250), Color.White);
                spriteBatch.DrawString(font, "Total", new Vector2(200, 280), Color.White);
                spriteBatch.DrawString(font, progressDescription.Score.ToString(), new Vector2(470 -
                    (int)font.MeasureString(progressDescription.Score.ToString()).X, 220), Color.White);
                // The final breakdown is right-aligned at x = 470; for example, a score of 12000
                // and 3 lives show "3 x 500" and a total of 13500.
                string str = progressDescription.Lives.ToString() + " x 500";
                spriteBatch.DrawString(font, str, new Vector2(470 - (int)font.MeasureString(str).X, 250), Color.White);
                str = (progressDescription.Score + progressDescription.Lives * 500).ToString();
                spriteBatch.DrawString(font, str, new Vector2(470 - (int)font.MeasureString(str).X, 280), Color.White);

                if (isHighScore)
                {
                    string highScoreStr = "New High Score!";
                    spriteBatch.DrawString(font, highScoreStr, new Vector2(325, 320), Color.Yellow, 0f,
                        new Vector2((int)(0.5f * font.MeasureString(highScoreStr).X), 0), 1f, SpriteEffects.None, 0);
                }
            }
            // The batch ends before the fireworks are drawn through their own renderer.
            spriteBatch.End();

            // Emit firework display
            if (progressDescription.CompletedLevelCnt == TOTAL_LEVEL_CNT)
            {
                renderer.RenderEmitter(fireworkEmitter);
            }

            base.Draw(gameTime);
        }

        public void TriggerContinue()
        {
            // Integer division halves the score and rounds it down to a multiple of 10: 12345
            // becomes 1234, then 617, then 6170. Lives are then reset to 3.
            progressDescription.Score = (progressDescription.Score / 10 / 2) * 10;
            progressDescription.Lives = 3;
        }
    }
}
