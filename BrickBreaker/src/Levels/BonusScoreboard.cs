/*
 * Draws a scoreboard panel from a ScoringSystem that it reads and never changes. The panel holds a
 * centred title, the right-aligned score, a bar filled from the bottom by MultiplierProgress, the
 * multiplier number and a countdown from one minute of play time. All textures and fonts are
 * loaded once in the constructor. Draw issues plain SpriteBatch calls, so it must run between
 * Begin and End. Every element is placed at fixed pixel offsets from the given position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BrickBreaker.Levels
{
    public class BonusScoreboard
    {
        private string title;
        private ScoringSystem scoringSystem;

        private Texture2D background;
        private Texture2D multiplierBase, progressBar, multiplierOverlay;
        private Texture2D lifeIcon;

        private SpriteFont titleFont, scoreFont;
        private SpriteFont multiplierFont, timerFont;

        public BonusScoreboard(string title, ScoringSystem scoringSystem,
            ContentManager content)
        {
            this.title = title;
            this.scoringSystem = scoringSystem;

            this.background = content.Load<Texture2D>("Scoreboard/bonus_scoreboard");
            this.multiplierBase = content.Load<Texture2D>("Scoreboard/multiplier_base");
            this.progressBar = content.Load<Texture2D>("Scoreboard/progress_bar");
            this.multiplierOverlay = content.Load<Texture2D>("Scoreboard/multiplier_overlay");
            this.lifeIcon = content.Load<Texture2D>("Scoreboard/life_icon");

            this.titleFont = content.Load<SpriteFont>("Fonts/boldText");
            this.scoreFont = content.Load<SpriteFont>("Fonts/h2");
            this.multiplierFont = content.Load<SpriteFont>("Fonts/multiplier");
            this.timerFont = content.Load<SpriteFont>("Fonts/boldText");
        }

        public void Draw(Vector2 position, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(background, position, Color.White);

            Vector2 titleOrigin = 0.5f * titleFont.MeasureString(title);
            // The centred origin is truncated to whole pixels so the title is not drawn at
            // half-pixel positions.
            titleOrigin = new Vector2((int)titleOrigin.X, (int)titleOrigin.Y);

            spriteBatch.DrawString(titleFont, title, position + new Vector2(100, 72),
                Color.White, 0, titleOrigin, 1, SpriteEffects.None, 0);
            // Using the text width as the origin right-aligns the score, so its right edge sits at
            // x = 156 from the panel, whatever the number of digits.
            spriteBatch.DrawString(scoreFont, scoringSystem.Score.ToString(),
                position + new Vector2(156, 148),
                Color.White, 0, new Vector2(scoreFont.MeasureString(scoringSystem.Score.ToString()).X, 0),
                1, SpriteEffects.None, 0);

            spriteBatch.Draw(multiplierBase, position, Color.White);

            // The source rectangle keeps the bottom slice of the bar texture; with a bar 200
            // pixels high and progress 0.25, it starts at y = 150 and is 50 high.
            Rectangle viewport = new Rectangle(0, (int)(progressBar.Height - scoringSystem.MultiplierProgress * progressBar.Height),
                progressBar.Width, (int)(scoringSystem.MultiplierProgress * progressBar.Height));
            // The origin is the slice's bottom-right corner, so the bar stays anchored at (165,
            // 390) and grows upward as progress rises.
            spriteBatch.Draw(progressBar, position + new Vector2(165, 390), viewport, Color.White,
                0, new Vector2(viewport.Width, viewport.Height), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(multiplierOverlay, position, Color.White);
            // The origin is the full measured size of the text, so the multiplier's bottom-right
            // corner sits at (108, 424).
            spriteBatch.DrawString(multiplierFont, scoringSystem.Multiplier.ToString(),
                position + new Vector2(108, 424), Color.White, 0,
                multiplierFont.MeasureString(scoringSystem.Multiplier.ToString()), 1,
                SpriteEffects.None, 0);

            TimeSpan remaining = TimeSpan.FromMinutes(1) - scoringSystem.PlayTime;
            // Seconds under 10 get a leading zero: after 53 seconds of play the remaining 7
            // seconds show as "0:07".
            string time = remaining.Minutes + ":" +
                ((remaining.Seconds > 9) ? "" + remaining.Seconds : "0" + remaining.Seconds);
            spriteBatch.DrawString(timerFont, time, position + new Vector2(100, 452), Color.White, 0,
                0.5f * timerFont.MeasureString(time), 1, SpriteEffects.None, 0);
        }
    }
}
