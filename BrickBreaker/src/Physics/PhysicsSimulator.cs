using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace BrickBreaker.Physics
{
    /// <summary>
    /// Moves circles at constant velocity and resolves them against static line segments and boxes;
    /// circles never collide with each other.
    /// </summary>
    public class PhysicsSimulator
    {
        /// <summary>
        /// Stepwise circles are stepped (have their collisions checked) at a higher frequency than 
        /// other circles. This frequency is configurable. It is not necessary for game stability, 
        /// but does make stepped circles act stronger for slight game speedups.
        /// </summary>
        private int stepFrequency;
        public int Frequency
        {
            get { return stepFrequency; }
            // stepPeriod follows Frequency; zero gives an infinite period, and a negative value
            // gives a negative one.
            set { stepFrequency = value; stepPeriod = 1f / stepFrequency; }
        }
        private float stepPeriod;

        private List<LineSegment> segments;
        private List<Box> boxes;
        private List<Circle> circles;
        private List<Circle> steppedCircles;
        private List<Collision> collisions;

        public PhysicsSimulator()
        {
            Frequency = 60;
            segments = new List<LineSegment>();
            boxes = new List<Box>();
            circles = new List<Circle>();
            steppedCircles = new List<Circle>();
            collisions = new List<Collision>();
        }

        #region Add/Remove methods
        public void AddSegment(LineSegment segment)
        {
            segments.Add(segment);
        }

        public void RemoveSegment(LineSegment segment)
        {
            segments.Remove(segment);
        }

        public void AddBox(Box box)
        {
            boxes.Add(box);
        }

        public void RemoveBox(Box box)
        {
            boxes.Remove(box);
        }

        public void AddCircle(Circle circle, bool simulateStepwise)
        {
            if (!simulateStepwise)
            {
                // Normal circles take one step per frame; stepped circles take several substeps as
                // well.
                circles.Add(circle);
            }
            else
            {
                steppedCircles.Add(circle);
            }
        }

        public void RemoveCircle(Circle circle)
        {
            // A circle is expected to be in only one of the two lists; removing one found in
            // neither does nothing.
            if (steppedCircles.Contains(circle))
            {
                steppedCircles.Remove(circle);
            }
            else
            {
                circles.Remove(circle);
            }
        }
        #endregion

        /// <summary>
        /// Steps our simulation. Updates all circle positions, and then checks for collisions with lines and boxes, then update velocity if one occurs.
        /// </summary>
        /// <param name="gameTime">Time elapsed since the last tick</param>
        public void Simulate(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Check for and respond to collisions
            Simulate(dt, circles);
            // Example at 60 Hz with dt = 0.04: two substeps of 1/60 each and a leftover of about
            // 0.0067.
            int simFrames = (int)(dt / stepPeriod);
            float normalDt = dt - simFrames * stepPeriod;
            // When simFrames is 0 this divides 0 by 0, but the loop below then never runs, so the
            // value is unused.
            float subFrameDt = (dt - normalDt) / simFrames;
            for(;simFrames > 0; simFrames--)
            {
                Simulate(subFrameDt, steppedCircles);
            }
            // The leftover step keeps the total simulated time equal to dt.
            Simulate(normalDt, steppedCircles);
            
        }

        private void Simulate(float dt, List<Circle> circles)
        {
            foreach (Circle c in circles)
            {
                // euler's method - Assume constant velocity
                c.Position += c.Velocity * dt;

                // The collision list is shared and rebuilt for each circle, so this method must
                // not run on two threads at once.
                collisions.Clear();


                // Check for collisions with all lines and add a collision record for each collision found.
                foreach (LineSegment s in segments)
                {
                    // A cheap bounding-box check runs first, so the exact test runs only on
                    // geometry nearby.
                    if(c.AABB.Intersects(ref s.AABB))
                    {
                        Collision collision;
                        if(Collide(c, s, out collision))
                        {
                            collisions.Add(collision);
                        }
                    }
                }

                // Check for collisions with all boxes and add a collision record for each collision found.
                foreach (Box b in boxes)
                {
                    if(c.AABB.Intersects(ref b.AABB))
                    {
                        Collision collision;
                        if(Collide(c, b, out collision))
                        {
                            collisions.Add(collision);
                        }
                    }
                }

                // If there are collisions, sort, and call OnCollision callbacks
                if (collisions.Count > 0)
                {
                    // Order collisions by distance
                    collisions.Sort(Collision.Compare);
                    // Reversed after sorting, so the deepest or farthest collision per
                    // Collision.Compare comes first.
                    collisions.Reverse();

                    // Collisions are processed in the sorted order; the first one that
                    //      gets an engine response ends the processing.
                    foreach (Collision collision in collisions)
                    {
                        bool replaceResponse = false; // Used to see if some callback function is attempting to prevent the engine response from occurring

                        // Check which geometry caused the collision and call the callbacks of
                        //      that geometry and of the circle.
                        if (collision.LineSegment != null)
                        {
                            if (collision.LineSegment.OnCollision != null)
                            {
                                foreach (Actor.CollisionCallback callback
                                    in collision.LineSegment.OnCollision.GetInvocationList())
                                {
                                    // Each delegate is called on its own so that any one returning
                                    // false blocks the engine response.
                                    replaceResponse |= !callback(collision.LineSegment, collision.Circle);
                                }
                            }
                            if (collision.Circle.OnCollision != null)
                            {
                                foreach (Actor.CollisionCallback callback
                                    in collision.Circle.OnCollision.GetInvocationList())
                                {
                                    replaceResponse |= !callback(collision.LineSegment, collision.Circle);
                                }
                            }
                            if (collision.LineSegment.ResponseEnabled && collision.Circle.ResponseEnabled && !replaceResponse)
                            {
                                ApplyResponse(collision);
                                break; // Processing only the highest distance collision may prevent unexpected glitches
                            }
                        }
                        else
                        {
                            if (collision.Box.OnCollision != null)
                            {
                                foreach (Actor.CollisionCallback callback
                                    in collision.Box.OnCollision.GetInvocationList())
                                {
                                    replaceResponse |= !callback(collision.Box, collision.Circle);
                                }
                            }
                            if (collision.Circle.OnCollision != null)
                            {
                                foreach (Actor.CollisionCallback callback
                                    in collision.Circle.OnCollision.GetInvocationList())
                                {
                                    replaceResponse |= !callback(collision.Box, collision.Circle);
                                }
                            }
                            if (collision.Box.ResponseEnabled && collision.Circle.ResponseEnabled && !replaceResponse)
                            {
                                ApplyResponse(collision);
                                break; // Processing only the highest distance collision may prevent unexpected glitches
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Checks for collision between a circle and a line
        /// </summary>
        /// <param name="c">Your circle.</param>
        /// <param name="s">Your line segment.</param>
        /// <returns></returns>
        private static bool Collide(Circle c, LineSegment s, out Collision collision)
        {
            collision = new Collision();

            // construct endpoints of the line segment from position and halfsize.
            Vector2 a = s.Position + s.VectorToA;
            Vector2 b = s.Position - s.VectorToA;

            // get closest point on segment to circle center (clamped!)
            Vector2 closestPoint = ClosestPointOnLine(a, b, c.Position, true);

            Vector2 circleToClosestPoint = c.Position - closestPoint;

            float distanceSquared = Vector2.Dot(circleToClosestPoint, circleToClosestPoint);
            // If its further away than the radius, we dont have a collision
            if (distanceSquared >= c.Radius * c.Radius)
            {
                return false;
            }

            float distance = (float)Math.Sqrt(distanceSquared);
            // Push depth along the centre direction; radius 10 at distance 6 gives a vector 4
            // units long.
            Vector2 mtd = (circleToClosestPoint * (c.Radius - distance)) / distance;

            collision.Circle = c;
            collision.LineSegment = s;
            collision.Box = null;
            // Stored negated; ApplyResponse subtracts it, which moves the circle away from the
            // geometry.
            collision.MTD = -mtd;
            return true;
        }

        /// <summary>
        /// Checks for collision between a circle and a box.
        /// </summary>
        /// <param name="c">Your circle</param>
        /// <param name="b">Your box.</param>
        /// <returns></returns>
        public static bool Collide(Circle c, Box b, out Collision collision)
        {
            collision = new Collision();

            Vector2 closestPoint = ClosestPointOnRectangle(c.Position, b);

            Vector2 circleToClosestPoint = c.Position - closestPoint;

            float distanceSquared = Vector2.Dot(circleToClosestPoint, circleToClosestPoint);
            // A centre inside the box always collides, and leaves through the nearest edge: the
            // offset then points out of the box and spans the radius plus the depth.
            bool inside = Math.Abs(c.Position.X - b.Position.X) < b.HalfSize.X
                && Math.Abs(c.Position.Y - b.Position.Y) < b.HalfSize.Y;
            // If its further away than the radius, we dont have a collision
            if (!inside && distanceSquared >= c.Radius * c.Radius)
            {
                return false;
            }

            float distance = (float)Math.Sqrt(distanceSquared);
            Vector2 mtd = (circleToClosestPoint * (inside ? -(c.Radius + distance) : c.Radius - distance)) / distance;

            collision.Circle = c;
            collision.Box = b;
            collision.LineSegment = null;
            collision.MTD = -mtd;
            return true;

        }

        /// <summary>
        /// Returns the coordinate of the point on a line that is closest to a given point.
        /// </summary>
        /// <param name="a">Start position of your line</param>
        /// <param name="b">End position of your line</param>
        /// <param name="p">The point you want to find the closest point to</param>
        /// <param name="segmentClamp">Whether or not you want to treat the line as infinite, or clamp it.</param>
        /// <returns>The point on the line that is closest to the specified point</returns>
        private static Vector2 ClosestPointOnLine(Vector2 a, Vector2 b, Vector2 p, bool segmentClamp)
        {
            Vector2 p_a = p - a;
            Vector2 b_a = b - a;

            // Avoid sqrt by using len^2
            float r2 = (b_a.X * b_a.X + b_a.Y * b_a.Y);

            float pa_ba = p_a.X * b_a.X + p_a.Y * b_a.Y;

            // r is the projection fraction along a to b; a zero-length segment gives r2 = 0.
            float r = (pa_ba) / r2;
            if (segmentClamp)
            {
                r = r < 0 ? 0 : r;
                r = r > 1 ? 1 : r;
            }

            return a + b_a * r;
        }

        /// <summary>
        /// Returns the coordinate of the point on a rectangle that is closest to a given point.
        /// </summary>
        /// <param name="p">Your point</param>
        /// <param name="b">Your Box</param>
        /// <returns>The point on the line that is closest to the specified point</returns>
        private static Vector2 ClosestPointOnRectangle(Vector2 p, Box b)
        {
            Vector2 p_b = p - b.Position;

            Vector2 halfSize = b.HalfSize;
            // Only a centre strictly inside the box takes this branch; on an edge it takes the
            // clamp branch.
            if (Math.Abs(p_b.X) < halfSize.X && Math.Abs(p_b.Y) < halfSize.Y)
            {
                // on the inside!
                // push out along the axis with the nearest edge
                if (halfSize.X - Math.Abs(p_b.X) < halfSize.Y - Math.Abs(p_b.Y))
                {
                    p_b.Y = 0;
                    // At offset 0, Math.Sign returns 0 and the point falls at the box centre.
                    p_b.X = halfSize.X * Math.Sign(p_b.X);
                }
                else
                {
                    p_b.X = 0;
                    p_b.Y = halfSize.Y * Math.Sign(p_b.Y);
                }
            }
            else
            {
                // on the outside, just clamp
                if (Math.Abs(p_b.X) > halfSize.X)
                {
                    p_b.X = halfSize.X * Math.Sign(p_b.X);
                }
                if (Math.Abs(p_b.Y) > halfSize.Y)
                {
                    p_b.Y = halfSize.Y * Math.Sign(p_b.Y);
                }
            }

            return b.Position + p_b;
        }

        /// <summary>
        /// Applies the MTD and bounces the circle.
        /// </summary>
        /// <param name="collision">The collision record for the collision that occurred</param>
        private static bool ApplyResponse(Collision collision)
        {
            // circle should be affected by mtd
            collision.Circle.Position -= collision.MTD;

            if (collision.LineSegment != null && collision.LineSegment.DoCustomBounceDirection != null)
            {
                //normalize both old and custom vector, to preserve speed
                collision.Circle.Velocity = collision.Circle.Velocity.Length() * Vector2.Normalize(collision.LineSegment.DoCustomBounceDirection(collision.Circle, collision.MTD));
                return true;
            }
            // Used to determine the direction to reflect off of
            Vector2 n = collision.MTD;
            n.Normalize();
            // Reflection keeps the speed and flips only the part of the velocity along the normal.
            collision.Circle.Velocity = Vector2.Reflect(collision.Circle.Velocity, n);

            return true;
        }
    }
}
