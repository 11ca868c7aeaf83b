using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ScreenSystem;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// A simple entry for a menu screen that runs a callback when selected
    /// </summary>
    public class Entry
    {
        /// <summary>
        /// Event which occurs when the entry is selected
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Gets the text that is displayed in the menu
        /// </summary>
        public string Text
        {
            get { return text; }
        }
        private string text;

        /// <summary>
        /// The font used to display the menu entry text
        /// </summary>
        private SpriteFont font;

        /// <summary>
        /// Gets the size of the menu text in its font
        /// </summary>
        public Vector2 Size
        {
            get { return size; }
        }
        private Vector2 size;

        /// <summary>
        /// Gets the flag for whether or not the menu entry can be selected
        /// </summary>
        public bool IsSelectable
        {
            get { return isSelectable; }
            set { isSelectable = value; }
        }
        private bool isSelectable;

        private float selectionFade;
        private static readonly Color NORMAL_COLOR = Color.White;
        private static readonly Color HIGHLIGHT_COLOR = Color.Yellow;

        /// <summary>
        /// Method for raising the Selected event
        /// </summary>
        /// <param name="playerIndex">
        /// The index of the player who selected this entry
        /// </param>
        public void OnSelectEntry(PlayerIndex playerIndex)
        {
            // Non-selectable entries swallow the selection, so handlers only run for entries that
            // can be chosen.
            if (Selected != null && isSelectable)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        /// <summary>
        /// Constructs a new menu entry with the specified text
        /// </summary>
        /// <param name="text">
        /// The text of the entry as displayed on the screen
        /// </param>
        /// <param name="font">
        /// The font used to display the menu entry text
        /// </param>
        public Entry(string text, SpriteFont font)
        {
            this.text = text;
            this.font = font;
            // Size is measured once here, so it holds the width and height of the text in this
            // font for the life of the entry.
            this.size = font.MeasureString(text);
            this.isSelectable = true;
            selectionFade = 0f;
        }

        /// <summary>
        /// Draws the menu entry
        /// </summary>
        /// <param name="position">
        /// The position at which to draw the entry
        /// </param>
        /// <param name="isHighlighted">
        /// The flag indicating whether this entry is highlighted in the parent screen
        /// </param>
        /// <param name="spriteBatch">
        /// The spritebatch used to draw the menu entry
        /// </param>
        /// <param name="gameTime">
        /// Timing information
        /// </param>
        public void Draw(Vector2 position, bool isHighlighted,
            SpriteBatch spriteBatch, GameTime gameTime)
        {
            float elapsedTimeSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // set the fade for the highlight
            if (isHighlighted)
                selectionFade = Math.Min(selectionFade + 4f * elapsedTimeSeconds, 1f);
            else
                selectionFade = Math.Max(selectionFade - 2f * elapsedTimeSeconds, 0f);

            // calculate the scale
            double gameTimeTotalSeconds = gameTime.TotalGameTime.TotalSeconds;
            // Sin is in [-1, 1], so the +1 shifts pulsate into [0, 2] and the text never shrinks
            // below its base size.
            float pulsate = (float)Math.Sin(gameTimeTotalSeconds * 6) + 1;
            // The pulse is gated by selectionFade, so a fully faded-out entry keeps scale exactly
            // 1. Example: at the pulse peak with full fade, scale = 1 + 2 * 0.04 * 1 = 1.08.
            float scale = 1 + pulsate * 0.04f * selectionFade;

            // calculate the center of the text
            Vector2 origin = 0.5f * font.MeasureString(text);
            // Truncating the origin to whole pixels keeps the text from landing on half-pixel
            // positions, which would blur it.
            origin.X = (int)origin.X;
            origin.Y = (int)origin.Y;

            // pick a point exactly at the center of the word (again to reduce blurring)
            Vector2 drawPoint = position + origin;

            // draw the text
            spriteBatch.DrawString(font, text, drawPoint,
                isSelectable ?
                    isHighlighted ? HIGHLIGHT_COLOR : NORMAL_COLOR :
                    isHighlighted ? 
                        Color.Lerp(HIGHLIGHT_COLOR, Color.Black, 0.5f) : 
                        Color.Lerp(NORMAL_COLOR, Color.Black, 0.5f),
                0f, origin, scale, SpriteEffects.None, 0f);
        }
    }
}
