/*
 * Defines a ball powerup built with a lifetime that loads its own icon, exposed through the
 * Texture override. Applying it shrinks the ball and plays a pickup sound.
 */
using BrickBreaker.Levels;
using BrickBreaker.Balls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BrickBreaker.Powerups
{
    public class ShrinkBallPowerup : BallPowerup
    {
        private Texture2D texture;
        protected override Texture2D Texture
        {
            get { return texture; }
        }

        public ShrinkBallPowerup(System.TimeSpan lifeTime, LevelScreen levelScreen)
            : base("", lifeTime, levelScreen)
        {
            this.texture = levelScreen.ContentManager.Load<Texture2D>
                ("Powerups/shrink_ball");
        }

        public override void Apply(Ball ball)
        {
            // The ball's own Shrink method decides what the new size is.
            ball.Shrink();
            LevelScreen.AudioService.PlaySound("shrink_ball_pickup");
        }
    }
}
