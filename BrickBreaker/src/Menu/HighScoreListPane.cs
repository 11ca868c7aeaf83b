using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// Shows a title over exactly three ranked entries, with the name left-aligned and the score
    /// right-aligned, and can highlight one of them.
    /// </summary>
    public class HighScoreListPane
    {
        private const int TITLE_LIST_SPACING = 4;
        private const int LIST_SPACING = 2;

        private Vector2 size;

        private string title;
        private List<Storage.HighScore> highScores;
        private SpriteFont titleFont, entryFont;

        private int indexToHighlight;

        public Vector2 Size
        {
            get { return size; }
        }

        /// <summary>
        /// Creates a new high score list pane.
        /// </summary>
        /// <param name="title">The title of the pane.</param>
        /// <param name="highScores">The high scores to list in the pane.
        /// Must be exactly three high scores.</param>
        public HighScoreListPane(string title, List<Storage.HighScore> highScores,
            ContentManager content)
            : this(title, highScores, -1, content)
        {
        }

        /// <summary>
        /// Creates a new high score list pane.
        /// </summary>
        /// <param name="title">The title of the pane.</param>
        /// <param name="highScores">The high scores to list in the pane.
        /// Must be exactly three high scores.</param>
        /// <param name="scoreToHighlight">The score whose entry will be
        /// highlighted in the list. Exactly one entry in highScores should have
        /// this score. No entry will be highlighted in the list if -1 is
        /// specified.</param>
        public HighScoreListPane(string title, List<Storage.HighScore> highScores,
            int scoreToHighlight, ContentManager content)
        {
            // Both Draw and UpdateSize assume exactly three rows, so any other count is rejected
            // here instead of failing later with an index error.
            if (highScores.Count != Storage.StorageManager.HIGH_SCORE_LIST_ENTRY_COUNT)
                throw new Exception("high score list size");

            this.title = title;
            this.highScores = highScores;

            titleFont = content.Load<SpriteFont>("Fonts/boldText");
            entryFont = content.Load<SpriteFont>("Fonts/lightText");

            indexToHighlight = -1;
            // Searching from the bottom means that when several entries share the score, the
            // lowest-ranked match is highlighted. With -1, and no entry scoring -1, nothing is
            // highlighted.
            for (int i = Storage.StorageManager.HIGH_SCORE_LIST_ENTRY_COUNT - 1; i >= 0; i--)
            {
                if (highScores[i].Score == scoreToHighlight)
                {
                    indexToHighlight = i;
                    break;
                }
            }

            // The fonts must be loaded before this call, since the size is measured with them.
            UpdateSize();
        }

        public void Draw(Vector2 position, SpriteBatch spriteBatch)
        {
            int runningYPosition = 0;
            // The title is centred across the pane width, and the offset is truncated to whole
            // pixels.
            spriteBatch.DrawString(titleFont, title,
                position + new Vector2((int)(0.5f * (size.X - titleFont.MeasureString(title).X)), 0),
                Color.White);
            runningYPosition += (int)titleFont.MeasureString(title).Y + TITLE_LIST_SPACING;

            for (int i = 0; i < Storage.StorageManager.HIGH_SCORE_LIST_ENTRY_COUNT; i++)
            {
                string rankAndName = (i + 1) + ". " + highScores[i].Name;
                string score = "" + highScores[i].Score;
                spriteBatch.DrawString(entryFont, rankAndName,
                    position + new Vector2(0, runningYPosition),
                    (i == indexToHighlight) ? Color.Yellow : Color.White);

                // The score's right edge lines up with the pane's right edge.
                spriteBatch.DrawString(entryFont, score,
                    position + new Vector2(size.X - entryFont.MeasureString(score).X, runningYPosition),
                    (i == indexToHighlight) ? Color.Yellow : Color.White);
                // Every row is one line high, as UpdateSize counts it, even for an empty name.
                runningYPosition += (int)entryFont.MeasureString("M").Y
                    + LIST_SPACING;
            }
        }

        private void UpdateSize()
        {
            // The width is a fixed-width template wide enough for a rank, a 13-wide name and a
            // 6-digit score, plus 4 pixels of padding, or the title width if that is larger. The
            // height is one title line, three entry lines and the gaps between them.
            size = new Vector2
                (Math.Max(titleFont.MeasureString(title).X,
                    entryFont.MeasureString("0. MMMMMMMMMMMMM000000").X + 4),
                titleFont.MeasureString("M").Y + TITLE_LIST_SPACING
                    + (Storage.StorageManager.HIGH_SCORE_LIST_ENTRY_COUNT * entryFont.MeasureString("M").Y)
                    + (Storage.StorageManager.HIGH_SCORE_LIST_ENTRY_COUNT - 1) * LIST_SPACING);
        }
    }
}
