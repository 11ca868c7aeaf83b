/*
 * Owns the balls in play and keeps three views of them in step: the balls list, the physics
 * simulator's circles and a lookup from each circle back to its ball. AddBall and DestroyBall only
 * queue changes. Update commits them at its start, removals first and then additions, so requests
 * made while balls is being enumerated never alter the list mid-loop. Update also queues balls
 * that have left the screen vertically. Destroyed balls stay in destructingBalls, updated and
 * drawn, until their destruction period has passed.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using BrickBreaker.Levels;
using BrickBreaker.Physics;
using Toolbox;

namespace BrickBreaker.Balls
{
    public class BallManager
    {
         #region Fields

        private PhysicsSimulator physicsSimulator;
        private LevelScreen levelScreen;

        private List<Ball> balls;
        private List<Ball> ballsToAdd; // needed for committing the balls later
        private List<Ball> ballsToRemove; // needed for committing the balls later

        /// <summary>
        /// Maps a ball's physics circle back to the ball; it is filled and emptied together with
        /// balls when the queues are committed.
        /// </summary>
        private Dictionary<Circle, Ball> ballsByActor;

        
        /// <summary>
        /// Balls already removed from play whose destruction effect is still running; they are
        /// updated and drawn apart from balls.
        /// </summary>
        private List<Ball> destructingBalls;

        #endregion


        #region Properties

        public int BallCount
        {
            get { return balls.Count; }
        }

        /// <summary>
        /// True when at least one committed ball reports AllowBump; NudgeStuckBalls bumps exactly
        /// those balls.
        /// </summary>
        public bool HasStuckBalls
        {
            get
            {
                foreach (Ball ball in balls)
                {
                   if (ball.AllowBump)
                       return true;
                }
                return false;
            }
        }

        #endregion

        #region Initialisation

        public BallManager(LevelScreen levelScreen, PhysicsSimulator physicsSimulator)
        {
            this.levelScreen = levelScreen;
            this.physicsSimulator = physicsSimulator;

            balls = new List<Ball>();
            ballsToAdd = new List<Ball>();
            ballsToRemove = new List<Ball>();

            ballsByActor = new Dictionary<Circle, Ball>();
            
            destructingBalls = new List<Ball>();
        }

        #endregion

        #region Ball Management

        private void AddQueuedBalls()
        {
            foreach (Ball ball in ballsToAdd)
            {
                balls.Add(ball);
                physicsSimulator.AddCircle(ball.Actor, true);
                ballsByActor.Add(ball.Actor, ball);
            }

            ballsToAdd.Clear();
        }

        /// <summary>
        /// Only committed balls are checked for duplicates, and the new ball is invisible to
        /// GetBall, BallCount and Update until the next Update commits it.
        /// </summary>
        public void AddBall(Ball ball)
        {
            if (balls.Contains(ball))
                throw new Exception("ball already present");

            ballsToAdd.Add(ball);
        }

        private void RemoveQueuedBalls()
        {
            foreach (Ball ball in ballsToRemove)
            {
                balls.Remove(ball);
                physicsSimulator.RemoveCircle(ball.Actor);
                ballsByActor.Remove(ball.Actor);
            }

            ballsToRemove.Clear();
        }

        /// <summary>
        /// Throws unless the ball is already in balls, so a ball still waiting in ballsToAdd cannot
        /// be queued for removal.
        /// </summary>
        private void RemoveBall(Ball ball)
        {
            if (!balls.Contains(ball))
                throw new Exception("ball not present");

            ballsToRemove.Add(ball);
        }

        /// <summary>
        /// Returns null for a circle that belongs to no committed ball, including one whose ball is
        /// still queued for adding.
        /// </summary>
        public Ball GetBall(Circle actor)
        {
            if (ballsByActor.ContainsKey(actor))
                return ballsByActor[actor];

            return null;
        }

        public void NudgeStuckBalls()
        {
            foreach (Ball ball in balls)
            {
                if (ball.AllowBump)
                    ball.Bump();
            }
        }

        /// <summary>
        /// Destroys a ball. The ball is queued for removal and kept for its destruction effect.
        /// </summary>
        /// <param name="ball">ball to destruct</param>
        public void DestroyBall(Ball ball)
        {
            // Stops a second destruction of the same ball from replaying the sound and queuing its
            // removal again.
            if (destructingBalls.Contains(ball))
                return;

            levelScreen.AudioService.PlaySound("shatter");

            ball.TriggerDestructionFragments();
            RemoveBall(ball);
            destructingBalls.Add(ball);
        }

        #endregion


        #region Logic

        public virtual void Update(GameTime gameTime)
        {
            RemoveQueuedBalls();
            AddQueuedBalls();

            foreach (Ball ball in balls)
            {
                ball.UpdateNormalState(gameTime);
                // A ball is queued once it is wholly outside rows 0 to 720. With radius 10, a
                // centre at Y 731 gives a top edge of 721, above 720, so the ball is removed at
                // the start of the next Update.
                if (ball.Actor.Position.Y + ball.Actor.Radius < 0 ||
                    ball.Actor.Position.Y - ball.Actor.Radius > 720)
                {
                    ballsToRemove.Add(ball);
                }
            }

            {
                // Finished balls are collected first and removed afterwards because
                // destructingBalls cannot change while it is being enumerated.
                List<Ball> ballsToRemoveLocal = new List<Ball>();
                foreach (Ball ball in destructingBalls)
                {
                    ball.UpdateDestructionState(gameTime);
                    if (ball.DestructionTimer.TotalSeconds > ball.DestructionPeriod)
                    {
                        ballsToRemoveLocal.Add(ball);
                    }
                }

                foreach (Ball ball in ballsToRemoveLocal)
                {
                    destructingBalls.Remove(ball);
                }
            }
        }

        #endregion


        #region Rendering

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Live balls are drawn before destructing ones, so destruction effects appear on top.
            foreach (Ball ball in balls)
                ball.DrawNormalState(spriteBatch, gameTime);

            foreach (Ball ball in destructingBalls)
                ball.DrawDestructionState(spriteBatch, gameTime);
        }
        #endregion
    }
}
