using System;
using BrickBreaker.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ScreenSystem;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// Describes how to play the game.
    /// </summary>
    public class HowToPlayScreen : BaseBrickBreakerScreen
    {
        // Background and other textures and content.
        private Texture2D background;
        private Header header;
        private int highlightedIndex;
        /// <summary>
        /// There are three pages; the index stays between 0 and 2 through the input checks, and
        /// those bounds must change with the array size.
        /// </summary>
        private Texture2D[] pages;
        private Texture2D leftArrow, rightArrow;

        // Other prompts.
        private IconPrompt back;

        /// <summary>
        /// Creates a new how-to-play screen.
        /// </summary>
        public HowToPlayScreen()
        {
            this.highlightedIndex = 0;
            TransitionOffTime = TimeSpan.Zero;
            TransitionOnTime = TimeSpan.Zero;
            IsPopup = true;
        }

        /// <summary>
        /// Loads graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            // Load content from the content manager.
            base.LoadContent();

            // Load textures and other resources.
            this.background = ScreenManager.Content.Load<Texture2D>("Menu/large_menu_background");
            this.header = new Header(
                "How To Play", H1Font, Color.White);
            this.back = new IconPrompt(
                ScreenManager.Content.Load<Texture2D>("Menu/buttons_b"),
                "Back", PromptFont, Color.White);
            this.pages = new Texture2D[3];
            this.pages[0] = ScreenManager.Content.Load<Texture2D>("Menu/howto0");
            this.pages[1] = ScreenManager.Content.Load<Texture2D>("Menu/howto1");
            this.pages[2] = ScreenManager.Content.Load<Texture2D>("Menu/howto2");
            this.leftArrow = ScreenManager.Content.Load<Texture2D>("Menu/left_arrow");
            this.rightArrow = ScreenManager.Content.Load<Texture2D>("Menu/right_arrow");
        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // Return to options?
            PlayerIndex playerIndex;
            // Cancelling rebuilds the help and options screen instead of revealing one below it,
            // since each menu exits itself before opening the next.
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                AudioService.PlayMenuBackSound();
                ExitScreen();
                ScreenManager.AddScreen(new HelpAndOptionsScreen(), ControllingPlayer);
            }

            // Change current page.
            if (input.IsMenuLeft(ControllingPlayer) && (this.highlightedIndex > 0))
            {
                AudioService.PlayMenuMoveSound();
                this.highlightedIndex--;
            }
            // The upper bound 2 is the last page index; the arrow drawing uses the same limit.
            if (input.IsMenuRight(ControllingPlayer) && (this.highlightedIndex < 2))
            {
                AudioService.PlayMenuMoveSound();
                this.highlightedIndex++;
            }

            // Let base class handle input.
            base.HandleInput(input, gameTime);
        }

        /// <summary>
        /// Draws the how-to-play screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Get a reference to the sprite batch.
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Begin sprite batch.
            spriteBatch.Begin();

            // Draw the background.
            spriteBatch.Draw(background, Vector2.Zero, Color.White);

            // Draw the header.
            this.header.Draw(
                new Vector2(
                    ScreenManager.ScreenCenter.X - (int)(0.5f * header.Size.X),
                    150 - (int)(0.5f * header.Size.Y)),
                spriteBatch, gameTime);

            // Draw the back prompt.
            this.back.Draw(
                new Vector2(
                    1080 - this.back.Size.X,
                    580 - (int)(0.5f * this.back.Size.Y)),
                spriteBatch, gameTime);

            // Draw the current page.
            spriteBatch.Draw(this.pages[this.highlightedIndex], new Vector2(180, 200), Color.White);
            double gameTimeSec = gameTime.TotalGameTime.TotalSeconds;
            // The sine plus one stays between 0 and 2, so the arrow scale pulses between 1.0 and
            // 1.08, about once a second at six radians per second.
            float pulsate = (float)Math.Sin(gameTimeSec * 6) + 1;
            float scale = 1 + pulsate * 0.04f;
            // The origin of 20, 20 is also added to the position, so the arrow scales around that
            // point while its corner stays where it would be unscaled.
            Vector2 origin = new Vector2(20, 20);
            // Each arrow is shown only when there is a page in that direction.
            if (this.highlightedIndex > 0)
            {
                spriteBatch.Draw(this.leftArrow, new Vector2(200, 350) + origin,
                    null, Color.White, 0, origin,
                    scale, SpriteEffects.None, 0);
            }
            if (this.highlightedIndex < 2)
            {
                spriteBatch.Draw(this.rightArrow, new Vector2(1040, 350) + origin,
                    null, Color.White, 0, origin,
                    scale, SpriteEffects.None, 0);
            }

            // End the sprite batch.
            spriteBatch.End();

            // Let the base screen draw the scene.
            base.Draw(gameTime);
        }
    }
}
