/*
 * Describes the kinds of brick placed on a grid, with one abstract base and six concrete kinds.
 * Each brick keeps a cell position, loads its own texture or textures from a ContentManager, and
 * draws itself centered on that cell with a tint. Textures stay null until LoadContent runs, so it
 * must be called before Draw, and also on every instance made by Clone or by deserialization. The
 * colored and one-way kinds also step through a fixed list of settings; every other kind ignores
 * those calls.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Toolbox;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace BrickBreakerSharedTypes
{
    /// <summary>
    /// XmlSerializer can only read or write a member typed as BrickDescription if each derived type
    /// is named here. A new brick kind must get its own XmlInclude line.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ExplosiveBrickDescription))]
    [XmlInclude(typeof(OneWayBrickDescription))]
    [XmlInclude(typeof(IndestructibleBrickDescription))]
    [XmlInclude(typeof(TwoHitBrickDescription))]
    [XmlInclude(typeof(SpikedBrickDescription))]
    [XmlInclude(typeof(ColoredBrickDescription))]
    public abstract class BrickDescription
    {
        /// <summary>
        /// WIDTH and HEIGHT are the pixel size of one grid cell. Draw multiplies Position by them
        /// to turn cells into screen offsets.
        /// </summary>
        public const int WIDTH = 40;
        public const int HEIGHT = 20;

        /// <summary>
        /// Position is measured in cells, not pixels. It is a public field so the XML serializer
        /// stores it.
        /// </summary>
        public IntVec2 Position = new IntVec2(0,0);

        protected abstract Texture2D Texture
        {
            get;
        }

        public abstract void LoadContent(ContentManager content);
        /// <summary>
        /// Implementations copy only the saved settings, not the textures, so the copy needs its
        /// own LoadContent call.
        /// </summary>
        public abstract BrickDescription Clone();
        protected virtual Color Tint
        {
            get
            {
                return Color.White;
            }
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 origin)
        {
            // Position (2,3) draws at origin + (80,60). The sprite origin 0.5*(40,20) = (20,10)
            // puts that texture point at the target, so a 40x20 texture is centered on the cell.
            // Rotation is 0, scale is 1 and layer depth is 0.
            spriteBatch.Draw(Texture, origin + new Vector2(WIDTH*Position.X, HEIGHT*Position.Y), null, Tint, 0, 0.5f*new Vector2(WIDTH,HEIGHT), 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Default no-op for kinds that have no adjustable setting.
        /// </summary>
        public virtual void NextSetting()
        {
            //ignore
        }

        public virtual void PreviousSetting()
        {
            //ignore
        }
    }

    [Serializable]
    public class ColoredBrickDescription : BrickDescription
    {
        private Texture2D texture;
        /// <summary>
        /// Private, so XmlSerializer skips it; only BrickColor is saved.
        /// </summary>
        ReadOnlyCollection<Color> colorChoices = ColorPallete.ColorList;
        /// <summary>
        /// Public so it is serialized. It is also the Tint used in Draw.
        /// </summary>
        public Color BrickColor = Color.White;

        protected override Texture2D Texture
        {
            get
            {
                return texture;
            }
        }

        protected override Color Tint
        {
            get
            {
                return BrickColor;
            }
        }

        public override void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>("Bricks/colored");
        }

        public override BrickDescription Clone()
        {
            ColoredBrickDescription result = new ColoredBrickDescription();
            result.Position = this.Position;
            result.BrickColor = this.BrickColor;
            return result;
        }

        public override void NextSetting()
        {
            // If BrickColor is not in the palette, IndexOf gives -1, and (-1 + 1) % Count lands on
            // entry 0.
            int index = colorChoices.IndexOf(BrickColor);
            index = (index + 1) % colorChoices.Count;
            BrickColor = colorChoices[index];
        }

        public override void PreviousSetting()
        {
            int index = colorChoices.IndexOf(BrickColor);
            // Count is added before subtracting 1 so the left operand is never negative, because
            // C# % keeps the sign of the dividend. With 4 colors, index 0 wraps to 3. A color
            // missing from the palette (-1) gives Count - 2.
            index = (index + colorChoices.Count - 1) % colorChoices.Count;
            BrickColor = colorChoices[index];
        }
    }

    [Serializable]
    public class ExplosiveBrickDescription : BrickDescription
    {
        Texture2D texture;

        protected override Texture2D Texture
        {
            get
            {
                return texture;
            }
        }

        public override void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>("Bricks/explosive_0");
        }

        public override BrickDescription Clone()
        {
            ExplosiveBrickDescription result = new ExplosiveBrickDescription();
            result.Position = this.Position;
            return result;
        }
    }

    [Serializable]
    public class IndestructibleBrickDescription : BrickDescription
    {
        Texture2D texture;

        protected override Texture2D Texture
        {
            get
            {
                return texture;
            }
        }

        public override void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>("Bricks/indestructible");
        }

        public override BrickDescription Clone()
        {
            IndestructibleBrickDescription result = new IndestructibleBrickDescription();
            result.Position = this.Position;
            return result;
        }
    }

    [Serializable]
    public class OneWayBrickDescription : BrickDescription
    {
        public enum ArrowDirection {Left, Right, Up, Down};

        /// <summary>
        /// Defaults to Left, the first enum value, when never set or when it is absent from the
        /// XML.
        /// </summary>
        public ArrowDirection Direction;

        Texture2D leftTexture;
        Texture2D rightTexture;
        Texture2D upTexture;
        Texture2D downTexture;

        /// <summary>
        /// The list order sets the cycle Left, Right, Up, Down, then back to Left. Every defined
        /// direction is present, so IndexOf finds it.
        /// </summary>
        private List<ArrowDirection> directionChoices = new List<ArrowDirection>{ArrowDirection.Left, ArrowDirection.Right, ArrowDirection.Up, ArrowDirection.Down};

        protected override Texture2D Texture
        {
            get 
            {
                switch(Direction)
                {
                    case ArrowDirection.Left:
                        return leftTexture;
                    case ArrowDirection.Right:
                        return rightTexture;
                    case ArrowDirection.Up:
                        return upTexture;
                    case ArrowDirection.Down:
                        return downTexture;
                    default:
                        // Reached only when Direction holds an integer outside the four named
                        // values, for example one produced by a cast.
                        throw new Exception("direction");
                }

            }
        }

        public override void LoadContent(ContentManager content)
        {
            leftTexture = content.Load<Texture2D>("Bricks/left_arrow");
            rightTexture = content.Load<Texture2D>("Bricks/right_arrow");
            upTexture = content.Load<Texture2D>("Bricks/up_arrow");
            downTexture = content.Load<Texture2D>("Bricks/down_arrow");
        }

        public override BrickDescription Clone()
        {
            OneWayBrickDescription result = new OneWayBrickDescription();
            result.Position = this.Position;
            // directionChoices is not copied, because the field initializer rebuilds it for the
            // new instance.
            result.Direction = this.Direction;
            return result;
        }
        public override void NextSetting()
        {
            int index = directionChoices.IndexOf(Direction);
            index = (index + 1) % directionChoices.Count;
            Direction = directionChoices[index];
        }

        public override void PreviousSetting()
        {
            int index = directionChoices.IndexOf(Direction);
            // Same wrap as the colored brick: from Left (0), (0 + 4 - 1) % 4 = 3 gives Down.
            index = (index + directionChoices.Count - 1) % directionChoices.Count;
            Direction = directionChoices[index];
        }
    }

    [Serializable]
    public class SpikedBrickDescription : BrickDescription
    {
        Texture2D texture;

        protected override Texture2D Texture
        {
            get
            {
                return texture;
            }
        }

        public override void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>("Bricks/spiked");
        }

        public override BrickDescription Clone()
        {
            SpikedBrickDescription result = new SpikedBrickDescription();
            result.Position = this.Position;
            return result;
        }
    }

    [Serializable]
    public class TwoHitBrickDescription : BrickDescription
    {
        Texture2D texture;

        protected override Texture2D Texture
        {
            get
            {
                return texture;
            }
        }

        /// <summary>
        /// A fixed dark gray replaces the base white tint, so this kind cannot be recolored.
        /// </summary>
        protected override Color Tint
        {
            get
            {
                return Color.DarkGray;
            }
        }

        public override void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>("Bricks/two_hit_0");
        }

        public override BrickDescription Clone()
        {
            TwoHitBrickDescription result = new TwoHitBrickDescription();
            result.Position = this.Position;
            return result;
        }
    }
}
