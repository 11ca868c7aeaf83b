/*
 * Exercises game logic directly, without running the game: the brick grid's neighbour lookup and
 * counters, the scoring multiplier and lives, the XML round trip of level descriptions, and the
 * setting cycles used when editing descriptions. PlainBrick lets the tests drive BrickManager with
 * bricks that need no texture and whose breakability they choose. GameHarness.Private reads
 * private fields, so internal lists such as the bricks still being destroyed can be checked as
 * well.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BrickBreaker.Bricks;
using BrickBreaker.Levels;
using BrickBreaker.Physics;
using BrickBreakerSharedTypes;
using Toolbox;
using Xunit;

namespace BrickBreaker.Tests
{
    public class LogicTests
    {
        /// <summary>
        /// Smallest concrete Brick the tests need: the caller picks the scoring value and whether
        /// it breaks, and the texture is null, so no content has to be loaded.
        /// </summary>
        private class PlainBrick : Brick
        {
            private bool breakable;

            public PlainBrick(int scoringValue, bool breakable)
                : base(scoringValue, null)
            {
                this.breakable = breakable;
                // Half a second of destruction time; the counter test advances 0.6 s so the brick
                // finishes destructing, and a period above 0.6 would leave it in the destructing
                // list.
                DestructionPeriod = 0.5f;
            }

            protected override Texture2D Texture
            {
                get { return null; }
            }

            public override bool IsBreakable
            {
                get { return breakable; }
            }
        }

        [Fact]
        public void BrickNeighboursFollowTheRowLayout()
        {
            // Both layouts are checked on the same 3 by 3 block of bricks centred on (5, 5), so
            // only the stagger flag differs between the two passes.
            foreach (bool stagger in new[] { false, true })
            {
                BrickManager manager = new BrickManager(stagger, new PhysicsSimulator());
                Dictionary<IntVec2, Brick> bricks = new Dictionary<IntVec2, Brick>();
                for (int x = 4; x <= 6; x++)
                    for (int y = 4; y <= 6; y++)
                    {
                        bricks[new IntVec2(x, y)] = new PlainBrick(10, true);
                        manager.AddBrick(bricks[new IntVec2(x, y)], new IntVec2(x, y));
                    }
                ICollection<Brick> neighbors = manager.GetNeighbors(bricks[new IntVec2(5, 5)]);
                // Without stagger every one of the eight cells around (5, 5) is a neighbour; with
                // stagger only six are, and the position check applies to the staggered layout
                // only.
                if (!stagger)
                    Assert.Equal(8, neighbors.Count);
                else
                {
                    // Row 5 is odd, so shifted right: its diagonal neighbours lie at x + 1.
                    Assert.Equal(6, neighbors.Count);
                    Assert.Contains(bricks[new IntVec2(6, 4)], neighbors);
                    Assert.DoesNotContain(bricks[new IntVec2(4, 4)], neighbors);
                    Assert.Equal(BrickManager.ORIGIN + new Vector2(220, 100), bricks[new IntVec2(5, 5)].Actor.Position);
                }
            }
        }

        [Fact]
        public void BrickCountersFollowAdditionsAndDestruction()
        {
            BrickManager manager = new BrickManager(false, new PhysicsSimulator());
            Brick scoring = new PlainBrick(10, true);
            manager.AddBrick(scoring, new IntVec2(0, 0));
            manager.AddBrick(new PlainBrick(0, true), new IntVec2(1, 0));
            // The first two bricks are breakable, so DestructibleBrickCnt is 2; only the first has
            // a non-zero value, so ScoringBrickCnt is 1, and the unbreakable brick counts in
            // neither.
            manager.AddBrick(new PlainBrick(0, false), new IntVec2(2, 0));
            Assert.Equal(2, manager.DestructibleBrickCnt);
            Assert.Equal(1, manager.ScoringBrickCnt);
            // Cell (2, 0) already holds a brick, so a second AddBrick there must throw.
            Assert.Throws<System.Exception>(() => manager.AddBrick(new PlainBrick(10, true), new IntVec2(2, 0)));

            manager.DestroyBrick(scoring);
            // Destroying the same brick twice lowers each counter by one only, from 2 to 1 and
            // from 1 to 0.
            manager.DestroyBrick(scoring);
            Assert.Equal(1, manager.DestructibleBrickCnt);
            Assert.Equal(0, manager.ScoringBrickCnt);
            Assert.False(manager.HasBrick(scoring.Actor));
            Assert.Null(manager.GetBrick(scoring.Actor));
            // A destroyed brick leaves the actor lookup at once but stays in destructingBricks;
            // the 0.6 s update passes its 0.5 s DestructionPeriod and clears it.
            Assert.Contains(scoring, GameHarness.Private<List<Brick>>(manager, "destructingBricks"));
            manager.Update(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(0.6)));
            Assert.Empty(GameHarness.Private<List<Brick>>(manager, "destructingBricks"));
        }

        [Fact]
        public void TheMultiplierRisesInBandsDecaysAndResetsWithALostLife()
        {
            ScoringSystem scoring = new ScoringSystem(1, 0);
            // At multiplier 1 the 50 points come back unchanged and raise the multiplier to 2; the
            // next 10 points come back as 20.
            Assert.Equal(50, scoring.AddScore(50, true));
            Assert.Equal(2, scoring.Multiplier);
            Assert.Equal(20, scoring.AddScore(10, true));
            // 1000 points with the flag false still leave the multiplier at 2, so only flagged
            // scores move it up.
            scoring.AddScore(1000, false);
            Assert.Equal(2, scoring.Multiplier);

            // Twenty seconds with no score decay the multiplier back to 1, and
            // SecondsSinceLastScore reads 20 to three decimal places.
            scoring.Update(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(20)));
            Assert.Equal(1, scoring.Multiplier);
            Assert.Equal(20, scoring.SecondsSinceLastScore, 3);

            scoring.AddScore(60, true);
            // The first LoseLife returns true and resets both the multiplier and its progress,
            // even after fresh points; the second returns false with Lives at 0.
            Assert.True(scoring.LoseLife());
            Assert.Equal(1, scoring.Multiplier);
            Assert.Equal(0, scoring.MultiplierProgress);
            Assert.False(scoring.LoseLife());
            Assert.Equal(0, scoring.Lives);
        }

        [Fact]
        public void EveryBrickKindSurvivesTheLevelFileFormat()
        {
            LevelDescription level = new LevelDescription
            {
                StaggerRows = true,
                BrickDescriptions = new List<BrickDescription>
                {
                    new ColoredBrickDescription { Position = new IntVec2(1, 2), BrickColor = Color.Tomato },
                    new ExplosiveBrickDescription { Position = new IntVec2(2, 2) },
                    new IndestructibleBrickDescription { Position = new IntVec2(3, 2) },
                    new OneWayBrickDescription { Position = new IntVec2(4, 2), Direction = OneWayBrickDescription.ArrowDirection.Down },
                    new SpikedBrickDescription { Position = new IntVec2(5, 2) },
                    new TwoHitBrickDescription { Position = new IntVec2(6, 2) },
                },
                BallPowerupDescriptions = new List<BallPowerupDescription> { new BallPowerupDescription { Type = BallPowerupDescription.BallPowerupType.FiftyPoint, Lifetime = 10 } },
                PaddlePowerupDescriptions = new List<PaddlePowerupDescription> { new PaddlePowerupDescription { Type = PaddlePowerupDescription.PaddlePowerupType.Catch } },
            };
            // The serializer is built for the base LevelDescription type, yet each derived brick
            // description must come back as its own class.
            XmlSerializer serializer = new XmlSerializer(typeof(LevelDescription));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, level);
            LevelDescription read = (LevelDescription)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.True(read.StaggerRows);
            // Compares the concrete types in list order, so a lost or reordered brick kind fails
            // here before any field is checked.
            Assert.Equal(level.BrickDescriptions.Select(b => b.GetType()), read.BrickDescriptions.Select(b => b.GetType()));
            Assert.Equal(new IntVec2(4, 2), read.BrickDescriptions[3].Position);
            Assert.Equal(Color.Tomato, ((ColoredBrickDescription)read.BrickDescriptions[0]).BrickColor);
            Assert.Equal(OneWayBrickDescription.ArrowDirection.Down, ((OneWayBrickDescription)read.BrickDescriptions[3]).Direction);
            Assert.Equal(10, read.BallPowerupDescriptions[0].Lifetime);
            Assert.Equal(PaddlePowerupDescription.PaddlePowerupType.Catch, read.PaddlePowerupDescriptions[0].Type);
        }

        [Fact]
        public void SettingsCycleBothWaysAndClonesCopyThem()
        {
            OneWayBrickDescription arrow = new OneWayBrickDescription { Position = new IntVec2(3, 4) };
            // From the default direction one step back lands on Down; two steps forward from there
            // reach Right, and one more reaches Up.
            arrow.PreviousSetting();
            Assert.Equal(OneWayBrickDescription.ArrowDirection.Down, arrow.Direction);
            arrow.NextSetting();
            arrow.NextSetting();
            Assert.Equal(OneWayBrickDescription.ArrowDirection.Right, arrow.Direction);
            // The clone carries the position and direction, but stepping it leaves the original at
            // Right, so the two share no setting.
            OneWayBrickDescription copy = (OneWayBrickDescription)arrow.Clone();
            copy.NextSetting();
            Assert.Equal(new IntVec2(3, 4), copy.Position);
            Assert.Equal(OneWayBrickDescription.ArrowDirection.Up, copy.Direction);
            Assert.Equal(OneWayBrickDescription.ArrowDirection.Right, arrow.Direction);

            ColoredBrickDescription colored = new ColoredBrickDescription { BrickColor = Color.YellowGreen };
            // Stepping forward from YellowGreen wraps around to AliceBlue, and stepping back
            // returns to YellowGreen, which the clone keeps.
            colored.NextSetting();
            Assert.Equal(Color.AliceBlue, colored.BrickColor);
            colored.PreviousSetting();
            Assert.Equal(Color.YellowGreen, ((ColoredBrickDescription)colored.Clone()).BrickColor);

            BallPowerupDescription powerup = new BallPowerupDescription { Lifetime = 60 };
            // Stepping forward from a lifetime of 60 wraps to 10, and stepping back returns to 60.
            powerup.NextSetting();
            Assert.Equal(10, powerup.Lifetime);
            powerup.PreviousSetting();
            Assert.Equal(60, powerup.Lifetime);
            // 45 is not one of the steps, yet stepping back from it lands on 30.
            powerup.Lifetime = 45;
            powerup.PreviousSetting();
            Assert.Equal(30, powerup.Lifetime);
        }
    }
}
