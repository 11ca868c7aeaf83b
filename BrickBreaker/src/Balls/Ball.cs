/*
 * Models one ball in a level. It tracks the ball's size, its fire and through modes and a Circle
 * physics actor, and it owns particle emitters for sparks, splashes, trails and destruction
 * fragments. The actor's collision callback, OnCollision, decides for each contact whether the
 * ball bounces, and applies fire-ball explosions and sounds. UpdateNormalState and DrawNormalState
 * serve a ball in play. UpdateDestructionState and DrawDestructionState, started after
 * TriggerDestructionFragments, advance the destruction timer and render only particles.
 * RegisterPaddleHit starts a timer that unlocks Bump once neither a paddle hit nor a score has
 * happened for BUMP_TIME seconds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using ProjectMercury;
using BrickBreaker.Physics;
using BrickBreaker.Audio;
using BrickBreaker.Levels;
using BrickBreaker.Paddles;
using BrickBreaker.Bricks;
using BrickBreaker.Powerups;

namespace BrickBreaker.Balls {
	public class Ball {
		/// <summary>
		/// One generator shared by every ball; Bump uses it to pick the rotation direction.
		/// </summary>
		private static Random rng = new Random();

		#region Constants
		/// <summary>
		/// In seconds. Both the time since the last score and the time since the last paddle hit
		/// must exceed this before a bump is allowed.
		/// </summary>
		private const float BUMP_TIME = 16;
		#endregion

		public enum Size {
			Small, Normal, Large
		}

		/// <summary>
		/// Collision radii for each Size. Grow and Shrink keep actor.Radius and the size field
		/// matched to these, and the texture dictionaries are keyed by the same Size.
		/// </summary>
		public const int SMALL_RADIUS = 4;
		public const int NORMAL_RADIUS = 8;
		public const int LARGE_RADIUS = 12;

		#region Level 
		private LevelScreen levelScreen;
		#endregion

		#region State
		private Size size;
		private bool isThroughBall;
		private bool isFireBall;
		#endregion

		#region Physics
		/// <summary>
		/// Physics body; its collision callback is OnCollision, whose return value picks bounce
		/// (true) or pass through (false).
		/// </summary>
		private Circle actor;
		#endregion

		#region Media
		private Dictionary<Size, Texture2D> normalTextures;
		private Dictionary<Size, Texture2D> fireTextures;
		private Dictionary<Size, Texture2D> throughTextures;
		#endregion

		#region "Bump Off Paddle" Trickery
		/// <summary>
		/// Recomputed each UpdateNormalState, but only once a paddle has been registered; until
		/// then it stays false.
		/// </summary>
		private bool allowBump;
		private Paddle lastPaddleHit = null;
		private float secondsSinceLastPaddleHit = 0.0f;
		#endregion

		#region Destruction Effect
		/// <summary>
		/// Exposed read-only with DestructionTimer; nothing in this class compares the two.
		/// </summary>
		private float destructionPeriod = 1;
		private TimeSpan destructionTimer = TimeSpan.Zero;
		#endregion

		#region Emitters
		private DestructionFragmentEmitter destructionFragmentEmitter;
		private FireBallSparkEmitter fireBallSparkEmitter;
		private FireBallSplashEmitter fireBallSplashEmitter;
		private ThroughBallTrailEmitter throughBallTrailEmitter;
		#endregion

		#region Trail Interpolation
		/// <summary>
		/// Position at the end of the previous update and unspent time below one emission step;
		/// together they space trail particles evenly between frames.
		/// </summary>
		private Vector2? previousPosition = null;
		private float timeLeftOver = 0.0f;
		#endregion

		#region Accessors
		public bool IsThroughBall {
			get {
				return this.isThroughBall;
			}
			set {
				this.isThroughBall = value;
			}
		}

		public bool IsFireBall {
			get {
				return this.isFireBall;
			}
			set {
				this.isFireBall = value;
				// Fire balls shed orange fragments whose green channel varies by up to 0.2; other
				// balls shed plain white ones.
				this.destructionFragmentEmitter.ReleaseColour = isFireBall ?
					new ProjectMercury.VariableFloat3 {
						Value = new Vector3(1, 0.75f, 0),
						Variation = new Vector3(0, 0.2f, 0)
					} :
					new ProjectMercury.VariableFloat3 {
						Value = new Vector3(1, 1, 1),
						Variation = new Vector3(0, 0, 0)
					};
			}
		}

		public Circle Actor {
			get {
				return actor;
			}
		}

		public bool AllowBump {
			get {
				return allowBump;
			}
		}

		public TimeSpan DestructionTimer {
			get {
				return this.destructionTimer;
			}
		}

		public float DestructionPeriod {
			get {
				return this.destructionPeriod;
			}
		}
		#endregion

		#region Init
		/// <summary>
		/// A new ball starts Normal-sized at the origin, in neither mode. It loads one texture per
		/// size for each of the three looks.
		/// </summary>
		public Ball(LevelScreen levelScreen) {
			// Basics
			this.levelScreen = levelScreen;
			this.size = Size.Normal;
			this.isThroughBall = false;
			this.isFireBall = false;

			// Physics
			this.actor = new Circle(Vector2.Zero, NORMAL_RADIUS);
			this.actor.OnCollision += new Actor.CollisionCallback(OnCollision);

			// Media
			this.normalTextures = new Dictionary<Size, Texture2D>();
			this.normalTextures[Size.Small] =
				this.levelScreen.ContentManager.Load<Texture2D>("Balls/normal_small");
			this.normalTextures[Size.Normal] =
				this.levelScreen.ContentManager.Load<Texture2D>("Balls/normal_normal");
			this.normalTextures[Size.Large] =
				this.levelScreen.ContentManager.Load<Texture2D>("Balls/normal_large");

			this.fireTextures = new Dictionary<Size, Texture2D>();
			this.fireTextures[Size.Small] =
				this.levelScreen.ContentManager.Load<Texture2D>("Balls/fire_small");
			this.fireTextures[Size.Normal] =
				this.levelScreen.ContentManager.Load<Texture2D>("Balls/fire_normal");
			this.fireTextures[Size.Large] =
				this.levelScreen.ContentManager.Load<Texture2D>("Balls/fire_large");

			this.throughTextures = new Dictionary<Size, Texture2D>();
			this.throughTextures[Size.Small] =
				this.levelScreen.ContentManager.Load<Texture2D>("Balls/through_small");
			this.throughTextures[Size.Normal] =
				this.levelScreen.ContentManager.Load<Texture2D>("Balls/through_normal");
			this.throughTextures[Size.Large] =
				this.levelScreen.ContentManager.Load<Texture2D>("Balls/through_large");

			this.destructionFragmentEmitter = new DestructionFragmentEmitter(levelScreen.ContentManager);
			this.fireBallSparkEmitter = new FireBallSparkEmitter(levelScreen.ContentManager);
			this.fireBallSplashEmitter = new FireBallSplashEmitter(levelScreen.ContentManager);
			this.throughBallTrailEmitter = new ThroughBallTrailEmitter(levelScreen.ContentManager);
			// Sizes the emitters for the starting Normal size.
			this.UpdateEmittersForResize();

			// "Bump off paddle" Trickery
			this.allowBump = false;
		}

		/// <summary>
		/// Copies size, radius, modes and paddle-hit timing into a fresh ball. Position is left at
		/// zero and velocity is not copied, so the new ball must be placed and launched elsewhere.
		/// </summary>
		public Ball CreateSplit() {
			Ball ball = new Ball(this.levelScreen);

			// Set up
			ball.size = this.size;
			ball.actor.Radius = this.actor.Radius;
			ball.UpdateEmittersForResize();

			ball.isThroughBall = this.isThroughBall;
			// Goes through the property rather than the field so the fragment colour follows the
			// fire mode.
			ball.IsFireBall = this.isFireBall;

			// Carrying the paddle-hit state over keeps the split ball on the same bump countdown
			// as its source.
			ball.lastPaddleHit = this.lastPaddleHit;
			ball.secondsSinceLastPaddleHit = this.secondsSinceLastPaddleHit;

			return ball;
		}
		#endregion

		#region Logic
		public virtual void UpdateNormalState(GameTime gameTime) {
			// Powerups
			this.CheckForPowerups();

			// "Bump off paddle" 
			this.secondsSinceLastPaddleHit += (float)gameTime.ElapsedGameTime.TotalSeconds;
			// Before any paddle hit is registered, allowBump keeps its current value.
			if (this.lastPaddleHit != null) {
				if (levelScreen.ScoringSystem.SecondsSinceLastScore > BUMP_TIME && secondsSinceLastPaddleHit > BUMP_TIME && !lastPaddleHit.IsBallAttached(this)) {
					this.allowBump = true;
				} else {
					this.allowBump = false;
				}
			}

			Vector2 currentPosition = this.actor.Position;
			const float updatePeriod = 1.0f / 240.0f;
			float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
			// A zero-length frame is skipped because the lerp fraction divides by elapsedTime.
			if (elapsedTime > 0) {
				// On the first frame the segment collapses to a point, so no particles streak in
				// from the previous position at the origin.
				if (!this.previousPosition.HasValue) {
					this.previousPosition = currentPosition;
				}

				// Emits particles at fixed 1/240 s steps along the segment from last frame's
				// position to this one. At 60 fps, a 1/60 s frame with nothing left over gives
				// roughly four emissions at fractions near 0.25, 0.5, 0.75 and 1. The remainder is
				// carried in timeLeftOver. Starting t at minus that remainder keeps the spacing
				// steady across frames.
				float time = timeLeftOver + elapsedTime;
				float t = -timeLeftOver;
				while (time > updatePeriod) {
					t += updatePeriod;
					time -= updatePeriod;
					float x = t / elapsedTime;
					Vector2 position = Vector2.Lerp(previousPosition.Value, currentPosition, x);

					if (this.isFireBall) {
						this.fireBallSparkEmitter.Trigger(position);
					}

					// No trail is left while the ball sits on a paddle.
					if (this.isThroughBall && !this.levelScreen.IsBallAttached(this)) {
						this.throughBallTrailEmitter.Trigger(position);
					}
				}
				timeLeftOver = time;
			}

			// Saved after emission so the next frame interpolates from here.
			this.previousPosition = currentPosition;
			this.fireBallSparkEmitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
			this.fireBallSplashEmitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
			this.throughBallTrailEmitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
		}

		/// <summary>
		/// Advances the destruction timer and keeps every emitter updating so particles already in
		/// flight finish. It triggers no new spark or trail particles.
		/// </summary>
		public void UpdateDestructionState(GameTime gameTime) {
			this.destructionTimer += gameTime.ElapsedGameTime;

			this.fireBallSparkEmitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
			this.fireBallSplashEmitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
			this.throughBallTrailEmitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
			this.destructionFragmentEmitter.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
		}

		public void TriggerDestructionFragments() {
			this.destructionFragmentEmitter.Trigger(this.actor.Position);
		}
		#endregion

		#region Bump
		/// <summary>
		/// Rotates the velocity by plus or minus pi/8 (22.5 degrees), choosing the side from the
		/// sign of a random value in [-0.5, 0.5). Clearing the timer and the flag means another
		/// bump needs a fresh BUMP_TIME wait.
		/// </summary>
		public void Bump() {
			if (this.allowBump) {
				this.actor.Velocity = Vector2.Transform(this.actor.Velocity, Matrix.CreateRotationZ(Math.Sign((float)rng.NextDouble() - 0.5f) * 0.5f * MathHelper.PiOver4));
				this.secondsSinceLastPaddleHit = 0;
				this.allowBump = false;
				levelScreen.AudioService.PlaySound("nudge");
			}
		}
		#endregion

		#region Powerups
		/// <summary>
		/// A powerup touching the ball is removed and applied. While the ball is attached to a
		/// paddle, the powerup is left in place to be collected later.
		/// </summary>
		private void CheckForPowerups() {
			BallPowerup p = levelScreen.PowerupManager.CollidingPowerup(this);
			if (p != null) {
				if (levelScreen.IsBallAttached(this)) {
					return;
				}
				levelScreen.PowerupManager.RemovePowerup(p, true);
				p.Apply(this);
			}
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Particles are rendered before the sprites. A through ball draws its through texture and
		/// then the fire or normal texture on top. Each sprite uses its half-size as origin so it
		/// is centred on the actor.
		/// </summary>
		public void DrawNormalState(SpriteBatch spriteBatch, GameTime gameTime) {
			levelScreen.ParticleRenderer.RenderEmitter(this.throughBallTrailEmitter);
			levelScreen.ParticleRenderer.RenderEmitter(this.fireBallSparkEmitter);
			levelScreen.ParticleRenderer.RenderEmitter(this.fireBallSplashEmitter);

			if (this.isThroughBall) {
				spriteBatch.Draw(
				this.throughTextures[this.size],
				actor.Position,
				null,
				Color.White,
				0.0f,
				new Vector2(this.throughTextures[size].Width, this.throughTextures[size].Height) * 0.5f,
				1.0f,
				SpriteEffects.None,
				0.0f);
			}

			if (this.isFireBall) {
				spriteBatch.Draw(
				this.fireTextures[this.size],
				actor.Position,
				null,
				Color.White,
				0.0f,
				new Vector2(this.fireTextures[size].Width, this.fireTextures[size].Height) * 0.5f,
				1.0f,
				SpriteEffects.None,
				0.0f);
			} else {
				spriteBatch.Draw(
				this.normalTextures[this.size],
				actor.Position,
				null,
				Color.White,
				0.0f,
				new Vector2(this.normalTextures[size].Width, this.normalTextures[size].Height) * 0.5f,
				1.0f,
				SpriteEffects.None,
				0.0f);
			}
		}

		/// <summary>
		/// Once destroyed, the ball sprite is no longer drawn, only its particles.
		/// </summary>
		public void DrawDestructionState(SpriteBatch spriteBatch, GameTime gameTime) {
			levelScreen.ParticleRenderer.RenderEmitter(this.throughBallTrailEmitter);
			levelScreen.ParticleRenderer.RenderEmitter(this.fireBallSparkEmitter);
			levelScreen.ParticleRenderer.RenderEmitter(this.fireBallSplashEmitter);
			levelScreen.ParticleRenderer.RenderEmitter(this.destructionFragmentEmitter);
		}
		#endregion

		#region Collision
		/// <summary>
		/// Returns true to make the physics actor bounce and false to let the ball pass through. If
		/// both actors are boxes, a1 is the one examined.
		/// </summary>
		protected bool OnCollision(Actor a0, Actor a1) {
			// Look for box collisions
			Box b = null;
			if (a0 is Box) {
				b = a0 as Box;
			}
			if (a1 is Box) {
				b = a1 as Box;
			}

			if (b != null) {
				// If there's a box involved, see if it's a brick
				Brick brick = levelScreen.BrickManager.GetBrick(b);
				if (brick != null) {
					// One-way bricks decide the bounce themselves; splash and sound follow only a
					// real contact.
					if (brick is OneWayBrick) {
						bool collides = (brick as OneWayBrick).CheckBallCollision(this);
						if (collides && this.isFireBall) {
							fireBallSplashEmitter.Trigger(this.actor.Position);
						}
						if (collides) {
							levelScreen.AudioService.PlaySound("one_way_hit");
						}
						return collides;
					} else {
						// Normal collision with a brick
						if (this.isFireBall) {
							fireBallSplashEmitter.Trigger(this.actor.Position);
							bool showSplash = true;
							if (!(brick is SpikedBrick
								|| brick is IndestructibleBrick)) {
								// Hit neighboring bricks
								ICollection<Brick> neighbors = levelScreen.BrickManager.GetNeighbors(brick);
								foreach (Brick n in neighbors) {
									if (!(n is SpikedBrick)) {
										n.Hit(null, false);
									}
								}
								levelScreen.AudioService.PlaySound("explosion");
								showSplash = false;
							}
							brick.Hit(this, showSplash);
						} else {
							brick.Hit(this, true);
						}
						// Through balls pass breakable bricks; unbreakable ones always bounce.
						if (brick.IsBreakable) {
							return !this.isThroughBall;
						} else {
							// If the brick is indestructible, the ball always bounces
							return true;
						}
					}
				}
				// A box that is not a brick still lets a through ball pass.
				return !this.isThroughBall;
			}

			// Contacts with no paddle, such as walls, get a fire splash and the half-volume wall
			// sound. Paddle contacts only bounce.
			if (this.isFireBall
				&& !levelScreen.IsPaddleActor(a0)
				&& !levelScreen.IsPaddleActor(a1)) {
				// If this is a fire ball and there was no paddle involved, trigger
				// the fire splash
				fireBallSplashEmitter.Trigger(this.actor.Position);
			}

			// If no bricks were involved, bounce normally
			if (!levelScreen.IsPaddleActor(a0)
				&& !levelScreen.IsPaddleActor(a1)) {
				levelScreen.AudioService.PlaySound("wall_hit", 0.5f, 0.0f, 0.0f, false);
			}
			return true;
		}
		#endregion

		#region Size
		/// <summary>
		/// Steps up one size and stops at Large. The default branch guards against enum values
		/// outside the three sizes. Emitters are resized even when the size is unchanged.
		/// </summary>
		public void Grow() {
			switch (this.size) {
				case Size.Small:
					this.size = Size.Normal;
					this.actor.Radius = NORMAL_RADIUS;
					break;
				case Size.Normal:
					this.size = Size.Large;
					this.actor.Radius = LARGE_RADIUS;
					break;
				case Size.Large:
					break;
				default:
					throw new Exception("ball size");
			}
			this.UpdateEmittersForResize();
		}

		/// <summary>
		/// Steps down one size and stops at Small, mirroring Grow.
		/// </summary>
		public void Shrink() {
			switch (this.size) {
				case Size.Normal:
					this.size = Size.Small;
					this.actor.Radius = SMALL_RADIUS;
					break;
				case Size.Large:
					this.size = Size.Normal;
					this.actor.Radius = NORMAL_RADIUS;
					break;
				case Size.Small:
					break;
				default:
					throw new Exception("ball size");
			}
			this.UpdateEmittersForResize();
		}
		#endregion

		#region Paddle Hit
		/// <summary>
		/// Restarts the bump countdown and remembers the paddle so later updates can check whether
		/// the ball is attached to it.
		/// </summary>
		public void RegisterPaddleHit(Paddle lastPaddleHit) {
			this.lastPaddleHit = lastPaddleHit;
			this.secondsSinceLastPaddleHit = 0;
		}
		#endregion

		#region Helpers
		private void UpdateEmittersForResize() {
			this.fireBallSparkEmitter.Size = this.size;
			this.throughBallTrailEmitter.Size = this.size;
			this.destructionFragmentEmitter.Size = this.size;
		}
		#endregion
	}
}
