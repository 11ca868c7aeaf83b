using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ScreenSystem;

using BrickBreaker;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// Displays an error message dialog box.
    /// </summary>
    /// <remarks>
    /// You should allow the user to cancel out of any operation that creates an error if you can.
    /// You should always allow them to accept and do nothing when an error occurs.  You can only
    /// cancel when appropriate, and should not create a dialog box with an onCancel event in most
    /// cases.
    /// </remarks>
    public class DialogBox : BaseBrickBreakerScreen
    {
        #region Custom Events

        /// <summary>
        /// A delegate for the AcceptedEvent event.
        /// </summary>
        public delegate void AcceptedEvent();

        /// <summary>
        /// A delegate for the CancelledEvent event.
        /// </summary>
        public delegate void CancelledEvent();

        #endregion
        #region Fields

        /// <summary>
        /// The background texture.
        /// </summary>
        private Texture2D background;

        /// <summary>
        /// The header for the dialog box.
        /// </summary>
        private Header header;

        /// <summary>
        /// The font to use for the main body of the dialog box.
        /// </summary>
        private SpriteFont font;

        /// <summary>
        /// The accept prompt.
        /// </summary>
        private IconPrompt accept;

        /// <summary>
        /// The back prompt.
        /// </summary>
        private IconPrompt back;

        /// <summary>
        /// The title of the dialog box.
        /// </summary>
        private string title;

        /// <summary>
        /// The text of the dialog box.
        /// </summary>
        private string text;

        /// <summary>
        /// The label of the back button.
        /// </summary>
        private string backLabel;

        /// <summary>
        /// The label of the accept button.
        /// </summary>
        private string acceptLabel;

        /// <summary>
        /// If the dialog box has a back button.
        /// </summary>
        private bool hasBack;

        /// <summary>
        /// The accepted event to call if the user accepts.
        /// </summary>
        private AcceptedEvent onAccept;

        /// <summary>
        /// The cancelled event to call if the user can cancel.
        /// </summary>
        private CancelledEvent onCancel;

        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new error dialog box.
        /// </summary>
        /// <param name="title">The title of the dialog box.</param>
        /// <param name="text">The body text of the dialog box.</param>
        /// <param name="acceptLabel">The name of the accept option.</param>
        /// <param name="onAccept">
        /// The event to call when the user selects the accept option.
        /// </param>
        /// <param name="backLabel">The name of the back option.</param>
        /// <param name="onCancel">
        /// The event to call when the user selects the cancel option.
        /// </param>
        public DialogBox(string title, string text,
            string acceptLabel, AcceptedEvent onAccept,
            string backLabel, CancelledEvent onCancel)
        {
            // store the info
            this.title = title;
            this.text = text;
            this.acceptLabel = acceptLabel;
            this.onAccept = onAccept;
            this.backLabel = backLabel;
            // A null backLabel means there is no back prompt and cancel input is ignored, so
            // onCancel is never raised in that case.
            this.hasBack = backLabel != null;
            this.onCancel = onCancel;

            // A popup, so the screens beneath stay visible behind the dialog.
            IsPopup = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads content onto the dialog box.
        /// </summary>
        public override void LoadContent()
        {
            // The base goes first so that H2Font, TextFont and PromptFont are loaded before they
            // are used below.
            base.LoadContent();

            // load background texture
            background = ScreenManager.Content.Load<Texture2D>("Menu/dialog_background");

            // create the header
            header = new Header(title, H2Font, Color.White);

            // create the font for the body
            font = TextFont;

            // word wrap the text
            text = WrapText(font, text, 370.0f);

            // create the prompts
            // The accept prompt uses the A button icon and always exists. The back prompt uses the
            // B icon and only exists when hasBack is true.
            accept = new IconPrompt(
                ScreenManager.Content.Load<Texture2D>("Menu/buttons_a"),
                acceptLabel,
                PromptFont,
                Color.White);
            if (hasBack)
            {
                back = new IconPrompt(
                    ScreenManager.Content.Load<Texture2D>("Menu/buttons_b"),
                    backLabel,
                    PromptFont,
                    Color.White);
            }
        }

        /// <summary>
        /// Wraps the text to fit within the rectangle area.
        /// </summary>
        /// <param name="spriteFont">the sprite font to render the text with.</param>
        /// <param name="text">the text to wrap.</param>
        /// <param name="maxLineWidth">the max line width.</param>
        /// <returns>the new text string.</returns>
        private static string WrapText(SpriteFont spriteFont, string text, float maxLineWidth)
        {
            // Splits on single spaces only. Existing newlines stay inside a word and are measured
            // with it. Repeated spaces produce empty words, and each one still adds a space.
            string[] words = text.Split(' ');
            StringBuilder sb = new StringBuilder();
            float lineWidth = 0f;
            float spaceWidth = spriteFont.MeasureString(" ").X;

            foreach (string word in words)
            {
                Vector2 size = spriteFont.MeasureString(word);
                // The test is strict, so a word ending exactly at the limit wraps. With a limit of
                // 370, a line at 300 plus an 80-wide word gives 380 and starts a new line whose
                // width is 80 plus one space. A word wider than the limit still goes on a line of
                // its own, and if it is the first word the text begins with a newline.
                if (lineWidth + size.X < maxLineWidth)
                {
                    // Every word, the last included, is followed by a space, so the result carries
                    // a trailing space.
                    sb.Append(word + " ");
                    lineWidth += size.X + spaceWidth;
                }
                else
                {
                    sb.Append("\n" + word + " ");
                    lineWidth = size.X + spaceWidth;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Handles the user input.
        /// </summary>
        /// <param name="input">The user input system info.</param>
        /// <param name="gameTime">The game time to process.</param>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // exit if the appropriate buttons are pressed
            PlayerIndex playerIndex;
            if (hasBack)
            {
                // Cancel is tested first. If cancel and select arrive in the same frame, only the
                // cancel path runs.
                if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
                {
                    AudioService.PlayMenuBackSound();
                    // The screen starts exiting before the callback runs, so screens the callback
                    // adds land above a dialog that is already leaving.
                    ExitScreen();

                    // raise cancelled event if it exists
                    if (onCancel != null)
                    {
                        onCancel();
                    }
                }
                else if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                {
                    AudioService.PlayMenuAcceptSound();
                    ExitScreen();

                    // raise accepted event if it exists
                    if (onAccept != null)
                    {
                        onAccept();
                    }
                }

            }
            else
            {
                // Without a back option only select closes the dialog.
                if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                {
                    AudioService.PlayMenuAcceptSound();
                    ExitScreen();

                    // raise accepted event if it exists
                    if (onAccept != null)
                    {
                        onAccept();
                    }
                }
            }

            base.HandleInput(input, gameTime);
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        /// <param name="gameTime">The game time to process.</param>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // start drawing
            spriteBatch.Begin();

            // draw the background
            spriteBatch.Draw(background, new Vector2(370.0f, 140.0f), Color.White);

            // draw the header
            header.Draw(
                new Vector2(
                    ScreenManager.ScreenCenter.X - (int)(0.5f * header.Size.X),
                    230 - (int)(0.5f * header.Size.Y)),
                spriteBatch,
                gameTime);

            // draw the body text
            spriteBatch.DrawString(
                font,
                text,
                new Vector2(460, 300),
                Color.White);

            // draw the prompts
            if (hasBack)
            {
                // The prompts are right-aligned to x = 830 and vertically centred on y = 500. Back
                // is rightmost, and accept sits ICON_PROMPT_SPACING to its left.
                accept.Draw(
                    new Vector2(
                        830 - back.Size.X - ICON_PROMPT_SPACING - accept.Size.X,
                        500 - (int)(0.5f * accept.Size.Y)),
                    spriteBatch,
                    gameTime);
                back.Draw(
                    new Vector2(
                        830 - back.Size.X,
                        500 - (int)(0.5f * back.Size.Y)),
                    spriteBatch,
                    gameTime);
            }
            else
            {
                // With a single prompt, accept takes the rightmost slot.
                accept.Draw(
                    new Vector2(
                        830 - accept.Size.X,
                        500 - (int)(0.5f * accept.Size.Y)),
                    spriteBatch,
                    gameTime);
            }

            spriteBatch.End();

            // let base draw
            base.Draw(gameTime);
        }

        #endregion
    }
}
