using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;

namespace BrickBreaker.Balls
{
    /// <summary>
    /// Configures a circular particle emitter for a spark burst. Each trigger releases 40
    /// additively blended orange particles from a radius of 20; they live 0.7 seconds and fade from
    /// full to 0.2 opacity.
    /// </summary>
    public class ExplosionSparkEmitter : CircleEmitter
    {
        public ExplosionSparkEmitter(ContentManager content)
        {
            BlendMode = BlendMode.Add;
            // A budget of 80 leaves room for two 40-particle releases alive at once.
            Budget = 80;
            ParticleTexture = content.Load<Texture2D>("fire_particle");
            Radius = 20.0f;
            ReleaseColour = new VariableFloat3()
            {
                Value = new Vector3(1, 0.75f, 0.0f),
                Variation = new Vector3(0, 0.2f, 0.0f),
            };
            ReleaseQuantity = 40;
            ReleaseScale = 6.0f;
            ReleaseSpeed = 100.0f;
            Term = 0.7f;

            Modifiers.Add(new OpacityModifier() { Initial = 1.0f, Ultimate = 0.2f });

            Initialise();
            LoadContent(content);

        }
    }
}
