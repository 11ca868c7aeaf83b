using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Toolbox
{
    /// <summary>
    /// Builds simple shape textures pixel by pixel. Pixels outside the shape are transparent.
    /// </summary>
    public static class Drawing2DHelper
    {
        #region Rectangles

        /// <summary>
        /// Creates a rectangle of the given size filled with one colour.
        /// </summary>
        public static Texture2D CreateRectangleTexture(GraphicsDevice graphicsDevice, int width, int height,
            Color color)
        {
            return CreateRectangleTexture(graphicsDevice, width, height, 0, 0, 0, color, color);
        }

        /// <summary>
        /// Creates a filled rectangle with a border along its edges. Going inward from an edge, the
        /// border fades in from transparent over borderOuterTransitionWidth pixels, is solid for
        /// borderWidth pixels, then blends into the fill colour over borderInnerTransitionWidth
        /// pixels.
        /// </summary>
        public static Texture2D CreateRectangleTexture(GraphicsDevice graphicsDevice, int width, int height,
            int borderWidth, int borderInnerTransitionWidth, int borderOuterTransitionWidth,
            Color color, Color borderColor)
        {
            Color[] data = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Distance in whole pixels from the nearest edge; the edge pixels are 0.
                    int edgeDistance = Math.Min(Math.Min(x, width - 1 - x), Math.Min(y, height - 1 - y));
                    data[y * width + x] = GetBandColor(edgeDistance, borderWidth, borderInnerTransitionWidth,
                        borderOuterTransitionWidth, color, borderColor);
                }
            }
            return CreateTexture(graphicsDevice, width, height, data);
        }

        #endregion

        #region Circles and Ellipses

        /// <summary>
        /// Creates a filled ellipse in a texture 2 * xRadius wide and 2 * yRadius high.
        /// </summary>
        public static Texture2D CreateEllipseTexture(GraphicsDevice graphicsDevice, int xRadius, int yRadius,
            Color color)
        {
            int width = 2 * xRadius, height = 2 * yRadius;
            Color[] data = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Pixel centres are tested against the ellipse equation.
                    float dx = (x + 0.5f - xRadius) / xRadius;
                    float dy = (y + 0.5f - yRadius) / yRadius;
                    data[y * width + x] = dx * dx + dy * dy <= 1 ? color : Color.Transparent;
                }
            }
            return CreateTexture(graphicsDevice, width, height, data);
        }

        /// <summary>
        /// Creates a filled circle in a texture 2 * radius square, with a border banded as in
        /// CreateRectangleTexture, measured inward from the circle's edge.
        /// </summary>
        public static Texture2D CreateCircleTexture(GraphicsDevice graphicsDevice, int radius,
            int borderWidth, int borderInnerTransitionWidth, int borderOuterTransitionWidth,
            Color color, Color borderColor)
        {
            int size = 2 * radius;
            Color[] data = new Color[size * size];
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    Vector2 offset = new Vector2(x + 0.5f - radius, y + 0.5f - radius);
                    float edgeDistance = radius - offset.Length();
                    data[y * size + x] = edgeDistance < 0 ? Color.Transparent :
                        GetBandColor((int)edgeDistance, borderWidth, borderInnerTransitionWidth,
                            borderOuterTransitionWidth, color, borderColor);
                }
            }
            return CreateTexture(graphicsDevice, size, size, data);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Picks the colour of a pixel the given whole number of pixels inside the shape's edge.
        /// </summary>
        private static Color GetBandColor(int edgeDistance, int borderWidth, int borderInnerTransitionWidth,
            int borderOuterTransitionWidth, Color color, Color borderColor)
        {
            if (edgeDistance < borderOuterTransitionWidth)
                return Color.Lerp(Color.Transparent, borderColor,
                    (edgeDistance + 1) / (float)(borderOuterTransitionWidth + 1));
            edgeDistance -= borderOuterTransitionWidth;
            if (edgeDistance < borderWidth)
                return borderColor;
            edgeDistance -= borderWidth;
            if (edgeDistance < borderInnerTransitionWidth)
                return Color.Lerp(borderColor, color,
                    (edgeDistance + 1) / (float)(borderInnerTransitionWidth + 1));
            return color;
        }

        private static Texture2D CreateTexture(GraphicsDevice graphicsDevice, int width, int height, Color[] data)
        {
            Texture2D texture = new Texture2D(graphicsDevice, width, height);
            texture.SetData(data);
            return texture;
        }

        #endregion
    }
}
