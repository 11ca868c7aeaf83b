using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;

namespace BrickBreaker.Menu
{
    /// <summary>
    /// Additive burst of many-coloured sparks for the fireworks after the last level: 150
    /// particles per release with a budget of 300, so two bursts can overlap during the 1.2
    /// second term.
    /// </summary>
    public class FireworkEmitter : CircleEmitter
    {
        public FireworkEmitter(ContentManager content)
        {
            BlendMode = BlendMode.Add;
            Budget = 300;
            ParticleTexture = content.Load<Texture2D>("particle");
            Radius = 5.0f;
            ReleaseColour = new VariableFloat3()
            {
                Value = new Vector3(0.6f, 0.6f, 0.6f),
                Variation = new Vector3(0.4f, 0.4f, 0.4f),
            };
            ReleaseQuantity = 150;
            ReleaseScale = new VariableFloat { Value = 8.0f, Variation = 3.0f };
            ReleaseSpeed = new VariableFloat { Value = 120.0f, Variation = 60.0f };
            Term = 1.2f;

            Modifiers.Add(new OpacityModifier() { Initial = 1.0f, Ultimate = 0.0f });

            Initialise();
            LoadContent(content);
        }
    }
}
