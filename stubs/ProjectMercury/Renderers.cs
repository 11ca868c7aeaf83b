// Stand-in for the Mercury particle engine (see VariableFloat.cs): renderers.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Emitters;

namespace ProjectMercury.Renderers
{
    /// <summary>
    /// Draws an emitter's particles.
    /// </summary>
    public abstract class Renderer
    {
        public IGraphicsDeviceService GraphicsDeviceService;

        public virtual void LoadContent(ContentManager content)
        {
        }

        public abstract void RenderEmitter(Emitter emitter);
    }

    /// <summary>
    /// Draws every live particle with a sprite batch of its own: additive for BlendMode.Add,
    /// alpha-blended for BlendMode.Alpha.
    /// </summary>
    public class SpriteBatchRenderer : Renderer
    {
        private SpriteBatch spriteBatch;

        public override void LoadContent(ContentManager content)
        {
            spriteBatch = new SpriteBatch(GraphicsDeviceService.GraphicsDevice);
        }

        public override void RenderEmitter(Emitter emitter)
        {
            Texture2D texture = emitter.ParticleTexture;
            if (emitter.ActiveParticles.Count == 0 || texture == null)
                return;

            Vector2 origin = new Vector2(texture.Width / 2, texture.Height / 2);
            spriteBatch.Begin(SpriteSortMode.Deferred,
                emitter.BlendMode == BlendMode.Add ? BlendState.Additive : BlendState.AlphaBlend);
            foreach (Particle particle in emitter.ActiveParticles)
            {
                // A particle's scale is its size in pixels.
                spriteBatch.Draw(texture, particle.Position, null,
                    new Color(particle.Colour) * MathHelper.Clamp(particle.Opacity, 0, 1), 0, origin,
                    particle.Scale / texture.Width, SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }
    }

    /// <summary>
    /// MonoGame has no point sprites, so this draws as SpriteBatchRenderer does and loads no
    /// shader; ShaderContentPath is kept as set.
    /// </summary>
    public class PointSpriteRenderer : SpriteBatchRenderer
    {
        public string ShaderContentPath;
    }
}
