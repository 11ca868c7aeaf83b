using Microsoft.Xna.Framework;

namespace BrickBreaker.Physics
{
    /// <summary>
    /// A circle overlapping a line segment or a box; exactly one of LineSegment and Box is set.
    /// </summary>
    public struct Collision
    {
        public Circle Circle;
        public LineSegment LineSegment;
        public Box Box;

        /// <summary>
        /// Minimum translation vector: its length is how deep the circle has sunk in.
        /// </summary>
        public Vector2 MTD;

        /// <summary>
        /// Orders collisions by penetration depth, shallowest first.
        /// </summary>
        public static int Compare(Collision c1, Collision c2)
        {
            return c1.MTD.LengthSquared().CompareTo(c2.MTD.LengthSquared());
        }
    }
}
