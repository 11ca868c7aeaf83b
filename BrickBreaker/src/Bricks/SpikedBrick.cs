/*
 * Defines a brick that a ball can never break; instead, it destroys any ball that hits it. A hit
 * with no ball destroys the brick itself. A hit from a ball hands the ball to the ball manager's
 * destruction and leaves the brick standing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using ProjectMercury;
using ProjectMercury.Emitters;

using BrickBreaker.Balls;
using BrickBreaker.Levels;
using BrickBreaker.Physics;


namespace BrickBreaker.Bricks
{
    public class SpikedBrick : Brick
    {
        #region Textures

        private Texture2D texture;
        
        protected override Texture2D Texture
        {
            get { return texture; }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Reports the brick as unbreakable no matter how often it is hit.
        /// </summary>
        public override bool IsBreakable
        {
            get { return false; }
        }

        #endregion


        #region Initialisation

        public SpikedBrick(LevelScreen levelScreen)
            : base(0, levelScreen)
        {
            texture = levelScreen.ContentManager.Load<Texture2D>
                ("Bricks/spiked");
        }

        #endregion


        #region Collision Logic

        public override void Hit(Ball ball, bool playSound)
        {
            // A null ball means the hit did not come from a ball, and this is the only path in Hit
            // that destroys this brick.
            if (ball == null)
            {
                Destroy(null);
            }
            else
                LevelScreen.BallManager.DestroyBall(ball);
        }

        #endregion

        #region Rendering

        public override void DrawNormalState(SpriteBatch spriteBatch,
           GameTime gameTime)
        {
            // Origin at half the brick size centres the texture on the actor position.
            spriteBatch.Draw(Texture,
                Actor.Position, null, Color.White, 0.0f,
                0.5f * new Vector2(WIDTH, HEIGHT), 1.0f, SpriteEffects.None, 0.0f);
        }

        #endregion

    }
}
