/*
 * Lays out an icon followed by a text label. Positions and total size are computed once at
 * construction, so callers can align the prompt with Size and Draw only adds offsets.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

namespace BrickBreaker.Menu {
	public class IconPrompt {
		#region Constants
		/// <summary>
		/// Gap in pixels between the icon and the text.
		/// </summary>
		private const int SPACING = 12;
		#endregion

		#region Media
		private Texture2D icon;
		private string text;
		private SpriteFont font;
		private Color color;
		#endregion

		#region Layout
		private Vector2 size;
		private Vector2 iconPosition;
		private Vector2 textPosition;
		#endregion

		#region Accessor
		public Vector2 Size {
			get {
				return this.size;
			}
		}
		#endregion

		#region Init
		public IconPrompt(Texture2D icon, string text, SpriteFont font, Color color) {
			this.icon = icon;
			this.text = text;
			this.font = font;
			this.color = color;

			// An example: a 32x32 icon and text measuring 50.4x24 give a size of 32+12+51 = 95 by
			// 32. The icon sits at y 0 and the text at (44, 4). Both parts are centred vertically
			// within the taller of the two.
			Vector2 textSize = font.MeasureString(text);
			this.size = new Vector2(
				icon.Width + SPACING + (int)Math.Ceiling(textSize.X),
				Math.Max(textSize.Y, icon.Height));

			this.iconPosition = new Vector2(
				0,
				(int)(0.5f * (this.size.Y - icon.Height)));

			this.textPosition = new Vector2(
				(int)(this.iconPosition.X + icon.Width + SPACING),
				(int)(0.5f * (this.size.Y - textSize.Y)));
		}
		#endregion

		#region Drawing
		public void Draw(Vector2 position, SpriteBatch spriteBatch, GameTime gameTime) {
			spriteBatch.Draw(this.icon, position + this.iconPosition, Color.White);
			spriteBatch.DrawString(this.font, this.text, position + this.textPosition, color);
		}
		#endregion
	}
}
