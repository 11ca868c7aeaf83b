/*
 * Tracks lives, score and a score multiplier from 1 to 5. Update runs each frame to drain the
 * multiplier progress and advance both play time and the time since the last score. AddScore
 * multiplies the points and refills progress, and LoseLife resets progress to zero. Every change
 * to progress is followed by UpdateMultiplier, which keeps the multiplier in step with progress.
 */
using System;
using Microsoft.Xna.Framework;

namespace BrickBreaker.Levels
{
    public class ScoringSystem
    {
        private int lives;
        private int score;
        private int multiplier;

        private float multiplierProgress;
        private float secondsSinceLastScore;
        private TimeSpan playTime;

        public int Lives
        {
            get { return lives; }
        }

        public int Score
        {
            get { return score; }
        }

        public int Multiplier
        {
            get { return multiplier; }
        }

        public float MultiplierProgress
        {
            get { return multiplierProgress; }
        }

        public float SecondsSinceLastScore
        {
            get { return secondsSinceLastScore; }
        }

        public TimeSpan PlayTime
        {
            get { return playTime; }
        }

        public ScoringSystem(int lives, int score)
        {
            this.lives = lives;
            this.score = score;

            this.multiplier = 1;
            this.multiplierProgress = 0;

            this.secondsSinceLastScore = 0;
            this.playTime = TimeSpan.Zero;
        }

        private void UpdateMultiplier()
        {
            multiplierProgress = MathHelper.Clamp(multiplierProgress, 0, 1);
            // Each fifth of progress adds one step, and a full bar is capped at 5; for example,
            // progress 0.45 gives (int)2.25 + 1 = 3.
            multiplier = Math.Min((int)(multiplierProgress * 5) + 1, 5);
        }

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The drain grows with the multiplier, reaching about 0.0107 per second at multiplier
            // 5.
            multiplierProgress -= 0.0025f * (float)Math.Pow(multiplier, 0.9) * elapsed;
            UpdateMultiplier();

            secondsSinceLastScore += elapsed;

            playTime += gameTime.ElapsedGameTime;
        }

        public int AddScore(int amount, bool multiply)
        {
            int realAmount = amount;
            if (multiply)
            {
                realAmount *= multiplier;
                // The gain uses the unmultiplied amount, damped by the multiplier: 20 points at
                // multiplier 1 add 0.1 progress.
                multiplierProgress += 0.005f * (float)(1.0 / Math.Pow(multiplier, 0.9)) * amount;
            }
            score += realAmount;
            UpdateMultiplier();
            secondsSinceLastScore = 0;
            return realAmount;
        }

        public void AddLife()
        {
            lives++;
        }

        public bool LoseLife()
        {
            // At zero lives it returns false and leaves the multiplier and lives untouched.
            if (lives == 0)
                return false;

            lives--;
            multiplierProgress = 0;
            UpdateMultiplier();
            return true;
        }
    }
}
