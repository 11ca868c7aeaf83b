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
                h.Run(11.5, 0.1);
                Assert.IsType<LogoScreen>(h.Top);
                h.Run(0.7, 0.1);
                SplashScreen splash = Assert.IsType<SplashScreen>(h.Top);
                h.RunUntil(() => GameHarness.Private<bool>(splash, "preloadFinished"));

                ILevelDataService levels = (ILevelDataService)h.Game.Services.GetService(typeof(ILevelDataService));
                foreach (string id in BrickBreakerGame.StandardLevelIDs.Concat(BrickBreakerGame.BonusLevelIDs))
                    Assert.NotEmpty(levels.GetLevelData(id).BrickDescriptions);
                Assert.Equal(54, BrickBreakerGame.StandardLevelIDs.Count + BrickBreakerGame.BonusLevelIDs.Count);
            }
        }
    }
}
