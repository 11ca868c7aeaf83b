using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using BrickBreaker.Levels;
using BrickBreaker.Physics;

namespace BrickBreaker.Powerups
{
    /// <summary>
    /// A powerup that ultimately alters the behavior of the paddle or ball.  Subclassed for the 
    /// actual behavior.
    /// </summary>
    public abstract class Powerup
    {
        #region Fields

        /// <summary>
        /// The radius used to create the actor over which the powerup moves and collides with the
        /// paddle.
        /// </summary>
        private const int ACTOR_RADIUS = 4;

        /// <summary>
        /// The level screen the powerup is a part of.
        /// </summary>
        private LevelScreen levelScreen;

        /// <summary>
        /// The actor for which the powerup moves and collides with the paddle.
        /// </summary>
        private Circle actor;

        #endregion


        #region Abstract Properties

        /// <summary>
        /// The texture used to visually represent the powerup.  Must be implemented by all Powerup
        /// subclasses.
        /// </summary>
        protected abstract Texture2D Texture { get; }

        #endregion


        #region Abstract Methods

        /// <summary>
        /// The update logic of the powerup.  Must be implemented by all Powerup subclasses.
        /// </summary>
        /// <param name="gameTime">The game time to process.</param>
        public abstract void Update(GameTime gameTime);

        #endregion


        #region Properties

        /// <summary>
        /// The level screen the powerup is part of.
        /// </summary>
        protected LevelScreen LevelScreen
        {
            // Exposes the owning level so subclasses can reach its content manager, audio service,
            // ball manager, brick manager and scoring system.
            get { return levelScreen; }
        }

        /// <summary>
        /// The actor for which the powerup moves and collides with the paddle.
        /// </summary>
        public Circle Actor
        {
            get { return actor; }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Constructs a new powerup.
        /// </summary>
        /// <param name="levelScreen">
        /// The level screen of the powerup.  This provides the access content data needed.
        /// </param>
        public Powerup(LevelScreen levelScreen)
        {
            this.levelScreen = levelScreen;
            // The actor starts at the origin with a radius of 4. Nothing here places it, so
            // whoever spawns the powerup must set its position.
            actor = new Circle(Vector2.Zero, ACTOR_RADIUS);
        }

        #endregion


        #region Methods

        /// <summary>
        /// Draws the powerup graphics.  Can be overridden for more advanced functionality.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch upon which the graphics are drawn.</param>
        /// <param name="gameTime">The game time to process.</param>
        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // The sprite is centred on the actor position because the origin is half the texture
            // size; a 16x16 texture uses origin (8, 8). The white tint and scale of 1 draw the
            // texture as authored.
            spriteBatch.Draw(
                Texture,
                actor.Position,
                null,
                Color.White,
                0.0f,
                0.5f * new Vector2(Texture.Width, Texture.Height),
                1.0f,
                SpriteEffects.None,
                0.0f);
        }

        #endregion
    }
}
