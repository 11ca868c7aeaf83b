/*
 * Carries the position an object had before it moved; the new position is not part of these
 * arguments.
 */
using System;
using Microsoft.Xna.Framework;

namespace BrickBreaker.Physics
{
    public class PositionChangedEventArgs : EventArgs
    {
        private Vector2 oldPosition;
        public Vector2 OldPosition
        {
            get { return oldPosition; }
        }

        public PositionChangedEventArgs(Vector2 oldPosition)
        {
            this.oldPosition = oldPosition;
        }
    }
}
