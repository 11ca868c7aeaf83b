// Stand-in for the Mercury particle engine (see VariableFloat.cs): emitters.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Modifiers;

namespace ProjectMercury.Emitters
{
    /// <summary>
    /// One live particle.
    /// </summary>
    public class Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector3 Colour;
        public float Opacity;
        public float Scale;
        /// <summary>
        /// Seconds since release.
        /// </summary>
        public float Age;
    }

    /// <summary>
    /// Releases particles at a point in every direction, then moves and ages them, retiring each
    /// once it is Term seconds old. No more than Budget particles live at once.
    /// </summary>
    public class Emitter
    {
        protected static readonly Random Random = new Random();

        private List<Particle> particles = new List<Particle>();
        private List<Modifier> modifiers = new List<Modifier>();

        public int Budget;
        /// <summary>
        /// A particle's lifetime, in seconds.
        /// </summary>
        public float Term = 1;
        public int ReleaseQuantity = 1;
        public VariableFloat ReleaseSpeed;
        /// <summary>
        /// The particle's size in pixels.
        /// </summary>
        public VariableFloat ReleaseScale = 1;
        public VariableFloat ReleaseOpacity = 1;
        public VariableFloat3 ReleaseColour = Vector3.One;
        public Texture2D ParticleTexture;
        public BlendMode BlendMode = BlendMode.Alpha;

        public List<Modifier> Modifiers
        {
            get { return modifiers; }
        }

        /// <summary>
        /// The particles alive now.
        /// </summary>
        public IList<Particle> ActiveParticles
        {
            get { return particles; }
        }

        /// <summary>
        /// Makes room for Budget particles; call once the settings are in place.
        /// </summary>
        public void Initialise()
        {
            particles = new List<Particle>(Budget);
        }

        /// <summary>
        /// The emitters here set ParticleTexture themselves, so there is nothing more to load.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
        }

        /// <summary>
        /// Releases ReleaseQuantity particles at the position, as many as the budget leaves room
        /// for.
        /// </summary>
        public void Trigger(Vector2 position)
        {
            for (int i = 0; i < ReleaseQuantity && particles.Count < Budget; i++)
            {
                Vector2 offset, direction;
                GetReleaseOffset(out offset, out direction);

                Particle particle = new Particle();
                particle.Position = position + offset;
                particle.Velocity = direction * ReleaseSpeed.Sample(Random);
                particle.Colour = ReleaseColour.Sample(Random);
                particle.Opacity = ReleaseOpacity.Sample(Random);
                particle.Scale = ReleaseScale.Sample(Random);
                particles.Add(particle);
            }
        }

        /// <summary>
        /// Where a new particle starts, relative to the trigger point, and the way it moves.
        /// </summary>
        protected virtual void GetReleaseOffset(out Vector2 offset, out Vector2 direction)
        {
            float angle = (float)(Random.NextDouble() * MathHelper.TwoPi);
            offset = Vector2.Zero;
            direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        /// <summary>
        /// Moves and ages the particles, retires those past Term and applies the modifiers.
        /// </summary>
        public void Update(float elapsedSeconds)
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle particle = particles[i];
                particle.Age += elapsedSeconds;
                if (particle.Age >= Term)
                {
                    particles.RemoveAt(i);
                    continue;
                }

                particle.Position += particle.Velocity * elapsedSeconds;
                foreach (Modifier modifier in modifiers)
                    modifier.Process(particle, particle.Age / Term);
            }
        }
    }

    /// <summary>
    /// Releases particles within a circle round the trigger point, moving outward.
    /// </summary>
    public class CircleEmitter : Emitter
    {
        public float Radius;

        protected override void GetReleaseOffset(out Vector2 offset, out Vector2 direction)
        {
            base.GetReleaseOffset(out offset, out direction);
            offset = direction * Radius * (float)Random.NextDouble();
        }
    }
}
