using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using BrickBreaker.Balls;
using BrickBreaker.Levels;


namespace BrickBreaker.Powerups
{
    /// <summary>
    /// A ball powerup that slows down the speed of a ball.
    /// </summary>
    public class SlowBallPowerup : BallPowerup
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
        /// Constructs a new slow ball powerup.
        /// </summary>
        /// <param name="lifeTime">The life time of the ball before expiring.</param>
        /// <param name="levelScreen">
        /// The level screen of the powerup.  This provides access to all relevant content data.
        /// </param>
        public SlowBallPowerup(TimeSpan lifeTime, LevelScreen levelScreen) :
            base(string.Empty, lifeTime, levelScreen)
        {
            // The base receives an empty name, so this powerup shows no destruction text.
            texture = levelScreen.ContentManager.Load<Texture2D>("Powerups/slow_ball");
        }

        #endregion


        #region Method

        /// <summary>
        /// Applies the powerup's result to the given ball.
        /// </summary>
        /// <param name="ball">The ball to apply the powerup effect to.</param>
        public override void Apply(Ball ball)
        {
            Vector2 velocity = ball.Actor.Velocity;
            float speed = velocity.Length();
            velocity.Normalize();
            // Speed drops by 100 and is then held within 300 to 800, keeping the direction. For
            // example, 650 becomes 550, 350 becomes 300, and 1000 becomes 800, a drop of 200
            // rather than 100.
            ball.Actor.Velocity = MathHelper.Clamp(
                speed - 100.0f, 300.0f, 800.0f) * velocity;
            LevelScreen.AudioService.PlaySound("slow_ball_pickup");
        }

        #endregion
    }
}
