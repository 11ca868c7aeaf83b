/*
 * Runs a standard solo level. It loads the scoreboard, start splash and gameplay music, then draws
 * the scoreboard over the base level drawing. On each level-state check, losing every ball costs a
 * life and either respawns a ball or ends the game. Clearing every scoring brick completes the
 * level. When building the level, the described powerups are handed out at random, one per brick,
 * to colored and two-hit bricks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProjectMercury;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BrickBreaker.Audio;
using Toolbox;
using BrickBreaker.Storage;
using BrickBreaker.Bricks;
using BrickBreaker.Powerups;

namespace BrickBreaker.Levels {
	public class StandardSoloLevelScreen : SoloLevelScreen {
		#region Scoreboard
		private StandardScoreboard scoreboard;
		#endregion

		#region Textures
		private Texture2D startSplash;

		protected override Texture2D StartSplash {
			get {
				return this.startSplash;
			}
		}
		#endregion

		#region Init / Load / Unload
		public StandardSoloLevelScreen(string id, string title)
			: this(id, title, null) {
		}

		public StandardSoloLevelScreen(string id, string title, ProgressDescription? progressDescription)
			: base(id, title, progressDescription) {
		}

		public override void LoadContent() {
			base.LoadContent();

			this.scoreboard = new StandardScoreboard(this.Title, this.ScoringSystem, ScreenManager.Content);

			// HUD
			this.startSplash = ContentManager.Load<Texture2D>("Scoreboard/standard_start_splash");

			// The stored volume setting is divided by ten, so a setting of 7 plays at 0.7.
			AudioService.PlayBackgroundMusic(BrickBreakerAudioManager.BackgroundMusicPreset.StandardGameplay, StorageService.MusicVolume / 10.0f, true);

			// Make sure all the memory for the previous level is released
			GC.Collect();
		}
		#endregion

		#region Logic
		public override void Draw(GameTime gameTime) {
			base.Draw(gameTime);

			// Scoreboard
			ScreenManager.SpriteBatch.Begin();

			// Drawn in its own batch after the base level so the scoreboard sits on top, at a
			// fixed screen point.
			this.scoreboard.Draw(new Vector2(950, 100), ScreenManager.SpriteBatch);

			ScreenManager.SpriteBatch.End();
		}

		protected override void UpdateLevelState() {
			if (BallManager.BallCount < 1) {
				// Out of balls!
				this.AllBallsLostCnt += 1;
				// sometimes we get to continue playing

				if (this.ScoringSystem.LoseLife()) {
					AudioService.PlaySound("lose_ball");
					SpawnNewBall();
				} else {
					ShowGameOver();
				}
			} else {
				// Check for victory
				if (BrickManager.ScoringBrickCnt == 0) {
					ShowLevelComplete();
				}
			}
		}
		#endregion

		#region Level building
		private static Random rng = new Random();

		/// <summary>
		/// With 10 colored or two-hit bricks and 3 powerups, 3 of those bricks chosen at random
		/// receive one powerup each and the other 7 get none. Any powerups beyond the number of
		/// eligible bricks go unused.
		/// </summary>
		protected override void BuildLevel() {
			Dictionary<Brick, IntVec2> bricks = GetBricksFromDescription(LevelDescription);

			List<Powerup> powerups = new List<Powerup>();
			foreach (BallPowerup powerup in GetBallPowerupsFromDescription(LevelDescription)) {
				powerups.Add(powerup);
			}
			foreach (PaddlePowerup powerup in GetPaddlePowerupsFromDescription(LevelDescription)) {
				powerups.Add(powerup);
			}

			// Randomly assign Powerups to colored and two-hit bricks

			// Get all bricks
			List<Brick> brickList = new List<Brick>(bricks.Keys);

			// First add all bricks that are neither colored nor two-hit
			foreach (Brick brick in bricks.Keys) {
				if (!(brick is ColoredBrick) &&
					!(brick is TwoHitBrick)) {
					BrickManager.AddBrick(brick, bricks[brick]);
					brickList.Remove(brick);
				}
			}

			// Then add any powerups
			while (brickList.Count > 0 && powerups.Count > 0) {
				// Both the brick and the powerup are picked at random and removed, so no brick
				// receives two powerups and no powerup is placed twice.
				int brickIndex = rng.Next(brickList.Count);
				Brick brick = brickList[brickIndex];
				brickList.RemoveAt(brickIndex);

				int powerupIndex = rng.Next(powerups.Count);
				brick.Powerup = powerups[powerupIndex];
				powerups.RemoveAt(powerupIndex);

				BrickManager.AddBrick(brick, bricks[brick]);
			}

			// Add remaining bricks
			foreach (Brick brick in brickList) {
				BrickManager.AddBrick(brick, bricks[brick]);
			}
		}
		#endregion
	}
}
