using System.Collections.Generic;
using ScreenSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BrickBreaker.Storage;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// A base menu dialog box screen for displaying high scores.
    /// </summary>
    public class HighScoreDialog : DialogBox
    {
        #region Fields

        string listHeader;
        List<HighScore> highScores;
        int scoreToHighlight;
        HighScoreListPane listPane;

        #endregion

        /// <summary>
        /// Constructs the dialog box.
        /// </summary>
        /// <param name="acceptLabel">The label for the accept choice of the dialog.</param>
        /// <param name="onAccept">The delegate method to invoke if the user selects the accept 
        /// choice.
        /// </param>
        /// <param name="listHeader">The text to display as the header for the high score 
        /// list.
        /// </param>
        /// <param name="highScores">The list of high scores.</param>
        /// <param name="scoreToHighlight">The score whose entry is highlighted, or -1 for none.
        /// </param>
        public HighScoreDialog(
            string acceptLabel,
            AcceptedEvent onAccept,
            string listHeader,
            List<HighScore> highScores,
            int scoreToHighlight)
            : base("High Scores", "", acceptLabel, onAccept, null, null)
        {
            this.listHeader = listHeader;
            this.highScores = highScores;
            this.scoreToHighlight = scoreToHighlight;
        }

        /// <summary>
        /// Loads the dialog content and creates the high score list pane.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // The pane needs the content manager, so it is created in LoadContent and not in the
            // constructor.
            listPane = new HighScoreListPane(listHeader, highScores, scoreToHighlight,
                ScreenManager.Content);
        }

        /// <summary>
        /// Draws the dialog box and the high score list pane.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The base dialog draws first so the list pane appears on top of it.
            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            listPane.Draw(
                new Vector2(
                    640 - (int)(.5f * listPane.Size.X),
                    370 - (int)(.5f * listPane.Size.Y)),
                spriteBatch);

            spriteBatch.End();
        }
    }
}
