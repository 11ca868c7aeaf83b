using System;
using System.Collections.Generic;
using System.Linq;

using BrickBreaker.Levels;
using BrickBreaker.Physics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Toolbox;

namespace BrickBreaker.Bricks
{
    /// <summary>
    /// A brick manager.
    /// </summary>
    public class BrickManager
    {
        /// <summary>
        /// The field dimensions.
        /// </summary>
        public const int FIELD_X_DIM = 20;
        public const int FIELD_Y_DIM = 26;

        /// <summary>
        /// The position of the brick field.
        /// </summary>
        public static readonly Vector2 ORIGIN = new Vector2(160, 110);

        // Flags.
        private bool staggerRows;

        // Reference to simulator.
        private PhysicsSimulator physicsSimulator;

        // Bricks in the field.
        private Brick[,] brickField;

        // Bricks by position.
        private Dictionary<Brick, IntVec2> brickPositions;

        // Bricks by boxes.
        private Dictionary<Box, Brick> bricksByBox;

        // Number of destructible bricks and destructible scoring bricks.
        private int destructibleBrickCnt;
        private int scoringBrickCnt;

        // Bricks undergoing destruction.
        private List<Brick> destructingBricks;

        /// <summary>
        /// The number of destructible bricks.
        /// </summary>
        public int DestructibleBrickCnt
        {
            get
            {
                return destructibleBrickCnt;
            }
        }

        /// <summary>
        /// The number of destructible scoring bricks.
        /// </summary>
        public int ScoringBrickCnt
        {
            get
            {
                return scoringBrickCnt;
            }
        }

        /// <summary>
        /// Creates a new brick manager.
        /// </summary>
        /// <param name="staggerRows">
        /// Flag indicating whether rows in odd-numbered positions are staggered.
        /// If true, rows in odd-numbered positions are staggered; if false, all rows are uniform.
        /// </param>
        /// <param name="physicsSimulator">
        /// The physics simulator.
        /// </param>
        public BrickManager(bool staggerRows, PhysicsSimulator physicsSimulator)
        {
            this.staggerRows = staggerRows;
            this.physicsSimulator = physicsSimulator;
            this.brickField = new Brick[FIELD_X_DIM, FIELD_Y_DIM];
            this.brickPositions = new Dictionary<Brick, IntVec2>();
            this.bricksByBox = new Dictionary<Box, Brick>();
            this.destructibleBrickCnt = 0;
            this.scoringBrickCnt = 0;
            this.destructingBricks = new List<Brick>();
        }

        /// <summary>
        /// Adds a brick to the field.
        /// </summary>
        /// <param name="brick">
        /// The brick.
        /// </param>
        /// <param name="position">
        /// The position of the brick.
        /// </param>
        public void AddBrick(Brick brick, IntVec2 position)
        {
            // Precondition checks.
            if (brickPositions.ContainsKey(brick)) throw new Exception("brick already present");
            // The occupancy check indexes the array before the range checks run, so an
            // out-of-range position raises IndexOutOfRangeException rather than the range messages
            // below.
            if (brickField[position.X, position.Y] != null) throw new Exception("brick position in use");
            if (position.X < 0 || position.X >= FIELD_X_DIM) throw new Exception("x out of range");
            if (position.Y < 0 || position.Y >= FIELD_Y_DIM) throw new Exception("y out of range");

            // Cache values.
            brickField[position.X, position.Y] = brick;
            brickPositions.Add(brick, position);
            // Every brick is entered in all three maps here and removed from all three in
            // RemoveBrick; the maps must stay in step or lookups by box and by position disagree.
            bricksByBox.Add(brick.Actor, brick);

            // Set the brick's position; odd rows of a staggered field shift right by half a brick.
            if (staggerRows && (position.Y % 2 == 1)) brick.Actor.Position = 
                ORIGIN + new Vector2(Brick.WIDTH * position.X + Brick.WIDTH / 2, Brick.HEIGHT * position.Y);
            else brick.Actor.Position = ORIGIN + new Vector2(Brick.WIDTH * position.X, Brick.HEIGHT * position.Y);

            // Register box with physics simulator.
            physicsSimulator.AddBox(brick.Actor);

            // Increment counters if necessary.
            if (brick.IsBreakable) destructibleBrickCnt++;
            // A brick can count toward both totals, one of them, or neither; RemoveBrick undoes
            // exactly the same two tests.
            if (brick.ScoringValue > 0) scoringBrickCnt++;
        }

        /// <summary>
        /// Checks if there is a brick associated with a box.
        /// </summary>
        /// <param name="box">
        /// The box.
        /// </param>
        /// <returns>
        /// True if there is a brick associated with the specified box, false otherwise.
        /// </returns>
        public bool HasBrick(Box box)
        {
            return bricksByBox.ContainsKey(box);
        }

        /// <summary>
        /// Gets the brick associated with a box, if any.
        /// </summary>
        /// <param name="box">
        /// The box.
        /// </param>
        /// <returns>
        /// The brick associated with the specified box, or null if there is no such
        /// brick.
        /// </returns>
        public Brick GetBrick(Box box)
        {
            if (!bricksByBox.ContainsKey(box)) return null;
            return bricksByBox[box];
        }

        /// <summary>
        /// Gets the brick at a particular position, if any.
        /// </summary>
        /// <param name="position">
        /// The position.
        /// </param>
        /// <returns>
        /// The brick at the specified position, or null if there is no such brick.
        /// </returns>
        private Brick GetBrickAt(IntVec2 position)
        {
            // Positions off the field yield null, which lets GetNeighbors probe edge cells without
            // its own bounds checks.
            if (position.X < 0 || position.X >= brickField.GetLength(0)) return null;
            if (position.Y < 0 || position.Y >= brickField.GetLength(1)) return null;
            return brickField[position.X, position.Y];
        }

        /// <summary>
        /// Gets a collection of the neighbors of a brick.
        /// </summary>
        /// <param name="brick">
        /// The brick.
        /// </param>
        /// <returns>
        /// The collection of neighbors.
        /// </returns>
        public ICollection<Brick> GetNeighbors(Brick brick)
        {
            // List of neighbors found so far.
            List<Brick> neighbors = new List<Brick>();

            // Get the position of the indicated brick.
            IntVec2 pos = brickPositions[brick];

            // Check each adjacent position for neighbors.
            Brick neighbor;
            // With staggered rows each brick has six neighbours: the four orthogonal cells plus
            // two diagonals on whichever side the row is shifted toward.
            if (staggerRows)
            {
                // Staggered rows.
                neighbor = GetBrickAt(pos + new IntVec2(-1, 0)); if (neighbor != null) neighbors.Add(neighbor);
                neighbor = GetBrickAt(pos + new IntVec2(0, -1)); if (neighbor != null) neighbors.Add(neighbor);
                neighbor = GetBrickAt(pos + new IntVec2(1, 0)); if (neighbor != null) neighbors.Add(neighbor);
                neighbor = GetBrickAt(pos + new IntVec2(0, 1)); if (neighbor != null) neighbors.Add(neighbor);
                // An odd row is shifted right, so its diagonal neighbours lie at x + 1 in the rows
                // above and below; an even row reaches them at x - 1.
                if (pos.Y % 2 == 1)
                {
                    neighbor = GetBrickAt(pos + new IntVec2(1, 1)); if (neighbor != null) neighbors.Add(neighbor);
                    neighbor = GetBrickAt(pos + new IntVec2(1, -1)); if (neighbor != null) neighbors.Add(neighbor);
                }
                else
                {
                    neighbor = GetBrickAt(pos + new IntVec2(-1, -1)); if (neighbor != null) neighbors.Add(neighbor);
                    neighbor = GetBrickAt(pos + new IntVec2(-1, 1)); if (neighbor != null) neighbors.Add(neighbor);
                }
            }
            else
            {
                // Uniform rows.
                neighbor = GetBrickAt(pos + new IntVec2(-1, -1)); if (neighbor != null) neighbors.Add(neighbor);
                neighbor = GetBrickAt(pos + new IntVec2(-1, 0)); if (neighbor != null) neighbors.Add(neighbor);
                neighbor = GetBrickAt(pos + new IntVec2(0, -1)); if (neighbor != null) neighbors.Add(neighbor);
                neighbor = GetBrickAt(pos + new IntVec2(1, 1)); if (neighbor != null) neighbors.Add(neighbor);
                neighbor = GetBrickAt(pos + new IntVec2(1, 0)); if (neighbor != null) neighbors.Add(neighbor);
                neighbor = GetBrickAt(pos + new IntVec2(0, 1)); if (neighbor != null) neighbors.Add(neighbor);
                neighbor = GetBrickAt(pos + new IntVec2(-1, 1)); if (neighbor != null) neighbors.Add(neighbor);
                neighbor = GetBrickAt(pos + new IntVec2(1, -1)); if (neighbor != null) neighbors.Add(neighbor);
            }

            // Return the list of neighbors.
            return neighbors;
        }

        /// <summary>
        /// Destroys a brick.
        /// </summary>
        /// <param name="brick">
        /// The brick.
        /// </param>
        public void DestroyBrick(Brick brick)
        {
            // Check whether brick is already destructing.
            if (destructingBricks.Contains(brick)) return;

            // Remove the brick from the field and add it to the destruction list.
            RemoveBrick(brick);
            // Once removed from the field the brick no longer collides or counts, but it stays in
            // this list, drawing and updating its destruction state until its timer runs out.
            destructingBricks.Add(brick);
        }

        /// <summary>
        /// Removes a brick from the field.
        /// </summary>
        /// <param name="brick">
        /// The brick to remove.
        /// </param>
        private void RemoveBrick(Brick brick)
        {
            // Preconditions checks.
            if (!brickPositions.ContainsKey(brick)) throw new Exception("brick not present");

            // Delete cached data.
            IntVec2 pos = brickPositions[brick];
            brickField[pos.X, pos.Y] = null;
            brickPositions.Remove(brick);
            bricksByBox.Remove(brick.Actor);
            physicsSimulator.RemoveBox(brick.Actor);

            // Decrement counters if necessary.
            if (brick.IsBreakable) destructibleBrickCnt--;
            if (brick.ScoringValue > 0) scoringBrickCnt--;
        }

        /// <summary>
        /// Updates the brick manager, updating any bricks it contains.
        /// </summary>
        /// <param name="gameTime">
        /// The game time.
        /// </param>
        public void Update(GameTime gameTime)
        {
            // Update normal bricks.
            foreach (var brick in brickField) { if (brick != null) brick.UpdateNormalState(gameTime); }

            // Update destructing bricks and remove those that have disappeared.
            List<Brick> doneDestructing = new List<Brick>();
            foreach (Brick brick in destructingBricks)
            {
                brick.UpdateDestructionState(gameTime);
                // A brick is dropped only once its timer exceeds the period, so it gets at least
                // one update past the full destruction time.
                if (brick.DestructionTimer.TotalSeconds > brick.DestructionPeriod)
                    doneDestructing.Add(brick);
            }
            foreach (Brick brick in doneDestructing) destructingBricks.Remove(brick);
        }

        /// <summary>
        /// Draws the brick manager, rendering all bricks contained within it.
        /// </summary>
        /// <param name="spriteBatch">
        /// The sprite batch used to render textures.
        /// </param>
        /// <param name="gameTime">
        /// The game time.
        /// </param>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Draw normal bricks.
            foreach (Brick brick in brickField) if (brick != null) brick.DrawNormalState(spriteBatch, gameTime);

            // Draw destructing bricks.
            foreach (Brick brick in destructingBricks) brick.DrawDestructionState(spriteBatch, gameTime);
        }
    }
}
