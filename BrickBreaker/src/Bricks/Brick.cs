using System;
using System.Linq;
using BrickBreaker.Physics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BrickBreaker.Powerups;
using BrickBreaker.Levels;
using BrickBreaker.Balls;

namespace BrickBreaker.Bricks
{
    /// <summary>
    /// A rectangular object that a ball bounces off or destroys on collision, resting in the brick
    /// field along the top of the level area.
    /// </summary>
    public abstract class Brick
    {
        #region Constants

        public const int WIDTH = 40;
        public const int HEIGHT = 20;

        #endregion

        #region Fields

        LevelScreen levelScreen;

        Box actor;
        Powerup powerup;
        int scoringValue;
        float destructionPeriod;
        TimeSpan destructionTimer;

        #endregion

        #region Properties

        /// <summary>
        /// The level screen to which the brick belongs
        /// </summary>
        protected LevelScreen LevelScreen
        {
            get { return levelScreen; }
        }

        /// <summary>
        /// The texture of the brick
        /// </summary>
        protected abstract Texture2D Texture { get; }

        /// <summary>
        /// Indicates if the brick can be destroyed by a ball
        /// </summary>
        public abstract bool IsBreakable { get; }

        /// <summary>
        /// The tint color of the brick
        /// </summary>
        protected virtual Color Tint
        {
            get { return Color.White; }
        }

        /// <summary>
        /// The collision box defined by the brick
        /// </summary>
        public Box Actor
        {
            get { return actor; }
        }

        /// <summary>
        /// The power up the brick contains or possibly contains
        /// </summary>
        public Powerup Powerup
        {
            get { return powerup; }
            set { powerup = value; }
        }

        /// <summary>
        /// The amount of time in the destruction state
        /// </summary>
        public TimeSpan DestructionTimer
        {
            get { return destructionTimer; } 
        }

        /// <summary>
        /// The amount of time it takes for the brick to be destroyed once a ball hits it
        /// </summary>
        public float DestructionPeriod
        {
            get { return destructionPeriod; }
            protected set { destructionPeriod = value; }
        }

        /// <summary>
        /// The number of point value the brick is worth
        /// </summary>
        public int ScoringValue
        {
            get { return scoringValue; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs the brick
        /// </summary>
        protected Brick(int scoringValue, LevelScreen levelScreen)
        {
            this.levelScreen = levelScreen;

            this.scoringValue = scoringValue;
            this.powerup = null;
            this.destructionPeriod = 0;
            this.destructionTimer = TimeSpan.Zero;

            actor = new Box(Vector2.Zero, new Vector2(WIDTH, HEIGHT));
        }

        #endregion

        #region Updating

        /// <summary>
        /// Updates the brick when in the normal state
        /// </summary>
        public virtual void UpdateNormalState(GameTime gameTime)
        {
        }

        /// <summary>
        /// Updates the brick when in the destruction state
        /// </summary>
        public virtual void UpdateDestructionState(GameTime gameTime)
        {
            destructionTimer += gameTime.ElapsedGameTime;
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws the brick when in the normal state
        /// </summary>
        public virtual void DrawNormalState(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Drawing about the centre means the box position marks the brick's centre.
            Vector2 origin = .5f * new Vector2(WIDTH, HEIGHT);

            Vector2 position = actor.Position;

            spriteBatch.Draw(Texture, position, null, Tint, 0, origin, 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Draws the brick when in the destruction state
        /// </summary>
        public virtual void DrawDestructionState(SpriteBatch spriteBatch, GameTime gameTime)
        {
        }

        #endregion

        #region Handling Collisions

        /// <summary>
        /// Invokes effects the brick has when it is hit by a ball but not destroyed
        /// </summary>
        /// <param name="ball">The ball that has hit the brick</param>
        public virtual void Hit(Ball ball, bool playSound)
        {
        }

        /// <summary>
        /// Marks the brick for destruction, turning it into a point that a ball passes through
        /// </summary>
        public virtual void Destroy(Ball ball)
        {
            // check if the brick has already been destroyed
            if(!levelScreen.BrickManager.HasBrick(actor))
                return;

            levelScreen.BrickManager.DestroyBrick(this);

            // apply other destruction effects
            if (powerup != null)
            {
                // pop a power up at the brick's position upon destruction
                powerup.Actor.Position = actor.Position;

                // With no ball, as with an explosion, the power-up pops up and to the right at
                // speed 40.
                if (ball == null)
                {
                    powerup.Actor.Velocity = 40 * Vector2.Normalize(new Vector2(1, -1));
                }
                else
                {
                    // Otherwise it inherits a fifth of the ball's velocity.
                    powerup.Actor.Velocity = .2f * ball.Actor.Velocity;
                }

                // Paddle power-ups get downward gravity so they fall toward the paddle.
                if (powerup is PaddlePowerup)
                    (powerup as PaddlePowerup).Gravity = new Vector2(0, 160);
                
                levelScreen.PowerupManager.AddPowerup(powerup);
            }

            LevelScreen.ScoringSystem.AddScore(scoringValue, true);
        }

        #endregion
    }

    /// <summary>
    /// A brick that explodes shortly after being hit, hitting its neighboring bricks.
    /// </summary>
    public class ExplosiveBrick : Brick
    {
        #region Constants

        const float FUSE_TIME = .1f;

        #endregion

        #region Fields

        const float explosionPeriod = 1;

        Texture2D inactiveTexture;
        Texture2D activeTexture;

        bool isFuseBurning;
        TimeSpan activeTime;

        ExplosionSparkEmitter explosionSparkEmitter;

        #endregion

        #region Properties

        protected override Texture2D Texture
        {
            get
            {
                if (isFuseBurning)
                    return activeTexture;
                else
                    return inactiveTexture;
            }
        }

        /// <summary>
        /// Indicates that the brick can be destroyed by a ball
        /// </summary>
        public override bool IsBreakable
        {
            get { return true; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs the brick
        /// </summary>
        public ExplosiveBrick(LevelScreen levelScreen)
            : base(0, levelScreen)
        {
            inactiveTexture = levelScreen.ContentManager.Load<Texture2D>("Bricks/explosive_0");
            activeTexture = levelScreen.ContentManager.Load<Texture2D>("Bricks/explosive_1");

            activeTime = TimeSpan.Zero;

            // Keeps the brick in its destruction state for at least one second so the spark effect
            // can play out.
            DestructionPeriod = Math.Max(DestructionPeriod, explosionPeriod);

            explosionSparkEmitter = new ExplosionSparkEmitter(levelScreen.ContentManager);
        }

        #endregion

        #region Updating

        /// <summary>
        /// Advances the burning fuse and explodes the brick once the fuse time has passed
        /// </summary>
        public override void UpdateNormalState(GameTime gameTime)
        {
            if (isFuseBurning)
            {
                activeTime += gameTime.ElapsedGameTime;

                // Explodes once the fuse has burned more than 0.1 seconds after the first hit.
                if (activeTime.TotalSeconds > FUSE_TIME)
                {
                    explosionSparkEmitter.Trigger(Actor.Position);
                    LevelScreen.AudioService.PlaySound("explosion");

                    // Neighbours are only hit, not destroyed; an explosive neighbour lights its
                    // own fuse, so chains spread one fuse delay at a time.
                    foreach (Brick brick in LevelScreen.BrickManager.GetNeighbors(this))
                        brick.Hit(null, false);

                    // Null ball sends the released power-up along the fixed diagonal path.
                    this.Destroy(null);
                }
            }

            base.UpdateNormalState(gameTime);
        }

        public override void UpdateDestructionState(GameTime gameTime)
        {
            explosionSparkEmitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            base.UpdateDestructionState(gameTime);
        }

        #endregion

        #region Drawing

        public override void DrawDestructionState(SpriteBatch spriteBatch, GameTime gameTime)
        {
            LevelScreen.ParticleRenderer.RenderEmitter(explosionSparkEmitter);            
        }

        #endregion

        #region Handling Collisions

        public override void Hit(Ball ball, bool playSound)
        {
            // Later hits only set the flag again; the fuse timer keeps running and is not reset.
            isFuseBurning = true;
        }

        #endregion
    }
}
