/*
 * Defines a paddle powerup that loads its own icon, exposed through the Texture override. Applying
 * it turns the paddle into a catch paddle and plays a pickup sound.
 */
using BrickBreaker.Levels;
using BrickBreaker.Paddles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BrickBreaker.Powerups
{
    public class CatchPaddlePowerup : PaddlePowerup
    {
        private Texture2D texture;
        protected override Texture2D Texture
        {
            get { return texture; }
        }

        public CatchPaddlePowerup(LevelScreen levelScreen)
            : base(levelScreen)
        {
            this.texture = levelScreen.ContentManager.Load<Texture2D>
                ("Powerups/catch_paddle");
        }

        public override void Apply(Paddle paddle)
        {
            // Applying it again just sets the same flag to true.
            paddle.IsCatchPaddle = true;
            LevelScreen.AudioService.PlaySound("paddle_catch_pickup");
        }
    }
}
