/*
 * Ball powerup that adds two new balls when it is applied. Each starts at the hit ball's position
 * and moves along its velocity rotated 45 degrees one way or the other, then a pickup sound plays.
 * The original ball keeps its course. The texture is loaded once in the constructor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BrickBreaker.Balls;
using BrickBreaker.Levels;

namespace BrickBreaker.Powerups
{
    public class SplitBallPowerup : BallPowerup
    {
        #region Fields

        Texture2D texture;

        #endregion

        #region Properties

        protected override Texture2D Texture
        {
            get { return texture; }
        }

        #endregion

        #region Construction

        public SplitBallPowerup(TimeSpan lifeTime, LevelScreen levelScreen)
            : base("", lifeTime, levelScreen)
        {
            this.texture = levelScreen.ContentManager.Load<Texture2D>("Powerups/split_ball");
        }

        #endregion

        #region Overrides

        public override void Apply(Ball ball)
        {
            // Opposite signs make the two new balls fan out on either side of the original path.
            Split(MathHelper.PiOver4, ball);
            Split(-MathHelper.PiOver4, ball);
            LevelScreen.AudioService.PlaySound("split_ball_pickup");
        }

        #endregion

        #region Implementation

        private void Split(float radians, Ball ball)
        {
            Ball newBall = ball.CreateSplit();
            newBall.Actor.Position = ball.Actor.Position;
            // Rotation keeps the speed. For example, (0, -300) rotated by pi/4 becomes about (212,
            // -212).
            newBall.Actor.Velocity = Vector2.Transform(ball.Actor.Velocity, Matrix.CreateRotationZ(radians));
            LevelScreen.BallManager.AddBall(newBall);
        }

        #endregion
    }
}
