using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using BrickBreaker.Balls;
using BrickBreaker.Levels;

namespace BrickBreaker.Powerups
{
    /// <summary>
    /// A ball powerup that awards a number of points to the player when caught.
    /// </summary>
    public class PointsBallPowerup : BallPowerup
    {
        #region Point Value Enumeration

        /// <summary>
        /// The possible point values for the powerup.
        /// </summary>
        public enum PointValues
        {
            /// <summary>The lowest point value.</summary>
            Twenty,

            /// <summary>The second-lowest point value.</summary>
            Fifty,

            /// <summary>One hundred points.</summary>
            OneHundred,

            /// <summary>Two hundred points.</summary>
            TwoHundred,

            /// <summary>Five hundred points.</summary>
            FiveHundred,

            /// <summary>The highest point value.</summary>
            OneThousand
        }

        #endregion

        #region Fields

        /// <summary>
        /// The image used for this powerup.
        /// </summary>
        private Texture2D texture;

        /// <summary>
        /// The point value of the powerup.
        /// </summary>
        private int pointValue;

        #endregion

        #region Properties

        /// <summary>
        /// The image used for this powerup.
        /// </summary>
        protected override Texture2D Texture
        {
            get { return texture; }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Constructs a new points ball powerup.
        /// </summary>
        /// <param name="pointValue">The point value awarded when caught.</param>
        /// <param name="lifeTime">The life time of the ball before expiring.</param>
        /// <param name="levelScreen">
        /// The level screen of the powerup.  This provides access to all relevant content data.
        /// </param>
        public PointsBallPowerup(PointValues pointValue, TimeSpan lifeTime, LevelScreen levelScreen) :
            base("+" + GetPointValue(pointValue).ToString(), lifeTime, levelScreen)
        {
            // initialize fields
            this.pointValue = GetPointValue(pointValue);
            // The asset path is built from the numeric value; 200 gives "Powerups/200_point_ball".
            // Every enumerated value needs a matching asset.
            texture = levelScreen.ContentManager.Load<Texture2D>(
                "Powerups/" + this.pointValue + "_point_ball");
        }

        #endregion


        #region Methods
        /// <summary>
        /// Applies the powerup's result to the given ball.
        /// </summary>
        /// <param name="ball">The ball to apply the powerup effect to.</param>
        public override void Apply(Ball ball)
        {
            // The score added is the numeric value mapped from the enum at construction, for
            // example 500 for FiveHundred.
            LevelScreen.ScoringSystem.AddScore(pointValue, false);
            LevelScreen.AudioService.PlaySound("points_pickup");
        }

        /// <summary>
        /// Gets the numeric point value based on the enumerated one specified.
        /// </summary>
        /// <param name="pointValue">The value to retrieve the numeric value of.</param>
        /// <returns>The point value.</returns>
        private static int GetPointValue(PointValues pointValue)
        {
            // This is also called inside the base constructor argument to build the "+N" name, so
            // an unknown value throws before any base setup runs.
            switch (pointValue)
            {
                case PointValues.Twenty: return 20;
                case PointValues.Fifty: return 50;
                case PointValues.OneHundred: return 100;
                case PointValues.TwoHundred: return 200;
                case PointValues.FiveHundred: return 500;
                case PointValues.OneThousand: return 1000;
                default: throw new Exception("point powerup value");
            }
        }

        #endregion
    }
}
