/*
 * Tests the libraries under the game. It covers the screen manager's input, focus, covering and
 * transition rules, InputState's new-press and per-player checks, and Drawing2DHelper's shape
 * textures. It also covers StorageManager's high-score tables, trial limits and error wrapping,
 * and the audio manager's name checks. Tests that need a graphics device, a storage folder or
 * content use the shared game through GameHarness; the input test builds an InputState alone.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using AudioSystem;
using ScreenSystem;
using Toolbox;
using BrickBreaker.Storage;
using Xunit;

namespace BrickBreaker.Tests
{
    public class LibraryTests
    {
        private class ProbeScreen : GameScreen
        {
            /// <summary>
            /// Update clears GotInput before HandleInput can set it again, so after a run GotInput
            /// shows only whether input came in the last frame. The other two flags keep what the
            /// last Update was told.
            /// </summary>
            public bool HadFocusTaken, WasCovered, GotInput;

            public ProbeScreen(bool isPopup, double transitionOffSeconds)
            {
                IsPopup = isPopup;
                TransitionOffTime = TimeSpan.FromSeconds(transitionOffSeconds);
            }

            public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
            {
                HadFocusTaken = otherScreenHasFocus;
                WasCovered = coveredByOtherScreen;
                GotInput = false;
                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }

            public override void HandleInput(InputState input, GameTime gameTime)
            {
                GotInput = true;
            }
        }

        [Fact]
        public void OnlyTheTopActiveScreenGetsInputAndOnlyFullScreensCoverThoseBelow()
        {
            using (GameHarness h = new GameHarness())
            {
                // The popup should get input and take focus from bottom, yet bottom stays Active,
                // because a popup does not cover the screens below it.
                ProbeScreen bottom = new ProbeScreen(false, 0);
                ProbeScreen popup = new ProbeScreen(true, 0.5);
                h.Open(bottom);
                h.Screens.AddScreen(popup, null);
                h.Run(0.1);
                Assert.True(popup.GotInput);
                Assert.False(bottom.GotInput);
                Assert.True(bottom.HadFocusTaken);
                Assert.False(bottom.WasCovered);
                Assert.Equal(ScreenState.Active, bottom.ScreenState);

                ProbeScreen full = new ProbeScreen(false, 0);
                // A full screen over the popup covers it, so the popup transitions off for its 0.5
                // s and is then Hidden.
                h.Screens.AddScreen(full, null);
                h.Run(0.1);
                Assert.True(popup.WasCovered);
                Assert.Equal(ScreenState.TransitionOff, popup.ScreenState);
                h.Run(0.5);
                Assert.Equal(ScreenState.Hidden, popup.ScreenState);
                // With no transition-off time, ExitScreen removes the full screen at once, before
                // any frame runs; the next frame uncovers the popup.
                full.ExitScreen();
                Assert.DoesNotContain(full, h.Screens.GetScreens());
                h.Run(0.1);
                Assert.Equal(ScreenState.Active, popup.ScreenState);

                popup.ExitScreen();
                // Half of the popup's 0.5 s transition has passed, so its TransitionPosition
                // should be 0.5. Another 0.3 s ends the transition, removes the popup and hands
                // input back to bottom.
                h.Run(0.25);
                Assert.Equal(ScreenState.TransitionOff, popup.ScreenState);
                Assert.Equal(0.5f, popup.TransitionPosition, 1);
                h.Run(0.3);
                Assert.DoesNotContain(popup, h.Screens.GetScreens());
                Assert.True(bottom.GotInput);
            }
        }

        [Fact]
        public void KeysCountAsNewOnlyOnTheFramePressedAndOnlyForPlayerOne()
        {
            InputState input = new InputState();
            // Enter is down only in this frame and Left in both, so Enter counts as a new press
            // and Left only as held. Only slot 0, player One, is set, so asking for player Two
            // finds nothing, while a null player accepts any player and reports One.
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Enter, Keys.Left);
            input.LastKeyboardStates[0] = new KeyboardState(Keys.Left);
            PlayerIndex player;
            Assert.True(input.IsMenuSelect(null, out player));
            Assert.Equal(PlayerIndex.One, player);
            Assert.False(input.IsMenuSelect(PlayerIndex.Two, out player));
            Assert.False(input.IsMenuLeft(null));
            Assert.True(input.IsKeyHeld(Keys.Left, PlayerIndex.One, out player));

            // A B press on the third pad, whose last state is empty, counts as a new cancel from
            // player Three.
            input.CurrentGamePadStates[2] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(),
                new GamePadButtons(Buttons.B), new GamePadDPad());
            Assert.True(input.IsMenuCancel(null, out player));
            Assert.Equal(PlayerIndex.Three, player);
        }

        [Fact]
        public void ShapeTexturesAreTransparentOutsideTheirShape()
        {
            using (GameHarness h = new GameHarness())
            {
                GraphicsDevice device = h.Game.GraphicsDevice;
                Color[] outline = new Color[20 * 15];
                // The test expects a 20 by 15 texture with a Magenta outline two pixels wide:
                // (0,0) and (1,1) lie on the outline, and (2,2) is inside and transparent.
                Drawing2DHelper.CreateRectangleTexture(device, 20, 15, 2, 0, 0, Color.Transparent, Color.Magenta).GetData(outline);
                Assert.Equal(Color.Magenta, outline[0]);
                Assert.Equal(Color.Magenta, outline[1 * 20 + 1]);
                Assert.Equal(Color.Transparent, outline[2 * 20 + 2]);

                Color[] dot = new Color[8 * 8];
                // The call with 4 gives an 8 by 8 texture that is transparent at its corner and
                // White at its centre, (4,4).
                Drawing2DHelper.CreateCircleTexture(device, 4, 0, 0, 0, Color.White, Color.White).GetData(dot);
                Assert.Equal(Color.Transparent, dot[0]);
                Assert.Equal(Color.White, dot[4 * 8 + 4]);

                Color[] marker = new Color[8 * 20];
                // Sizes 4 and 10 give an 8 by 20 texture. Index 10 × 8 + 0 is the left end of the
                // middle row, on the ellipse's edge, so that pixel must be drawn.
                Drawing2DHelper.CreateEllipseTexture(device, 4, 10, Color.White).GetData(marker);
                Assert.Equal(Color.Transparent, marker[0]);
                Assert.Equal(Color.White, marker[10 * 8 + 0]);
            }
        }

        [Fact]
        public void HighScoresKeepTheirOrderIgnoreTiesAndUnknownLevels()
        {
            using (GameHarness h = new GameHarness())
            {
                StorageManager storage = new StorageManager(h.Screens);
                storage.SetUser("tester", new StorageDevice());
                int rank;
                foreach (int score in new[] { 30, 50, 10 })
                    storage.PostHighScore(new HighScore { Name = "s" + score, Score = score }, out rank);
                Assert.True(storage.PostHighScore(new HighScore { Name = "new", Score = 40 }, out rank));
                // 40 enters between 50 and 30 and should get rank 2. Only three scores are kept,
                // so 10 drops off the table.
                Assert.Equal(2, rank);
                Assert.Equal(new[] { 50, 40, 30 }, storage.GetHighScoresCopy().Select(s => s.Score));
                // A score equal to one already listed is refused with rank 0, and the older entry
                // keeps its place.
                Assert.False(storage.PostHighScore(new HighScore { Name = "tie", Score = 30 }, out rank));
                Assert.Equal(0, rank);
                Assert.Equal("s30", storage.GetHighScoresCopy()[2].Name);

                // The per-level overload accepts a known level and refuses an unknown one, whose
                // table reads back as three zero scores.
                Assert.True(storage.PostHighScore(new HighScore { Name = "c", Score = 5 }, "bonus_3"));
                Assert.False(storage.PostHighScore(new HighScore { Name = "c", Score = 5 }, "no_such_level"));
                Assert.Equal(new[] { 0, 0, 0 }, storage.GetHighScoresCopy("no_such_level").Select(s => s.Score));
                storage.ClearUser();
            }
        }

        [Fact]
        public void StorageFailuresSurfaceAsStorageAccessErrorsAndTheTrialKeepsNoProgress()
        {
            using (GameHarness h = new GameHarness())
            {
                StorageManager storage = new StorageManager(h.Screens);
                // A null device makes SetUser throw. In trial mode the setters do not keep their
                // values: UnlockedLevelCount reads back as 1 and Savegame as null.
                Assert.Throws<Exception>(() => storage.SetUser("tester", null));
                storage.SetUser("tester", new StorageDevice());
                Assert.True(storage.IsTrialMode);
                storage.UnlockedLevelCount = 9;
                storage.Savegame = new ProgressDescription { CompletedLevelCnt = 4 };
                Assert.Equal(1, storage.UnlockedLevelCount);
                Assert.Null(storage.Savegame);

                // Deleting the folder disconnects the StorageDevice, which checks that its folder
                // exists. The next write should then fail with an error whose message starts with
                // Storage Access Error.
                Directory.Delete(h.StorageFolder, true);
                Exception error = Assert.Throws<Exception>(() => storage.SFXVolume = 5);
                Assert.StartsWith("Storage Access Error", error.Message);
                storage.ClearUser();
            }
        }

        [Fact]
        public void TheAudioManagerRefusesUnknownAndDuplicateNames()
        {
            using (GameHarness h = new GameHarness())
            {
                h.WaitForPreload();
                // The game's audio service is registered under IBrickBreakerAudioService and used
                // here as IAudio2DService. The test expects wall_hit to be loaded already, so
                // loading it again is refused.
                IAudio2DService audio = (IAudio2DService)h.Game.Services.GetService(typeof(BrickBreaker.Audio.IBrickBreakerAudioService));
                Assert.Throws<Exception>(() => audio.PlaySound("no_such_sound"));
                Assert.Throws<Exception>(() => audio.EnqueueSong("no_such_song"));
                Assert.Throws<InvalidOperationException>(() => audio.LoadSound("wall_hit", "Sounds/wall_hit"));

                // Unloading forgets the names, so they can be loaded and played again.
                float musicVolume = MediaPlayer.Volume;
                // MediaPlayer.Volume is shared by the whole process, so it is set back to the
                // value it had before this second manager was made.
                AudioManager2D own = new AudioManager2D(h.Game);
                MediaPlayer.Volume = musicVolume;
                own.LoadSound("hit", "Sounds/wall_hit");
                own.UnloadContent();
                Assert.Throws<Exception>(() => own.PlaySound("hit"));
                own.LoadSound("hit", "Sounds/wall_hit");
                own.PlaySound("hit");
            }
        }
    }
}
