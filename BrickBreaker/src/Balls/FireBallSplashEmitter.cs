/*
 * Builds a ProjectMercury circle emitter for fire-ball splashes: it sets the emitter's settings,
 * adds an opacity fade, then initialises and loads content.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;

namespace BrickBreaker.Balls
{
    /// <summary>
    /// Additive fire-coloured splash where a fire ball hits something: 20 particles per release
    /// with a budget of 200, each living 0.4 seconds.
    /// </summary>
    public class FireBallSplashEmitter : CircleEmitter
    {
        public FireBallSplashEmitter(ContentManager content)
        {
            BlendMode = BlendMode.Add;
            // With 20 particles per release, a budget of 200 holds up to ten live splashes at
            // once.
            Budget = 200;
            ParticleTexture = content.Load<Texture2D>("fire_particle");
            Radius = 8.0f;
            ReleaseColour = new VariableFloat3()
            {
                Value = new Vector3(1, 0.75f, 0.0f),
                Variation = new Vector3(0, 0.2f, 0.0f),
            };
            ReleaseQuantity = 20;
            ReleaseScale = 5.0f;
            ReleaseSpeed = 60.0f;
            Term = 0.4f;

            // Particles fade only to 0.2 opacity, so they are still faintly visible when they
            // expire.
            Modifiers.Add(new OpacityModifier() { Initial = 1.0f, Ultimate = 0.2f });

            Initialise();
            LoadContent(content);
        }
    }
}
