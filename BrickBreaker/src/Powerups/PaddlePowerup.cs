using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using BrickBreaker.Levels;
using BrickBreaker.Paddles;
using BrickBreaker.Physics;

namespace BrickBreaker.Powerups
{
    /// <summary>
    /// A powerup that alters behaviors of the paddle.  Is subclassed for the actual behaviors.
    /// </summary>
    public abstract class PaddlePowerup : Powerup
    {
        #region Fields

        /// <summary>
        /// The default size of the powerup's moveable area.
        /// </summary>
        public const int SIDE_LENGTH = 32;

        /// <summary>
        /// The global gravity applied by the powerup.
        /// </summary>
        private Vector2 gravity;

        #endregion


        #region Abstract Methods

        /// <summary>
        /// Applies the powerup's result to the given paddle.  Must be implemented by all
        /// PaddlePowerup subclasses.
        /// </summary>
        /// <param name="paddle">The paddle to apply the powerup effect to.</param>
        public abstract void Apply(Paddle paddle);

        #endregion


        #region Properties

        /// <summary>
        /// The current gravity affecting the powerup.
        /// </summary>
        public Vector2 Gravity
        {
            get { return gravity; }
            set { gravity = value; }
        }
        #endregion


        #region Constructors

        /// <summary>
        /// Constructs a new powerup.
        /// </summary>
        /// <param name="levelScreen">
        /// The level this powerup is being used in.  Provides ball movement, the screen dimensions,
        /// and access to content available to the level.
        /// </param>
        public PaddlePowerup(LevelScreen levelScreen) : base(levelScreen) 
        {
            // Gravity is zero until someone sets it, so until then Update leaves the velocity
            // unchanged.
            gravity = Vector2.Zero;
            // The filter stops the powerup from colliding with the brick it spawns from.
            Actor.OnCollision += OnCollision;
        }

        #endregion


        #region Methods

        /// <summary>
        /// The update logic of the powerup.
        /// </summary>
        /// <param name="gameTime">The game time to process.</param>
        public override void Update(GameTime gameTime)
        {
            // apply global gravity
            float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Velocity gains gravity times elapsed seconds. A gravity of (0, 500) at 1/60 s adds
            // about 8.33 to Y each frame. Position is not changed here.
            Actor.Velocity += gravity * seconds;
        }

        /// <summary>
        /// Determines if actors should collide.  The powerup should not collide with the brick it
        /// is in.
        /// </summary>
        /// <param name="a0">The actor initiating the collision.</param>
        /// <param name="a1">The collision target.</param>
        /// <returns>If the actors should collide.</returns>
        private bool OnCollision(Actor a0, Actor a1)
        {
            // never collide with bricks
            if (a0 is Box && LevelScreen.BrickManager.HasBrick(a0 as Box)) { return false; }
            // Any Box that the brick manager holds is skipped, whichever side of the collision it
            // is on. All other actors collide.
            if (a1 is Box && LevelScreen.BrickManager.HasBrick(a1 as Box)) { return false; }

            // default to collide
            return true;
        }

        #endregion
    }
}
