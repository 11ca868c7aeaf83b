using BrickBreaker.Levels;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BrickBreaker.Levels
{
    /// <summary>
    /// A scoreboard.
    /// </summary>
    public class StandardScoreboard
    {
        // Title.
        private string title;

        // Scoring system.
        private ScoringSystem scoringSystem;

        // Textures and rendering resources.
        private Texture2D background;
        /// <summary>
        /// The multiplier base, progress bar and overlay are drawn in that order, so the bar
        /// appears between the base and the highlight.
        /// </summary>
        private Texture2D multiplierBase;
        private Texture2D progressBar;
        private Texture2D multiplierOverlay;
        private Texture2D lifeIcon;
        private SpriteFont titleFont;
        private SpriteFont scoreFont;
        private SpriteFont multiplierFont;
        private SpriteFont livesFont;

        /// <summary>
        /// Creates a new scoreboard.
        /// </summary>
        /// <param name="title">
        /// Title of the scoreboard.
        /// </param>
        /// <param name="scoringSystem">
        /// The scoring system.
        /// </param>
        /// <param name="content">
        /// The content manager used to load resources.
        /// </param>
        public StandardScoreboard(string title, ScoringSystem scoringSystem, ContentManager content)
        {
            // Initialize members.
            this.title = title;
            this.scoringSystem = scoringSystem;

            // Load textures and rendering resources.
            this.background = content.Load<Texture2D>("Scoreboard/standard_scoreboard");
            this.multiplierBase = content.Load<Texture2D>("Scoreboard/multiplier_base");
            this.progressBar = content.Load<Texture2D>("Scoreboard/progress_bar");
            this.multiplierOverlay = content.Load<Texture2D>("Scoreboard/multiplier_overlay");
            this.lifeIcon = content.Load<Texture2D>("Scoreboard/life_icon");
            this.titleFont = content.Load<SpriteFont>("Fonts/boldText");
            this.scoreFont = content.Load<SpriteFont>("Fonts/h2");
            this.multiplierFont = content.Load<SpriteFont>("Fonts/multiplier");
            // The lives font loads the same asset as the title font; the content manager caches by
            // name, so both fields share one font.
            this.livesFont = content.Load<SpriteFont>("Fonts/boldText");
        }

        /// <summary>
        /// Draws the scoreboard.
        /// </summary>
        /// <param name="position">
        /// Position of the scoreboard.
        /// </param>
        /// <param name="spriteBatch">
        /// The sprite batch used to draw textures.
        /// </param>
        public void Draw(Vector2 position, SpriteBatch spriteBatch)
        {
            // Draw the background.
            spriteBatch.Draw(background, position, Color.White);

            // Draw the title.
            Vector2 titleOffset = 0.5f * titleFont.MeasureString(title);
            // Rounding the half-size origin to whole pixels keeps the centred title on pixel
            // boundaries; a half-pixel origin such as 37.5 would sample between texels and blur
            // the glyphs.
            titleOffset = new Vector2((int)titleOffset.X, (int)titleOffset.Y);
            spriteBatch.DrawString(
                titleFont,
                title,
                position + new Vector2(100, 72),
                Color.White, 0, titleOffset, 1, SpriteEffects.None, 0
                );

            // Draw the score.
            spriteBatch.DrawString(
                scoreFont,
                scoringSystem.Score.ToString(),
                position + new Vector2(156, 148),
                Color.White,
                0,
                new Vector2(scoreFont.MeasureString(scoringSystem.Score.ToString()).X, 0),
                1, SpriteEffects.None, 0);

            // Draw the multiplier base.
            spriteBatch.Draw(multiplierBase, position, Color.White);

            // Draw the progress bar.
            Rectangle rect = new Rectangle(
                    0, (int)(
                        progressBar.Height
                        - scoringSystem.MultiplierProgress * progressBar.Height),
                    progressBar.Width,
                    (int)(scoringSystem.MultiplierProgress * progressBar.Height));
            // The source rectangle keeps only the bottom part of the bar: with progress 0.25 and a
            // 200-pixel-tall texture it starts at y 150 and is 50 tall, so the bar grows upward as
            // progress rises.
            spriteBatch.Draw(progressBar, position + new Vector2(165, 390), rect, Color.White,
                0, new Vector2(rect.Width,rect.Height), 1, SpriteEffects.None, 0);

            // Draw the multiplier overlay highlight.
            spriteBatch.Draw(multiplierOverlay, position, Color.White);

            // Draw the multiplier.
            spriteBatch.DrawString(multiplierFont,
                scoringSystem.Multiplier.ToString(),
                position + new Vector2(108, 424), Color.White, 0,
                multiplierFont.MeasureString(scoringSystem.Multiplier.ToString()),
                1, SpriteEffects.None, 0);

            // Draw the lives indicator.
            spriteBatch.Draw(lifeIcon, position + new Vector2(100, 450), null, Color.White, 0,
                0.5f * new Vector2(lifeIcon.Width, lifeIcon.Height), 1, SpriteEffects.None, 0);
            // The life icon and the count are both drawn centred on their points, so the number
            // sits beside the icon whatever its digit count.
            spriteBatch.DrawString(livesFont, scoringSystem.Lives.ToString(),
                position + new Vector2(140, 452), Color.White, 0,
                0.5f * livesFont.MeasureString(scoringSystem.Lives.ToString()),
                1, SpriteEffects.None, 0);
        }
    }
}
