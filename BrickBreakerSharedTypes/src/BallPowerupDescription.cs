/*
 * Describes one ball powerup entry: its Type and a Lifetime chosen from 10, 30 or 60. LoadContent
 * must run before Draw; it turns Type into a texture under "Powerups/", builds a small circle
 * texture for the lifetime dots and loads the editor font. Draw shows the icon, the count beside
 * it and one dot per lifetime choice, with the current one red. NextSetting and PreviousSetting
 * step Lifetime through the choices and wrap at both ends.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Toolbox;

namespace BrickBreakerSharedTypes
{
    [Serializable]
    public class BallPowerupDescription
    {
        public enum BallPowerupType
        {
            Speed,
            Slow,
            Life,
            Death,
            Grow,
            Shrink,
            Fire,
            Through,
            Split,
            TwentyPoint,
            FiftyPoint,
            OneHundredPoint,
            TwoHundredPoint,
            FiveHundredPoint,
            OneThousandPoint,
        }

        public BallPowerupType Type;

        /// <summary>
        /// Kept equal to an entry of lifetimeChoices so IndexOf finds it; any other value gets no
        /// red dot, and the next step lands on 10 (forward) or 30 (back).
        /// </summary>
        public float Lifetime = 60;
        private List<float> lifetimeChoices = new List<float>(new float[] { 10, 30, 60 });

        private Texture2D icon;
        private Texture2D settingIndicator;
        private SpriteFont font;

        public void LoadContent(ContentManager content, GraphicsDevice graphicsDevice)
        {
            string name;
            switch (Type)
            {
                case BallPowerupType.Speed: name = "speed_ball"; break;
                case BallPowerupType.Slow: name = "slow_ball"; break;
                case BallPowerupType.Life: name = "life_ball"; break;
                case BallPowerupType.Death: name = "death_ball"; break;
                case BallPowerupType.Grow: name = "grow_ball"; break;
                case BallPowerupType.Shrink: name = "shrink_ball"; break;
                case BallPowerupType.Fire: name = "fire_ball"; break;
                case BallPowerupType.Through: name = "through_ball"; break;
                case BallPowerupType.Split: name = "split_ball"; break;

                case BallPowerupType.TwentyPoint: name = "20_point_ball"; break;
                case BallPowerupType.FiftyPoint: name = "50_point_ball"; break;
                case BallPowerupType.OneHundredPoint: name = "100_point_ball"; break;
                case BallPowerupType.TwoHundredPoint: name = "200_point_ball"; break;
                case BallPowerupType.FiveHundredPoint: name = "500_point_ball"; break;
                case BallPowerupType.OneThousandPoint: name = "1000_point_ball"; break;

                // Only reached for a value outside the declared members, such as an integer cast
                // to the enum; nothing is loaded then.
                default: throw new Exception("powerup type");
            }

            icon = content.Load<Texture2D>("Powerups/" + name);

            // The dot texture is used only for the lifetime row, and its Width also sets the
            // spacing between dots in Draw.
            settingIndicator = Drawing2DHelper.CreateCircleTexture(graphicsDevice, 4, 0, 0, 0, Color.White, Color.White);

            font = content.Load<SpriteFont>("Fonts/editor");
        }

        public void Draw(Vector2 position, int cnt, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(icon, position, Color.White);
            
            // The count is drawn 20 pixels past the icon's right edge.
            spriteBatch.DrawString(font, cnt.ToString(), position + new Vector2(icon.Width + 20, 0), Color.White);

            for (int i = 0; i < lifetimeChoices.Count; ++i)
            {
                // Dot i sits i dot-widths to the right, 20 pixels below the icon; with Lifetime
                // 30, IndexOf gives 1, so the second dot is red.
                spriteBatch.Draw(settingIndicator, position + new Vector2(i * settingIndicator.Width, icon.Height + 20), 
                    (lifetimeChoices.IndexOf(Lifetime) == i ? Color.Red : Color.White));
            }
        }

        public void NextSetting()
        {
            int idx = lifetimeChoices.IndexOf(Lifetime);
            // Wraps forward: 60 is at index 2, (2 + 1) % 3 = 0, so Lifetime becomes 10.
            idx = (idx + 1) % lifetimeChoices.Count;
            Lifetime = lifetimeChoices[idx];
        }

        public void PreviousSetting()
        {
            int idx = lifetimeChoices.IndexOf(Lifetime);
            // Adding Count keeps the sum non-negative before the modulo: from 10 at index 0, (0 +
            // 3 - 1) % 3 = 2 gives 60.
            idx = (idx + lifetimeChoices.Count - 1) % lifetimeChoices.Count;
            Lifetime = lifetimeChoices[idx];
        }
    }
}
