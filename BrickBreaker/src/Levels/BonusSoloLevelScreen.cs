#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BrickBreaker.Storage;
using BrickBreaker.Audio;
using BrickBreaker.Bricks;
using BrickBreaker.Powerups;
using BrickBreaker.Physics;
using Toolbox;
using BrickBreakerSharedTypes;
using ProjectMercury.Emitters;
#endregion

namespace BrickBreaker.Levels
{
    /// <summary>
    /// Bonus round variant of the solo level: it ends on losing all balls, passing 60 seconds of
    /// play time, or having no point items left, and it never triggers a game over.
    /// </summary>
    public class BonusSoloLevelScreen : SoloLevelScreen
    {
        #region Fields

        private BonusScoreboard scoreboard;
        private bool timerStarted;

        private Texture2D startSplash;
        protected override Texture2D StartSplash
        {
            get { return startSplash; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new level screen using the specified level name.
        /// </summary>
        /// <param name="id">The unique name of the level.</param>
        /// <param name="title">The displayed name of the level.</param>
        public BonusSoloLevelScreen(string id, string title)
            : this(id, title, null)
        {

        }

        /// <summary>
        /// Constructs a new level screen using the specified level name.
        /// </summary>
        /// <param name="id">The unique name of the level.</param>
        /// <param name="title">The displayed name of the level.</param>
        /// <param name="progressDescription">The progress description when resuming a level. Pass null for a new game.</param>
        public BonusSoloLevelScreen(string id, string title, ProgressDescription? progressDescription)
            : base(id, title, progressDescription)
        {

        }

        /// <summary>
        /// Loads assets required by this screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            scoreboard = new BonusScoreboard(Title, ScoringSystem, ScreenManager.Content);

            startSplash = ContentManager.Load<Texture2D>("Scoreboard/bonus_start_splash");

            // Reset here rather than in the constructor so that reloading content re-arms the
            // one-shot timer sound.
            timerStarted = false;

            AudioService.PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset.BonusGameplay,
                StorageService.MusicVolume * 0.1f, true);

            // Forces a full collection after loading so that garbage from level setup is not
            // collected during play.
            GC.Collect();
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws the level and the bonus scoreboard.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            ScreenManager.SpriteBatch.Begin();
            // The scoreboard is drawn in its own batch after base.Draw has ended its batch, so it
            // lands on top of the frame.
            scoreboard.Draw(new Vector2(950, 100), ScreenManager.SpriteBatch);
            ScreenManager.SpriteBatch.End();
        }

        #endregion

        #region Updating

        /// <summary>
        /// Updates the state of this level and displays a continue screen if the level was completed.
        /// </summary>
        protected override void UpdateLevelState()
        {
            // check for end of the bonus round
            if (BallManager.BallCount < 1 || ScoringSystem.PlayTime.TotalSeconds > 60 || PowerupManager.PointPowerupsInPlay < 1)
            {
                // The counter also goes up when the round ends with a ball still resting on the
                // paddle, which treats an unlaunched ball as lost.
                if (BallManager.BallCount < 1 || IsBallAttached(null))
                    AllBallsLostCnt++;
                AudioService.FadeOutAllSounds(0.01f);
                // This check runs on every update, so ShowLevelComplete is called again on each
                // frame in which the end condition holds while this screen still has focus.
                ShowLevelComplete();
            }

            // start timer sound
            if (ScoringSystem.PlayTime.TotalSeconds >= 50 && !timerStarted)
            {
                AudioService.PlaySound("timer");
                // The flag makes the timer sound play once, from 50 seconds onward, covering the
                // last ten seconds of the 60-second round.
                timerStarted = true;
            }
        }

        /// <summary>
        /// Builds this level.
        /// </summary>
        protected override void BuildLevel()
        {
            // Bricks are keyed by instance, so two bricks sharing a grid cell still give two
            // entries.
            Dictionary<Brick, IntVec2> bricks = GetBricksFromDescription(LevelDescription);
            List<BallPowerup> ballPowerups = GetBallPowerupsFromDescription(LevelDescription);

            // get brick bounds
            List<Vector2> mins = new List<Vector2>();
            List<Vector2> maxs = new List<Vector2>();
            foreach (Brick brick in bricks.Keys)
            {
                IntVec2 cell = bricks[brick];
                // Odd rows in a staggered layout shift right by half a brick width. For example,
                // cell (2,3) has a left edge at ORIGIN.X - 20 + 80 + 20.
                if (StaggerRows && cell.Y % 2 == 1)
                    mins.Add(BrickManager.ORIGIN - 0.5f * new Vector2(Brick.WIDTH, Brick.HEIGHT) + new Vector2(Brick.WIDTH * cell.X + Brick.WIDTH / 2, Brick.HEIGHT * cell.Y));
                else
                    mins.Add(BrickManager.ORIGIN - 0.5f * new Vector2(Brick.WIDTH, Brick.HEIGHT) + new Vector2(Brick.WIDTH * cell.X, Brick.HEIGHT * cell.Y));
                if (StaggerRows && cell.Y % 2 == 1)
                    maxs.Add(BrickManager.ORIGIN + 0.5f * new Vector2(Brick.WIDTH, Brick.HEIGHT) + new Vector2(Brick.WIDTH * cell.X + Brick.WIDTH / 2, Brick.HEIGHT * cell.Y));
                else
                    maxs.Add(BrickManager.ORIGIN + 0.5f * new Vector2(Brick.WIDTH, Brick.HEIGHT) + new Vector2(Brick.WIDTH * cell.X, Brick.HEIGHT * cell.Y));

                // Bounds are collected before the powerups are placed, because the placement loop
                // below needs the complete list.
                BrickManager.AddBrick(brick, bricks[brick]);
            }

            // initialize powerups, keeping each one off level bricks
            foreach (BallPowerup powerup in ballPowerups)
            {
                // Rejection sampling within x 150..930 and y 180..400. If bricks plus padding
                // cover that whole area, this loop never ends.
                do
                {
                    powerup.Actor.Position = new Vector2(150.0f + (float)rng.NextDouble() * (930.0f - 150.0f), 180.0f + (float)rng.NextDouble() * (400.0f - 180.0f));
                } while (!PositionUncovered(powerup.Actor.Position, mins, maxs));

                // Each item gets speed 40 in a uniformly random direction.
                powerup.Actor.Velocity = Vector2.Transform(new Vector2(40.0f, 0.0f), Matrix.CreateRotationZ((float)rng.NextDouble() * MathHelper.TwoPi));
                PowerupManager.AddPowerup(powerup);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Whether the position is not covered by any brick
        /// </summary>
        /// <param name="position">Position of powerup</param>
        /// <param name="mins">lowest corners of the bricks</param>
        /// <param name="maxs">highest corners of the bricks</param>
        /// <returns>If uncovered</returns>
        private bool PositionUncovered(Vector2 position, List<Vector2> mins, List<Vector2> maxs)
        {
            // Each brick box grows by 10 on every side, and an empty brick list accepts any
            // position. The comparisons are strict, so a point exactly on a padded edge counts as
            // uncovered.
            for (int i = 0; i < mins.Count; i++)
            {
                float padding = 10.0f;
                Vector2 min = mins[i] - new Vector2(padding);
                Vector2 max = maxs[i] + new Vector2(padding);

                if (position.X > min.X && position.X < max.X && position.Y > min.Y && position.Y < max.Y)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Generates random numbers
        /// </summary>
        private static Random rng = new Random();

        #endregion
    }
}
