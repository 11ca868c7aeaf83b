/*
 * Defines a powerup that makes the ball it is applied to grow and plays the grow-ball pickup
 * sound. Its lifetime is passed on to the base powerup.
 */
using System;

using Microsoft.Xna.Framework.Graphics;

using BrickBreaker.Balls;
using BrickBreaker.Levels;


namespace BrickBreaker.Powerups
{

    public class GrowBallPowerup : BallPowerup
    {


        #region Content

        private Texture2D texture;

        protected override Texture2D Texture
        {
            get { return texture; }
        }

        #endregion


        #region Initialisation

        public GrowBallPowerup(TimeSpan lifeTime, LevelScreen levelScreen)
            : base("", lifeTime, levelScreen)
        {
            // The texture is loaded through the level's content manager and returned by the
            // Texture override.
            texture = levelScreen.ContentManager.Load<Texture2D>
                ("Powerups/grow_ball");

        }

        #endregion


        #region Powerup Application

        public override void Apply(Ball ball)
        {
            ball.Grow();
            LevelScreen.AudioService.PlaySound("grow_ball_pickup");
        }

        #endregion

    }

}
