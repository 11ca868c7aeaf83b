/*
 * Plays progressive mode through ProgressScreen in the running game: starting, saving, continuing,
 * quitting, and confirming a new game over an existing save. It then follows the levels the trial
 * allows and the end of the pyramid, where the final score is posted. Progress reads the screen's
 * private description so the tests can see which level count, score and lives it holds.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using ProjectMercury.Emitters;
using BrickBreaker.Levels;
using BrickBreaker.Menu;
using BrickBreaker.Storage;
using Xunit;

namespace BrickBreaker.Tests
{
    public class ProgressTests
    {
        private static ProgressDescription Progress(ProgressScreen screen)
        {
            return GameHarness.Private<ProgressDescription>(screen, "progressDescription");
        }

        [Fact]
        public void FullGameStartsSavesContinuesQuitsAndConfirmsANewGameOverASave()
        {
            Guide.SimulateTrialMode = false;
            try
            {
                using (GameHarness h = new GameHarness())
                {
                    h.StartToMainMenu();
                    // In the full game the first main menu entry is progressive mode, and its
                    // first entry starts a new game at 0 completed levels, which opens level_1_1.
                    h.Press(Keys.Enter);
                    Assert.IsType<ProgressiveModeScreen>(h.Top);
                    h.Press(Keys.Enter);
                    Assert.Equal(0, Progress(Assert.IsType<ProgressScreen>(h.Top)).CompletedLevelCnt);
                    h.Press(Keys.Enter);
                    Assert.Equal("level_1_1", Assert.IsType<StandardSoloLevelScreen>(h.Top).ID);

                    h.Open(new ProgressScreen(new ProgressDescription { CompletedLevelCnt = 3, Lives = 4, Score = 300 }));
                    // S and then Enter save and return to the main menu, storing the description's
                    // 3 completed levels.
                    h.Press(Keys.S);
                    h.Press(Keys.Enter);
                    Assert.IsType<MainMenuScreen>(h.Top);
                    Assert.Equal(3, h.Storage.Savegame.Value.CompletedLevelCnt);

                    // The second entry continues from the save and restores score 300; Q and then
                    // Enter quit and leave the save at 3.
                    h.Press(Keys.Enter);
                    h.Press(Keys.Down);
                    h.Press(Keys.Enter);
                    ProgressScreen continued = Assert.IsType<ProgressScreen>(h.Top);
                    Assert.Equal(300, Progress(continued).Score);
                    h.Press(Keys.Q);
                    h.Press(Keys.Enter);
                    Assert.IsType<MainMenuScreen>(h.Top);
                    Assert.Equal(3, h.Storage.Savegame.Value.CompletedLevelCnt);

                    // Starting a new game while a save exists first asks in a DialogBox;
                    // confirming deletes the save and starts at 0.
                    h.Press(Keys.Enter);
                    h.Press(Keys.Enter);
                    Assert.IsType<DialogBox>(h.Top);
                    h.Press(Keys.Enter);
                    Assert.Null(h.Storage.Savegame);
                    Assert.Equal(0, Progress(Assert.IsType<ProgressScreen>(h.Top)).CompletedLevelCnt);
                }
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void TrialPlaysTwoSevenBonusTwoAndFourOneThenOffersThePurchase()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                // In the trial progressive mode is the second main menu entry, and a new game
                // starts at 16 completed levels, which is level 2-7.
                h.Press(Keys.Down);
                h.Press(Keys.Enter);
                h.Press(Keys.Enter);
                Assert.Equal(16, Progress(Assert.IsType<ProgressScreen>(h.Top)).CompletedLevelCnt);
                h.Press(Keys.Enter);
                Assert.Equal("2-7", Assert.IsType<StandardSoloLevelScreen>(h.Top).Title);

                // 17 completed levels lead to bonus level B-2, and 19 lead to 4-1.
                h.Open(new ProgressScreen(new ProgressDescription { CompletedLevelCnt = 17, Lives = 3 }));
                h.Press(Keys.Enter);
                Assert.Equal("B-2", Assert.IsType<BonusSoloLevelScreen>(h.Top).Title);

                h.Open(new ProgressScreen(new ProgressDescription { CompletedLevelCnt = 19, Lives = 3 }));
                h.Press(Keys.Enter);
                Assert.Equal("4-1", Assert.IsType<StandardSoloLevelScreen>(h.Top).Title);

                ProgressScreen last = new ProgressScreen(new ProgressDescription { CompletedLevelCnt = 28, Lives = 3 });
                h.Open(last);
                // After the trial's last level, Enter and then P leave this screen on top; the
                // game stays in the trial and the unlocked count stays at 1.
                h.Press(Keys.Enter);
                h.Press(Keys.P);
                Assert.Same(last, h.Top);
                Assert.True(h.Storage.IsTrialMode);
                Assert.Equal(1, h.Storage.UnlockedLevelCount);
            }
        }

        [Fact]
        public void TheEndOfThePyramidPostsTheFinalScoreWithFireworks()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                // 54 completed levels is every pane; opening the screen posts the final score
                // right away, before any time has run.
                ProgressScreen end = new ProgressScreen(new ProgressDescription { CompletedLevelCnt = 54, Lives = 2, Score = 1000 });
                h.Open(end);
                List<HighScore> scores = h.Storage.GetHighScoresCopy();
                // The posted top score is 2000 while the description holds 1000, so the lives
                // count enters the final score.
                Assert.Equal(2000, scores[0].Score);
                Assert.True(GameHarness.Private<bool>(end, "isHighScore"));
                // After 1.3 s the firework emitter has live particles.
                h.Run(1.3);
                Assert.NotEmpty(GameHarness.Private<Emitter>(end, "fireworkEmitter").ActiveParticles);
            }
        }
    }
}
