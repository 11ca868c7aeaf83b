/*
 * Player paddle built from three line segments registered with the physics simulator. The top
 * surface bounces circles at an angle set by where they land, and two short vertical segments near
 * the ends knock away circles that drop past an end while moving inward and down. Collision
 * callbacks mostly record state: circles that just bounced go into collidersToCancel,
 * side-deflected circles into deflectedColliders, and caught balls into caughtBallsToAttach.
 * Update later releases those lists and attaches the caught balls. Attached balls are stored with
 * their velocity, held still and carried along with every move or resize, and LaunchAttachedBalls
 * gives the velocities back. Resizing goes through SizeFactor, which drives Span, which rescales
 * the segments and balls and re-clamps Position.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BrickBreaker.Balls;
using BrickBreaker.Physics;
using BrickBreaker.Levels;
using BrickBreaker.Powerups;

namespace BrickBreaker.Paddles
{
    public class Paddle
    {
        #region Constants

        /// <summary>
        /// Each size step adds 30 to the span, so factors 1 to 8 give lengths of 30 to 240.
        /// </summary>
        const int SIZE_FACTOR_SPAN = 30;
        const int MIN_SIZE_FACTOR = 1;
        const int MAX_SIZE_FACTOR = 8;

        public const int THICKNESS = 16;

        #endregion
        #region Fields

        LevelScreen levelScreen;
        LineSegment actor;
        Texture2D[] paddleTextures;
        Texture2D[] catchTextures;

        int sizeFactor;
        int span;
        float velocity;

        /// <summary>
        /// Together with paddleSurfacePlaneD this forms a plane whose value for a point is its
        /// height above the surface line (screen y grows downward).
        /// </summary>
        Vector2 paddleSurfacePlaneNormal;
        float paddleSurfacePlaneD;

        List<Circle> collidersToCancel;

        bool isCatchPaddle;

        /// <summary>
        /// Maps each attached ball to the velocity it had when attached, so it can be restored on
        /// launch.
        /// </summary>
        Dictionary<Ball, Vector2> attachedBalls;
        List<Ball> caughtBallsToAttach;

        LineSegment leftSideActor;
        LineSegment rightSideActor;
        List<Circle> deflectedColliders;

        #endregion

        #region Properties

        public int SizeFactor
        {
            get
            {
                return sizeFactor;
            }
            set
            {
                sizeFactor = (int)MathHelper.Clamp(value, MIN_SIZE_FACTOR, MAX_SIZE_FACTOR);
                // sizeFactor is updated first, while the span field still holds the old length, so
                // the Span setter can work out the scale ratio. For example, factor 3 to 4 gives a
                // span of 90 to 120.
                Span = sizeFactor * SIZE_FACTOR_SPAN;
            }
        }

        public int Span
        {
            get
            {
                return sizeFactor * SIZE_FACTOR_SPAN;
            }
            protected set
            {
                // The half-length and each attached ball's offset from centre scale by new/old
                // span; going from 90 to 120 scales them by 1.333. The side segments move out or
                // in with the ends.
                float ratio = (float)value / span;
                // With half-length (45, 0) and ratio 1.333, the shift is (15, 0): the left side
                // moves 15 left and the right side 15 right.
                Vector2 endShift = actor.VectorToA * (ratio - 1);
                actor.VectorToA *= ratio;
                leftSideActor.Position -= endShift;
                rightSideActor.Position += endShift;

                span = value;

                foreach (Ball ball in attachedBalls.Keys)
                {
                    float ballDelta = ball.Actor.Position.X - actor.Position.X;
                    ballDelta *= ratio;
                    ball.Actor.Position = new Vector2(actor.Position.X + ballDelta, ball.Actor.Position.Y);
                }

                // Scaled-out balls may now overhang the limits, so the clamp in the Position
                // setter has to run again and pull everything back inside.
                Position = Position; // Set again to force validation
            }
        }

        public float Velocity
        {
            get
            {
                return velocity;
            }
        }

        public Vector2 Position
        {
            get
            {
                return actor.Position;
            }
            // The centre is clamped to x 140..940 and y exactly 620, narrowed by how far attached
            // balls stick out. The same delta then moves both side segments and every attached
            // ball, so they stay rigidly placed relative to the paddle.
            set
            {
                // Verify
                Vector2 position = Vector2.Clamp(value,
                    new Vector2(140 + GetLeftLimitSpanWithAttachedBalls(), 620),
                    new Vector2(940 - GetRightLimitSpanWithAttachedBalls(), 620));

                // Move
                Vector2 delta = position - actor.Position;
                actor.Position = position;

                leftSideActor.Position += delta;
                rightSideActor.Position += delta;

                foreach (Ball ball in attachedBalls.Keys)
                {
                    ball.Actor.Position += delta;
                }
            }
        }

        public bool IsCatchPaddle
        {
            get
            {
                return isCatchPaddle;
            }
            set
            {
                isCatchPaddle = value;
            }
        }

        #endregion

        #region Construction

        public Paddle(Vector2 position, PhysicsSimulator physicsSimulator, LevelScreen levelScreen)
        {
            this.levelScreen = levelScreen;

            // Starts at size factor 3, which gives a 90-unit span and a half-length of 45.
            sizeFactor = 3;
            span = sizeFactor * SIZE_FACTOR_SPAN;
            velocity = 600;

            actor = new LineSegment(position, new Vector2(0.5f * Span, 0),
                new LineSegment.CustomBounceDirectionCallback(GetBounceDirection));
            physicsSimulator.AddSegment(actor);

            paddleTextures = new Texture2D[MAX_SIZE_FACTOR];
            catchTextures = new Texture2D[MAX_SIZE_FACTOR];
            // One texture per size factor. Draw indexes these with sizeFactor - 1.
            for (int i = 0; i < MAX_SIZE_FACTOR; i++)
            {
                paddleTextures[i] = levelScreen.ContentManager.Load<Texture2D>("Paddles/paddle_" + i.ToString());
                catchTextures[i] = levelScreen.ContentManager.Load<Texture2D>("Paddles/paddle_catch_" + i.ToString());
            }

            // The surface plane passes through the starting y, with its normal pointing up the
            // screen.
            paddleSurfacePlaneNormal = -Vector2.UnitY;
            paddleSurfacePlaneD = position.Y;

            collidersToCancel = new List<Circle>();
            actor.OnCollision += OnCollision;

            isCatchPaddle = false;
            attachedBalls = new Dictionary<Ball, Vector2>();
            caughtBallsToAttach = new List<Ball>();

            deflectedColliders = new List<Circle>();

            // Short vertical segments placed 4 units in from each end of the surface.
            leftSideActor = new LineSegment(actor.Position - actor.VectorToA - new Vector2(-4, 8), new Vector2(0, 8));
            leftSideActor.OnCollision += OnLeftSideCollision;
            physicsSimulator.AddSegment(leftSideActor);

            rightSideActor = new LineSegment(actor.Position + actor.VectorToA - new Vector2(4, 8), new Vector2(0, -8));
            rightSideActor.OnCollision += OnRightSideCollision;
            physicsSimulator.AddSegment(rightSideActor);
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Returns how far left of the paddle centre the farthest attached ball's left edge
        /// reaches. Each overhang is measured beyond the running total, so the result is the
        /// largest one. Example: centre 300 and a ball at 280 with radius 8 give 28, so the centre
        /// cannot go below 168.
        /// </summary>
        private float GetLeftLimitSpanWithAttachedBalls()
        {
            float leftLimitSpanWithBalls = 0;
            foreach (Ball ball in attachedBalls.Keys)
            {
                float overhang = Position.X - leftLimitSpanWithBalls + ball.Actor.Radius - ball.Actor.Position.X;
                if (overhang > 0)
                {
                    leftLimitSpanWithBalls += overhang;
                }
            }

            return leftLimitSpanWithBalls;
        }

        /// <summary>
        /// Mirror of the left limit: how far right of the centre the farthest attached ball's right
        /// edge reaches.
        /// </summary>
        private float GetRightLimitSpanWithAttachedBalls()
        {
            float rightLimitSpanWithBalls = 0;
            foreach (Ball ball in attachedBalls.Keys)
            {
                float overhang = ball.Actor.Position.X - (Position.X + rightLimitSpanWithBalls - ball.Actor.Radius);
                if (overhang > 0)
                {
                    rightLimitSpanWithBalls += overhang;
                }
            }

            return rightLimitSpanWithBalls;
        }

        /// <summary>
        /// Hits within the span rotate straight up by up to 45 degrees in proportion to the offset
        /// from the centre. With span 90, a circle 22.5 right of centre gives a ratio of 0.5 and a
        /// rotation of pi/8 to the right. Hits beyond either end get a fixed, steeper 67.5 degrees
        /// away from the centre.
        /// </summary>
        private Vector2 GetBounceDirection(Circle circle, Vector2 mtd)
        {
           Vector2 up = -Vector2.UnitY;

           float surfaceHitDist = actor.Position.X - (circle.Position + up * circle.Radius).X;
           if (surfaceHitDist > 0.5f * span || surfaceHitDist < -0.5f * span)
           {
               return Vector2.Transform(up, Matrix.CreateRotationZ(-Math.Sign(actor.Position.X - circle.Position.X) * 1.5f * MathHelper.PiOver4));
           }

           float hitRatio = -(surfaceHitDist / (0.5f * span));
           float radians = hitRatio * MathHelper.PiOver4;

           return Vector2.Transform(up, Matrix.CreateRotationZ(radians));
        }

        /// <summary>
        /// True when the circle's centre is more than half its radius below the surface line.
        /// </summary>
        private bool IsCircleBelowSurfacePlaneCollisionHeight(Circle circle)
        {
            return circle.Position.Y - (0.5f * circle.Radius) > actor.Position.Y;
        }

        /// <summary>
        /// A circle that already bounced and has not yet risen clear, or one that is below the
        /// surface, gets false. Any other contact is recorded in collidersToCancel so it counts
        /// only once until Update releases it.
        /// </summary>
        private bool OnCollision(Actor a1, Actor a2)
        {
            Actor a = (a1 == actor) ? a2 : a1;

            if (collidersToCancel.Contains(a as Circle) || IsCircleBelowSurfacePlaneCollisionHeight(a as Circle))
            {
                return false;
            }

            Ball ball = levelScreen.BallManager.GetBall(a as Circle);
            if (ball != null)
            {
                if (isCatchPaddle)
                {
                    // Attaching is deferred to Update. The contact still returns true, so the ball
                    // bounces this step and AttachBall stores whatever velocity it has when Update
                    // runs.
                    caughtBallsToAttach.Add(ball);
                }
                else
                {
                    levelScreen.AudioService.PlaySound("paddle_hit");
                }

                ball.RegisterPaddleHit(this);
            }
            else
            {
                // Circles that BallManager does not know as balls get a quieter hit sound.
                levelScreen.AudioService.PlaySound("paddle_hit", 0.5f, 0, 0, false);
            }

            collidersToCancel.Add(a as Circle);
            return true;
        }

        private bool OnLeftSideCollision(Actor a1, Actor a2)
        {
            Circle c = (a1 == leftSideActor) ? a2 as Circle : a1 as Circle;

            // Only a circle below the surface that is moving right and down (into the left end) is
            // deflected, and only once until Update releases it. The reflection flips the
            // horizontal velocity, so (3, 4) becomes (-3, 4).
            if (IsCircleBelowSurfacePlaneCollisionHeight(c) && c.Velocity.X > 0 && c.Velocity.Y > 0 && !deflectedColliders.Contains(c))
            {
                c.Velocity = Vector2.Reflect(c.Velocity, new Vector2(-1, 0));
                deflectedColliders.Add(c);

                levelScreen.AudioService.PlaySound("paddle_hit", 0.5f, 0, 0, false);
            }

            // Always false: the segment never lets the simulator resolve the contact, and any
            // deflection is done by hand above.
            return false;
        }

        private bool OnRightSideCollision(Actor a1, Actor a2)
        {
            Circle c = (a1 == rightSideActor) ? a2 as Circle : a1 as Circle;

            // Mirror of the left side for circles moving left and down into the right end.
            if (IsCircleBelowSurfacePlaneCollisionHeight(c) && c.Velocity.X < 0 && c.Velocity.Y > 0 && !deflectedColliders.Contains(c))
            {
                c.Velocity = Vector2.Reflect(c.Velocity, new Vector2(1, 0));
                deflectedColliders.Add(c);
                
                levelScreen.AudioService.PlaySound("paddle_hit", 0.5f, 0, 0, false);
            }

            return false;
        }

        #endregion

        #region Methods

        public void AttachBall(Ball ball)
        {
            // Dictionary.Add throws if the ball is already attached.
            attachedBalls.Add(ball, ball.Actor.Velocity);
            ball.Actor.Velocity = Vector2.Zero;
            // Only a ball horizontally within the span is snapped to rest on the surface. A ball
            // beyond an end keeps its position.
            if (ball.Actor.Position.X < actor.Position.X + 0.5f * Span && ball.Actor.Position.X > actor.Position.X - 0.5f * Span)
            {
                ball.Actor.Position = new Vector2(ball.Actor.Position.X, actor.Position.Y - ball.Actor.Radius);
            }
        }

        public void LaunchAttachedBalls()
        {
            if (attachedBalls.Count > 0)
            {
                foreach (var kvp in attachedBalls)
                {
                    kvp.Key.Actor.Velocity = kvp.Value;
                    // Each launch counts as a paddle hit for the ball. The release sound plays
                    // once, however many balls leave.
                    kvp.Key.RegisterPaddleHit(this);
                }
                attachedBalls.Clear();
                levelScreen.AudioService.PlaySound("paddle_release");
            }
        }

        public bool IsBallAttached(Ball ball)
        {
            // A null ball asks whether any ball at all is attached.
            if (ball == null)
            {
                return attachedBalls.Count > 0;
            }
            return attachedBalls.ContainsKey(ball);
        }

        public bool HasActor(Actor actor)
        {
            return this.actor == actor || leftSideActor == actor || rightSideActor == actor;
        }

        #endregion

        #region Logic

        public void Update(GameTime gameTime)
        {
            // Circles that have fallen past y 720 are forgotten, so the same circle can be
            // deflected again later.
            for (int i = 0; i < deflectedColliders.Count; i++)
            {
                if (deflectedColliders[i].Position.Y > 720)
                {
                    deflectedColliders.RemoveAt(i--);
                }
            }

            foreach (Ball ball in caughtBallsToAttach)
            {
                AttachBall(ball);
                levelScreen.AudioService.PlaySound("paddle_catch");
            }
            caughtBallsToAttach.Clear();

            // A circle is released once its height above the surface plane exceeds its radius.
            // With the surface at 620 and radius 8, a circle at y 610 has height 10 and is
            // removed.
            for (int i = 0; i < collidersToCancel.Count; i++)
            {
                float distance = Vector2.Dot(paddleSurfacePlaneNormal, collidersToCancel[i].Position) + paddleSurfacePlaneD;
                if (distance > collidersToCancel[i].Radius)
                {
                    collidersToCancel.Remove(collidersToCancel[i]);
                    i--;
                }
            }

            CheckForPowerups();
        }

        private void CheckForPowerups()
        {
            // A powerup is removed before it is applied, so it cannot be collected twice.
            PaddlePowerup powerup = levelScreen.PowerupManager.CollidingPowerup(this);
            if (powerup != null)
            {
                levelScreen.PowerupManager.RemovePowerup(powerup, false);
                powerup.Apply(this);
            }
        }

        #endregion

        #region Drawing

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // The pixel at (150, 7) of the texture is placed on the paddle centre. sizeFactor 1..8
            // selects textures 0..7.
            spriteBatch.Draw(paddleTextures[sizeFactor - 1], actor.Position, null, Color.White, 0,
            new Vector2(150, 7), 1, SpriteEffects.None, 0);
            if (isCatchPaddle)
            {
                // The catch overlay is drawn 30 units above the paddle, only while catching is on.
                spriteBatch.Draw(catchTextures[sizeFactor - 1], actor.Position + new Vector2(0, -30), null, Color.White, 0,
                    new Vector2(150, 0), 1, SpriteEffects.None, 0);
            }
        }

        #endregion
    }
}
