/*
 * Represents a physics line segment as a position plus a vector from it to endpoint A, with both
 * mirrored into the inherited AABB. An optional callback maps a circle and an mtd vector to a
 * custom bounce direction. It can only be supplied through the constructor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using ScreenSystem;

namespace BrickBreaker.Physics
{
    public class LineSegment : Actor
    {
        public delegate Vector2 CustomBounceDirectionCallback(Circle circle, Vector2 mtd);

        private CustomBounceDirectionCallback doCustomBounceDirection = null;

        public CustomBounceDirectionCallback DoCustomBounceDirection
        {
            get { return doCustomBounceDirection; }
        }

        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
            set
            {
                position = value;
                AABB.Position = position;
            }
        }

        private Vector2 vectorToA;
        public Vector2 VectorToA
        {
            get { return vectorToA; }
            set
            {
                vectorToA = value;
                // Absolute values keep the extents non-negative, so a vector of (-30, 5) gives
                // extents (30, 5).
                AABB.Extents.X = Math.Abs(value.X);
                AABB.Extents.Y = Math.Abs(value.Y);
            }
        }

        public LineSegment(Vector2 position, Vector2 vectorToA,
            CustomBounceDirectionCallback doCustomBounceDirection)
        {
            Position = position;
            VectorToA = vectorToA;
            this.doCustomBounceDirection = doCustomBounceDirection;
        }

        /// <summary>
        /// Passing null means the segment has no custom bounce direction.
        /// </summary>
        public LineSegment(Vector2 position, Vector2 vectorToA)
            : this(position, vectorToA, null)
        {
        }
    }
}
