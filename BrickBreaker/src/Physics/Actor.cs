/*
 * Serves as the base for physics shapes, holding an axis-aligned bounding box, a
 * collision-response flag that starts on, and an optional collision callback.
 */
using Microsoft.Xna.Framework;

using ScreenSystem;

namespace BrickBreaker.Physics
{
    public abstract class Actor
    {
        private bool responseEnabled;
        public bool ResponseEnabled
        {
            get { return responseEnabled; }
            set { responseEnabled = value; }
        }

        public delegate bool CollisionCallback(Actor a1, Actor a2);
        public CollisionCallback OnCollision = null;

        public AABB AABB;

        protected Actor()
        {
            responseEnabled = true;
            AABB = new AABB();
        }
    }
}
