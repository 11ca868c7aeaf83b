using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using BrickBreaker.Balls;
using BrickBreaker.Levels;

namespace BrickBreaker.Powerups
{
    /// <summary>
    /// A paddle powerup that alters behaviors of balls.  Is subclassed for the actual behaviors.
    /// </summary>
    public abstract class BallPowerup : Powerup
    {
        #region State Enumeration

        /// <summary>
        /// The current state of the powerup.
        /// </summary>
        private enum State
        {
            /// <summary>
            /// The powerup is in a normal state of existence, waiting for destruction.
            /// </summary>
            Normal,

            /// <summary>
            /// the powerup is in destruction (its last state, preparing for death).  During this
            /// time a dazzling display of messages and graphics are displayed.
            /// </summary>
            Destructing
        }

        #endregion


        #region Fields

        /// <summary>
        /// The color of the destruction text.
        /// </summary>
        private static readonly Color DEST_TEXT_COLOR = Color.White;

        /// <summary>
        /// Time to show the destruction message before fading.
        /// </summary>
        private const float DEST_SHOW_SECS = 0.4f;

        /// <summary>
        /// Time to fade during the destruction message result.
        /// </summary>
        private const float DEST_FADE_SECS = 0.3f;

        /// <summary>
        /// Radius of the powerup's collision circle at full scale.
        /// </summary>
        protected const int RADIUS = 15;

        /// <summary>
        /// The total life time remaining for the ball.
        /// </summary>
        private TimeSpan lifeTime;

        /// <summary>
        /// The current scale of the powerup.
        /// </summary>
        private float scale;

        /// <summary>
        /// The current alpha blend amount of the powerup.
        /// </summary>
        private float alpha;

        /// <summary>
        /// The current state of the powerup.
        /// </summary>
        private State state;

        /// <summary>
        /// The amount of time remaining in the destruction cycle.
        /// </summary>
        private TimeSpan destructionTimer;

        /// <summary>
        /// The name of the ball.  This is what gets displayed during destruction.
        /// </summary>
        private string destructionName;

        /// <summary>
        /// The font of the destruction message.
        /// </summary>
        private SpriteFont destructionFont;

        /// <summary>
        /// The origin of the destruction message.
        /// </summary>
        private Vector2 destructionOrigin;

        /// <summary>
        /// The position of the destruction message.
        /// </summary>
        private Vector2 destructionPosition;

        #endregion

        #region Autoproperties

        /// <summary>
        /// The powerup is expired after its life time in the level.
        /// </summary>
        public bool IsExpired
        {
            // Expired only once lifeTime drops strictly below zero, so exactly zero still counts
            // as live. Life time only counts down in the Normal state, so a destructing powerup
            // never becomes expired.
            get { return lifeTime < TimeSpan.Zero; }
        }

        /// <summary>
        /// The radius of the powerup, scaled for the current size.
        /// </summary>
        public float CollisionRadius
        {
            // Scale grows from 0.25 to 1 while Normal, so with RADIUS 15 the collision radius goes
            // from 3.75 to 15. During destruction scale rises towards 2, which gives 30.
            get { return scale * RADIUS; }
        }

        /// <summary>
        /// Returns true when the destruction cycle in final state has completed.
        /// </summary>
        public bool DestructionFinished
        {
            // The timer starts at 0.7 s and only counts down while Destructing, so this stays
            // false until 0.7 s after Destruct is called.
            get { return destructionTimer < TimeSpan.Zero; }
        }


        #endregion


        #region Abstract Methods

        /// <summary>
        /// Applies the powerup's result to the given ball.  Must be implemented by all BallPowerup
        /// subclasses.
        /// </summary>
        /// <param name="ball">The ball to apply the powerup effect to.</param>
        public abstract void Apply(Ball ball);

        #endregion


        #region Constructors

        /// <summary>
        /// Constructs a new ball powerup.
        /// </summary>
        /// <param name="destructionName">The string to show when destroyed.</param>
        /// <param name="lifeTime">The life time of the ball before expiring.</param>
        /// <param name="levelScreen">
        /// The level screen of the powerup.  This provides access to all relevant content data.
        /// </param>
        public BallPowerup(string destructionName, TimeSpan lifeTime, LevelScreen levelScreen) :
            base(levelScreen)
        {
            scale = 0.25f;
            alpha = 1.0f;
            this.lifeTime = lifeTime;
            state = State.Normal;
            // Total destruction cycle: 0.4 s shown at full strength plus 0.3 s fading, which is
            // 0.7 s.
            destructionTimer = TimeSpan.FromSeconds(DEST_SHOW_SECS + DEST_FADE_SECS);

            // prepare font draw info
            this.destructionName = destructionName;
            destructionFont = levelScreen.ContentManager.Load<SpriteFont>(
                "Fonts/text");
            // Half the measured text size, so DrawString centres the name on the destruction
            // position. An empty name measures zero, which leaves the origin at (0, 0).
            destructionOrigin = 0.5f * destructionFont.MeasureString(destructionName);

            // snap to the nearest whole pixel
            destructionOrigin.X = (int)destructionOrigin.X;
            // The casts truncate, so 23.5 becomes 23. Whole-pixel origins keep the glyphs from
            // being sampled across pixel boundaries.
            destructionOrigin.Y = (int)destructionOrigin.Y;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Call to have the ball go to destruction mode.  It will do the destruction cycle
        /// operations until deleted.
        /// </summary>
        /// <param name="destructionPosition">
        /// The position at which to detonate at the start of the destruction cycle.
        /// </param>
        public void Destruct(Vector2 destructionPosition)
        {
            // Resets alpha and scale to 1, so the name starts opaque at normal size even if the
            // ball was mid-flicker or still growing.
            this.destructionPosition = destructionPosition;
            alpha = 1.0f;
            scale = 1.0f;
            state = State.Destructing;
        }

        /// <summary>
        /// The update logic of the powerup.  Overridable by sub-classes.
        /// </summary>
        /// <param name="gameTime">The game time to process.</param>
        public override void Update(GameTime gameTime)
        {
            switch (state)
            {
                case State.Normal:
                {
                    // Life time only decreases in this state; a destructing powerup keeps whatever
                    // life it had left.
                    lifeTime -= gameTime.ElapsedGameTime;

                    // increase scale to max.
                    scale += 0.15f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // Scale grows at 0.15 per second, so from the starting 0.25 it reaches the 1.0
                    // cap after 5 seconds.
                    scale = MathHelper.Clamp(scale, 0.0f, 1.0f);

                    // if it is close to expiring, flicker the alpha blend to create 
                    // transparency.
                    if (lifeTime.TotalSeconds < 5.0)
                    {
                        // With under 5 s left, alpha alternates every half second by the parity of
                        // whole half-seconds remaining: 4.7 s gives 9 (odd, so 0.25), 4.3 s gives
                        // 8 (so 1.0). Once lifeTime is negative the remainder is 0 or -1, never 1,
                        // so alpha stays 1.0.
                        alpha = ((int)(lifeTime.TotalSeconds * 2.0) % 2 == 1) ? 0.25f : 1.0f;
                    }
                    break;
                }

                case State.Destructing:
                {
                    // decrease destruction timer
                    destructionTimer -= gameTime.ElapsedGameTime;

                    // fade out and grow once the show time has elapsed
                    if (destructionTimer.TotalSeconds < DEST_FADE_SECS)
                    {
                        // Nothing changes for the first 0.4 s. Over the last 0.3 s the ratio falls
                        // from 1 to 0, so alpha goes from 1 to 0 and scale from 1 to 2. At 0.15 s
                        // remaining, alpha is 0.5 and scale is 1.5.
                        alpha = MathHelper.Lerp(0.0f, 1.0f, (float)destructionTimer.TotalSeconds / DEST_FADE_SECS);
                        scale = MathHelper.Lerp(2.0f, 1.0f, (float)destructionTimer.TotalSeconds / DEST_FADE_SECS);
                    }
                    break;
                }

                default:
                    // The enum has only two states; any other value is treated as corrupt state.
                    throw new Exception("state");
            }
        }

        /// <summary>
        /// Draws the powerup graphics.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch upon which the graphics are drawn.</param>
        /// <param name="gameTime">The game time to process.</param>
        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            switch (state)
            {
                // While live, the ball texture is drawn centred at the actor with the growth scale
                // and flicker alpha.
                case State.Normal:
                {
                    // draw the ball w/ current scale and alpha
                    spriteBatch.Draw(
                        Texture,
                        Actor.Position,
                        null,
                        Color.White * alpha,
                        0.0f,
                        0.5f * new Vector2(Texture.Width, Texture.Height),
                        scale,
                        SpriteEffects.None,
                        0.0f);
                    break;
                }

                // While destructing, only the name text is drawn, not the ball texture. An empty
                // name therefore shows nothing during the cycle.
                case State.Destructing:
                {
                    // draw the ball name at its last position w/ current scale and alpha
                    spriteBatch.DrawString(
                        destructionFont,
                        destructionName,
                        destructionPosition,
                        DEST_TEXT_COLOR * alpha,
                        0.0f,
                        destructionOrigin,
                        scale,
                        SpriteEffects.None,
                        0.0f);
                    break;
                }

                default:
                    throw new Exception("state");
            }
        }

        #endregion
    }
}
