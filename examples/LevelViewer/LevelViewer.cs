/*
 * Reads one level file into a LevelDescription with XmlSerializer, loads each brick's content,
 * builds one description for every ball and paddle powerup kind, and sets up a palette.
 * LoadContent must finish before Update or Draw, since both use the level, the selected brick and
 * the palette it fills. Each frame Update checks the keys and Draw paints the bricks, the powerup
 * icons with their counts in the level, and the palette, all in one sprite batch pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BrickBreakerSharedTypes;

namespace LevelViewer
{
    /// <summary>
    /// An editor's part of the shared-types library: shows one shipped level's bricks, one of each
    /// powerup description with the number of them in the level, and a palette whose selected
    /// colour is the first colored brick's. Space steps that brick's colour; Escape quits.
    /// </summary>
    public class LevelViewer : Game
    {
        #region Fields

        /// <summary>
        /// Passed to every brick's Draw as the offset of the brick field, so the grid starts at
        /// (160, 40) in the 1280 by 720 window.
        /// </summary>
        private static readonly Vector2 FIELD_ORIGIN = new Vector2(160, 40);

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private string levelPath;

        private LevelDescription level;
        private ColoredBrickDescription selectedBrick;
        private List<BallPowerupDescription> ballPowerups;
        private List<PaddlePowerupDescription> paddlePowerups;
        private ColorPallete pallete;
        /// <summary>
        /// The previous frame's keys, so Space acts only on the frame it goes down: holding it for
        /// many frames steps the brick once.
        /// </summary>
        private KeyboardState lastKeyboardState;

        #endregion

        #region Initialization

        public LevelViewer(string levelPath)
        {
            this.levelPath = levelPath;
            Content.RootDirectory = "Content";
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // The using block closes the file once deserialising ends, before any content is
            // loaded.
            using (FileStream file = File.OpenRead(levelPath))
                level = (LevelDescription)new XmlSerializer(typeof(LevelDescription)).Deserialize(file);
            foreach (BrickDescription brick in level.BrickDescriptions)
                brick.LoadContent(Content);
            // The level must hold at least one ColoredBrickDescription, since First throws when
            // there is none.
            selectedBrick = level.BrickDescriptions.OfType<ColoredBrickDescription>().First();

            ballPowerups = new List<BallPowerupDescription>();
            // One description per enum value, whatever the level holds, so every kind gets an icon
            // even when its count is 0.
            foreach (BallPowerupDescription.BallPowerupType type in Enum.GetValues(typeof(BallPowerupDescription.BallPowerupType)))
                ballPowerups.Add(new BallPowerupDescription { Type = type });
            paddlePowerups = new List<PaddlePowerupDescription>();
            foreach (PaddlePowerupDescription.PaddlePowerupType type in Enum.GetValues(typeof(PaddlePowerupDescription.PaddlePowerupType)))
                paddlePowerups.Add(new PaddlePowerupDescription { Type = type });
            foreach (BallPowerupDescription powerup in ballPowerups)
                powerup.LoadContent(Content, GraphicsDevice);
            foreach (PaddlePowerupDescription powerup in paddlePowerups)
                powerup.LoadContent(Content, GraphicsDevice);

            pallete = new ColorPallete(Content, GraphicsDevice);
            // The palette starts on the selected brick's colour and is set again after each Space
            // press.
            pallete.SelectedColor = selectedBrick.BrickColor;
        }

        #endregion

        #region Update and Draw

        protected override void Update(GameTime gameTime)
        {
            KeyboardState keyboardState = Keyboard.GetState();
            if (keyboardState.IsKeyDown(Keys.Escape))
                Exit();
            if (keyboardState.IsKeyDown(Keys.Space) && lastKeyboardState.IsKeyUp(Keys.Space))
            {
                selectedBrick.NextSetting();
                // Read after NextSetting so the palette shows the brick's new colour, not the old
                // one.
                pallete.SelectedColor = selectedBrick.BrickColor;
            }
            lastKeyboardState = keyboardState;

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            foreach (BrickDescription brick in level.BrickDescriptions)
                brick.Draw(spriteBatch, FIELD_ORIGIN);

            // Each icon with the number of its kind in the level; ball powerups show their
            // lifetime dots below.
            for (int i = 0; i < ballPowerups.Count; i++)
                ballPowerups[i].Draw(new Vector2(40 + 80 * i, 400), level.BallPowerupDescriptions.Count(
                    d => d.Type == ballPowerups[i].Type), spriteBatch);
            // Icons sit 80 pixels apart from x = 40, so paddle kind 2 is drawn at (200, 480);
            // Count runs at once, so the lambda sees the current i.
            for (int i = 0; i < paddlePowerups.Count; i++)
                paddlePowerups[i].Draw(new Vector2(40 + 80 * i, 480), level.PaddlePowerupDescriptions.Count(
                    d => d.Type == paddlePowerups[i].Type), spriteBatch);

            pallete.Draw(new Vector2(150, 560), spriteBatch);

            spriteBatch.End();
            base.Draw(gameTime);
        }

        #endregion
    }

    public static class Program
    {
        /// <summary>
        /// Shows the level file given, or the first standard level.
        /// </summary>
        public static void Main(string[] args)
        {
            // Without an argument the default path is resolved against the working directory.
            using (LevelViewer viewer = new LevelViewer(args.Length > 0 ? args[0] : "Content/Levels/level_1_1.xml"))
                viewer.Run();
        }
    }
}
