/*
 * Shows a full-game feature page with Back/Exit and Purchase prompts, in response to cancel and
 * purchase input. The flag given to the constructor is kept and read in two places: LoadContent
 * uses it to label the cancel prompt, and HandleInput uses it to choose between quitting the game
 * and swapping this popup for a new main menu. A purchase press opens the marketplace only when
 * the gamer signed in on that controller may buy content. LoadContent must run before Draw, which
 * uses the header, prompts and textures it creates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ScreenSystem;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// Trial upsell popup that can open the marketplace; when shown on exit, Back quits the game.
    /// </summary>
    public class SellScreen : BaseBrickBreakerScreen
    {
        Texture2D background;
        Header header;
        Texture2D image;
        IconPrompt back;
        IconPrompt purchase;
        /// <summary>
        /// When true, the cancel button exits the application instead of returning to the main
        /// menu.
        /// </summary>
        bool gameExiting;

        public SellScreen(bool gameExiting)
        {
            this.gameExiting = gameExiting;

            TransitionOffTime = TimeSpan.Zero;
            // Both transitions are zero, so the popup appears and disappears at once with no slide
            // or fade.
            TransitionOnTime = TimeSpan.Zero;

            IsPopup = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            background = ScreenManager.Content.Load<Texture2D>("Menu/large_menu_background");
            header = new Header("Full Game Features", H1Font, Color.White);

            // The prompt says Exit when cancelling will quit the game, so the label always matches
            // what HandleInput does.
            back = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_b"),
                    (gameExiting) ? "Exit" : "Back", PromptFont,
                    Color.White);

            purchase = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_x"),
                    "Purchase", PromptFont,
                    Color.White);

            image = ScreenManager.Content.Load<Texture2D>("Menu/features");
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;
            // Cancel is tested first, and the purchase test sits in an else, so a frame with both
            // presses only cancels.
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                if (gameExiting)
                {
                    // Exits without playing the back sound.
                    ScreenManager.Game.Exit();
                }
                else
                {
                    AudioService.PlayMenuBackSound();
                    // A new main menu is added after this screen exits, instead of revealing one
                    // left underneath.
                    ExitScreen();
                    ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
                }
            }
            else if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex) ||
                     input.IsNewKeyPress(Keys.P, ControllingPlayer, out playerIndex))
            {
                // SignedInGamers returns null for a controller with no profile signed in, so this
                // line needs a signed-in gamer.
                if (Gamer.SignedInGamers[playerIndex].Privileges.AllowPurchaseContent)
                {
                    AudioService.PlayMenuAcceptSound();
                    Guide.ShowMarketplace(playerIndex);
                }
                else
                {
                    AudioService.PlayMenuUnavailableSound();
                }
            }

            // The base handler runs after either branch, including a frame that just asked the
            // game to exit.
            base.HandleInput(input, gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            
            spriteBatch.Draw(background, Vector2.Zero, Color.White);

            // The header is centred on the screen's x centre at height 150; a 400-pixel-wide
            // header with centre x 640 starts at x 440, y 150 minus half its height.
            header.Draw(new Vector2(ScreenManager.ScreenCenter.X - (int)(0.5f * header.Size.X), 150 - (int)(0.5f * header.Size.Y)), spriteBatch, gameTime);
            // Prompts are right-aligned to x = 1080, with Back placed ICON_PROMPT_SPACING left of Purchase.
            back.Draw(new Vector2(1080 - purchase.Size.X - ICON_PROMPT_SPACING - back.Size.X, 580 - (int)(0.5f * purchase.Size.Y)), spriteBatch, gameTime);
            purchase.Draw(new Vector2(1080 - purchase.Size.X, 580 - (int)(0.5f * back.Size.Y)), spriteBatch, gameTime);

            // The features image is drawn last at a fixed (180, 200), so it lies on top of
            // anything it overlaps.
            spriteBatch.Draw(image, new Vector2(180, 200), Color.White);

            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
