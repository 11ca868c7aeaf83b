// Stand-in for the Mercury particle engine (see VariableFloat.cs): modifiers, which change each
// particle over its life.
using Microsoft.Xna.Framework;
using ProjectMercury.Emitters;

namespace ProjectMercury.Modifiers
{
    /// <summary>
    /// Changes a particle by its age, a fraction of its term from 0 to 1.
    /// </summary>
    public abstract class Modifier
    {
        public abstract void Process(Particle particle, float age);
    }

    /// <summary>
    /// Fades a particle from Initial to Ultimate opacity over its life.
    /// </summary>
    public class OpacityModifier : Modifier
    {
        public float Initial;
        public float Ultimate;

        public override void Process(Particle particle, float age)
        {
            particle.Opacity = MathHelper.Lerp(Initial, Ultimate, age);
        }
    }

    /// <summary>
    /// Sizes a particle from InitialScale to UltimateScale pixels over its life.
    /// </summary>
    public class ScaleModifier : Modifier
    {
        public float InitialScale;
        public float UltimateScale;

        public override void Process(Particle particle, float age)
        {
            particle.Scale = MathHelper.Lerp(InitialScale, UltimateScale, age);
        }
    }
}
