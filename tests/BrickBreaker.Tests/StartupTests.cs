/*
 * Two xunit tests drive a GameHarness through startup. The first checks when the logos give way to
 * the splash screen, then checks that every standard and bonus level's data has bricks. The second
 * opens each level screen from the main menu and checks it has something to clear.
 */
using System.Linq;
using BrickBreaker.Levels;
using BrickBreaker.Menu;
using Xunit;

namespace BrickBreaker.Tests
{
    public class StartupTests
    {
        [Fact]
        public void LogosGiveWayToTheTitleScreenWhichPreloadsEverything()
        {
            using (GameHarness h = new GameHarness())
            {
                Assert.IsType<LogoScreen>(h.Top);
                // After 11.5 seconds in 0.1 steps the logos still show, and 0.7 more brings the
                // splash, which bounds the switch time.
                h.Run(11.5, 0.1);
                Assert.IsType<LogoScreen>(h.Top);
                h.Run(0.7, 0.1);
                SplashScreen splash = Assert.IsType<SplashScreen>(h.Top);
                // Waiting on this private flag ensures level data is loaded before it is read
                // below.
                h.RunUntil(() => GameHarness.Private<bool>(splash, "preloadFinished"));

                ILevelDataService levels = (ILevelDataService)h.Game.Services.GetService(typeof(ILevelDataService));
                foreach (string id in BrickBreakerGame.StandardLevelIDs.Concat(BrickBreakerGame.BonusLevelIDs))
                    Assert.NotEmpty(levels.GetLevelData(id).BrickDescriptions);
                // Pins the total level count, so adding or removing a level breaks this test.
                Assert.Equal(54, BrickBreakerGame.StandardLevelIDs.Count + BrickBreakerGame.BonusLevelIDs.Count);
            }
        }

        [Fact]
        public void EveryLevelBuildsWithSomethingToClear()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                for (int i = 0; i < BrickBreakerGame.StandardLevelIDs.Count; i++)
                {
                    LevelScreen level = h.OpenLevel(new StandardSoloLevelScreen(
                        BrickBreakerGame.StandardLevelIDs[i], BrickBreakerGame.StandardLevelTitles[i]));
                    // The title is the failure message, naming the level that failed.
                    Assert.True(level.BrickManager.ScoringBrickCnt > 0, level.Title);
                }
                for (int i = 0; i < BrickBreakerGame.BonusLevelIDs.Count; i++)
                {
                    LevelScreen level = h.OpenLevel(new BonusSoloLevelScreen(
                        BrickBreakerGame.BonusLevelIDs[i], BrickBreakerGame.BonusLevelTitles[i]));
                    // Bonus levels count as clearable through point powerups rather than scoring
                    // bricks.
                    Assert.True(level.PowerupManager.PointPowerupsInPlay > 0, level.Title);
                }
            }
        }
    }
}
