/*
 * A horizontal slider with a fixed number of discrete positions, drawn as a 100x4 rail and a small
 * ellipse marker generated on the graphics device. Click is clamped to 0 through totalClicks-1 and
 * starts at the maximum.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Toolbox;
using Microsoft.Xna.Framework.Content;

namespace BrickBreaker.Menu {
	public class Slider {
		private int click;
		private int totalClicks;
		private Texture2D rail;
		private Texture2D marker;

		public int Click {
			get {
				return this.click;
			}
			set {
				// With 11 clicks, setting 15 stores 10 and setting -2 stores 0.
				this.click = Math.Min(totalClicks - 1, Math.Max(0, value));
			}
		}

		public int TotalClicks {
			get {
				return this.totalClicks;
			}
		}

		/// <summary>
		/// Fixed layout bounds, independent of totalClicks.
		/// </summary>
		public Vector2 Size {
			get {
				return new Vector2(
					130,
					20);
			}
		}

		public Slider(int totalClicks, ContentManager content) {
			this.click = totalClicks - 1;
			this.totalClicks = totalClicks;
			this.rail = Drawing2DHelper.CreateRectangleTexture(
				(content.ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService).GraphicsDevice,
				100,
				4,
				Color.White);
			this.marker = Drawing2DHelper.CreateEllipseTexture(
				(content.ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService).GraphicsDevice,
				4,
				10,
				Color.White);
		}

		public void Draw(Vector2 position, SpriteBatch spriteBatch) {
			spriteBatch.Draw(
				this.rail,
				position + new Vector2(10, 8),
				Color.White);
			// The marker x is 10 plus the click times the integer result of rail width /
			// (totalClicks - 1). With 11 clicks the step is 100/10 = 10, so click 10 lands at 110,
			// the rail's end. With 7 clicks the step truncates to 16 and the last click lands at
			// 106. The centred origin and y = 10 align the marker with the rail's middle (8 + 2).
			spriteBatch.Draw(
				this.marker,
				position + new Vector2(
					10 + (this.rail.Width / (this.totalClicks - 1)) * click,
					10),
				null,
				Color.White,
				0.0f,
				new Vector2(marker.Width / 2, marker.Height / 2),
				1.0f,
				SpriteEffects.None,
				0.0f);
		}
	}
}
