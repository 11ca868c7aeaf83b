/*
 * Axis-aligned box stored as a centre and half-sizes, with an overlap test.
 */
using System;
using BrickBreaker.Physics;
using Microsoft.Xna.Framework;

namespace BrickBreaker.Physics
{
    public struct AABB
    {
        public Vector2 Position;
        public Vector2 Extents;

        public bool Intersects(ref AABB b)
        {
            Vector2 distance = b.Position - Position;

            // Touching edges count as overlapping, because the test uses <=.
            return Math.Abs(distance.X) <= (Extents.X + b.Extents.X)
                && Math.Abs(distance.Y) <= (Extents.Y + b.Extents.Y);
        }
    }
}
