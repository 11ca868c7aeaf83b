using Microsoft.Xna.Framework;

namespace BrickBreaker.Physics
{
    /// <summary>
    /// Static axis-aligned box collider, such as a brick, centred on Position. Its AABB is the box
    /// itself.
    /// </summary>
    public class Box : Actor
    {
        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
                AABB.Position = value;
            }
        }

        private Vector2 halfSize;
        /// <summary>
        /// Half the width and height, measured from the centre.
        /// </summary>
        public Vector2 HalfSize
        {
            get { return halfSize; }
            set
            {
                halfSize = value;
                AABB.Extents = value;
            }
        }

        /// <param name="size">The full width and height of the box.</param>
        public Box(Vector2 position, Vector2 size)
        {
            Position = position;
            HalfSize = 0.5f * size;
        }
    }
}
