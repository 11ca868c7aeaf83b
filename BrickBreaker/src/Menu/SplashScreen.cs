/*
 * Runs the title screen: it preloads all content on a worker thread while animating a loading
 * label, then on a menu press walks the pressing controller through sign-in and storage-device
 * selection, loads that user's saved data on a second thread and hands over to the main menu.
 * Update drives a small state machine that HandleInput starts and that the Guide callback and the
 * dialog buttons move back or forward. The flags preloadFinished and loadingUserData are written
 * by the worker threads and read each frame by HandleInput, Update and Draw to choose between the
 * animation and the Start prompt. A sign-out handler is attached only from a successful sign-in
 * until loading starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using ScreenSystem;
using AudioSystem;
using BrickBreaker.Audio;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// Title screen. Preloads all assets, then has the player sign in and
    /// select a storage device before loading the user's data.
    /// </summary>
    public class SplashScreen : BaseBrickBreakerScreen
    {
        #region Fields

        /// <summary>
        /// Seconds per dot of the loading label; Update wraps the timer every three frames, so Draw
        /// shows one to three dots.
        /// </summary>
        private const double ANIMATION_FRAME_TIME = 0.5;

        private Texture2D background;
        private Texture2D title;
        private IconPrompt start;

        /// <summary>
        /// Set by Update just before the load thread starts and cleared by LoadUserData as its last
        /// step.
        /// </summary>
        private bool loadingUserData;
        /// <summary>
        /// Set when SetUser throws; the Starting case then shows an error dialog that rebuilds the
        /// title screen.
        /// </summary>
        private bool userDataLoadError;
        private bool preloadFinished;
        private TimeSpan animationTimer;

        private StorageDevice storageDevice;
        private string gamertag;
        /// <summary>
        /// Controller that pressed Start; sign-in status is read for it, and the dialogs and main
        /// menu are added for it.
        /// </summary>
        private PlayerIndex? controllerSigningIn;
        private SplashScreenState state;
        /// <summary>
        /// The first failed sign-in or storage check opens the Guide directly; later ones show a
        /// Retry/Cancel dialog instead, until ReturnToIdleState resets both flags.
        /// </summary>
        private bool isFirstSignInAttempt;
        private bool isFirstStorageSelectionAttempt;
        private EventHandler<SignedOutEventArgs> signOutEventHandler;
        /// <summary>
        /// GetDevice runs as a Guide callback and writes storageDevice and state while holding this
        /// lock.
        /// </summary>
        private object storageDeviceToken = new object();

        private enum SplashScreenState
        {
            Idle,
            SignInRequested,
            StorageSelectionRequested,
            Starting,
        }

        #endregion

        #region Initialization

        public SplashScreen()
        {
            loadingUserData = false;
            userDataLoadError = false;
            preloadFinished = false;
            animationTimer = TimeSpan.Zero;
            controllerSigningIn = null;
            gamertag = null;
            storageDevice = null;
            state = SplashScreenState.Idle;
            isFirstSignInAttempt = true;
            isFirstStorageSelectionAttempt = true;
            TransitionOffTime = TimeSpan.Zero;
            TransitionOnTime = TimeSpan.Zero;
            IsPopup = true;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            background = ScreenManager.Content.Load<Texture2D>("Menu/splash_background");
            title = ScreenManager.Content.Load<Texture2D>("Menu/title");
            start = new IconPrompt(ScreenManager.Content.Load<Texture2D>("Menu/buttons_a"), "Start", PromptFont, Color.White);

            // Stops sounds and music left from any earlier session before the title's music
            // setting is applied.
            AudioService.FadeOutAllSounds(0f);
            AudioService.FadeOutSong(0f, 0f, FadeOutType.LinearFadeOut_Stop);
            // Stored volume divided by 10, so a stored 7 plays at 0.7.
            AudioService.PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset.None, StorageService.MusicVolume / 10f, false);

            // Drops any user loaded before, so no earlier player's data is in use while this
            // screen is up.
            StorageService.ClearUser();

            // Preloading runs on its own thread so Update and Draw keep animating the loading
            // label; it sets preloadFinished once everything is loaded.
            Thread preloadThread = new Thread(new ThreadStart(PreloadAllAssets));
            preloadThread.Start();
        }

        #endregion

        #region Loading

        private void LoadUserData()
        {
            // Any exception from SetUser is caught here and reported through userDataLoadError
            // instead of escaping the thread.
            try
            {
                StorageService.SetUser(gamertag, storageDevice);
            }
            catch
            {
                userDataLoadError = true;
            }
            GC.Collect();
            // Cleared last, so when Update next reaches the Starting case the error flag already
            // holds its final value.
            loadingUserData = false;
        }

        private void PreloadAllAssets()
        {
            // Level data, then each listed content folder, then audio; preloadFinished is set only
            // after all of these, so the Start prompt appears once every asset has passed through
            // the content manager.
            LevelDataService.LoadAllLevelData();
            LoadAllAssets("Balls");
            LoadAllAssets("Bricks");
            LoadAllAssets("Fonts");
            LoadAllAssets("Menu");
            LoadAllAssets("Paddles");
            LoadAllAssets("Powerups");
            LoadAllAssets("Scoreboard");
            LoadAllAssets("Thumbnails");
            AudioService.LoadAllContent();
            GC.Collect();
            preloadFinished = true;
        }

        private void LoadAllAssets(string directoryPath)
        {
            // Rooted at the content directory so the file system sees the built asset files.
            directoryPath = Path.Combine(ScreenManager.Content.RootDirectory, directoryPath);
            List<string> files = new List<string>();
            RecursiveDirectories(files, directoryPath);

            foreach (string file in files)
            {
                string[] parts = file.Split(new char[] { Path.DirectorySeparatorChar });
                // Only the last folder and the file name are kept, so Content\Menu\title.xnb
                // becomes Menu\title.xnb.
                LoadAsset(parts[parts.Length - 2] + Path.DirectorySeparatorChar + parts[parts.Length - 1]);
            }
        }

        private void LoadAsset(string assetPath)
        {
            // Everything from the first dot on is dropped to form the asset name, e.g.
            // Menu\title.xnb loads as Menu\title; the loaded object itself is discarded.
            ScreenManager.Content.Load<object>(assetPath.Split(new char[] { '.' })[0]);
        }

        /// <summary>
        /// Depth first: files in subdirectories are added before the directory's own files.
        /// </summary>
        private static void RecursiveDirectories(List<string> files, string dir)
        {
            foreach (string subDirectory in Directory.GetDirectories(dir))
            {
                RecursiveDirectories(files, subDirectory);
            }
            foreach (string file in Directory.GetFiles(dir))
            {
                files.Add(file);
            }
        }

        #endregion

        #region Sign-in and storage

        private void ShowSignIn()
        {
            try
            {
                // Opens the sign-in Guide with one pane and without requiring an online profile;
                // if the Guide is already showing, the exception is swallowed and nothing happens.
                Guide.ShowSignIn(1, false);
            }
            catch (GuideAlreadyVisibleException)
            {
            }
        }

        private void ShowStorageSelection()
        {
            try
            {
                // State drops to Idle while the selector is open, so Update waits until GetDevice
                // sets it back to StorageSelectionRequested.
                state = SplashScreenState.Idle;
                Guide.BeginShowStorageDeviceSelector(new AsyncCallback(GetDevice), null);
            }
            catch (GuideAlreadyVisibleException)
            {
            }
        }

        private void GetDevice(IAsyncResult result)
        {
            lock (storageDeviceToken)
            {
                // A null device here leads Update to its Retry/Cancel dialog on the next focused
                // frame.
                storageDevice = Guide.EndShowStorageDeviceSelector(result);
                state = SplashScreenState.StorageSelectionRequested;
            }
        }

        private void ReturnToIdleState()
        {
            // Cancel path for both dialogs: the first-attempt flags are reset so the next Start
            // press opens the Guide directly again.
            state = SplashScreenState.Idle;
            isFirstSignInAttempt = true;
            isFirstStorageSelectionAttempt = true;
            // The next Start watches for a sign-out with a handler of its own.
            SignedInGamer.SignedOut -= signOutEventHandler;
            signOutEventHandler = null;
        }

        #endregion

        #region Update and Draw

        public override void HandleInput(InputState input, GameTime gameTime)
        {
            PlayerIndex playerIndex;
            // All input, including the base screen's handling, is ignored until preloading has
            // finished.
            if (preloadFinished)
            {
                if (state == SplashScreenState.Idle)
                {
                    // A null controller accepts a press from any pad; the one that pressed becomes
                    // controllerSigningIn.
                    if (input.IsMenuSelect(null, out playerIndex))
                    {
                        AudioService.PlayMenuAcceptSound();
                        controllerSigningIn = playerIndex;
                        state = SplashScreenState.SignInRequested;
                    }
                }
                base.HandleInput(input, gameTime);
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // While either worker thread runs, only the dots animate and the state machine waits.
            if (!preloadFinished || loadingUserData)
            {
                animationTimer += gameTime.ElapsedGameTime;
                // E.g. a timer at 1.52 s becomes 0.02 s, restarting the cycle at one dot.
                if (animationTimer.TotalSeconds >= 3 * ANIMATION_FRAME_TIME)
                {
                    animationTimer -= TimeSpan.FromSeconds(3 * ANIMATION_FRAME_TIME);
                }
            }
            else if (!otherScreenHasFocus)
            {
                // Runs only while this screen has focus, so it pauses while one of its own dialogs
                // is on top.
                switch (state)
                {
                    case SplashScreenState.Idle:
                        break;
                    case SplashScreenState.SignInRequested:
                        SignedInGamer signedInGamer = Gamer.SignedInGamers[controllerSigningIn.Value];
                        // A missing or guest profile counts as not signed in; this branch repeats
                        // on every focused frame until the player signs in or cancels.
                        if (signedInGamer == null || signedInGamer.IsGuest)
                        {
                            if (isFirstSignInAttempt)
                            {
                                isFirstSignInAttempt = false;
                                ShowSignIn();
                            }
                            else
                            {
                                ScreenManager.AddScreen(new DialogBox("Sign-In Required!",
                                    "Bonk! requires that you sign in to play.",
                                    "Retry", new DialogBox.AcceptedEvent(ShowSignIn),
                                    "Cancel", new DialogBox.CancelledEvent(ReturnToIdleState)),
                                    controllerSigningIn.Value);
                            }
                        }
                        else
                        {
                            signOutEventHandler = new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
                            // Watches for the chosen player signing out while storage is being
                            // picked; it is removed again once loading starts or on Cancel.
                            SignedInGamer.SignedOut += signOutEventHandler;
                            // Kept so the sign-out handler can match this player and SetUser can
                            // load their data.
                            gamertag = signedInGamer.Gamertag;
                            state = SplashScreenState.StorageSelectionRequested;
                        }
                        break;
                    case SplashScreenState.StorageSelectionRequested:
                        // Null until GetDevice returns a device; the visibility check keeps a
                        // second selector or dialog from opening while the Guide is shown.
                        if (storageDevice == null)
                        {
                            if (!Guide.IsVisible)
                            {
                                if (isFirstStorageSelectionAttempt)
                                {
                                    isFirstStorageSelectionAttempt = false;
                                    ShowStorageSelection();
                                }
                                else
                                {
                                    ScreenManager.AddScreen(new DialogBox("Storage Device Required!",
                                        "Bonk! requires that you select a storage device to play.",
                                        "Retry", new DialogBox.AcceptedEvent(ShowStorageSelection),
                                        "Cancel", new DialogBox.CancelledEvent(ReturnToIdleState)),
                                        controllerSigningIn.Value);
                                }
                            }
                        }
                        else
                        {
                            animationTimer = TimeSpan.Zero;
                            // Set before the thread starts, so the Starting case is not reached
                            // until LoadUserData has finished.
                            loadingUserData = true;
                            state = SplashScreenState.Starting;
                            SignedInGamer.SignedOut -= signOutEventHandler;
                            signOutEventHandler = null;
                            Thread loadThread = new Thread(new ThreadStart(LoadUserData));
                            loadThread.Start();
                        }
                        break;
                    case SplashScreenState.Starting:
                        // Reached only after LoadUserData has cleared loadingUserData, so this
                        // flag is final.
                        if (userDataLoadError)
                        {
                            ScreenManager.AddScreen(new DialogBox("Loading Error!",
                                "Please check gamer sign-in status and storage device connectivity and try again.",
                                "Continue", new DialogBox.AcceptedEvent(ReturnToTitleScreen), null, null),
                                controllerSigningIn.Value);
                        }
                        else
                        {
                            // Stored volumes divided by 10, e.g. 7 becomes 0.7.
                            AudioService.SoundVolume = StorageService.SFXVolume / 10f;
                            AudioService.MusicVolume = StorageService.MusicVolume / 10f;
                            // This screen exits before the main menu is added for the same
                            // controller.
                            ExitScreen();
                            ScreenManager.AddScreen(new MainMenuScreen(), controllerSigningIn);
                        }
                        break;
                    default:
                        // Thrown only for a value outside the four declared states.
                        throw new Exception("splash screen state");
                }
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        private void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            // Only the player who started is matched, by gamertag; other players signing out are
            // ignored.
            if (e.Gamer.Gamertag == gamertag)
            {
                // Detached before the dialog is added, so the handler shows the dialog at most
                // once.
                SignedInGamer.SignedOut -= signOutEventHandler;
                signOutEventHandler = null;
                ScreenManager.AddScreen(new DialogBox("Gamer Sign Out",
                    e.Gamer.Gamertag + " signed out!  Returning to title screen.",
                    "Next", new DialogBox.AcceptedEvent(ReturnToTitleScreen), null, null),
                    null);
            }
        }

        /// <summary>
        /// Clears the user, removes every screen and rebuilds a background and a new splash screen,
        /// which starts again from its initial state.
        /// </summary>
        private void ReturnToTitleScreen()
        {
            StorageService.ClearUser();
            foreach (GameScreen screen in ScreenManager.GetScreens())
            {
                ScreenManager.RemoveScreen(screen);
            }
            ScreenManager.AddScreen(new BackgroundScreen(), null);
            ScreenManager.AddScreen(new SplashScreen(), null);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin();
            spriteBatch.Draw(background, Vector2.Zero, Color.White);
            spriteBatch.Draw(title, new Vector2(400f, 120f), Color.White);

            if (preloadFinished && !loadingUserData)
            {
                // Centres the prompt on (640, 500), truncating its half-size to whole pixels.
                start.Draw(new Vector2(640 - (int)(0.5f * start.Size.X), 500 - (int)(0.5f * start.Size.Y)), spriteBatch, gameTime);
            }
            else
            {
                string loadingText = "Loading";
                // The loop runs from 0 to the frame index, so 0–0.5 s gives "Loading." and 1.0–1.5
                // s gives "Loading...".
                for (int i = 0; i <= (int)(animationTimer.TotalSeconds / ANIMATION_FRAME_TIME); i++)
                {
                    loadingText += ".";
                }
                // The origin comes from the full "Loading..." text, so the label's left edge stays
                // put as dots are added; it is rounded to whole pixels.
                Vector2 origin = 0.5f * PromptFont.MeasureString("Loading...");
                origin.X = (int)origin.X;
                origin.Y = (int)origin.Y;
                spriteBatch.DrawString(PromptFont, loadingText, new Vector2(640f, 500f), Color.White, 0f, origin, 1f, SpriteEffects.None, 0f);
            }

            spriteBatch.End();
            base.Draw(gameTime);
        }

        #endregion
    }
}
