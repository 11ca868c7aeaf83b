/*
 * Configures a Mercury circle emitter for white, additively blended fragment bursts whose spread,
 * particle count and speed follow a ball's size. The constructor fixes colour, scale, lifetime and
 * a budget of 500 particles, adds a fade-out modifier, then calls Initialise and LoadContent.
 * Setting Size afterwards replaces Radius, ReleaseQuantity and ReleaseSpeed, so the constructor's
 * speed of 10 only holds until the first size is assigned.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Modifiers;
using ProjectMercury.Emitters;
#endregion

namespace BrickBreaker.Balls
{
    /// <summary>
    /// Extends the CircleEmitter from Mercury to hard-code certain values
    /// for our destruction fragments. Also handles scaling based on ball size.
    /// </summary>
    public class DestructionFragmentEmitter : CircleEmitter
    {
        #region Fields

        private Ball.Size size;
        public Ball.Size Size
        {
            get { return size; }
            set
            {
                size = value;
                switch (size)
                {
                    case Ball.Size.Small:
                        Radius = Ball.SMALL_RADIUS;
                        break;
                    case Ball.Size.Normal:
                        Radius = Ball.NORMAL_RADIUS;
                        break;
                    case Ball.Size.Large:
                        Radius = Ball.LARGE_RADIUS;
                        break;
                    default:
                        // size has already been stored at this point, so an unknown value throws
                        // with Size changed but Radius, quantity and speed left as they were.
                        throw new Exception("ball size");
                }
                // Both values derive from the radius just chosen; the integer division truncates,
                // so a radius of 10 would give 150 particles and a speed of 5 * (10 / 4) = 10.
                ReleaseQuantity = 15*(int)Radius;
                ReleaseSpeed = 5 * ((int)Radius / 4);
            }
        }
        #endregion

        #region Initializers

        /// <summary>
        /// Constructor. Loads particle texture and sets various fields.
        /// </summary>
        /// <param name="content"></param>
        public DestructionFragmentEmitter(ContentManager content)
            : base()
        {
            BlendMode = ProjectMercury.BlendMode.Add;
            Budget = 500;


            ParticleTexture = content.Load<Texture2D>("particle");
            ReleaseColour = new ProjectMercury.VariableFloat3 {
                    Value = new Vector3(1f, 1f, 1f), Variation = Vector3.Zero };

            ReleaseScale = new ProjectMercury.VariableFloat { Value = 6f, Variation = .333f };
            ReleaseSpeed = 10f;
            Term = .7f;
            // Each particle starts fully opaque and fades to 0.2 over its Term.
            Modifiers.Add(new OpacityModifier() { Initial = 1.0f, Ultimate = 0.2f });
            Initialise();

            LoadContent(content);
        }
        #endregion


    }
}
