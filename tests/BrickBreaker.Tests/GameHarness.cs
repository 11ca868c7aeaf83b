using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ScreenSystem;
using BrickBreaker;
using BrickBreaker.Balls;
using BrickBreaker.Bricks;
using BrickBreaker.Levels;
using BrickBreaker.Menu;
using BrickBreaker.Paddles;
using BrickBreaker.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrickBreaker.Tests
{
    /// <summary>
    /// The real game, stepped by hand: Step runs the game's own Update and Draw, so every
    /// component and screen runs as in play, then serves the work that loading threads hand to
    /// the game's thread, as MonoGame's run loop does after each frame.
    /// </summary>
    public class TestGame : BrickBreakerGame
    {
        private static readonly MethodInfo runQueuedWork = typeof(Game).Assembly
            .GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        public void Step(GameTime gameTime)
        {
            Update(gameTime);
            Draw(gameTime);
            runQueuedWork.Invoke(null, null);
        }
    }

    /// <summary>
    /// Puts the game back to its start, with its storage in a fresh temporary folder, steps it,
    /// and hands key and button presses to the screen the ScreenManager gives input to: the top
    /// active one. One game serves every test, as MonoGame's audio does not start again for a
    /// second game in the same process.
    /// </summary>
    public sealed class GameHarness : IDisposable
    {
        public const double Frame = 1 / 60.0;

        private static TestGame game;
        private static ScreenManager screens;
        private static TimeSpan total = TimeSpan.Zero;

        public readonly string StorageFolder;
        private SplashScreen splash;

        public GameHarness()
        {
            StorageFolder = Path.Combine(Path.GetTempPath(), "brickbreaker-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("BRICKBREAKER_STORAGE_DIR", StorageFolder);
            if (game == null)
            {
                Directory.SetCurrentDirectory(AppContext.BaseDirectory);
                game = new TestGame();
                game.RunOneFrame();
                screens = game.Components.OfType<ScreenManager>().Single();
            }
            else
            {
                // The same startup sequence as the game's own.
                foreach (GameScreen screen in screens.GetScreens())
                    screens.RemoveScreen(screen);
                screens.AddScreen(new BackgroundScreen(), null);
                screens.AddScreen(new SplashScreen(), null);
                screens.AddScreen(new LogoScreen(), null);
            }
            splash = Find<SplashScreen>();
        }

        public TestGame Game
        {
            get { return game; }
        }

        public ScreenManager Screens
        {
            get { return screens; }
        }

        public IStorageService Storage
        {
            get { return (IStorageService)Game.Services.GetService(typeof(IStorageService)); }
        }

        public GameScreen Top
        {
            get { return Screens.GetScreens().Last(); }
        }

        public T Find<T>() where T : GameScreen
        {
            return Screens.GetScreens().OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// Runs the game for the given game time in steps of the given length.
        /// </summary>
        public void Run(double seconds, double step = Frame)
        {
            for (double t = 0; t < seconds - 1e-9; t += step)
            {
                total += TimeSpan.FromSeconds(step);
                Game.Step(new GameTime(total, TimeSpan.FromSeconds(step)));
            }
        }

        /// <summary>
        /// Runs frame by frame, giving the game's threads real time too, until the condition
        /// holds.
        /// </summary>
        public void RunUntil(Func<bool> condition, int maxFrames = 2000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Run(Frame);
                Thread.Sleep(1);
            }
            Assert.True(condition(), "timed out waiting; top screen is " + Top.GetType().Name);
        }

        public void Press(Keys key)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(key);
            Hand(input);
        }

        private void Hand(InputState input)
        {
            GameScreen screen = Screens.GetScreens().Reverse().FirstOrDefault(s =>
                s.ScreenState == ScreenState.TransitionOn || s.ScreenState == ScreenState.Active);
            Assert.True(screen != null, "no active screen in " + string.Join(", ",
                Screens.GetScreens().Select(s => s.GetType().Name + ":" + s.ScreenState)));
            screen.HandleInput(input, new GameTime(total, TimeSpan.FromSeconds(Frame)));
            Run(Frame);
        }

        /// <summary>
        /// Passes the logos, waits for the title screen's preload and presses Start.
        /// </summary>
        public void PressStart()
        {
            Run(12.2, 0.1);
            RunUntil(() => Top is SplashScreen && Top.ScreenState == ScreenState.Active);
            WaitForPreload();
            Press(Keys.Enter);
        }

        /// <summary>
        /// Presses Start and waits for the main menu.
        /// </summary>
        public void StartToMainMenu()
        {
            PressStart();
            RunUntil(() => Top is MainMenuScreen);
        }

        /// <summary>
        /// Opens a level over the background alone, for player One.
        /// </summary>
        public T OpenLevel<T>(T level) where T : LevelScreen
        {
            Open(level);
            return level;
        }

        /// <summary>
        /// Puts the screen over the background alone, for player One.
        /// </summary>
        public void Open(GameScreen screen)
        {
            foreach (GameScreen old in Screens.GetScreens().Skip(1))
                Screens.RemoveScreen(old);
            Screens.AddScreen(screen, PlayerIndex.One);
            Run(Frame);
        }

        /// <summary>
        /// Waits for the title screen's loading thread, which must end before the game does.
        /// </summary>
        public void WaitForPreload()
        {
            RunUntil(() => Private<bool>(splash, "preloadFinished") &&
                Screens.GetScreens().OfType<SplashScreen>().All(s => Private<bool>(s, "preloadFinished")));
        }

        public static List<Ball> Balls(LevelScreen level)
        {
            return Private<List<Ball>>(level.BallManager, "balls");
        }

        public static List<Brick> Bricks(LevelScreen level)
        {
            return Private<Brick[,]>(level.BrickManager, "brickField").Cast<Brick>().Where(b => b != null).ToList();
        }

        public static Paddle Paddle(LevelScreen level)
        {
            return Private<Paddle>(level, "paddle");
        }

        public static T Private<T>(object target, string field)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
                if (info != null)
                    return (T)info.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public void Dispose()
        {
            WaitForPreload();
            Storage.ClearUser();
            if (Directory.Exists(StorageFolder))
                Directory.Delete(StorageFolder, true);
        }
    }
}
