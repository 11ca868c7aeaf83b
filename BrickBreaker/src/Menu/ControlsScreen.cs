/*
 * Shows a popup screen with a header, a single image and a Back prompt over a small menu
 * background. The protected constructor lets other screens reuse the layout with their own header
 * text and image asset. Cancelling plays the back sound, closes this screen and opens
 * HelpAndOptionsScreen.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using BrickBreaker;
using ScreenSystem;
using BrickBreaker.Audio;

namespace BrickBreaker.Menu {
	/// <summary>
	/// Controls screen
	/// </summary>
	public class ControlsScreen : BaseBrickBreakerScreen {
		#region Media
		private Texture2D background;
		#endregion

		#region Graphics
		private Header header;
		private IconPrompt back;
		#endregion

		#region Scene Elements
		private Texture2D image;
		private string headerText;
		private string imageAsset;
		#endregion

		#region Init / Load
		/// <summary>
		/// Constructor.
		/// </summary>
		public ControlsScreen() : this("Controls", "Menu/controls") {
		}

		/// <summary>
		/// A screen of the same layout showing another header and image.
		/// </summary>
		protected ControlsScreen(string headerText, string imageAsset) {
			this.headerText = headerText;
			this.imageAsset = imageAsset;
			// Zero transition times make the screen appear and vanish instantly.
			this.TransitionOffTime = TimeSpan.Zero;
			this.TransitionOnTime = TimeSpan.Zero;
			this.IsPopup = true;
		}

		public override void LoadContent() {
			base.LoadContent();

			// MEDIA
			this.background =
				ScreenManager.Content.Load<Texture2D>("Menu/small_menu_background");

			// OVERLAY
			this.header = new Header(this.headerText, H1Font, Color.White);
			this.back = new IconPrompt(
				ScreenManager.Content.Load<Texture2D>("Menu/buttons_b"),
				"Back",
				PromptFont,
				Color.White);

			// SCENE ELEMENTS
			this.image = ScreenManager.Content.Load<Texture2D>(this.imageAsset);
		}
		#endregion

		#region Input
		public override void HandleInput(InputState input, GameTime gameTime) {
			PlayerIndex playerIndex;
			// Only cancel input from the controlling player closes the screen.
			if (input.IsMenuCancel(ControllingPlayer, out playerIndex)) {
				// Cancel selected
				AudioService.PlayMenuBackSound();

				// Closes this screen and opens the help-and-options menu in its place.
				ExitScreen();
				ScreenManager.AddScreen(new HelpAndOptionsScreen(), ControllingPlayer);
			}

			base.HandleInput(input, gameTime);
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Draws the menu
		/// </summary>
		public override void Draw(GameTime gameTime) {
			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

			spriteBatch.Begin();

			// Background graphics
			spriteBatch.Draw(this.background, Vector2.Zero, Color.White);

			// Overlay
			this.header.Draw(new Vector2(ScreenManager.ScreenCenter.X - (int)(0.5f * this.header.Size.X),
				150 - (int)(0.5f * this.header.Size.Y)), spriteBatch, gameTime);
			// The Back prompt's right edge sits at x = 860, vertically centred on y = 580.
			this.back.Draw(new Vector2(
				860 - this.back.Size.X,
				580 - (int)(0.5f * this.back.Size.Y)),
				spriteBatch, gameTime);

			// Scene Elements
			spriteBatch.Draw(
				this.image,
				new Vector2(400, 200),
				Color.White);

			spriteBatch.End();

			base.Draw(gameTime);
		}
		#endregion
	}
}
