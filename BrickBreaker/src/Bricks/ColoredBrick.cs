using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using BrickBreaker.Balls;
using BrickBreaker.Levels;


namespace BrickBreaker.Bricks
{
    /// <summary>
    /// Breakable brick tinted with its own colour, destroyed by the first hit.
    /// </summary>
    public class ColoredBrick : Brick
    {


        #region Textures

        private Texture2D texture;

        protected override Texture2D Texture
        {
            get { return texture; }
        }

        #endregion


        #region Fields

        private Color color;


        #endregion


        #region Properties

        public override bool IsBreakable
        {
            get { return true; }
        }

        protected override Color Tint
        {
            get { return color; }
        }

        #endregion


        #region Initialisation

        public ColoredBrick(Color color, LevelScreen levelScreen)
            : base(10, levelScreen)
        {
            this.color = color;
            texture = levelScreen.ContentManager.Load<Texture2D>
                ("Bricks/colored");
        }

        #endregion


        #region Collision Logic

        /// <summary>
        /// Any hit destroys the brick; as with the two-hit brick, a null ball plays no sound.
        /// </summary>
        public override void Hit(Ball ball, bool playSound)
        {
            Destroy(ball);

            if (ball != null && playSound)
                LevelScreen.AudioService.PlaySound("colored_hit");
        }

        #endregion
    }
}
