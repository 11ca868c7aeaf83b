using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BrickBreaker.Balls;
using BrickBreaker.Levels;

namespace BrickBreaker.Powerups
{
    /// <summary>
    /// A power up that bestows a fire ball on a ball.
    /// </summary>
    public class FireBallPowerup : BallPowerup
    {
        #region Texture Property Override

        Texture2D texture;

        protected override Texture2D Texture
        {
            get { return texture; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs the FireBallPowerup.
        /// </summary>
        public FireBallPowerup(System.TimeSpan lifeTime, LevelScreen levelScreen)
            : base("", lifeTime, levelScreen)
        {
            texture = levelScreen.ContentManager.Load<Texture2D>("Powerups/fire_ball");
        }

        #endregion

        #region Applying Power Up Effects

        /// <summary>
        /// Applies the effect of making the ball a fire ball.
        /// </summary>
        /// <param name="ball">A ball to apply the power up to.</param>
        public override void Apply(Ball ball)
        {
            ball.IsFireBall = true;
            // The pickup sound plays every time the power-up is applied, whether or not the ball
            // was already a fire ball.
            LevelScreen.AudioService.PlaySound("fire_ball_pickup");
        }

        #endregion
    }
}
