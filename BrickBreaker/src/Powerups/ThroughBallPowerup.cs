#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BrickBreaker.Physics;
using Toolbox;
using BrickBreaker.Balls;
using BrickBreaker.Bricks;
using BrickBreaker.Levels;
#endregion

namespace BrickBreaker.Powerups
{
    /// <summary>
    /// Through ball powerup.
    /// </summary>
    public class ThroughBallPowerup : BallPowerup
    {
        #region Fields

        private Texture2D texture;

        #endregion

        #region Initialization
        /// <summary>
        /// Creates a new Through ball powerup.
        /// </summary>
        /// <param name="lifeTime">The time that the powerup stays in play without being collected.</param>
        public ThroughBallPowerup(TimeSpan lifeTime, LevelScreen levelScreen)
            : base("", lifeTime, levelScreen)
        {
            texture = levelScreen.ContentManager.Load<Texture2D>("Powerups/through_ball");
        }
        #endregion

        #region Properties

        protected override Texture2D Texture
        {
            get
            {
                return texture;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Apply the powerup to the given ball.
        /// </summary>
        /// <param name="ball">The ball to be affected.</param>
        public override void Apply(Ball ball)
        {
            // The flag stays set on the ball, and nothing here sets a duration to clear it.
            ball.IsThroughBall = true;
            LevelScreen.AudioService.PlaySound("through_ball_pickup");
        }

        #endregion
    }
}
