using System;
using System.Collections.Generic;

using BrickBreaker.Balls;
using BrickBreaker.Levels;
using BrickBreaker.Physics;


using BrickBreakerSharedTypes;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;



namespace BrickBreaker.Bricks
{
    /// <summary>
    /// A one-way brick.
    /// </summary>
    public class OneWayBrick : Brick
    {
        // Brick texture and other resources.
        private Texture2D texture;

        // Direction brick blocks travel.
        private OneWayBrickDescription.ArrowDirection direction;

        // Keeps track of balls that are overlapping the brick.
        private List<Ball> overlappingBalls;

        /// <summary>
        /// The brick texture.
        /// </summary>
        protected override Texture2D Texture
        {
            // A one-way brick is never counted as destructible, so it never holds up the
            // destructible count reaching zero.
            get
            {
                return texture;
            }
        }

        /// <summary>
        /// Indicates whether the brick is breakable.
        /// </summary>
        public override bool IsBreakable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a new one-way brick.
        /// </summary>
        /// <param name="direction">
        /// The direction that balls are allowed to pass through in.
        /// </param>
        /// <param name="levelScreen">
        /// The current level screen.
        /// </param>
        public OneWayBrick(OneWayBrickDescription.ArrowDirection direction, LevelScreen levelScreen)
            : base(0, levelScreen)
        {
            // Only the four arrow directions are valid; any other value throws before a texture is
            // loaded.
            this.direction = direction;
            string textureStr;
            switch (direction)
            {
                case OneWayBrickDescription.ArrowDirection.Up: textureStr = "up_arrow"; break;
                case OneWayBrickDescription.ArrowDirection.Down: textureStr = "down_arrow"; break;
                case OneWayBrickDescription.ArrowDirection.Left: textureStr = "left_arrow"; break;
                case OneWayBrickDescription.ArrowDirection.Right: textureStr = "right_arrow"; break;
                default: throw new Exception("direction");
            }

            // Load textures and other resources.
            this.texture = levelScreen.ContentManager.Load<Texture2D>("Bricks/" + textureStr);

            // Create list to detect overlapping balls.
            this.overlappingBalls = new List<Ball>();
        }

        /// <summary>
        /// Updates the brick in its normal state.
        /// </summary>
        /// <param name="gameTime">
        /// The game time.
        /// </param>
        public override void UpdateNormalState(GameTime gameTime)
        {
            // A ball stays in the overlap list until it no longer touches the brick; after that
            // the next contact is checked again.
            for (int i = 0; i < overlappingBalls.Count; ++i)
            {
                Collision collision;
                if (!PhysicsSimulator.Collide(overlappingBalls[i].Actor, this.Actor, out collision))
                {
                    // Now that we've moved out of the brick, delete the ball.
                    overlappingBalls.Remove(overlappingBalls[i]);
                    // Stepping the index back after a removal keeps the loop from skipping the
                    // ball that moved into this slot.
                    i--;
                }
            }
        }

        /// <summary>
        /// Draws the brick in its normal state.
        /// </summary>
        /// <param name="spriteBatch">
        /// The sprite batch used to draw textures.
        /// </param>
        /// <param name="gameTime">
        /// The game time.
        /// </param>
        public override void DrawNormalState(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Draw the brick.
            spriteBatch.Draw(Texture, Actor.Position, null, Color.White, 0,
                0.5f * new Vector2(WIDTH, HEIGHT), 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Checks whether a ball can collide with the one-way brick.
        /// </summary>
        /// <param name="ball">
        /// The ball to check for collision.
        /// </param>
        /// <returns>
        /// True if the ball can collide, false otherwise.
        /// </returns>
        public bool CheckBallCollision(Ball ball)
        {
            // Ignore ball if it's already overlapping.
            if (overlappingBalls.Contains(ball)) return false;

            // Check ball's velocity.
            switch (direction)
            {
                case OneWayBrickDescription.ArrowDirection.Left:
                    // A ball moving along the arrow is let through and remembered until it exits;
                    // a ball moving against it, or with zero velocity on that axis, collides.
                    if (ball.Actor.Velocity.X < 0) { overlappingBalls.Add(ball); return false; }
                    break;
                case OneWayBrickDescription.ArrowDirection.Right:
                    if (ball.Actor.Velocity.X > 0) { overlappingBalls.Add(ball); return false; }
                    break;
                case OneWayBrickDescription.ArrowDirection.Up:
                    // Screen y grows downward, so upward travel means negative y velocity.
                    if (ball.Actor.Velocity.Y < 0) { overlappingBalls.Add(ball); return false; }
                    break;
                case OneWayBrickDescription.ArrowDirection.Down:
                    if (ball.Actor.Velocity.Y > 0) { overlappingBalls.Add(ball); return false; }
                    break;
                default:
                    throw new Exception("direction");
            }

            // Ball passes the collision check.
            return true;
        }
    }
}
