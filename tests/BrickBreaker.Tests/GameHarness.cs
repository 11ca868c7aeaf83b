using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ScreenSystem;
using BrickBreaker;
using BrickBreaker.Menu;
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
    /// Starts a game with its storage in a fresh temporary folder, steps it, and hands key and
    /// button presses to the screen the ScreenManager gives input to: the top active one.
    /// </summary>
    public sealed class GameHarness : IDisposable
    {
        public const double Frame = 1 / 60.0;

        public readonly TestGame Game;
        public readonly ScreenManager Screens;
        public readonly string StorageFolder;
        private TimeSpan total = TimeSpan.Zero;

        public GameHarness()
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            StorageFolder = Path.Combine(Path.GetTempPath(), "brickbreaker-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("BRICKBREAKER_STORAGE_DIR", StorageFolder);
            Game = new TestGame();
            Game.RunOneFrame();
            Screens = Game.Components.OfType<ScreenManager>().Single();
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

        public void Press(Buttons button)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(),
                new GamePadButtons(button), new GamePadDPad());
            Hand(input);
        }

        /// <summary>
        /// Holds the keys for the given time, handing the input to the top active screen each frame.
        /// </summary>
        public void Hold(double seconds, params Keys[] keys)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(keys);
            input.LastKeyboardStates[0] = new KeyboardState(keys);
            for (double t = 0; t < seconds; t += Frame)
                Hand(input);
        }

        private void Hand(InputState input)
        {
            GameScreen screen = Screens.GetScreens().Reverse().First(s =>
                s.ScreenState == ScreenState.TransitionOn || s.ScreenState == ScreenState.Active);
            screen.HandleInput(input, new GameTime(total, TimeSpan.FromSeconds(Frame)));
            Run(Frame);
        }

        /// <summary>
        /// Passes the logos, waits for the title screen's preload and presses Start.
        /// </summary>
        public void StartToMainMenu()
        {
            Run(12.2, 0.1);
            SplashScreen splash = Find<SplashScreen>();
            RunUntil(() => Private<bool>(splash, "preloadFinished"));
            Press(Keys.Enter);
            RunUntil(() => Top is MainMenuScreen);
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
            Game.Dispose();
            if (Directory.Exists(StorageFolder))
                Directory.Delete(StorageFolder, true);
        }
    }
}
