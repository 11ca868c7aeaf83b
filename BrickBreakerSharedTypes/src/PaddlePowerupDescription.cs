/*
 * Describes one paddle powerup entry. LoadContent must run before Draw: it turns Type into a
 * texture under "Powerups/" and loads the editor font. Draw shows that icon with a count to its
 * right.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace BrickBreakerSharedTypes
{
    [Serializable]
    public class PaddlePowerupDescription
    {
        public enum PaddlePowerupType
        {
            Grow,
            Shrink,
            Catch,
        }

        public PaddlePowerupType Type;

        private Texture2D icon;
        private SpriteFont font;

        public void LoadContent(ContentManager content, GraphicsDevice graphicsDevice)
        {
            string name;
            switch (Type)
            {
                case PaddlePowerupType.Grow: name = "grow_paddle"; break;
                case PaddlePowerupType.Shrink: name = "shrink_paddle"; break;
                case PaddlePowerupType.Catch: name = "catch_paddle"; break;
                // Only the three declared types have a texture; any other value, such as an
                // integer cast to the enum, throws before anything loads.
                default: throw new Exception("powerup type");
            }

            icon = content.Load<Texture2D>("Powerups/" + name);
            font = content.Load<SpriteFont>("Fonts/editor");
        }

        public void Draw(Vector2 position, int cnt, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(icon, position, Color.White);

            // The count uses the same layout as ball entries, 20 pixels past the icon's right
            // edge, but paddle entries draw no lifetime dots.
            spriteBatch.DrawString(font, cnt.ToString(), position + new Vector2(icon.Width + 20, 0), Color.White);
        }
    }
}
