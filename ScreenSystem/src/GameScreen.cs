using System;
using Microsoft.Xna.Framework;

namespace ScreenSystem
{
    /// <summary>
    /// Where a screen is in its life: sliding on, shown, sliding off, or hidden under another one.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// One layer of the screen stack, such as a menu, a level or a dialog. The ScreenManager
    /// updates, feeds input to and draws its screens; subclasses override what they need.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields

        private bool isPopup = false;
        private TimeSpan transitionOnTime = TimeSpan.Zero;
        private TimeSpan transitionOffTime = TimeSpan.Zero;
        private float transitionPosition = 1;
        private ScreenState screenState = ScreenState.TransitionOn;
        private bool isExiting = false;
        private PlayerIndex? controllingPlayer;
        private ScreenManager screenManager;

        #endregion

        #region Properties

        /// <summary>
        /// A popup lies over the screens below it without covering them, so they stay drawn.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }

        /// <summary>
        /// How long the screen takes to slide on when it is shown.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }

        /// <summary>
        /// How long the screen takes to slide off when it exits or is covered.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        /// <summary>
        /// 1 when fully off and 0 when fully on: it goes from 1 to 0 while transitioning on and
        /// from 0 to 1 while transitioning off.
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }

        /// <summary>
        /// The player whose input this screen reads, or null for any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        /// <summary>
        /// The manager that holds this screen; set when the screen is added.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the screen's content; runs when the screen is added to a loaded manager.
        /// </summary>
        public virtual void LoadContent()
        {
        }

        /// <summary>
        /// Releases the screen's content; runs when the screen is removed.
        /// </summary>
        public virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Advances the screen's transition. Runs every frame for every screen, whether or not it
        /// has focus or is covered.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (isExiting)
            {
                // An exiting screen slides off and goes once the slide ends.
                screenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                // A covered screen slides off and stays hidden until it is uncovered.
                screenState = UpdateTransition(gameTime, transitionOffTime, 1) ?
                    ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                screenState = UpdateTransition(gameTime, transitionOnTime, -1) ?
                    ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves the transition position toward its end; returns false once it gets there. A zero
        /// time finishes the transition at once.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1 :
                (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            transitionPosition += delta * direction;
            if ((direction < 0 && transitionPosition <= 0) || (direction > 0 && transitionPosition >= 1))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the player's input; only the top active screen gets it each frame.
        /// </summary>
        public virtual void HandleInput(InputState input, GameTime gameTime)
        {
        }

        /// <summary>
        /// Draws the screen; hidden screens are not drawn.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Leaves the screen: at once with a zero TransitionOffTime, otherwise after sliding off.
        /// </summary>
        public void ExitScreen()
        {
            if (transitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                isExiting = true;
        }

        #endregion
    }
}
