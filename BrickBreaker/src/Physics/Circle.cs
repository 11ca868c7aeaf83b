/*
 * Represents a circular physics actor; its Position and Radius setters keep the inherited AABB in
 * step, using the centre as the box position and the radius for both extents.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using ScreenSystem;

namespace BrickBreaker.Physics
{
    public class Circle : Actor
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

        private float radius;
        public float Radius
        {
            get { return radius; }
            set 
            { 
                radius = value;
                AABB.Extents.X = AABB.Extents.Y = value;
            }
        }

        private Vector2 velocity;
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        public Circle(Vector2 position, float radius)
        {
            // The constructor goes through the setters rather than the fields so the AABB is
            // filled in too.
            Position = position;
            Radius = radius;
            // Velocity has no effect on the bounding box, so it is stored directly.
            velocity = Vector2.Zero;
        }
    }
}
