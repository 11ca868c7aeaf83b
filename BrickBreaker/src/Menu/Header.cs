/*
 * Draws one line of text in a fixed font and colour. The text is measured once at construction, so
 * callers can use Size to centre the header before drawing it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace BrickBreaker.Menu
{
    public class Header
    {

        #region Fields

        string text;
        SpriteFont font;
        Color color;

        Vector2 size;

        #endregion


        #region Properties

        public Vector2 Size
        {
            get { return size; }
        }

        #endregion


        #region Initialisation

        public Header(string text, SpriteFont font, Color color)
        {
            this.text = text;
            this.font = font;
            this.color = color;

            size = font.MeasureString(text);
        }

        #endregion


        #region Rendering

        public void Draw(Vector2 position, SpriteBatch spriteBatch,
            GameTime gameTime)
        {
            // The text is drawn with its top-left corner at the given position.
            spriteBatch.DrawString(font, text, position, color);
        }

        #endregion
    }
}
