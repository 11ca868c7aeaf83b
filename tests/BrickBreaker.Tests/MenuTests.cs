/*
 * Drives the whole game through GameHarness by pressing keys, running time and checking which
 * screen is on top. Covers starting up (sign-in, choosing storage, loading a new profile), a
 * storage folder that cannot be created, the main menu entries, and which challenge levels open in
 * the trial and in the full game. Guide.SimulateTrialMode is true unless a test turns it off, and
 * such a test sets it back in a finally block so later tests start in the trial again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using BrickBreaker.Levels;
using BrickBreaker.Menu;
using BrickBreaker.Storage;
using Xunit;

namespace BrickBreaker.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartSignsInSelectsStorageAndLoadsANewProfile()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                // A new profile takes its gamertag from Environment.UserName and starts with sound
                // at 10, music at 8, one unlocked level and no savegame.
                Assert.Equal(Environment.UserName, h.Storage.Gamertag);
                Assert.True(h.Storage.StorageDevice.IsConnected);
                Assert.Equal(10, h.Storage.SFXVolume);
                Assert.Equal(8, h.Storage.MusicVolume);
                Assert.Equal(1, h.Storage.UnlockedLevelCount);
                Assert.Null(h.Storage.Savegame);
            }
        }

        [Fact]
        public void StartWithAStorageFolderThatCannotBeMadeAsksForAStorageDevice()
        {
            using (GameHarness h = new GameHarness())
            {
                // The storage setting names a folder under a regular file.
                Directory.CreateDirectory(h.StorageFolder);
                File.WriteAllText(Path.Combine(h.StorageFolder, "file"), "");
                // StorageDevice.FolderSetting is read from the environment, so pointing it beneath
                // a regular file makes the folder impossible to create.
                Environment.SetEnvironmentVariable(StorageDevice.FolderSetting, Path.Combine(h.StorageFolder, "file", "storage"));
                h.PressStart();
                h.RunUntil(() => h.Top is DialogBox);
                // The dialog's private title identifies which storage dialog appeared.
                Assert.Equal("Storage Device Required!", GameHarness.Private<string>(h.Top, "title"));

                // Cancel and Start again: the title screen watches for a sign-out once, not twice.
                SplashScreen splash = h.Find<SplashScreen>();
                // Escape dismisses the dialog; after half a second Enter presses Start again,
                // which brings the storage dialog back.
                h.Press(Keys.Escape);
                h.Run(0.5);
                h.Press(Keys.Enter);
                h.RunUntil(() => h.Top is DialogBox);
                // Reads the private static SignedOut event of SignedInGamer by reflection; exactly
                // one handler targeting the splash screen shows that a second Start did not
                // subscribe it again.
                Delegate signedOut = (Delegate)typeof(SignedInGamer).GetField("SignedOut", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                Assert.Single(signedOut.GetInvocationList(), d => d.Target == splash);
            }
        }

        [Fact]
        public void MainMenuEntriesOpenTheirScreensAndBackReturns()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                // The expected screen for each main menu entry in the trial, in order; both the
                // first entry and the last (Exit) open SellScreen.
                Type[] opened = { typeof(SellScreen), typeof(ProgressiveModeScreen), typeof(ChallengeModeScreen),
                    typeof(HelpAndOptionsScreen), typeof(SellScreen) };
                for (int entry = 0; entry < opened.Length; entry++)
                {
                    // Counts the Down presses from the first entry each time, so entry i is
                    // reached with i presses.
                    for (int i = 0; i < entry; i++)
                        h.Press(Keys.Down);
                    h.Press(Keys.Enter);
                    Assert.IsType(opened[entry], h.Top);
                    // Every entry but the last is backed out of with Escape, which must land on
                    // the main menu again.
                    if (entry < opened.Length - 1)
                    {
                        h.Press(Keys.Escape);
                        Assert.IsType<MainMenuScreen>(h.Top);
                    }
                }
                // Exit in the trial offers the full game; backing out of that quits.
                Assert.True(GameHarness.Private<bool>(h.Top, "gameExiting"));
            }
        }

        [Fact]
        public void ChallengeModeListsEveryLevelAndOpensOnlyUnlockedOnes()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                h.Press(Keys.Down);
                h.Press(Keys.Down);
                h.Press(Keys.Enter);
                ChallengeModeScreen challenge = Assert.IsType<ChallengeModeScreen>(h.Top);
                // titles and isUnlocked are parallel lists with one item per level pane; 54 panes
                // in all.
                List<string> titles = GameHarness.Private<List<string>>(challenge, "titles");
                List<bool> unlocked = GameHarness.Private<List<bool>>(challenge, "isUnlocked");
                Assert.Equal(54, titles.Count);
                // In the trial only 2-7, 4-1 and B-2 are open; the titles are sorted because the
                // comparison does not depend on pane order.
                Assert.Equal(new[] { "2-7", "4-1", "B-2" }, titles.Where((t, i) => unlocked[i]).OrderBy(t => t));

                // The trial opens on 2-7; the pane before it is locked.
                h.Press(Keys.Left);
                h.Press(Keys.Enter);
                Assert.Same(challenge, h.Top);
                h.Press(Keys.Right);
                h.Press(Keys.Enter);
                LevelScreen level = Assert.IsType<StandardSoloLevelScreen>(h.Top);
                Assert.Equal("level_2_7", level.ID);
            }
        }

        [Fact]
        public void FullGameUnlocksLevelsByTheSavedCountInUnlockOrder()
        {
            // Turned off for the full game and restored in finally, because it affects every later
            // test.
            Guide.SimulateTrialMode = false;
            try
            {
                using (GameHarness h = new GameHarness())
                {
                    h.StartToMainMenu();
                    h.Storage.UnlockedLevelCount = 11;
                    // The screen is built and opened after the count is set to 11, so its unlock
                    // list reflects that count.
                    ChallengeModeScreen challenge = new ChallengeModeScreen();
                    h.Open(challenge);
                    List<string> titles = GameHarness.Private<List<string>>(challenge, "titles");
                    List<bool> unlocked = GameHarness.Private<List<bool>>(challenge, "isUnlocked");
                    // Row one's nine levels, its bonus level, then the first of row two.
                    string[] expected = { "1-1", "1-2", "1-3", "1-4", "1-5", "1-6", "1-7", "1-8", "1-9", "2-1", "B-1" };
                    Assert.Equal(expected, titles.Where((t, i) => unlocked[i]));
                }
            }
            finally
            {
                Guide.SimulateTrialMode = true;
            }
        }
    }
}
