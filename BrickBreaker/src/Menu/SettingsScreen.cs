/*
 * Drives a popup screen with two rows, sound volume and music volume, each drawn beside a slider
 * that starts from the stored setting. Left and right change the highlighted row's slider by one
 * and apply Click / 10 to the audio service at once. Cancel writes both clicks to storage and
 * replaces this screen with HelpAndOptionsScreen. If that write throws, the screen restarts with
 * the error instead.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ScreenSystem;

namespace BrickBreaker.Menu
{
    public class SettingsScreen : BaseBrickBreakerScreen
    {
        private Texture2D background;
        private Header header;
        private SpriteFont entryFont;
        private EntryList entryList;

        private IconPrompt stick, back;

        private Entry sfx, music;
        private Slider sfxSlider, musicSlider;


        public SettingsScreen()
        {
            // With zero transition times the popup appears and leaves without animating.
            TransitionOffTime = TimeSpan.Zero;
            TransitionOnTime = TimeSpan.Zero;
            IsPopup = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            entryFont = EntryFont;

            background = ScreenManager.Content.Load<Texture2D>
                ("Menu/small_menu_background");
            header = new Header("Settings", H1Font, Color.White);

            entryList = new EntryList(4, ScreenManager.Content);
            entryList.EntryAlignment = EntryList.Alignment.Left;

            sfx = new Entry("Sound Volume", entryFont);
            music = new Entry("Music Volume", entryFont);

            entryList.AddEntry(sfx);
            entryList.AddEntry(music);

            stick = new IconPrompt(ScreenManager.Content.Load<Texture2D>
                ("Menu/buttons_ls_lr"), "Adjust",
                PromptFont, Color.White);
            back = new IconPrompt(ScreenManager.Content.Load<Texture2D>
                ("Menu/buttons_b"), "Back",
                PromptFont, Color.White);

            sfxSlider = new Slider(11, ScreenManager.Content);
            musicSlider = new Slider(11, ScreenManager.Content);
            // Seeding the sliders from storage means the screen opens showing the saved values.
            sfxSlider.Click = StorageService.SFXVolume;
            musicSlider.Click = StorageService.MusicVolume;
        }

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input.IsMenuDown(ControllingPlayer))
            {
                AudioService.PlayMenuMoveSound();
                entryList.HighlightNext();
            }
            if (input.IsMenuUp(ControllingPlayer))
            {
                AudioService.PlayMenuMoveSound();
                entryList.HighlightPrevious();
            }

            PlayerIndex player;
            if (input.IsNewButtonPress(Buttons.DPadLeft, ControllingPlayer, out player)
                || input.IsNewButtonPress(Buttons.LeftThumbstickLeft, ControllingPlayer,
                out player) || input.IsNewKeyPress(Keys.Left, ControllingPlayer, out player))
            {
                Entry e = entryList.HighlightedEntry;
                // Any highlighted entry other than sfx falls into the music branch.
                if (e == sfx)
                {
                    sfxSlider.Click--;
                    // The click maps to a volume in tenths, so click 7 sets 0.7; the accept sound
                    // is played after this assignment.
                    AudioService.SoundVolume = sfxSlider.Click / 10.0f;
                    AudioService.PlayMenuAcceptSound();
                }
                else
                {
                    musicSlider.Click--;
                    AudioService.MusicVolume = musicSlider.Click / 10.0f;
                }
            }

            if (input.IsNewButtonPress(Buttons.DPadRight, ControllingPlayer, out player)
                || input.IsNewButtonPress(Buttons.LeftThumbstickRight, ControllingPlayer,
                out player) || input.IsNewKeyPress(Keys.Right, ControllingPlayer, out player))
            {
                Entry e = entryList.HighlightedEntry;
                if (e == sfx)
                {
                    sfxSlider.Click++;
                    AudioService.SoundVolume = sfxSlider.Click / 10.0f;
                    AudioService.PlayMenuAcceptSound();
                }
                else
                {
                    musicSlider.Click++;
                    AudioService.MusicVolume = musicSlider.Click / 10.0f;
                }
            }

            // Volumes were already pushed to the audio service on each change, so a failed save
            // still leaves them applied for this session.
            if (input.IsMenuCancel(ControllingPlayer, out player))
            {
                AudioService.PlayMenuBackSound();
                try
                {
                    StorageService.SFXVolume = sfxSlider.Click;
                    StorageService.MusicVolume = musicSlider.Click;
                }
                catch (Exception e)
                {
                    // Returning here skips ExitScreen and the screen change, so the error path
                    // replaces both.
                    RestartWithError(e);
                    return;
                }
                ExitScreen();
                ScreenManager.AddScreen(new HelpAndOptionsScreen(), ControllingPlayer);
            }

            // The base handler runs after this screen's own input checks.
            base.HandleInput(input, gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            spriteBatch.Draw(background, Vector2.Zero, Color.White);
            header.Draw(new Vector2
                (ScreenManager.ScreenCenter.X - (int)(0.5f * header.Size.X),
                150 - (int)(0.5f * header.Size.Y)), spriteBatch, gameTime);
            // The transition offset is positive while transitioning on and negated in every other
            // state.
            entryList.Draw(ScreenState == ScreenState.TransitionOn ?
                TransitionPosition : -TransitionPosition,
                new Vector2(420, 370 - (int)(0.5f * entryList.Size.Y)), spriteBatch, 
                gameTime);
            // The width of the two-digit label "10" sets how far left the sliders end, which
            // leaves room for the value that is right-aligned at x = 860.
            float spacing = entryFont.MeasureString("10").X;
            // The list's top edge is 370 minus half its height, and the slider is then centred
            // vertically within the first entry's row.
            sfxSlider.Draw(new Vector2(860 - sfxSlider.Size.X - 10 - spacing, 
                370 - (int)(0.5f * entryList.Size.Y) +
                (int)(0.5f * (sfx.Size.Y - sfxSlider.Size.Y))), spriteBatch);
            // Using the text width as the origin right-aligns the value at x = 860, on the same
            // row top as the list.
            spriteBatch.DrawString(entryFont, sfxSlider.Click.ToString(),
                new Vector2(860, 370 - (int)(0.5f * entryList.Size.Y)), Color.White, 0,
                new Vector2(entryFont.MeasureString(sfxSlider.Click.ToString()).X, 0),
                1, SpriteEffects.None, 0);
            // The second row is offset by the height of the first entry plus the EntryList row
            // spacing.
            musicSlider.Draw(new Vector2(860 - musicSlider.Size.X - 10 - spacing,
                370 - (int)(0.5f * entryList.Size.Y) + sfx.Size.Y + EntryList.SPACING + 
                (int)(0.5f * (music.Size.Y - musicSlider.Size.Y))), spriteBatch);
            spriteBatch.DrawString(entryFont, musicSlider.Click.ToString(),
                new Vector2(860, 370 - (int)(0.5f * entryList.Size.Y) + sfx.Size.Y + EntryList.SPACING),
                Color.White, 0,
                new Vector2(entryFont.MeasureString(musicSlider.Click.ToString()).X, 0),
                1, SpriteEffects.None, 0);
            // The stick prompt sits ICON_PROMPT_SPACING to the left of the back prompt, and both
            // are right-aligned to x = 860.
            stick.Draw(new Vector2(860 - back.Size.X - ICON_PROMPT_SPACING - stick.Size.X,
                580 - (int)(0.5f * stick.Size.Y)), spriteBatch, gameTime);
            back.Draw(new Vector2(860 - back.Size.X, 580 - (int)(0.5f * back.Size.Y)),
                spriteBatch, gameTime);

            // The batch is ended before base.Draw runs.
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
