/*
 * Base screen for one brick-breaker level. LoadContent reads the level data by id and builds a 240
 * Hz physics simulator shared by the brick, ball and powerup managers, then sets up scoring,
 * prompts and the particle renderer, and finally calls the subclass's BuildLevel. Each Update,
 * while no other screen has focus, runs the managers and the paddle, steps physics, advances
 * scoring, and then lets the subclass judge the level's end in UpdateLevelState. Draw layers the
 * game objects, the launch prompt, a timed start splash and the frame. Factory helpers turn level
 * description objects into bricks and powerups.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AudioSystem;
using BrickBreaker.Storage;
using BrickBreaker.Bricks;
using BrickBreaker.Physics;
using BrickBreaker.Menu;
using BrickBreaker.Balls;
using BrickBreaker.Powerups;
using Toolbox;
using BrickBreaker.Paddles;
using BrickBreakerSharedTypes;

using ProjectMercury.Emitters;
using ProjectMercury;
#endregion

namespace BrickBreaker.Levels
{
    /// <summary>
    /// LoadContent must run before any manager, scoring or description member is used, because all
    /// of them are created there and are null until then.
    /// </summary>
    public abstract class LevelScreen : BaseBrickBreakerScreen
    {
        #region Fields
        /// <summary>
        /// Shared by the brick, ball and powerup managers and by subclasses through
        /// PhysicsSimulator, so every actor collides within one simulation.
        /// </summary>
        private PhysicsSimulator physicsSimulator;

        private BrickManager brickManager;
        private BallManager ballManager;
        private PowerupManager powerupManager;

        private Texture2D frame;
        private ScoringSystem scoringSystem;

        private string id;
        private string title;
        private LevelDescription levelDescription;
        private ProgressDescription? progressDescription;

        /// <summary>
        /// Changed only through the protected setter of AllBallsLostCnt, which subclasses bump when
        /// a round ends with no ball in play or a ball still attached.
        /// </summary>
        private int allBallsLostCnt = 0;

        /// <summary>
        /// Shown until ballWasLaunched latches true in Update.
        /// </summary>
        private IconPrompt launchPrompt;
        private bool ballWasLaunched;
        /// <summary>
        /// Makes the "whoosh" sound play only once, at the 1.5 second mark of play time.
        /// </summary>
        private bool startSplashSoundPlayed;

        /// <summary>
        /// Guards Pause and UnPause so the audio fades and the pause screen happen once per change;
        /// ShowGameOver and ShowLevelComplete also set it, which turns later Pause calls into
        /// no-ops.
        /// </summary>
        private bool isPaused;

        private ProjectMercury.Renderers.PointSpriteRenderer particlePointSpriteRenderer;
        #endregion

        #region Properties
        /// <summary>
        /// Drawn centered during the first two seconds of play time, so a subclass must return a
        /// loaded texture by the first Draw.
        /// </summary>
        protected abstract Texture2D StartSplash
        {
            get;
        }

        protected PhysicsSimulator PhysicsSimulator
        {
            get { return physicsSimulator; }
        }

        protected LevelDescription LevelDescription
        {
            get { return levelDescription; }
        }

        /// <summary>
        /// Reads levelDescription, so it is usable only after LoadContent has fetched the level
        /// data.
        /// </summary>
        protected bool StaggerRows
        {
            get { return levelDescription.StaggerRows; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                return ScreenManager.GraphicsDevice;
            }
        }

        public ContentManager ContentManager
        {
            get
            {
                return ScreenManager.Content;
            }
        }

        public BrickManager BrickManager
        {
            get
            {
                return brickManager;
            }
        }

        public BallManager BallManager
        {
            get
            {
                return ballManager;
            }
        }

        public PowerupManager PowerupManager
        {
            get
            {
                return powerupManager;
            }
        }

        public ScoringSystem ScoringSystem
        {
            get
            {
                return scoringSystem;
            }
        }

        /// <summary>
        /// Gets name to refer to this level.
        /// </summary>
        public string ID
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Displayed name of the level.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
        }

        /// <summary>
        /// Null for a new game; when set, its Lives value seeds the scoring system in LoadContent.
        /// </summary>
        public ProgressDescription? ProgressDescription
        {
            get
            {
                return progressDescription;
            }
        }

        public int AllBallsLostCnt
        {
            get
            {
                return allBallsLostCnt;
            }
            protected set
            {
                allBallsLostCnt = value;
            }
        }

        /// <summary>
        /// Exposed as the base Renderer type; it is null until LoadContent configures it.
        /// </summary>
        public ProjectMercury.Renderers.Renderer ParticleRenderer
        {
            get
            {
                return particlePointSpriteRenderer;
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Constructs a new level screen using the specified level name.
        /// </summary>
        /// <param name="id">The unique name of the level.</param>
        /// <param name="title">The displayed name of the level.</param>
        /// <param name="progressDescription">The progress description when resuming a level. Pass null for a new game.</param>
        protected LevelScreen(string id, string title, ProgressDescription? progressDescription)
        {
            // The constructor only stores identity and resume data; all content and simulation
            // objects wait for LoadContent.
            this.id = id;
            this.title = title;
            this.progressDescription = progressDescription;

            ballWasLaunched = false;
            startSplashSoundPlayed = false;
            isPaused = false;

            // Zero transition times make the level appear and leave at once.
            TransitionOffTime = TimeSpan.Zero;
            TransitionOnTime = TimeSpan.Zero;

            // tell the underlying game screen to draw stuff (instead of this screen doing it itself)
            IsPopup = true;
        }

        /// <summary>
        /// Loads assets required by this screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // get level data
            levelDescription = LevelDataService.GetLevelData(id);

            // set up physics simulator
            physicsSimulator = new PhysicsSimulator();
            physicsSimulator.Frequency = 240;

            // set up brick, ball, and power up managers
            brickManager = new BrickManager(StaggerRows, physicsSimulator);
            // Unlike the other managers, the ball manager also receives this screen itself.
            ballManager = new BallManager(this, physicsSimulator);
            powerupManager = new PowerupManager(physicsSimulator);

            // add walls to physics simulator
            physicsSimulator.AddSegment(new LineSegment(new Vector2(140, 360), new Vector2(0, 360)));
            physicsSimulator.AddSegment(new LineSegment(new Vector2(940, 360), new Vector2(0, 360)));

            // set up other game mode elements
            frame = ContentManager.Load<Texture2D>("Scoreboard/solo_frame");
            // A new game starts with 2 lives; a resumed one takes the saved count, so a save with
            // Lives = 3 starts at 3.
            scoringSystem = new ScoringSystem(progressDescription == null ? 2 : progressDescription.Value.Lives, 0);

            // set up menu prompts
            launchPrompt = new IconPrompt(ContentManager.Load<Texture2D>("Menu/buttons_a"), "Launch Ball", PromptFont, Color.White);

            // The renderer needs the game's IGraphicsDeviceService and shader path before its
            // LoadContent; the level is built only after this so BuildLevel overrides can use
            // every manager, the scoring system and content.
            particlePointSpriteRenderer = new ProjectMercury.Renderers.PointSpriteRenderer();
            particlePointSpriteRenderer.GraphicsDeviceService =
                ScreenManager.Game.Services.GetService(typeof(IGraphicsDeviceService))
                as IGraphicsDeviceService;
            particlePointSpriteRenderer.ShaderContentPath = "PointSprite";
            particlePointSpriteRenderer.LoadContent(ContentManager);

            // build level
            BuildLevel();
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Updates the state of the game.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Nothing in the game advances while a pause, game-over or level-complete screen has
            // focus; ScoringSystem.Update is skipped as well.
            if (!otherScreenHasFocus)
            {
                // update manager
                BrickManager.Update(gameTime);
                // Order matters: objects update first, physics then resolves their movement, and
                // UpdateLevelState runs last so it sees the post-collision state.
                BallManager.Update(gameTime);
                UpdatePaddle(gameTime);
                PowerupManager.Update(gameTime);

                // update physics
                physicsSimulator.Simulate(gameTime);

                // update other game elements
                ScoringSystem.Update(gameTime);

                // update level state
                UpdateLevelState();
            }

            // check for first ball launch
            if (!IsBallAttached(null) && !ballWasLaunched)
            {
                // Latches once no ball is attached, which hides the launch prompt for the rest of
                // the level; this check runs even when another screen has focus.
                ballWasLaunched = true;
            }

            // test for start sound
            float seconds = (float)ScoringSystem.PlayTime.TotalSeconds;
            // Timed to the moment Draw switches the splash from full to fading, so the sound
            // matches the start of the fade.
            if (!startSplashSoundPlayed && seconds >= 1.5f)
            {
                startSplashSoundPlayed = true;
                AudioService.PlaySound("whoosh");
            }

            // Called last, after this screen's own updates for the frame.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

        }

        /// <summary>
        /// Draws the game.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw order sets layering: balls, bricks, paddle and powerups first, then prompt and
            // splash, then the frame last so it covers everything beneath.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // draw manager 
            BallManager.Draw(spriteBatch, gameTime);
            BrickManager.Draw(spriteBatch, gameTime);
            DrawPaddle(spriteBatch, gameTime);
            PowerupManager.Draw(spriteBatch, gameTime);

            // check whether or not the launch prompt shold be displayed
            if (!ballWasLaunched)
            {
                // Centers the prompt on x = 540 by subtracting half its width; a 200-pixel-wide
                // prompt is drawn at x = 440, y = 640.
                launchPrompt.Draw(new Vector2(540 - (int)(0.5f * launchPrompt.Size.X), 640), spriteBatch, gameTime);
            }

            // check whether or not a start splash should be displayed still
            float seconds = (float)ScoringSystem.PlayTime.TotalSeconds;
            // Splash timeline from play time: below 1.5 s it is drawn full; from 1.5 to 2.0 s it
            // fades and grows around its center; from 2.0 s on it is not drawn. At 1.75 s, alpha
            // is (2 - 1.75) / 0.5 = 0.5 and scale is Lerp(1.6, 1.0, 0.5) = 1.3; at 1.5 s it is
            // fully opaque at scale 1.0, and at 2.0 s it reaches alpha 0 at scale 1.6.
            if (seconds < 1.5f)
            {
                // full
                spriteBatch.Draw(StartSplash,
                    new Vector2(540 - (StartSplash.Width / 2), ScreenManager.ScreenCenter.Y - (StartSplash.Height / 2)),
                    Color.White);
            }
            else if (seconds < 2.0f)
            {
                // fade with grow
                spriteBatch.Draw(StartSplash,
                    new Vector2(540, ScreenManager.ScreenCenter.Y),
                    null,
                    Color.Lerp(Color.Transparent, Color.White,
                        (2 - seconds) / 0.5f),
                    0.0f,
                    new Vector2(StartSplash.Width / 2, StartSplash.Height / 2),
                    new Vector2(MathHelper.Lerp(1.6f,
                        1.0f,
                        2 * (2 - seconds))),
                    SpriteEffects.None,
                    0.0f);
            }

            // draw frame
            spriteBatch.Draw(frame,
                Vector2.Zero,
                null,
                Color.White);

            spriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion

        #region Pause/Unpause/GameOver/LevelComplete
        /// <summary>
        /// Does nothing unless paused; it fades the song back over one second to MusicVolume / 10,
        /// twice the paused level, and resumes the sounds Pause stopped.
        /// </summary>
        public void UnPause()
        {
            if (isPaused)
            {
                isPaused = false;

                AudioService.FadeInSong(1.0f,
                    StorageService.MusicVolume / 10f,
                    FadeInType.LinearFadeIn_ContinuePlay);
                AudioService.ResumeAllSounds();
            }
        }

        /// <summary>
        /// Does nothing if already paused. It lowers the song to half its normal level, so a
        /// MusicVolume of 8 fades to 0.4 instead of 0.8, pauses sounds, plays the accept sound, and
        /// pushes a PauseScreen for the given player.
        /// </summary>
        protected void Pause(PlayerIndex? pausingPlayer)
        {
            if (!isPaused)
            {
                isPaused = true;

                AudioService.FadeOutSong(1.0f,
                    0.5f * StorageService.MusicVolume / 10f,
                    FadeOutType.LinearFadeOut_ContinuePlay);
                AudioService.PauseAllSounds();
                AudioService.PlayMenuAcceptSound();
                ScreenManager.AddScreen(new PauseScreen(this), pausingPlayer);
            }
        }
        #endregion

        #region Abstracts

        /// <summary>
        /// This class calls it with null, both to detect the first launch and in subclasses' end
        /// checks; what null means is left to the override.
        /// </summary>
        public abstract bool IsBallAttached(Ball ball);

        public abstract bool IsPaddleActor(Actor actor);

        /// <summary>
        /// Fixed values that subclasses read when spawning a paddle and ball.
        /// </summary>
        protected int GetPaddleSize()
        {
            return 4;
        }

        protected float GetBallVelocity()
        {
            return 300f;
        }

        #endregion

        #region Game Elements
        /// <summary>
        /// Called once, at the end of LoadContent, after all managers exist.
        /// </summary>
        protected abstract void BuildLevel();
        /// <summary>
        /// Called each focused Update between the ball and powerup updates, before physics.
        /// </summary>
        protected abstract void UpdatePaddle(GameTime gameTime);
        protected abstract void DrawPaddle(SpriteBatch spriteBatch, GameTime gameTime);
        /// <summary>
        /// Called each focused Update after physics and scoring; it decides when the level ends.
        /// </summary>
        protected abstract void UpdateLevelState();

        /// <summary>
        /// Marks the screen paused, so later Pause calls are ignored, and pushes a GameOverScreen
        /// for the controlling player.
        /// </summary>
        protected void ShowGameOver()
        {
            isPaused = true;

            if (progressDescription != null)
            {
                ScreenManager.AddScreen(new GameOverScreen(this), ControllingPlayer);
            }
            else
            {
                ScreenManager.AddScreen(new GameOverScreen(this), ControllingPlayer);
            }
        }

        /// <summary>
        /// Like ShowGameOver, but pushes a LevelCompleteScreen; subclasses call it from
        /// UpdateLevelState.
        /// </summary>
        protected void ShowLevelComplete()
        {
            isPaused = true;

            if (progressDescription != null)
            {
                ScreenManager.AddScreen(new LevelCompleteScreen(this), ControllingPlayer);
            }
            else
            {
                ScreenManager.AddScreen(new LevelCompleteScreen(this), ControllingPlayer);
            }
        }
        #endregion

        #region Level Creation
        /// <summary>
        /// Builds one new brick per description, taking the first type check that matches; any
        /// other description type throws. An empty description list yields an empty dictionary.
        /// Each brick is keyed by its own instance and mapped to its grid cell.
        /// </summary>
        protected Dictionary<Brick, IntVec2> GetBricksFromDescription(LevelDescription lvlDesc)
        {
            Dictionary<Brick, IntVec2> bricks = new Dictionary<Brick, IntVec2>();
            Brick brick;

            // Each brick is given this screen so it can reach the shared services and managers.
            foreach (BrickDescription descr in lvlDesc.BrickDescriptions)
            {
                if (descr is ColoredBrickDescription)
                {
                    brick = new ColoredBrick((descr as ColoredBrickDescription).BrickColor, this);
                }
                else if (descr is ExplosiveBrickDescription)
                {
                    brick = new ExplosiveBrick(this);
                }
                else if (descr is IndestructibleBrickDescription)
                {
                    brick = new IndestructibleBrick(this);
                }
                else if (descr is OneWayBrickDescription)
                {
                    brick = new OneWayBrick((descr as OneWayBrickDescription).Direction, this);
                }
                else if (descr is SpikedBrickDescription)
                {
                    brick = new SpikedBrick(this);
                }
                else if (descr is TwoHitBrickDescription)
                {
                    brick = new TwoHitBrick(this);
                }
                else
                {
                    throw new Exception("brick type");
                }

                bricks.Add(brick, descr.Position);
            }

            return bricks;
        }

        /// <summary>
        /// Turns each description's Lifetime, in seconds, into a TimeSpan, so a Lifetime of 10
        /// gives 10 seconds in play. All six point types share PointsBallPowerup with a different
        /// value, and an unknown type throws.
        /// </summary>
        protected List<BallPowerup> GetBallPowerupsFromDescription(LevelDescription lvlDesc)
        {
            List<BallPowerup> powerups = new List<BallPowerup>();
            BallPowerup powerup;

            foreach (BallPowerupDescription descr in lvlDesc.BallPowerupDescriptions)
            {
                switch (descr.Type)
                {
                    case BallPowerupDescription.BallPowerupType.Speed:
                        powerup = new SpeedBallPowerup(TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.Slow:
                        powerup = new SlowBallPowerup(TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.Life:
                        powerup = new LifeBallPowerup(TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.Death:
                        powerup = new DeathBallPowerup(TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.Grow:
                        powerup = new GrowBallPowerup(TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.Shrink:
                        powerup = new ShrinkBallPowerup(TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.Fire:
                        powerup = new FireBallPowerup(TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.Through:
                        powerup = new ThroughBallPowerup(TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.Split:
                        powerup = new SplitBallPowerup(TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.TwentyPoint:
                        powerup = new PointsBallPowerup(PointsBallPowerup.PointValues.Twenty, TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.FiftyPoint:
                        powerup = new PointsBallPowerup(PointsBallPowerup.PointValues.Fifty, TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.OneHundredPoint:
                        powerup = new PointsBallPowerup(PointsBallPowerup.PointValues.OneHundred, TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.TwoHundredPoint:
                        powerup = new PointsBallPowerup(PointsBallPowerup.PointValues.TwoHundred, TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.FiveHundredPoint:
                        powerup = new PointsBallPowerup(PointsBallPowerup.PointValues.FiveHundred, TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;
                    case BallPowerupDescription.BallPowerupType.OneThousandPoint:
                        powerup = new PointsBallPowerup(PointsBallPowerup.PointValues.OneThousand, TimeSpan.FromSeconds(descr.Lifetime), this);
                        break;

                    default:
                        throw new Exception("ball powerup type");
                }

                powerups.Add(powerup);
            }

            return powerups;
        }

        /// <summary>
        /// Paddle powerups take no lifetime, only this screen; an unknown type throws.
        /// </summary>
        protected List<PaddlePowerup> GetPaddlePowerupsFromDescription(LevelDescription lvlDesc)
        {
            List<PaddlePowerup> powerups = new List<PaddlePowerup>();
            PaddlePowerup powerup;

            foreach (PaddlePowerupDescription descr in lvlDesc.PaddlePowerupDescriptions)
            {
                switch (descr.Type)
                {
                    case PaddlePowerupDescription.PaddlePowerupType.Grow:
                        powerup = new GrowPaddlePowerup(this);
                        break;
                    case PaddlePowerupDescription.PaddlePowerupType.Shrink:
                        powerup = new ShrinkPaddlePowerup(this);
                        break;
                    case PaddlePowerupDescription.PaddlePowerupType.Catch:
                        powerup = new CatchPaddlePowerup(this);
                        break;
                    default:
                        throw new Exception("paddle powerup type");
                }

                powerups.Add(powerup);
            }

            return powerups;
        }
        #endregion
    }
}
