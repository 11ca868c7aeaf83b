/*
 * Popup menu offering New Game and Continue Game next to a high-score list, reading the saved game
 * from StorageService once when content loads. Continue is marked unselectable when there is no
 * save. New Game over an existing save first asks for confirmation through a DialogBox whose
 * accept callback is StartNewGame. StartNewGame erases the stored save and replaces this screen
 * with a ProgressScreen seeded with fresh progress, while Continue passes the loaded save instead.
 * Cancelling exits and pushes a new MainMenuScreen. LoadContent must run before HandleInput or
 * Draw, because those use every field it sets.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ScreenSystem;
using BrickBreaker.Storage;

namespace BrickBreaker.Menu
{
    public class ProgressiveModeScreen : BaseBrickBreakerScreen
    {
        Texture2D background;
        Header header;
        EntryList entryList;
        HighScoreListPane scores;
        IconPrompt select;
        IconPrompt back;
        Entry continueGame;

        /// <summary>
        /// Snapshot of the save taken in LoadContent. It is null when there is none, and
        /// StartNewGame resets it to null.
        /// </summary>
        ProgressDescription? gameToContinue;

        public ProgressiveModeScreen()
        {
            TransitionOffTime = TimeSpan.Zero;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);

            IsPopup = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            background = ScreenManager.Content.Load<Texture2D>("Menu/small_menu_background");

            header = new Header("Progressive Mode", H1Font, Color.White);

            entryList = new EntryList(4, ScreenManager.Content);
            Entry newGame = new Entry("New Game", EntryFont);
            continueGame = new Entry("Continue Game", EntryFont);

            newGame.Selected += newGame_Selected;
            continueGame.Selected += continueGame_Selected;

            entryList.AddEntry(newGame);
            entryList.AddEntry(continueGame);

            // The pane is built once here, so it shows the scores as they stood when the screen
            // loaded.
            scores = new HighScoreListPane("High Scores", StorageService.GetHighScoresCopy(), ScreenManager.Content);

            gameToContinue = StorageService.Savegame;
            // Without a save, Continue is shown but cannot be chosen.
            continueGame.IsSelectable = gameToContinue != null;

            select = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_a"),
                    "Select", PromptFont,
                    Color.White);
            back = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_b"),
                    "Back", PromptFont,
                    Color.White);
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

            PlayerIndex playerIndex;
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Choosing the unavailable Continue entry plays a different sound. The entry list
                // still receives the select, and the entry's own selectability decides whether
                // anything happens.
                if (gameToContinue == null && entryList.HighlightedEntry == continueGame)
                {
                    AudioService.PlayMenuUnavailableSound();
                }
                else
                {
                    AudioService.PlayMenuAcceptSound();
                }
                entryList.SelectHighlighted(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                AudioService.PlayMenuBackSound();
                // Going back pushes a fresh MainMenuScreen rather than returning to an existing
                // one.
                ExitScreen();
                ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
            }

            base.HandleInput(input, gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            
            spriteBatch.Draw(background, Vector2.Zero, Color.White);

            header.Draw(new Vector2(ScreenManager.ScreenCenter.X - (int)(0.5f * header.Size.X), 150 - (int)(0.5f * header.Size.Y)), spriteBatch, gameTime);
            // The sign of the transition value tells the list whether the screen is entering
            // (positive) or in any other state (negative).
            entryList.Draw((ScreenState == ScreenState.TransitionOn) ? TransitionPosition : -TransitionPosition, new Vector2(ScreenManager.ScreenCenter.X - (int)(0.5f * entryList.Size.X), 240), spriteBatch, gameTime);

            // The score pane is bottom-aligned to y = 520 and centred horizontally.
            scores.Draw(new Vector2(ScreenManager.ScreenCenter.X - (int)(0.5f * scores.Size.X), 520 - scores.Size.Y), spriteBatch);

            // Prompts are right-aligned to x = 860: Back sits flush right, Select sits
            // ICON_PROMPT_SPACING to its left.
            select.Draw(new Vector2(860 - back.Size.X - ICON_PROMPT_SPACING - select.Size.X, 580 - (int)(0.5f * select.Size.Y)), spriteBatch, gameTime);
            // Back is flush with x = 860 and vertically centred on y = 580, matching Select.
            back.Draw(new Vector2(860 - back.Size.X, 580 - (int)(0.5f * back.Size.Y)), spriteBatch, gameTime);

            spriteBatch.End();
            base.Draw(gameTime);
        }

        private void continueGame_Selected(object sender, PlayerIndexEventArgs e)
        {
            ExitScreen();
            // Value is read without a check, so this relies on Continue only firing when a save
            // was loaded.
            ScreenManager.AddScreen(new ProgressScreen(gameToContinue.Value), ControllingPlayer);
        }

        private void newGame_Selected(object sender, PlayerIndexEventArgs e)
        {
            if (gameToContinue != null)
            {
                // Accepting runs StartNewGame. Cancel has no handler, so the dialog just closes
                // and this screen stays.
                ScreenManager.AddScreen(new DialogBox("Start A New Game?",
                    "A saved game already exists!  Starting a new game will erase your current saved game.",
                    "New Game",
                    new DialogBox.AcceptedEvent(StartNewGame),
                    "Cancel",
                    null), ControllingPlayer);
            }
            else
            {
                StartNewGame();
            }
        }

        private void StartNewGame()
        {
            // Storage is touched only when a save exists. If erasing it throws, the game restarts
            // with the error and this screen is not left.
            if (gameToContinue != null)
            {
                gameToContinue = null;
                try
                {
                    // Assigning null here removes the stored save.
                    StorageService.Savegame = gameToContinue;
                }
                catch (Exception e)
                {
                    RestartWithError(e);
                    return;
                }
            }
            // Keeps the Continue entry consistent with the now-cleared save.
            continueGame.IsSelectable = gameToContinue != null;

            ExitScreen();

            ProgressDescription progress;
            // Trial mode starts with 16 levels already counted as completed, and full mode starts
            // at 0.
            progress.CompletedLevelCnt = 0;

            if (StorageService.IsTrialMode)
            {
                progress.CompletedLevelCnt = 16;
            }

            // Every new game begins with 3 lives and a score of 0.
            progress.Lives = 3;
            progress.Score = 0;
            ScreenManager.AddScreen(new ProgressScreen(progress), ControllingPlayer);
        }
    }
}
