/*
 * Drives a particle trail effect whose particle texture follows the ball size, with one texture
 * loaded per size up front. The constructor sets the emitter's colour, release quantity and term,
 * then builds the scale and opacity modifiers. Only after that does it assign Size, whose setter
 * swaps the texture and rescales the particles. It then calls Initialise and LoadContent last,
 * once every setting is in place.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;

namespace BrickBreaker.Balls
{
    public class ThroughBallTrailEmitter : Emitter
    {
        private Ball.Size size;
        public Ball.Size Size
        {
            get { return size; }
            // Setting the size also swaps the texture and rescales the particles, which shrink
            // from 90% to 5% of the texture width. This relies on scaleModifier already existing.
            set
            {
                size = value;
                ParticleTexture = textures[size];
                // The scale follows the texture width, so a 20-pixel-wide texture gives particles
                // that shrink from 18 to 1.
                scaleModifier.InitialScale = 0.90f * textures[size].Width;
                scaleModifier.UltimateScale = 0.05f * textures[size].Width;
            }
        }

        /// <summary>
        /// Only Small, Normal and Large are loaded here, so the Size setter's indexing needs the
        /// size to be one of these three.
        /// </summary>
        private Dictionary<Ball.Size, Texture2D> textures;

        private ScaleModifier scaleModifier;
        private OpacityModifier opacityModifier;

        public ThroughBallTrailEmitter(ContentManager content)
            : base()
        {
            textures = new Dictionary<Ball.Size, Texture2D>();
            textures[Ball.Size.Small] = 
                content.Load<Texture2D>("Balls/through_small");
            textures[Ball.Size.Normal] =
                content.Load<Texture2D>("Balls/through_normal");
            textures[Ball.Size.Large] =
                content.Load<Texture2D>("Balls/through_large");

            BlendMode = BlendMode.Alpha;

            Budget = 1000;

            ReleaseColour = new Vector3(1, 1, 1);
            ReleaseQuantity = 1;
            Term = 0.5f;

            scaleModifier = new ScaleModifier();
            Modifiers.Add(scaleModifier);

            opacityModifier = new OpacityModifier();
            // The opacity modifier fades each particle from 0.65 to 0.05 over its life.
            opacityModifier.Initial = 0.65f;
            opacityModifier.Ultimate = 0.05f;
            Modifiers.Add(opacityModifier);

            // Must be set after scaleModifier is created, because the Size setter writes to it.
            Size = Ball.Size.Normal;

            Initialise();
            LoadContent(content);
        }

    }
}
