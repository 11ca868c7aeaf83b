/*
 * A ball power-up that, when applied, raises the ball's speed by 100 while keeping its direction,
 * clamps the result to 200–800, and plays a pickup sound.
 */
using System;


using BrickBreaker.Balls;
using BrickBreaker.Levels;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BrickBreaker.Powerups
{
    /// <summary>
    /// A ball power-up that speeds the ball up.
    /// </summary>
    public class SpeedBallPowerup : BallPowerup
    {
        private Texture2D texture;

        protected override Texture2D Texture
        {
            get { return texture; }
        }

        public SpeedBallPowerup(TimeSpan lifeTime, LevelScreen levelScreen)
            : base("", lifeTime, levelScreen)
        {
            this.texture = levelScreen.ContentManager.Load<Texture2D>("Powerups/speed_ball");
        }

        public override void Apply(Ball ball)
        {
            Vector2 velocity = ball.Actor.Velocity;
            // Speed and direction are split so only the magnitude changes; for example, 350
            // becomes 450, and 750 would give 850, clamped to 800.
            float speed = velocity.Length();
            velocity.Normalize();
            ball.Actor.Velocity = MathHelper.Clamp(speed + 100.0f, 200.0f, 800.0f) * velocity;
            LevelScreen.AudioService.PlaySound("speed_ball_pickup");
        }
    }
}
