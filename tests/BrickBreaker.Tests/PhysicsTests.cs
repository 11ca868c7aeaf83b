/*
 * Checks PhysicsSimulator on its own: circles reflect off segments and boxes, overlaps are pushed
 * out, the deepest of two contacts decides the bounce, a custom bounce keeps the speed, and
 * sub-stepping stops a fast circle from passing through a wall. The last test runs a real level
 * and measures the angle at which the paddle sends the ball up, depending on where it lands.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using BrickBreaker.Balls;
using BrickBreaker.Levels;
using BrickBreaker.Paddles;
using BrickBreaker.Physics;
using Xunit;

namespace BrickBreaker.Tests
{
    public class PhysicsTests
    {
        /// <summary>
        /// Only the elapsed time is set; the total time stays zero.
        /// </summary>
        private static GameTime Seconds(double seconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        [Fact]
        public void CirclesBounceOffSegmentsAndBoxesAndTheDeepestCollisionIsResolved()
        {
            PhysicsSimulator simulator = new PhysicsSimulator();
            simulator.AddSegment(new LineSegment(Vector2.Zero, new Vector2(50, 0)));
            simulator.AddBox(new Box(new Vector2(200, 0), new Vector2(40, 20)));
            // Radius 8 and falling at 100: in 0.05 s the centre moves 5, from -12 to -7, 1 past
            // touching; it is pushed back to -8 and its velocity is reversed.
            Circle onSegment = new Circle(new Vector2(0, -12), 8) { Velocity = new Vector2(0, 100) };
            // The box is centred at y = 0 with height 20, so its top is at -10; the circle ends at
            // -18, one radius above it.
            Circle onBox = new Circle(new Vector2(200, -22), 8) { Velocity = new Vector2(0, 100) };
            simulator.AddCircle(onSegment, false);
            simulator.AddCircle(onBox, false);
            simulator.Simulate(Seconds(0.05));
            Assert.Equal(new Vector2(0, -100), onSegment.Velocity);
            Assert.Equal(-8, onSegment.Position.Y, 3);
            Assert.Equal(new Vector2(0, -100), onBox.Velocity);
            Assert.Equal(-18, onBox.Position.Y, 3);

            // A centre sunk 3 past the box's top edge, or deeper than the radius, leaves upward.
            foreach (float depth in new[] { 3f, 9f })
            {
                // Depth 3 puts the centre at -7, inside the box's top; depth 9 puts it at -1,
                // deeper than the radius; both end at -18 moving up.
                Circle inBox = new Circle(new Vector2(200, depth - 10), 8) { Velocity = new Vector2(0, 100) };
                simulator.AddCircle(inBox, false);
                // Zero elapsed time moves nothing, so only the overlap is resolved.
                simulator.Simulate(Seconds(0));
                Assert.Equal(new Vector2(0, -100), inBox.Velocity);
                Assert.Equal(-18, inBox.Position.Y, 3);
                simulator.RemoveCircle(inBox);
            }

            // Sunk 3 into the floor and 1 into the wall: only the floor bounces it.
            PhysicsSimulator corner = new PhysicsSimulator();
            corner.AddSegment(new LineSegment(new Vector2(0, 5), new Vector2(50, 0)));
            corner.AddSegment(new LineSegment(new Vector2(-7, 0), new Vector2(0, 50)));
            Circle circle = new Circle(Vector2.Zero, 8) { Velocity = new Vector2(100, 100) };
            corner.AddCircle(circle, false);
            corner.Simulate(Seconds(0));
            // Only the y component flips, so the contact 3 deep decides the bounce over the one 1
            // deep.
            Assert.Equal(new Vector2(100, -100), circle.Velocity);
        }

        [Fact]
        public void ACustomBounceKeepsTheSpeedAndSubSteppingStopsTunnelling()
        {
            PhysicsSimulator simulator = new PhysicsSimulator();
            // The bounce function gives the direction (3, -4); scaled to the old speed of 100 this
            // is (60, -80).
            simulator.AddSegment(new LineSegment(Vector2.Zero, new Vector2(50, 0), (c, mtd) => new Vector2(3, -4)));
            Circle circle = new Circle(new Vector2(0, -12), 8) { Velocity = new Vector2(0, 100) };
            simulator.AddCircle(circle, false);
            simulator.Simulate(Seconds(0.05));
            Assert.Equal(60, circle.Velocity.X, 3);
            Assert.Equal(-80, circle.Velocity.Y, 3);

            PhysicsSimulator wall = new PhysicsSimulator();
            wall.Frequency = 240;
            wall.AddSegment(new LineSegment(Vector2.Zero, new Vector2(0, 50)));
            // Both circles move 1000 per second, 50 in 0.05 s; only the first is added with
            // sub-stepping, at a Frequency of 240.
            Circle stepped = new Circle(new Vector2(-10, 0), 4) { Velocity = new Vector2(1000, 0) };
            Circle plain = new Circle(new Vector2(-10, 20), 4) { Velocity = new Vector2(1000, 0) };
            wall.AddCircle(stepped, true);
            wall.AddCircle(plain, false);
            wall.Simulate(Seconds(0.05));
            Assert.True(stepped.Velocity.X < 0);
            Assert.True(stepped.Position.X < 0);
            // The circle without sub-stepping goes from -10 straight to 40, past the wall at x = 0
            // without bouncing.
            Assert.Equal(40, plain.Position.X, 3);
        }

        [Fact]
        public void ThePaddleSendsTheBallUpByWhereItLands()
        {
            using (GameHarness h = new GameHarness())
            {
                h.StartToMainMenu();
                LevelScreen level = h.OpenLevel(new StandardSoloLevelScreen("level_1_1", "1-1"));
                h.Press(Keys.Space);
                Ball ball = GameHarness.Balls(level)[0];
                Paddle paddle = GameHarness.Paddle(level);
                // Drops the ball at 300 from 20 above the paddle at the given offset, runs 0.1 s,
                // and returns the angle from straight up in degrees, positive to the right.
                Func<float, float> bounceAngle = offset =>
                {
                    ball.Actor.Position = paddle.Position + new Vector2(offset, -20);
                    ball.Actor.Velocity = new Vector2(0, 300);
                    h.Run(0.1);
                    return MathHelper.ToDegrees((float)Math.Atan2(ball.Actor.Velocity.X, -ball.Actor.Velocity.Y));
                };
                // Span 120: the centre sends it straight up, a quarter span right tilts it 22.5
                // degrees, and past the end it leaves at 67.5 degrees.
                Assert.Equal(0, bounceAngle(0), 1);
                Assert.Equal(22.5f, bounceAngle(30), 1);
                Assert.Equal(67.5f, bounceAngle(64), 1);
                // The paddle changes the direction only: the speed stays 300.
                Assert.Equal(300, ball.Actor.Velocity.Length(), 1);
            }
        }
    }
}
