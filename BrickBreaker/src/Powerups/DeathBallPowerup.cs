using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using BrickBreaker.Balls;
using BrickBreaker.Levels;

namespace BrickBreaker.Powerups
{
    /// <summary>
    /// A ball powerup that destroys a ball when caught.
    /// </summary>
    public class DeathBallPowerup : BallPowerup
    {
        #region Fields

        /// <summary>
        /// The image for the powerup.
        /// </summary>
        private Texture2D texture;

        #endregion

        #region Properties

        /// <summary>
        /// The image for the powerup.
        /// </summary>
        protected override Texture2D Texture
        {
            get { return texture; }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Constructs a new death ball powerup.
        /// </summary>
        /// <param name="lifeTime">The life time of the ball before expiring.</param>
        /// <param name="levelScreen">
        /// The level screen of the powerup.  This provides access to all relevant content data.
        /// </param>
        public DeathBallPowerup(TimeSpan lifeTime, LevelScreen levelScreen) :
            base(String.Empty, lifeTime, levelScreen)
        {
            // load texture up
            texture = levelScreen.ContentManager.Load<Texture2D>(
                "Powerups/death_ball");
        }

        #endregion


        #region Method

        /// <summary>
        /// Applies the powerup's result to the given ball.
        /// </summary>
        /// <param name="ball">The ball to apply the powerup effect to.</param>
        public override void Apply(Ball ball)
        {
            // The ball is destroyed before the sound plays.
            LevelScreen.BallManager.DestroyBall(ball);
            LevelScreen.AudioService.PlaySound("death_pickup");
        }

        #endregion
    }
}
