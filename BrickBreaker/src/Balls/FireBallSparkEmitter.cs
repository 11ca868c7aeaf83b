/*
 * Configures a Mercury circle emitter for orange-to-yellow, additively blended sparks, with their
 * spread and count following a ball's size. The constructor fixes colour, opacity, scale, speed,
 * lifetime and a budget of 500 particles, adds a fade-out modifier, then initialises and loads
 * content. Setting Size afterwards replaces Radius and ReleaseQuantity, overriding the
 * constructor's quantity of 2, while the speed of 40 is never changed by size.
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
    /// for our fire sparks. Also handles scaling based on ball size.
    /// </summary>
    public class FireBallSparkEmitter : CircleEmitter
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
                        // size is assigned before this check, so an unknown value throws with Size
                        // already changed but Radius and quantity untouched.
                        throw new Exception("ball size");                        
                }
                // Integer division: a radius of 10 would release 10 / 4 = 2 sparks, and any radius
                // below 4 releases none.
                ReleaseQuantity = (int)Radius/4;
            }
        }
        #endregion

        #region Initializers

        /// <summary>
        /// Constructor. Loads particle texture and sets various fields.
        /// </summary>
        /// <param name="content"></param>
        public FireBallSparkEmitter(ContentManager content)
            :base()
        {
            BlendMode = ProjectMercury.BlendMode.Add;
            Budget = 500;

            ParticleTexture = content.Load<Texture2D>("fire_particle");

            ReleaseColour = new ProjectMercury.VariableFloat3 {
                Value = new Vector3(1f, 3f / 4f, 0f), Variation = new Vector3(0f, .2f, 0f) };
            ReleaseOpacity = 1f;
            ReleaseQuantity = 2;
            ReleaseScale = 4f;
            ReleaseSpeed = 40f;
            Term = .35f;
            // Sparks start fully opaque and fade to 0.2 over their Term.
            Modifiers.Add(new OpacityModifier() { Initial = 1.0f, Ultimate = 0.2f });
            Initialise();

            LoadContent(content);
        }
        #endregion
    }
}
