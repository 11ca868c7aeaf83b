/*
 * Single-player level: it adds one paddle and a first ball attached to it, plus a top wall, after
 * the base setup. It reads the controlling player's gamepad or keyboard to pause, steer the paddle
 * with speed modifiers, and launch or nudge balls. It provides LevelScreen's paddle hooks by
 * handing them to the paddle, and it pauses whenever the Guide is shown or the controller is
 * unplugged.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ScreenSystem;
using BrickBreaker.Storage;
using BrickBreaker.Balls;
using BrickBreaker.Paddles;
using BrickBreaker.Physics;
using BrickBreaker.Menu;
#endregion

namespace BrickBreaker.Levels
{
    public abstract class SoloLevelScreen : LevelScreen
    {
        #region Fields
        private Paddle paddle;
        /// <summary>
        /// Remembers whether balls were stuck last update, so the notify sound plays once at the
        /// start of each stuck spell and not every frame.
        /// </summary>
        private bool previouslyAllowedNudge;
        private IconPrompt nudgePrompt;
        #endregion

        #region Initialization
        /// <summary>
        /// Constructs a new single player level screen.
        /// </summary>
        /// <param name="id">The unique name of the level.</param>
        /// <param name="title">The displayed name of the level.</param>
        /// <param name="progressDescription">The progress description when resuming a level. Pass null for a new game.</param>
        protected SoloLevelScreen(string id, string title, ProgressDescription? progressDescription)
            : base(id, title, progressDescription)
        {
            previouslyAllowedNudge = false;
        }

        /// <summary>
        /// Loads assets required by this screen.
        /// </summary>
        public override void LoadContent()
        {
            // Must come first, since PhysicsSimulator, BallManager and ContentManager are created
            // there; BuildLevel also runs inside it, before the paddle exists.
            base.LoadContent();

            // set up paddle and nudge prompt
            paddle = new Paddle(new Vector2(540, 620), PhysicsSimulator, this);
            nudgePrompt = new IconPrompt(ContentManager.Load<Texture2D>("Menu/buttons_a"), "Bump Ball", PromptFont, Color.White);

            // Needs both the paddle and BallManager, so it runs after both are created.
            SpawnNewBall();

            // add top wall to physics simulator
            PhysicsSimulator.AddSegment(new LineSegment(new Vector2(540, 100), new Vector2(400, 0)));
        }
        #endregion

        #region Input
        /// <summary>
        /// Moves the paddle, launches balls and pauses the game.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;

            // pause when the controller was disconnected
            if (ControllingPlayer.HasValue)
            {
                // Pauses only on the change from connected to disconnected, so an already
                // unplugged pad does not reopen the pause screen every frame.
                int controllingIndex = (int)ControllingPlayer.Value;
                if (!input.CurrentGamePadStates[controllingIndex].IsConnected && input.GamePadWasConnected[controllingIndex])
                {
                    Pause(ControllingPlayer);
                    return;
                }
            }

            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out playerIndex) ||
                input.IsNewKeyPress(Keys.Escape, ControllingPlayer, out playerIndex))
            {
                Pause(ControllingPlayer);
                return;
            }

            // paddle speed modifiers
            float speedFactor = 1.0f;
            // The left trigger or comma halves the speed and the right trigger or period doubles
            // it; holding both gives 0.5 * 2 = 1, normal speed.
            if (input.IsButtonHeld(Buttons.LeftTrigger, ControllingPlayer, out playerIndex) ||
                input.IsKeyHeld(Keys.OemComma, ControllingPlayer, out playerIndex))
            {
                speedFactor *= 0.5f;
            }
            if (input.IsButtonHeld(Buttons.RightTrigger, ControllingPlayer, out playerIndex) ||
                input.IsKeyHeld(Keys.OemPeriod, ControllingPlayer, out playerIndex))
            {
                speedFactor *= 2.0f;
            }

            // paddle direction
            float direction = input.CurrentGamePadStates[(int)ControllingPlayer.Value].ThumbSticks.Left.X;
            // The stick X and the d-pad or arrow keys add up and are clamped later, so stick 0.6
            // plus Right gives 1.6, which is clamped to 1.
            if (input.IsButtonHeld(Buttons.DPadLeft, ControllingPlayer, out playerIndex) ||
                input.IsKeyHeld(Keys.Left, ControllingPlayer, out playerIndex))
            {
                direction -= 1;
            }
            if (input.IsButtonHeld(Buttons.DPadRight, ControllingPlayer, out playerIndex) ||
                input.IsKeyHeld(Keys.Right, ControllingPlayer, out playerIndex))
            {
                direction += 1;
            }

            // Only the horizontal part of Velocity is used. With speedFactor 2, direction 1 and
            // elapsed 1/60 s, the paddle moves Velocity.X * 2 / 60 to the right.
            paddle.Position += paddle.Velocity * new Vector2(speedFactor * MathHelper.Clamp(direction, -1, 1), 0) * elapsed;

            // launch or nudge balls
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex) ||
                input.IsNewKeyPress(Keys.Space, ControllingPlayer, out playerIndex))
            {
                // One press does both: it releases balls held on the paddle and bumps any stuck
                // ones.
                paddle.LaunchAttachedBalls();
                BallManager.NudgeStuckBalls();
            }

            base.HandleInput(input, gameTime);
        }
        #endregion

        #region Paddle and Balls
        /// <summary>
        /// Both checks are handed to the paddle, which holds the attached balls and its own physics
        /// actors.
        /// </summary>
        public override bool IsBallAttached(Ball ball)
        {
            return paddle.IsBallAttached(ball);
        }

        public override bool IsPaddleActor(Actor actor)
        {
            return paddle.HasActor(actor);
        }

        /// <summary>
        /// Resets the paddle and attaches a new ball to it.
        /// </summary>
        protected void SpawnNewBall()
        {
            // Resets position, size and catch mode so a new ball always starts from the same
            // paddle state.
            paddle.Position = new Vector2(540, 620);
            paddle.SizeFactor = GetPaddleSize();
            paddle.IsCatchPaddle = false;

            Ball ball = new Ball(this);
            // Places the ball a quarter of the paddle span right of center, resting on the
            // paddle's top at y = 620 minus its radius.
            ball.Actor.Position = new Vector2(540 + 0.25f * paddle.Span, 620 - ball.Actor.Radius);
            // Rotating (1, 0) by -3π/8 gives about (0.383, -0.924); scaled by 300 this is about
            // (115, -277), a launch up and to the right.
            ball.Actor.Velocity = GetBallVelocity() * Vector2.Normalize(Vector2.Transform(new Vector2(1, 0), Matrix.CreateRotationZ(-3 * MathHelper.Pi / 8)));

            BallManager.AddBall(ball);
            paddle.AttachBall(ball);
        }

        protected override void UpdatePaddle(GameTime gameTime)
        {
            // The paddle updates first, then stuck balls are checked against the nudge flag.
            paddle.Update(gameTime);

            // notify once when balls get stuck
            if (BallManager.HasStuckBalls)
            {
                if (!previouslyAllowedNudge)
                {
                    AudioService.PlaySound("nudge_notify");
                }
                previouslyAllowedNudge = true;
            }
            else
            {
                previouslyAllowedNudge = false;
            }
        }

        protected override void DrawPaddle(SpriteBatch spriteBatch, GameTime gameTime)
        {
            paddle.Draw(spriteBatch, gameTime);

            // The nudge prompt shares the launch prompt's spot and shows only while balls are
            // stuck.
            if (BallManager.HasStuckBalls)
            {
                nudgePrompt.Draw(new Vector2(540 - (int)(0.5f * nudgePrompt.Size.X), 640), spriteBatch, gameTime);
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Pauses the game while the guide is shown.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // While the Guide is visible, the screen pauses and skips the whole update, game logic
            // included.
            if (Guide.IsVisible)
            {
                Pause(ControllingPlayer);
                return;
            }

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        #endregion
    }
}
