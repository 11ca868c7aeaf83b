using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BrickBreaker.Paddles;
using BrickBreaker.Balls;
using BrickBreaker.Physics;

namespace BrickBreaker.Powerups
{
    /// <summary>
    /// A class for managing creation, updating, and cleanup of powerup instances
    /// </summary>
    public class PowerupManager
    {
        /// <summary>
        /// A reference to the physics simulator where powerups are created/destroyed
        /// </summary>
        private PhysicsSimulator physicsSimulator;

        /// <summary>
        /// The active list of ball powerups
        /// </summary>
        private List<BallPowerup> ballPowerups;

        /// <summary>
        /// The active list of paddle powerups
        /// </summary>
        private List<PaddlePowerup> paddlePowerups;

        /// <summary>
        /// Ball powerups queued for addition to the active list of ball powerups
        /// </summary>
        private List<BallPowerup> ballPowerupsToAdd;

        /// <summary>
        /// Ball powerups queued for removal from the active list of ball powerups
        /// </summary>
        private List<BallPowerup> ballPowerupsToRemove;

        /// <summary>
        /// Paddle powerups queued for addition to the active list of paddle powerups
        /// </summary>
        private List<PaddlePowerup> paddlePowerupsToAdd;

        /// <summary>
        /// Paddle powerups queued for removal from the active list of paddle powerups
        /// </summary>
        private List<PaddlePowerup> paddlePowerupsToRemove;

        /// <summary>
        /// Ball powerups being destructed
        /// </summary>
        private List<BallPowerup> destructingBallPowerups;

        /// <summary>
        /// Ball powerups removed from the destructing list
        /// </summary>
        private List<BallPowerup> destructingBallPowerupsToRemove;

        /// <summary>
        /// Gets the number of currently active powerups
        /// </summary>
        public int PowerupsInPlay
        {
            get { return ballPowerups.Count + paddlePowerups.Count; }
        }

        /// <summary>
        /// Gets the number of points powerups currently active
        /// </summary>
        public int PointPowerupsInPlay
        {
            get { return pointPowerupsCount; }
        }
        private int pointPowerupsCount;

        /// <summary>
        /// Constructs a new powerup manager
        /// </summary>
        /// <param name="physicsSimulator">
        /// A reference to the physics simulator where powerups are created/destroyed
        /// </param>
        public PowerupManager(PhysicsSimulator physicsSimulator)
        {
            this.physicsSimulator = physicsSimulator;
            this.ballPowerups = new List<BallPowerup>();
            this.paddlePowerups = new List<PaddlePowerup>();
            this.ballPowerupsToAdd = new List<BallPowerup>();
            this.ballPowerupsToRemove = new List<BallPowerup>();
            this.paddlePowerupsToAdd = new List<PaddlePowerup>();
            this.paddlePowerupsToRemove = new List<PaddlePowerup>();
            this.destructingBallPowerups = new List<BallPowerup>();
            this.destructingBallPowerupsToRemove = new List<BallPowerup>();
            this.pointPowerupsCount = 0;
        }

        /// <summary>
        /// Adds the ball powerups in the queue to the active list of ball powerups
        /// </summary>
        private void AddQueuedBallPowerups()
        {
            foreach (BallPowerup powerup in ballPowerupsToAdd)
            {
                physicsSimulator.AddCircle(powerup.Actor, false);
                ballPowerups.Add(powerup);
                // pointPowerupsCount follows points powerups as they enter and leave the active
                // list, not when they are queued.
                if (powerup is PointsBallPowerup)
                    ++pointPowerupsCount;
            }
            ballPowerupsToAdd.Clear();
        }

        /// <summary>
        /// Adds the paddle powerups in the queue to the active list of paddle powerups
        /// </summary>
        private void AddQueuedPaddlePowerups()
        {
            foreach (PaddlePowerup powerup in paddlePowerupsToAdd)
            {
                physicsSimulator.AddCircle(powerup.Actor, false);
                paddlePowerups.Add(powerup);
            }
            paddlePowerupsToAdd.Clear();
        }

        /// <summary>
        /// Removes the ball powerups in the queue from the active list of ball powerups
        /// </summary>
        private void RemoveQueuedBallPowerups()
        {
            foreach (BallPowerup powerup in ballPowerupsToRemove)
            {
                physicsSimulator.RemoveCircle(powerup.Actor);
                ballPowerups.Remove(powerup);
                if (powerup is PointsBallPowerup)
                    --pointPowerupsCount;
            }
            ballPowerupsToRemove.Clear();
        }

        /// <summary>
        /// Removes the paddle powerups in the queue from the active list of paddle powerups
        /// </summary>
        private void RemoveQueuedPaddlePowerups()
        {
            foreach (PaddlePowerup powerup in paddlePowerupsToRemove)
            {
                physicsSimulator.RemoveCircle(powerup.Actor);
                paddlePowerups.Remove(powerup);
            }
            paddlePowerupsToRemove.Clear();
        }

        /// <summary>
        /// Adds a new powerup for management including addition to the physics simulator,
        /// generic powerups are mass-differentiated so they may be added over other gameplay 
        /// Actors if necessary
        /// </summary>
        /// <param name="powerup">
        /// The BallPowerup or PaddlePowerup to add to the game
        /// </param>
        public void AddPowerup(Powerup powerup)
        {
            if (powerup is BallPowerup)
            {
                // Only the active list is checked, so a powerup already waiting in the add queue
                // can be queued twice.
                if (ballPowerups.Contains(powerup as BallPowerup))
                    throw new Exception("powerup already present");

                ballPowerupsToAdd.Add(powerup as BallPowerup);
            }
            else if (powerup is PaddlePowerup)
            {
                if (paddlePowerups.Contains(powerup as PaddlePowerup))
                    throw new Exception("powerup already present");

                paddlePowerupsToAdd.Add(powerup as PaddlePowerup);
            }
            else
                throw new Exception("powerup type not supported");
        }

        /// <summary>
        /// Removes a powerup from management including removal from the physics simulator
        /// </summary>
        /// <param name="powerup">
        /// The BallPowerup or PaddlePowerup to remove from the game
        /// </param>
        /// <param name="animateDestruction">
        /// Whether or not to animate the destruction of the powerup
        /// </param>
        public void RemovePowerup(Powerup powerup, bool animateDestruction)
        {
            if (powerup is BallPowerup)
            {
                // The powerup must already be active; one that is still queued for addition is
                // rejected.
                if (!ballPowerups.Contains(powerup as BallPowerup))
                    throw new Exception("powerup not present");

                ballPowerupsToRemove.Add(powerup as BallPowerup);

                if (animateDestruction)
                {
                    BallPowerup destructingPowerup = powerup as BallPowerup;
                    destructingPowerup.Destruct(destructingPowerup.Actor.Position);
                    // A destructing powerup leaves physics and the active list but stays updated
                    // and drawn until DestructionFinished.
                    destructingBallPowerups.Add(destructingPowerup);
                }
            }
            else if (powerup is PaddlePowerup)
            {
                if (!paddlePowerups.Contains(powerup as PaddlePowerup))
                    throw new Exception("powerup not present");

                paddlePowerupsToRemove.Add(powerup as PaddlePowerup);
            }
            else
                throw new Exception("powerup type not supported");
        }

        /// <summary>
        /// Checks if the provided paddle is colliding with a paddle powerup
        /// </summary>
        /// <param name="paddle">
        /// The paddle to use in the collision check
        /// </param>
        /// <returns>
        /// The powerup with which the argument paddle is colliding, otherwise null
        /// </returns>
        public PaddlePowerup CollidingPowerup(Paddle paddle)
        {
            foreach (PaddlePowerup powerup in paddlePowerups)
            {
                // Skips powerups queued for removal so one is not collected twice before the next
                // Update applies the queue.
                if (paddlePowerupsToRemove.Contains(powerup))
                    continue;

                // The paddle is a box Span wide and THICKNESS high, centred on X with its top edge
                // at Position.Y; the powerup is a square of SIDE_LENGTH centred on its position.
                Rectangle paddleBounds = new Rectangle(0, 0, paddle.Span, Paddle.THICKNESS);
                paddleBounds.Location = 
                    new Point((int)paddle.Position.X - paddle.Span / 2, (int)paddle.Position.Y);

                if (paddleBounds.Intersects(new Rectangle(0, 0, PaddlePowerup.SIDE_LENGTH, PaddlePowerup.SIDE_LENGTH) 
                { Location = new Point(
                    (int)powerup.Actor.Position.X - PaddlePowerup.SIDE_LENGTH / 2, 
                    (int)powerup.Actor.Position.Y - PaddlePowerup.SIDE_LENGTH / 2) }))
                    return powerup;
            }
            return null;
        }

        /// <summary>
        /// Checks if the argument ball is colliding with a ball powerup
        /// </summary>
        /// <param name="ball">
        /// The ball to use in the collision check
        /// </param>
        /// <returns>
        /// The powerup with which the argument ball is colliding, otherwise null
        /// </returns>
        public BallPowerup CollidingPowerup(Ball ball)
        {
            foreach (BallPowerup powerup in ballPowerups)
            {
                if (ballPowerupsToRemove.Contains(powerup))
                    continue;

                // Comparing squared distances avoids a square root: they collide when the centres
                // are closer than the sum of the two radii.
                float distanceSquared = Vector2.DistanceSquared(powerup.Actor.Position, ball.Actor.Position);
                float minDistance = powerup.CollisionRadius + ball.Actor.Radius;
                if (distanceSquared < minDistance * minDistance)
                    return powerup;
            }
            return null;
        }

        /// <summary>
        /// Updates all managed objects including added and removed state
        /// </summary>
        /// <param name="gameTime">
        /// Timing information
        /// </param>
        public void Update(GameTime gameTime)
        {
            // Additions and removals are queued and applied only here, so the lists are never
            // changed while being iterated, including by the RemovePowerup calls in the loops
            // below.
            RemoveQueuedBallPowerups();
            RemoveQueuedPaddlePowerups();
            // Removals run before additions, so a powerup queued for both in one frame ends up
            // re-added.
            AddQueuedBallPowerups();
            AddQueuedPaddlePowerups();

            foreach (BallPowerup ballPowerup in ballPowerups)
            {
                ballPowerup.Update(gameTime);
                // Ball powerups are dropped once expired or more than two collision radii beyond
                // the top or bottom of the 720-pixel-high field.
                if (ballPowerup.IsExpired || ballPowerup.Actor.Position.Y < -2 * ballPowerup.CollisionRadius || 
                    ballPowerup.Actor.Position.Y > 720f + 2 * ballPowerup.CollisionRadius)
                    RemovePowerup(ballPowerup, false);
            }
            foreach (PaddlePowerup paddlePowerup in paddlePowerups)
            {
                paddlePowerup.Update(gameTime);
                // Paddle powerups are dropped once more than SIDE_LENGTH beyond the top or bottom of
                // the 720-pixel-high field.
                if (paddlePowerup.Actor.Position.Y < -PaddlePowerup.SIDE_LENGTH ||
                    paddlePowerup.Actor.Position.Y > 720f + PaddlePowerup.SIDE_LENGTH)
                    RemovePowerup(paddlePowerup, false);
            }
            foreach (BallPowerup ballPowerup in destructingBallPowerups)
            {
                ballPowerup.Update(gameTime);
                if (ballPowerup.DestructionFinished)
                    destructingBallPowerupsToRemove.Add(ballPowerup);
            }
            // Finished destructions are collected first and removed afterwards, because removing
            // inside the loop above would invalidate the enumerator.
            foreach (BallPowerup powerup in destructingBallPowerupsToRemove)
                destructingBallPowerups.Remove(powerup);
            destructingBallPowerupsToRemove.Clear();
        }

        /// <summary>
        /// Draws the managed state including any destructing powerups
        /// </summary>
        /// <param name="spriteBatch">
        /// The spritebatch to use in drawing the powerups
        /// </param>
        /// <param name="gameTime">
        /// Timing information
        /// </param>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            foreach (BallPowerup ballPowerup in ballPowerups)
                ballPowerup.Draw(spriteBatch, gameTime);
            foreach (PaddlePowerup paddlePowerup in paddlePowerups)
                paddlePowerup.Draw(spriteBatch, gameTime);
            foreach (BallPowerup ballPowerup in destructingBallPowerups)
                ballPowerup.Draw(spriteBatch, gameTime);
        }
    }
}
