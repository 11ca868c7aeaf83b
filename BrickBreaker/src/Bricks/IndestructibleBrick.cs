using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BrickBreaker.Levels;
using BrickBreaker.Balls;

namespace BrickBreaker.Bricks
{
    /// <summary>
    /// An indestructible brick.
    /// </summary>
    public class IndestructibleBrick : Brick
    {
        // Brick texture and other resources.
        private Texture2D texture;

        /// <summary>
        /// The brick texture.
        /// </summary>
        protected override Texture2D Texture
        {
            get { return texture; }
        }

        /// <summary>
        /// Indicates whether the brick is breakable.
        /// </summary>
        public override bool IsBreakable
        {
            // Passing 0 to the base gives this brick no scoring value, so it counts toward neither
            // manager total.
            get { return false; }
        }

        /// <summary>
        /// Creates a new indestructible brick.
        /// </summary>
        /// <param name="levelScreen">
        /// The current level screen.
        /// </param>
        public IndestructibleBrick(LevelScreen levelScreen) : base(0, levelScreen)
        {
            // Load textures and other resources.
            this.texture = levelScreen.ContentManager.Load<Texture2D>("Bricks/indestructible");
        }

        /// <summary>
        /// Hits the brick.
        /// </summary>
        /// <param name="ball">
        /// The ball that hit the brick.
        /// </param>
        /// <param name="playSound">
        /// Indicates whether the brick should play the hit sound.
        /// </param>
        public override void Hit(Ball ball, bool playSound)
        {
            // Play sound.
            if (playSound)
            {
                // A hit here only plays the sound; the brick is never destroyed by it.
                LevelScreen.AudioService.PlaySound("indestructible_hit", 0.7f, 0, 0, false);
            }
        }
    }
}
