/*
 * Plays real levels in the shared game. Each test reaches the main menu and opens a level screen
 * over the background. It then drives the level by key presses through GameHarness and by moving
 * balls, bricks and powerups found by reflection. It checks which screen comes on top next, along
 * with score, lives, play time, music volume and stored high scores. ClearScoringBricks ends a
 * level without play, and the powerup test uses small lambdas that stage a catch and run three
 * frames.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using BrickBreaker.Balls;
using BrickBreaker.Bricks;
using BrickBreaker.Levels;
using BrickBreaker.Menu;
using BrickBreaker.Paddles;
using BrickBreaker.Physics;
using BrickBreaker.Powerups;
using BrickBreaker.Storage;
using Xunit;

namespace BrickBreaker.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// Destroys each brick worth points and leaves those with a ScoringValue of 0; the tests
        /// expect the level to count as complete after this alone.
        /// </summary>
        private static void ClearScoringBricks(LevelScreen level)
        {
            foreach (Brick brick in GameHarness.Bricks(level).Where(b => b.ScoringValue > 0))
                brick.Destroy(null);
        }

        [Fact]
        public void StandardLevelLaunchesScoresOnAHitAndCompletesWhenCleared()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                LevelScreen level = h.OpenLevel(new StandardSoloLevelScreen("level_1_1", "1-1"));
                // The ball waits on the paddle until Space launches it.
                Assert.True(level.IsBallAttached(null));
                h.Press(Keys.Space);
                Assert.False(level.IsBallAttached(null));

                Ball ball = GameHarness.Balls(level).Single();
                // Takes the coloured brick with the largest Y, the lowest on screen. A ball set 30
                // pixels below it and moving up at 300 reaches it within the 0.2 s run. The hit
                // should remove the brick, add 10 points and turn the ball downward.
                Brick brick = GameHarness.Bricks(level).Where(b => b is ColoredBrick).OrderBy(b => b.Actor.Position.Y).Last();
                ball.Actor.Position = brick.Actor.Position + new Vector2(0, 30);
                ball.Actor.Velocity = new Vector2(0, -300);
                h.Run(0.2);
                Assert.False(level.BrickManager.HasBrick(brick.Actor));
                Assert.Equal(10, level.ScoringSystem.Score);
                Assert.True(ball.Actor.Velocity.Y > 0);

                ClearScoringBricks(level);
                // A single 0.1 s run is enough for the cleared level to put LevelCompleteScreen on
                // top.
                h.Run(0.1);
                Assert.IsType<LevelCompleteScreen>(h.Top);
            }
        }

        [Fact]
        public void BonusLevelEndsOnTimeOnNoPointPowerupsOrOnLosingTheBall()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                LevelScreen level = h.OpenLevel(new BonusSoloLevelScreen("bonus_2", "B-2"));
                Assert.True(level.PowerupManager.PointPowerupsInPlay > 0);
                // Stopped powerups stay in play, so neither running out of point powerups nor
                // losing the ball can end the level before its timer does. The level should still
                // be up at 59.5 s and complete by 60.2 s, which puts its time limit between the
                // two.
                foreach (BallPowerup powerup in GameHarness.Private<System.Collections.Generic.List<BallPowerup>>(level.PowerupManager, "ballPowerups"))
                    powerup.Actor.Velocity = Vector2.Zero;
                h.Run(59.5, 0.1);
                Assert.Same(level, h.Top);
                h.Run(0.7, 0.1);
                Assert.IsType<LevelCompleteScreen>(h.Top);

                level = h.OpenLevel(new BonusSoloLevelScreen("bonus_2", "B-2"));
                // With every ball powerup removed, point powerups included, the level should end
                // within one short run.
                foreach (BallPowerup powerup in GameHarness.Private<System.Collections.Generic.List<BallPowerup>>(level.PowerupManager, "ballPowerups"))
                    level.PowerupManager.RemovePowerup(powerup, false);
                h.Run(0.1);
                Assert.IsType<LevelCompleteScreen>(h.Top);

                level = h.OpenLevel(new BonusSoloLevelScreen("bonus_2", "B-2"));
                h.Press(Keys.Space);
                // A launched ball set at y 800 should count as lost, which also ends a bonus
                // level.
                GameHarness.Balls(level).Single().Actor.Position = new Vector2(540, 800);
                h.Run(0.1);
                Assert.IsType<LevelCompleteScreen>(h.Top);
                Assert.Equal(1, level.AllBallsLostCnt);
            }
        }

        [Fact]
        public void EachPowerupDoesWhatItsClassSaysWhenCaught()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                LevelScreen level = h.OpenLevel(new StandardSoloLevelScreen("level_1_1", "1-1"));
                h.Press(Keys.Space);
                Ball ball = GameHarness.Balls(level).Single();
                System.TimeSpan life = System.TimeSpan.FromSeconds(30);

                // Each powerup is put where the ball is; the ball catches it within two frames.
                System.Action<BallPowerup> catchIt = powerup =>
                {
                    ball.Actor.Position = new Vector2(540, 450);
                    // Keeps the ball's heading but sets its speed to 300 before each catch, so
                    // each check starts from the same speed. A stopped ball would make Normalize
                    // divide by zero, so a stopped ball is sent straight up instead.
                    ball.Actor.Velocity = 300 * Vector2.Normalize(ball.Actor.Velocity == Vector2.Zero ? -Vector2.UnitY : ball.Actor.Velocity);
                    powerup.Actor.Position = ball.Actor.Position;
                    level.PowerupManager.AddPowerup(powerup);
                    h.Run(3 * GameHarness.Frame);
                };

                catchIt(new SpeedBallPowerup(life, level));
                Assert.Equal(400, ball.Actor.Velocity.Length(), 1);
                // Sets the speed to exactly 400 and places the slow powerup by hand. catchIt would
                // itself reset the speed to 300, the very value the slow powerup is expected to
                // give, so the check would prove nothing.
                ball.Actor.Velocity *= 400 / ball.Actor.Velocity.Length();
                BallPowerup slow = new SlowBallPowerup(life, level);
                ball.Actor.Position = new Vector2(540, 450);
                slow.Actor.Position = ball.Actor.Position;
                level.PowerupManager.AddPowerup(slow);
                h.Run(3 * GameHarness.Frame);
                Assert.Equal(300, ball.Actor.Velocity.Length(), 1);

                catchIt(new LifeBallPowerup(life, level));
                Assert.Equal(3, level.ScoringSystem.Lives);
                catchIt(new GrowBallPowerup(life, level));
                Assert.Equal(Ball.LARGE_RADIUS, ball.Actor.Radius);
                catchIt(new ShrinkBallPowerup(life, level));
                Assert.Equal(Ball.NORMAL_RADIUS, ball.Actor.Radius);
                catchIt(new FireBallPowerup(life, level));
                Assert.True(ball.IsFireBall);
                catchIt(new ThroughBallPowerup(life, level));
                Assert.True(ball.IsThroughBall);
                int score = level.ScoringSystem.Score;
                catchIt(new PointsBallPowerup(PointsBallPowerup.PointValues.FiveHundred, life, level));
                Assert.Equal(score + 500, level.ScoringSystem.Score);
                catchIt(new SplitBallPowerup(life, level));
                // Split should leave three balls and Death take one away; catchIt still moves only
                // the first ball, which catches both powerups.
                Assert.Equal(3, level.BallManager.BallCount);
                catchIt(new DeathBallPowerup(life, level));
                Assert.Equal(2, level.BallManager.BallCount);

                Paddle paddle = GameHarness.Paddle(level);
                System.Action<PaddlePowerup> catchWithPaddle = powerup =>
                {
                    // Set 10 above the paddle's position, so the paddle meets the powerup within
                    // the next frames.
                    powerup.Actor.Position = paddle.Position - new Vector2(0, 10);
                    level.PowerupManager.AddPowerup(powerup);
                    h.Run(3 * GameHarness.Frame);
                };
                catchWithPaddle(new GrowPaddlePowerup(level));
                // Grow should take SizeFactor to 5, and Shrink should bring it back to 4.
                Assert.Equal(5, paddle.SizeFactor);
                // The side segments stand 4 inside the new ends.
                Assert.Equal(paddle.Position.X - 0.5f * paddle.Span + 4, GameHarness.Private<LineSegment>(paddle, "leftSideActor").Position.X, 3);
                Assert.Equal(paddle.Position.X + 0.5f * paddle.Span - 4, GameHarness.Private<LineSegment>(paddle, "rightSideActor").Position.X, 3);
                catchWithPaddle(new ShrinkPaddlePowerup(level));
                Assert.Equal(4, paddle.SizeFactor);
                catchWithPaddle(new CatchPaddlePowerup(level));
                Assert.True(paddle.IsCatchPaddle);
            }
        }

        [Fact]
        public void PausePausesTheLevelItsSoundsAndMusicResumeContinuesQuitGoesBack()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                LevelScreen level = h.OpenLevel(new StandardSoloLevelScreen("level_1_1", "1-1"));
                h.Run(1.0);
                // Starts a sound so that one is playing when the pause begins; the pause should
                // leave it Paused rather than stop it.
                level.AudioService.PlaySound("timer", 1, 0, 0, true);
                h.Press(Keys.Escape);
                Assert.IsType<PauseScreen>(h.Top);
                // Play time is read once the pause screen is up. It must not change while paused,
                // and the music should drop to 0.4, half of its 0.8.
                System.TimeSpan playTime = level.ScoringSystem.PlayTime;
                h.Run(1.1);
                Assert.Equal(playTime, level.ScoringSystem.PlayTime);
                Assert.Equal(0.4f, Microsoft.Xna.Framework.Media.MediaPlayer.Volume, 2);
                Assert.Contains(AudioTests.PlayingSounds(level.AudioService),
                    s => s.State == Microsoft.Xna.Framework.Audio.SoundState.Paused);

                h.Press(Keys.Escape);
                Assert.Same(level, h.Top);
                h.Run(1.1);
                // Resuming lets play time run on and puts the music back to 0.8.
                Assert.True(level.ScoringSystem.PlayTime > playTime);
                Assert.Equal(0.8f, Microsoft.Xna.Framework.Media.MediaPlayer.Volume, 2);

                // Escape opens the pause screen, Q asks to quit through a DialogBox, and Enter
                // confirms. A level opened without a ProgressDescription returns to
                // ChallengeModeScreen; one opened with a ProgressDescription returns to
                // MainMenuScreen.
                h.Press(Keys.Escape);
                h.Press(Keys.Q);
                Assert.IsType<DialogBox>(h.Top);
                h.Press(Keys.Enter);
                Assert.IsType<ChallengeModeScreen>(h.Top);

                h.OpenLevel(new StandardSoloLevelScreen("level_1_1", "1-1", new ProgressDescription { Lives = 3 }));
                h.Press(Keys.Escape);
                h.Press(Keys.Q);
                h.Press(Keys.Enter);
                Assert.IsType<MainMenuScreen>(h.Top);
            }
        }

        [Fact]
        public void LevelCompletePostsChallengeHighScoresAndCarriesProgress()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                LevelScreen level = h.OpenLevel(new StandardSoloLevelScreen("level_1_1", "1-1"));
                level.ScoringSystem.AddScore(70, false);
                ClearScoringBricks(level);
                h.Run(0.1);
                Assert.IsType<LevelCompleteScreen>(h.Top);
                // The test expects the posted top score to be 1000 more than the level's own
                // Score, which already includes the 70 added above.
                int total = level.ScoringSystem.Score + 1000;
                Assert.Equal(total, h.Storage.GetHighScoresCopy("level_1_1")[0].Score);
                // Enter passes the completion screen on to the high score dialog, and a second
                // Enter goes back to ChallengeModeScreen.
                h.Press(Keys.Enter);
                Assert.IsType<HighScoreDialog>(h.Top);
                h.Press(Keys.Enter);
                Assert.IsType<ChallengeModeScreen>(h.Top);

                // With a ProgressDescription the level is part of a run. Completing it should lead
                // to a ProgressScreen carrying one more completed level, 5 lives from the 3 given,
                // and a score of 100 + level score + 1000.
                level = h.OpenLevel(new StandardSoloLevelScreen("level_1_1", "1-1",
                    new ProgressDescription { CompletedLevelCnt = 0, Lives = 3, Score = 100 }));
                level.ScoringSystem.AddScore(50, false);
                ClearScoringBricks(level);
                h.Run(0.1);
                int levelScore = level.ScoringSystem.Score;
                h.Press(Keys.Enter);
                ProgressScreen progress = Assert.IsType<ProgressScreen>(h.Top);
                ProgressDescription carried = GameHarness.Private<ProgressDescription>(progress, "progressDescription");
                Assert.Equal(1, carried.CompletedLevelCnt);
                Assert.Equal(5, carried.Lives);
                Assert.Equal(100 + levelScore + 1000, carried.Score);
            }
        }

        [Fact]
        public void LosingTheLastBallEndsInGameOverWhichContinuesOrQuits()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                System.Func<LevelScreen, GameOverScreen> loseEveryBall = level =>
                {
                    // Calls LoseLife until it returns false, so the ball about to be launched is
                    // the last one. It is then launched and set at y 800 to be lost.
                    while (level.ScoringSystem.LoseLife()) { }
                    h.Press(Keys.Space);
                    GameHarness.Balls(level).Single().Actor.Position = new Vector2(540, 800);
                    h.Run(0.1);
                    return Assert.IsType<GameOverScreen>(h.Top);
                };

                LevelScreen challenge = h.OpenLevel(new StandardSoloLevelScreen("level_1_1", "1-1"));
                loseEveryBall(challenge);
                // Without progress, Enter on the game over screen leads back to
                // ChallengeModeScreen.
                h.Press(Keys.Enter);
                Assert.IsType<ChallengeModeScreen>(h.Top);

                LevelScreen progressive = h.OpenLevel(new StandardSoloLevelScreen("level_1_6", "1-6",
                    new ProgressDescription { CompletedLevelCnt = 5, Lives = 1, Score = 1234 }));
                // Brings the run's score to 1234 + 6 = 1240. Continuing should keep
                // CompletedLevelCnt at 5, give 3 lives and a score of 620, which is half of 1240.
                progressive.ScoringSystem.AddScore(6, false);
                loseEveryBall(progressive);
                h.Press(Keys.Enter);
                ProgressScreen progress = Assert.IsType<ProgressScreen>(h.Top);
                ProgressDescription continued = GameHarness.Private<ProgressDescription>(progress, "progressDescription");
                Assert.Equal(5, continued.CompletedLevelCnt);
                Assert.Equal(3, continued.Lives);
                Assert.Equal(620, continued.Score);

                loseEveryBall(h.OpenLevel(new StandardSoloLevelScreen("level_1_6", "1-6",
                    new ProgressDescription { CompletedLevelCnt = 5, Lives = 1 })));
                // Escape on the game over screen leaves the run for MainMenuScreen instead of
                // continuing it.
                h.Press(Keys.Escape);
                Assert.IsType<MainMenuScreen>(h.Top);
            }
        }
    }
}
