// Stand-in for the Mercury particle engine (ProjectMercury), which no package registry serves: a
// small working replacement written from the game's calls alone.
using System;
using Microsoft.Xna.Framework;

namespace ProjectMercury
{
    /// <summary>
    /// A float that each release draws as Value plus or minus up to Variation.
    /// </summary>
    public struct VariableFloat
    {
        public float Value;
        public float Variation;

        public static implicit operator VariableFloat(float value)
        {
            return new VariableFloat { Value = value, Variation = 0 };
        }

        internal float Sample(Random random)
        {
            return Value + Variation * (2 * (float)random.NextDouble() - 1);
        }
    }

    /// <summary>
    /// A vector, such as a colour, whose components each draw Value plus or minus up to
    /// Variation.
    /// </summary>
    public struct VariableFloat3
    {
        public Vector3 Value;
        public Vector3 Variation;

        public static implicit operator VariableFloat3(Vector3 value)
        {
            return new VariableFloat3 { Value = value, Variation = Vector3.Zero };
        }

        internal Vector3 Sample(Random random)
        {
            return Value + Variation * new Vector3(
                2 * (float)random.NextDouble() - 1,
                2 * (float)random.NextDouble() - 1,
                2 * (float)random.NextDouble() - 1);
        }
    }

    /// <summary>
    /// How particles are blended onto the frame: added to it, or laid over it by their opacity.
    /// </summary>
    public enum BlendMode
    {
        Add,
        Alpha,
    }
}
