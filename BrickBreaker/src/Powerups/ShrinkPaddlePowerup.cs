using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using BrickBreaker.Levels;
using BrickBreaker.Paddles;

namespace BrickBreaker.Powerups
{
    /// <summary>
    /// A paddle powerup that shrinks the size of the paddle.
    /// </summary>
    public class ShrinkPaddlePowerup : PaddlePowerup
    {
        #region Fields

        /// <summary>
        /// The image used for this powerup.
        /// </summary>
        private Texture2D texture;

        #endregion

        #region Properties

        /// <summary>
        /// The image used for this powerup.
        /// </summary>
        protected override Texture2D Texture
        {
            get { return texture; }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Constructs a new shrink paddle powerup.
        /// </summary>
        /// <param name="levelScreen">
        /// The level screen where the powerup was picked up.
        /// </param>
        public ShrinkPaddlePowerup(LevelScreen levelScreen) : base(levelScreen)
        {
            // The texture is loaded once per instance through the level's content manager.
            texture = levelScreen.ContentManager.Load<Texture2D>("Powerups/shrink_paddle");
        }

        #endregion


        #region Methods

        /// <summary>
        /// Applies the powerup's result to the given paddle.
        /// </summary>
        /// <param name="paddle">The paddle to apply the powerup effect to.</param>
        public override void Apply(Paddle paddle)
        {
            // Each pickup lowers SizeFactor by exactly one. Any lower bound is left to Paddle.
            paddle.SizeFactor -= 1;
            LevelScreen.AudioService.PlaySound("paddle_shrink_pickup");
        }
    }

    #endregion
}
