/*
 * Draws a level thumbnail as a screenshot over a background frame. One constructor uses generic
 * placeholder images with no inset. The other loads the screenshot named after the level ID and
 * insets it by 10 pixels. Draw scales each texture about its own centre.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace BrickBreaker.Menu {
	public class Thumbnail {
		private Texture2D background = null;
		private Texture2D screenshot = null;
		private Vector2 offset;

		public Vector2 Size {
			get {
				return new Vector2(
					220,
					150);
			}
		}

		public Thumbnail(ContentManager content) {
			this.background = content.Load<Texture2D>("Thumbnails/unknown_thumb_background");
			this.screenshot = content.Load<Texture2D>("Thumbnails/unknown_thumb");
			this.offset = Vector2.Zero;
		}

		public Thumbnail(string levelID, ContentManager content) {
			this.background = content.Load<Texture2D>("Thumbnails/thumb_background");
			// The asset name is built from the ID: "Thumbnails/" + levelID + "_thumb".
			this.screenshot = content.Load<Texture2D>("Thumbnails/" + levelID + "_thumb");
			this.offset = new Vector2(
				10,
				10);
		}

		public void Draw(Vector2 position, float scale, SpriteBatch spriteBatch) {
			// The position is the unscaled top-left corner. Scaling about the texture's centre
			// keeps that centre fixed, so a scale of 1.1 grows the image evenly on every side.
			Vector2 backgroundOrigin = new Vector2(this.background.Width / 2, this.background.Height / 2);
			spriteBatch.Draw(
				this.background,
				position + backgroundOrigin,
				null,
				Color.White,
				0.0f,
				backgroundOrigin,
				scale,
				SpriteEffects.None,
				0.0f);

			// The screenshot is placed by its own centre plus the inset, so it scales in place
			// over the background.
			Vector2 screenshotOrigin = new Vector2(this.screenshot.Width / 2, this.screenshot.Height / 2);
			spriteBatch.Draw(
				this.screenshot,
				position + this.offset + screenshotOrigin,
				null,
				Color.White,
				0.0f,
				screenshotOrigin,
				scale,
				SpriteEffects.None,
				0.0f);
		}
	}
}
