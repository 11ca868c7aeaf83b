/*
 * Shows two logos one after the other during a twelve-second transition-on, then removes the
 * screen as soon as that transition ends. Draw turns the remaining transition into a 0-to-1
 * progress value and gives each half of it to one texture. GetTintColor fades each logo in and out
 * within its half. Update exits as soon as the state is no longer TransitionOn, so the screen
 * lasts only as long as the transition and needs no input.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ScreenSystem;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// The logo screen which initially displays on the start up sequence.
    /// </summary>
    public class LogoScreen : GameScreen
    {
        Texture2D garvenix, mercury;

        public LogoScreen()
        {
            // Twelve seconds in total, so each logo gets six.
            TransitionOnTime = TimeSpan.FromSeconds(12.0);
            // With no off time the screen disappears the moment it exits, with no fade-out of its
            // own.
            TransitionOffTime = TimeSpan.Zero;
            IsPopup = false;
        }

        public override void LoadContent()
        {
            garvenix = ScreenManager.Content.Load<Texture2D>("Menu/cymeria_logo");
            mercury = ScreenManager.Content.Load<Texture2D>("Menu/mercury_logo");
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Once the transition-on has completed, the state has moved on and the screen leaves
            // by itself.
            if (ScreenState != ScreenState.TransitionOn)
            {
                ExitScreen();
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            if (ScreenState == ScreenState.TransitionOn)
            {
                spriteBatch.Begin();
                // progress goes from 0 to 1; the first logo is shown for the first half, then the
                // second one.
                float progress = 1.0f - TransitionPosition;
                if (progress < 0.5f)
                {
                    // Integer halves of the texture size centre it on the screen, rounding down
                    // for odd sizes.
                    spriteBatch.Draw(garvenix,
                                     ScreenManager.ScreenCenter -
                                     new Vector2(garvenix.Width / 2, garvenix.Height / 2),
                                     GetTintColor(2.0f * progress));
                }
                else
                {
                    spriteBatch.Draw(mercury,
                                     ScreenManager.ScreenCenter -
                                     new Vector2(mercury.Width / 2, mercury.Height / 2),
                                     GetTintColor(2.0f * (1.0f - progress)));
                }
                spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Fades in over inputs 0 to 0.2, holds white until 0.8, then fades out by 1. For example,
        /// 0.1 gives a lerp amount of 0.5, and 0.9 gives 1 - 5 * 0.1 = 0.5 towards transparent.
        /// </summary>
        private Color GetTintColor(float progress)
        {
            if (progress < 0.2f)
            {
                return Color.Lerp(Color.Transparent, Color.White, 5.0f * progress);
            }
            else if (progress > 0.8f)
            {
                return Color.Lerp(Color.White, Color.Transparent, 1.0f - 5.0f * (1.0f - progress));
            }
            else
            {
                return Color.White;
            }
        }
    }
}
