using Microsoft.Xna.Framework;
using ScreenSystem;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// The bottom screen under every other. It clears the frame each draw, takes no input and
    /// never exits.
    /// </summary>
    public class BackgroundScreen : GameScreen
    {
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
