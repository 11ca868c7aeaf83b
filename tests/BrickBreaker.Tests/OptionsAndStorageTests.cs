/*
 * Follows the Help and Options screens and the storage layer through the running game. Settings
 * are changed with the keys and reach storage only when the screen is left. User data is then read
 * back through a second StorageManager, and removing the storage folder or ending the trial brings
 * up a dialog that returns to the title. Tests that turn off the trial restore it in finally.
 */
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using BrickBreaker.Menu;
using BrickBreaker.Storage;
using Xunit;

namespace BrickBreaker.Tests
{
    public class OptionsAndStorageTests
    {
        [Fact]
        public void HelpAndOptionsOpensControlsPagesSettingsAndCredits()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                // Presses Down the given number of times from the current highlight, then Enter.
                System.Action<int> openHelpEntry = entry =>
                {
                    for (int i = 0; i < entry; i++)
                        h.Press(Keys.Down);
                    h.Press(Keys.Enter);
                };
                // Main menu entry 3 is Help and Options; inside it, entries 0 to 3 are Controls,
                // How to Play, Settings and Credits.
                openHelpEntry(3);
                Assert.IsType<HelpAndOptionsScreen>(h.Top);

                openHelpEntry(0);
                Assert.IsType<ControlsScreen>(h.Top);
                h.Press(Keys.Escape);

                openHelpEntry(1);
                HowToPlayScreen howTo = Assert.IsType<HowToPlayScreen>(h.Top);
                // Three Right presses end at page index 2.
                h.Press(Keys.Right);
                h.Press(Keys.Right);
                h.Press(Keys.Right);
                Assert.Equal(2, GameHarness.Private<int>(howTo, "highlightedIndex"));
                h.Press(Keys.Escape);

                openHelpEntry(2);
                Assert.IsType<SettingsScreen>(h.Top);
                // Left on the first row lowers sound from 10 to 9; Down and two Lefts lower music
                // from 8 to 6.
                h.Press(Keys.Left);
                h.Press(Keys.Down);
                h.Press(Keys.Left);
                h.Press(Keys.Left);
                // Storage still holds 10 until Escape leaves the screen, which is when the new
                // values are written.
                Assert.Equal(10, h.Storage.SFXVolume);
                h.Press(Keys.Escape);
                Assert.Equal(9, h.Storage.SFXVolume);
                Assert.Equal(6, h.Storage.MusicVolume);
                // The audio service gets the sound setting as a fraction: 9 out of 10 becomes 0.9.
                Assert.Equal(0.9f, h.Find<HelpAndOptionsScreen>().AudioService.SoundVolume, 3);

                openHelpEntry(3);
                Assert.IsType<CreditsScreen>(h.Top);
                h.Press(Keys.Escape);
                Assert.IsType<HelpAndOptionsScreen>(h.Top);
            }
        }

        [Fact]
        public void UserDataIsWrittenAndReadBackAndRemovingTheFolderReturnsToTheTitle()
        {
            Guide.SimulateTrialMode = false;
            try
            {
                using (GameHarness h = new GameHarness())
                {
                    h.StartToMainMenu();
                    // Writes settings, a savegame and two high scores, one to the general table
                    // and one to the table for level_2_1, through the harness's storage.
                    h.Storage.SFXVolume = 3;
                    h.Storage.UnlockedLevelCount = 7;
                    h.Storage.Savegame = new ProgressDescription { CompletedLevelCnt = 6, Lives = 2, Score = 900 };
                    int rank;
                    h.Storage.PostHighScore(new HighScore { Name = "p", Score = 5000 }, out rank);
                    h.Storage.PostHighScore(new HighScore { Name = "c", Score = 70 }, "level_2_1");

                    // A second manager with the same gamertag and a fresh StorageDevice can only
                    // see these values by reading what the first one wrote.
                    StorageManager reader = new StorageManager(h.Screens);
                    reader.SetUser(h.Storage.Gamertag, new StorageDevice());
                    Assert.Equal(3, reader.SFXVolume);
                    Assert.Equal(7, reader.UnlockedLevelCount);
                    Assert.Equal(900, reader.Savegame.Value.Score);
                    Assert.Equal("p", reader.GetHighScoresCopy()[0].Name);
                    Assert.Equal(70, reader.GetHighScoresCopy("level_2_1")[0].Score);
                    // The reader is released before the folder is deleted.
                    reader.ClearUser();

                    // Deleting the folder while the game runs brings up the removal dialog within
                    // 1.1 s, and confirming it goes back to the title.
                    Directory.Delete(h.StorageFolder, true);
                    h.Run(1.1);
                    Assert.Equal("Storage Device Removal", GameHarness.Private<string>(h.Top, "title"));
                    h.Press(Keys.Enter);
                    Assert.IsType<SplashScreen>(h.Top);
                }
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }

        [Fact]
        public void TheMarketplaceStaysUnpaidAndAnEndedTrialRestartsAtTheTitle()
        {
            try
            {
                using (GameHarness h = new GameHarness())
                {
                    h.StartToMainMenu();
                    // In the trial the first main menu entry opens SellScreen; pressing P there
                    // leaves the same screen up and the game still in trial mode.
                    h.Press(Keys.Enter);
                    SellScreen sell = Assert.IsType<SellScreen>(h.Top);
                    h.Press(Keys.P);
                    h.Run(0.5);
                    Assert.Same(sell, h.Top);
                    Assert.True(h.Storage.IsTrialMode);

                    // Ending the simulated trial brings up the purchase dialog within 0.1 s, and
                    // confirming it returns to the title.
                    Guide.SimulateTrialMode = false;
                    h.Run(0.1);
                    Assert.Equal("Full Game Purchased", GameHarness.Private<string>(h.Top, "title"));
                    h.Press(Keys.Enter);
                    Assert.IsType<SplashScreen>(h.Top);
                }
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }
    }
}
