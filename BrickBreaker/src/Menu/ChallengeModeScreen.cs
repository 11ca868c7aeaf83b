using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ScreenSystem;
using BrickBreaker.Levels;
using BrickBreaker.Storage;
using BrickBreaker.Audio;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// The screen for selecting levels to play as level screens.
    /// </summary>
    public class ChallengeModeScreen : BaseBrickBreakerScreen
    {
        #region Fields

        Texture2D background;

        Header header;
        IconPrompt select;
        IconPrompt back;
        Texture2D leftArrow;
        Texture2D rightArrow;

        /// <summary>
        /// A list of all the titles for which to display level select panes.
        /// </summary>
        List<string> titles;

        /// <summary>
        /// A list of all the levels for which to display level select panes.
        /// </summary>
        List<LevelScreen> levels;

        /// <summary>
        /// The list of statuses of all the levels for which to display level select panes.
        /// </summary>
        List<bool> isUnlocked;

        /// <summary>
        /// The list of the thumbnails to display in the level select panes.
        /// </summary>
        List<Thumbnail> thumbnails;

        /// <summary>
        /// The list of the high score list panes to display in the level select panes.
        /// </summary>
        List<HighScoreListPane> highScoreLists;

        string titleToHighlight;
        int highlightedIndex;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs the screen.
        /// </summary>
        public ChallengeModeScreen() : this(null)
        {
        }

        /// <summary>
        /// Constructs the screen and specifies the title of the level to highlight.
        /// </summary>
        public ChallengeModeScreen(string titleToHighlight)
            : base()
        {
            this.titleToHighlight = titleToHighlight;
            this.highlightedIndex = 0;

            // Zero transition times make the screen appear and leave at once.
            TransitionOffTime = TimeSpan.Zero;
            TransitionOnTime = TimeSpan.Zero;
            // Popup, so screens below this one are not treated as covered.
            IsPopup = true;
        }

        /// <summary>
        /// Loads graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            titles = new List<string>();
            levels = new List<LevelScreen>();
            isUnlocked = new List<bool>();
            thumbnails = new List<Thumbnail>();
            highScoreLists = new List<HighScoreListPane>();

            background = ScreenManager.Content.Load<Texture2D>("Menu/large_menu_background");

            header = new Header(
                "Challenge Mode",
                H1Font,
                Color.White);

            select = new IconPrompt(
                ScreenManager.Content.Load<Texture2D>("Menu/buttons_a"),
                "Select",
                PromptFont,
                Color.White);

            back = new IconPrompt(
                ScreenManager.Content.Load<Texture2D>("Menu/buttons_b"),
                "Back",
                PromptFont,
                Color.White);

            leftArrow = ScreenManager.Content.Load<Texture2D>("Menu/left_arrow_large");
            rightArrow = ScreenManager.Content.Load<Texture2D>("Menu/right_arrow_large");

            // create level screens
            List<string> standardLevelIDs = BrickBreakerGame.StandardLevelIDs;
            List<string> standardLevelTitles = BrickBreakerGame.StandardLevelTitles;
            // Standard levels come first and bonus levels follow, so pane order differs from
            // unlock order; titles, isUnlocked, thumbnails and highScoreLists share these indices.
            for (int i = 0; i < standardLevelIDs.Count; i++)
            {
                levels.Add(new StandardSoloLevelScreen(standardLevelIDs[i], standardLevelTitles[i]));
            }

            List<string> bonusLevelIDs = BrickBreakerGame.BonusLevelIDs;
            List<string> bonusLevelTitles = BrickBreakerGame.BonusLevelTitles;
            for (int i = 0; i < bonusLevelIDs.Count; i++)
            {
                levels.Add(new BonusSoloLevelScreen(bonusLevelIDs[i], bonusLevelTitles[i]));
            }

            // create unlock order ID list
            List<string> unlockOrderIDs = new List<string>();
            // These cursors advance through the standard and bonus ID lists across every pass of
            // the outer loop, so each ID is visited exactly once.
            int standardIndex = 0;
            int bonusIndex = 0;
            // The unlock order interleaves the lists: 9 standard levels then bonus 1, 8 standard
            // then bonus 2, down to 1 standard then bonus 9. That reads 45 standard IDs and 9
            // bonus IDs; shorter lists throw here.
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 9 - i; j++)
                {
                    // Contains keeps an ID that appears twice in the source lists at its first
                    // position, so its unlock rank is never pushed later.
                    if (!unlockOrderIDs.Contains(standardLevelIDs[standardIndex]))
                        unlockOrderIDs.Add(standardLevelIDs[standardIndex]);
                    standardIndex++;
                }
                if (!unlockOrderIDs.Contains(bonusLevelIDs[bonusIndex]))
                    unlockOrderIDs.Add(bonusLevelIDs[bonusIndex]);
                bonusIndex++;
            }

            // create level selection panes
            for (int i = 0; i < levels.Count; i++)
            {
                titles.Add(levels[i].Title);
                // A level whose ID is absent from the unlock order gets IndexOf -1, which is below
                // any non-negative count, so it is always treated as unlocked.
                if (unlockOrderIDs.IndexOf(levels[i].ID) < StorageService.UnlockedLevelCount)
                {
                    isUnlocked.Add(true);
                    thumbnails.Add(new Thumbnail(levels[i].ID, ScreenManager.Content));
                }
                else
                {
                    isUnlocked.Add(false);
                    thumbnails.Add(new Thumbnail(ScreenManager.Content));
                }

                highScoreLists.Add(new HighScoreListPane(
                    levels[i].Title,
                    StorageService.GetHighScoresCopy(levels[i].ID),
                    ScreenManager.Content));
            }

            // if trial mode is enabled, only a selection of levels are accessible
            if (StorageService.IsTrialMode)
            {
                // Trial mode overrides the saved unlock state: exactly the three titles named here
                // open, and every other pane shows a locked thumbnail.
                for (int i = 0; i < levels.Count; i++)
                {
                    if (i == titles.IndexOf("2-7") ||
                        i == titles.IndexOf("B-2") ||
                        i == titles.IndexOf("4-1"))
                    {
                        isUnlocked[i] = true;
                        thumbnails[i] = new Thumbnail(levels[i].ID, ScreenManager.Content);
                    }
                    else
                    {
                        isUnlocked[i] = false;
                        thumbnails[i] = new Thumbnail(ScreenManager.Content);
                    }
                }
            }

            // determine title to highlight
            if (StorageService.IsTrialMode && titleToHighlight == null)
            {
                // Trial mode opens on "2-7", one of the levels it leaves accessible.
                titleToHighlight = "2-7";
            }

            // set level selection panes using the earlier determination
            if (titles.Contains(titleToHighlight))
            {
                // Stepping with HighlightNext ends at the matching index because Contains has
                // confirmed the title exists and HighlightNext stops at the last pane.
                while (titles[highlightedIndex] != titleToHighlight)
                {
                    HighlightNext();
                }
            }

            // Music volume is stored on a 0 to 10 scale; for example a setting of 7 plays at 0.7.
            AudioService.PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset.Menu,
                StorageService.MusicVolume / 10f, true);
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, changing highlighted level or selecting the highlighted level with
        /// the level screen accompanying the level panes.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            // move highlight rightward
            if (input.IsMenuRight(ControllingPlayer))
            {
                if (HighlightNext())
                    AudioService.PlayMenuMoveSound();
            }

            // move highlight leftward
            if (input.IsMenuLeft(ControllingPlayer))
            {
                if (HighlightPrevious())
                    AudioService.PlayMenuMoveSound();
            }

            // select level
            PlayerIndex playerIndex;
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Locked levels play an error sound and return before the cancel check, so one
                // press cannot both select and back out.
                if (!isUnlocked[highlightedIndex])
                {
                    AudioService.PlayMenuUnavailableSound();
                    return;
                }

                AudioService.PlayMenuAcceptSound();
                // The level screen instance was built in LoadContent and is reused as is.
                ExitScreen();
                ScreenManager.AddScreen(levels[highlightedIndex], ControllingPlayer);
            }

            // exit screen
            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                AudioService.PlayMenuBackSound();
                ExitScreen();
                ScreenManager.AddScreen(new MainMenuScreen(), ControllingPlayer);
            }

            base.HandleInput(input, gameTime);
        }

        /// <summary>
        /// Sets the panes in the "previous" level panes direction to be highlighted.
        /// </summary>
        /// <returns>True if the highlighted level changed; false otherwise.</returns>
        bool HighlightPrevious()
        {
            int oldHighlightedIndex = highlightedIndex;

            highlightedIndex--;
            // Clamping at 0 makes a press at the first pane return false, so no move sound plays.
            highlightedIndex = Math.Max(highlightedIndex, 0);

            return highlightedIndex != oldHighlightedIndex;
        }

        /// <summary>
        /// Sets the panes in the "next" level panes direction to be highlighted.
        /// </summary>
        /// <returns>True if the highlighted level changed; false otherwise.</returns>
        bool HighlightNext()
        {
            int oldHighlightedIndex = highlightedIndex;

            highlightedIndex++;
            // Clamping at the last index likewise reports no change at the right end.
            highlightedIndex = Math.Min(highlightedIndex, titles.Count - 1);

            return highlightedIndex != oldHighlightedIndex;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            // draw background
            spriteBatch.Draw(background, Vector2.Zero, Color.White);

            // draw header
            header.Draw(
                new Vector2(
                    ScreenManager.ScreenCenter.X - (int)(.5f * header.Size.X),
                    150 - (int)(.5f * header.Size.Y)),
                spriteBatch,
                gameTime);

            // calculate arrow scale
            double seconds = gameTime.TotalGameTime.TotalSeconds;
            // The value runs 0 to 2, so the arrow scale pulses between 1.0 and 1.08 about once a
            // second (6 rad/s).
            float pulsate = (float)Math.Sin(seconds * 6) + 1;
            float arrowScale = 1 + (pulsate * .04f);
            // Using the offset as both the position shift and the origin makes the arrows scale
            // about their centre while their top-left stays at the nominal point.
            Vector2 arrowOffset = new Vector2(40, 40);

            // draw previous level
            if (highlightedIndex > 0)
            {
                // Neighbour thumbnails are drawn at half scale; previous sits on the left, next is
                // right-aligned to x = 1080.
                thumbnails[highlightedIndex - 1].Draw(
                    new Vector2(200, 210),
                    .5f,
                    spriteBatch);
                
                spriteBatch.Draw(
                    leftArrow,
                    new Vector2(280, 410) + arrowOffset,
                    null,
                    Color.White,
                    0,
                    arrowOffset,
                    arrowScale,
                    SpriteEffects.None,
                    0);
            }

            // draw next level
            if (highlightedIndex < titles.Count - 1)
            {
                thumbnails[highlightedIndex + 1].Draw(
                    new Vector2(
                        1080 - thumbnails[highlightedIndex + 1].Size.X,
                        210),
                    .5f,
                    spriteBatch);

                spriteBatch.Draw(
                    rightArrow,
                    new Vector2(900, 410) + arrowOffset,
                    null,
                    Color.White,
                    0,
                    arrowOffset,
                    arrowScale,
                    SpriteEffects.None,
                    0);
            }

            // draw current level
            thumbnails[highlightedIndex].Draw(
                new Vector2(
                    ScreenManager.ScreenCenter.X - (int)(.5f * thumbnails[highlightedIndex].Size.X),
                    210),
                1,
                spriteBatch);

            // draw current top five score list
            highScoreLists[highlightedIndex].Draw(
                new Vector2(
                    ScreenManager.ScreenCenter.X - (int)(.5f * highScoreLists[highlightedIndex].Size.X),
                    210 + thumbnails[highlightedIndex].Size.Y + 10),
                spriteBatch);

            // draw prompts
            select.Draw(
                new Vector2(
                    1080 - back.Size.X - ICON_PROMPT_SPACING - select.Size.X,
                    580 - (int)(.5f * select.Size.Y)),
                spriteBatch,
                gameTime);

            back.Draw(
                new Vector2(
                    1080 - back.Size.X,
                    580 - (int)(.5f * back.Size.Y)),
                spriteBatch,
                gameTime);

            spriteBatch.End();

            base.Draw(gameTime);
        }

        #endregion
    }
}
