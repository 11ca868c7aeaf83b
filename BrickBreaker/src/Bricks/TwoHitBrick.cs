/*
 * Defines a brick that needs two hits to break: the first hit switches it to its second texture,
 * and the second hit destroys it. Both hits play the crack sound when a ball caused them and
 * playSound is set.
 */
using Microsoft.Xna.Framework.Graphics;

using BrickBreaker.Balls;
using BrickBreaker.Levels;


namespace BrickBreaker.Bricks
{
    public class TwoHitBrick : Brick
    {


        #region Textures

        private Texture2D textureOne;
        private Texture2D textureTwo;

        protected override Texture2D Texture
        {
            // A hitCount of 0 selects the first texture; any later count selects the second.
            get { return hitCount == 0 ? textureOne : textureTwo; }
        }

        #endregion


        #region Fields

        private int hitCount = 0;
        

        #endregion


        #region Properties

        public override bool IsBreakable
        {
            get { return true; }
        }

        #endregion


        #region Initialisation

        public TwoHitBrick(LevelScreen levelScreen)
            : base(20, levelScreen)
        {
            textureOne = levelScreen.ContentManager.Load<Texture2D>
                ("Bricks/two_hit_0");
            textureTwo = levelScreen.ContentManager.Load<Texture2D>
                ("Bricks/two_hit_1");
        }

        #endregion


        #region Collision Logic

        public override void Hit(Ball ball, bool playSound)
        {
            hitCount++;

            // Only the hit that raises hitCount to exactly 2 destroys the brick, passing on the
            // ball, which may be null.
            if (hitCount == 2)
            {
                Destroy(ball);
               
                if (ball != null && playSound)
                    LevelScreen.AudioService.PlaySound("crack");
            }
            else
            {
                if (ball != null && playSound)
                    LevelScreen.AudioService.PlaySound("crack");
            }
        }

        #endregion
    }
}
