/*
 * Draws the level-progress pyramid: a background texture with one icon per level, in nine rows
 * where row i holds 9 - i standard levels followed by one bonus level, 54 icons in all. Icons are
 * numbered in draw order (row 0 has standard 0-8 then bonus 9, row 1 has standard 10-17 then bonus
 * 18, and so on). Each number is compared with the completed count to pick a complete, highlight
 * or incomplete texture. Draw adds up the time the pane has been shown. For the first second the
 * newest completed icon grows into place, and after that the next level's icon pulses.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using ScreenSystem;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// Pane that displays the progress of the game.
    /// </summary>
    public class ProgressPyramidPane
    {
        // The number of levels in the bottom tier
        private const int BOTTOM_TIER_CNT = 9;

        // The time over which completed levels are presented as complete
        private const float TRANSITION_SECONDS = 1f;

        // Textures used to draw the pyramid
        private Texture2D pyramid, sComplete, sHighlight, sIncomplete, bComplete, bHighlight, bIncomplete;

        // The amount of completed levels
        private int completedLevels;

        // The amount of time visible
        private TimeSpan timeVisible;

        /// <summary>
        /// Phase clock for the pulse on the next level's icon, advanced only while that icon
        /// pulses, so the sine wave starts from its low point.
        /// </summary>
        private float time;
        

        /// <summary>
        /// The size of the progress pyramid pane.
        /// </summary>
        public Vector2 Size
        {
            // Draw positions rows upward from the bottom edge of this size.
            get { return new Vector2(pyramid.Width, pyramid.Height); }
        }

        /// <summary>
        /// completedLevels is the number of levels done, which is also the draw-order number of the
        /// next level to play.
        /// </summary>
        public ProgressPyramidPane(int completedLevels, ContentManager content)
        {
            this.completedLevels = completedLevels;

            time = 0f;

            // Load content
            pyramid = content.Load<Texture2D>("Menu/progress_pyramid");
            sComplete = content.Load<Texture2D>("Menu/std_complete");
            sHighlight = content.Load<Texture2D>("Menu/std_highlight");
            sIncomplete = content.Load<Texture2D>("Menu/std_incomplete");
            bComplete = content.Load<Texture2D>("Menu/bonus_complete");
            bHighlight = content.Load<Texture2D>("Menu/bonus_highlight");
            bIncomplete = content.Load<Texture2D>("Menu/bonus_incomplete");
        }

        /// <summary>
        /// timeVisible advances only here, so the transition timing follows the frames in which the
        /// pane is drawn.
        /// </summary>
        public void Draw(Vector2 position, SpriteBatch spriteBatch, GameTime gameTime)
        {
            timeVisible += gameTime.ElapsedGameTime;
            spriteBatch.Draw(pyramid, position, Color.White);

            // Loop through all the levels in the pyramid and draw the correct icon
            int cnt = 0;

            // Rows go bottom to top: x = 5 + 17*i + 34*j shifts each row half an icon step to the
            // right, and y = Size.Y - 25 - 34*i raises each row by 34 pixels.
            for (int i = 0; i < BOTTOM_TIER_CNT; ++i)
            {
                // Draw the standard levels in this row
                for (int j = 0; j < BOTTOM_TIER_CNT - i; ++j)
                {
                    Texture2D texture = GetStdTexture(cnt);
                    Vector2 origin = new Vector2(texture.Width / 2, texture.Height / 2);
                    // Adding origin to the position and also passing it as the draw origin keeps
                    // the icon's top-left corner in place at scale 1, while scaling happens about
                    // the icon's centre.
                    spriteBatch.Draw(texture, position + new Vector2(5 + 17 * i + 34 * j,
                        Size.Y - 25 - 34 * i) + origin, null, Color.White, 0f, origin, GetScale(cnt, gameTime), SpriteEffects.None, 0);
                    ++cnt;
                }

                // Draw the bonus level in this row
                Texture2D bonusTexture = GetBonusTexture(cnt);
                Vector2 bonusOrigin = new Vector2(bonusTexture.Width / 2, bonusTexture.Height / 2);
                // Every bonus icon uses the same column, x = 365, after the standard icons of its
                // row.
                spriteBatch.Draw(bonusTexture, position + new Vector2(365,
                    Size.Y - 25 - 34 * i) + bonusOrigin, null, Color.White, 0f, bonusOrigin, GetScale(cnt, gameTime), SpriteEffects.None, 0);
                ++cnt;
            }
        }

        private float GetScale(int cnt, GameTime gameTime)
        {
            // During the first TRANSITION_SECONDS the last completed icon grows from a quarter to
            // full size; for example, at 0.5 s the scale is Lerp(0.25, 1, 0.5) = 0.625.
            if (cnt == completedLevels - 1 && timeVisible.TotalSeconds < TRANSITION_SECONDS)
            {
                return MathHelper.Lerp(0.25f, 1f, (float)timeVisible.TotalSeconds / TRANSITION_SECONDS);
            }
            else if (cnt == completedLevels)
            {
                // The next level pulses only after the transition, or at once when nothing is
                // completed, because then no icon is animating in.
                if (timeVisible.TotalSeconds > TRANSITION_SECONDS || completedLevels == 0)
                {
                    time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // phase runs from 0 to 2 and is 0 when time is 0, so the scale swings smoothly
                    // between 1 and 1.2.
                    float phase = (float)Math.Sin(time * 6 - MathHelper.PiOver2) + 1;
                    return 1 + phase * 0.1f;
                }
            }

            return 1f;
        }

        private Texture2D GetStdTexture(int cnt)
        {
            if (cnt > completedLevels) return sIncomplete;
            if (cnt < completedLevels) return sComplete;

            // While the previous icon animates in, the next level is still drawn as incomplete and
            // only becomes highlighted after the transition; with zero completed levels it is
            // highlighted immediately.
            if (timeVisible.TotalSeconds < TRANSITION_SECONDS && completedLevels > 0) return sIncomplete;
            return sHighlight;
        }


        private Texture2D GetBonusTexture(int cnt)
        {
            if (cnt > completedLevels) return bIncomplete;
            if (cnt < completedLevels) return bComplete;

            if (timeVisible.TotalSeconds < TRANSITION_SECONDS) return bIncomplete;
            return bHighlight;
        }
    }
}
