/*
 * Draws a selectable palette of named colors: the currently selected color's name as a caption,
 * then a grid of colored swatches with an outline around the selected one. The constructor builds
 * the swatch and outline textures, loads the caption font, and caches the shared color list and a
 * name lookup. Draw walks that list in order to place each swatch, and uses the lookup to print
 * the name of SelectedColor. The list and the name table must hold the same colors, because Draw
 * looks up the selected color by value.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Toolbox;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace BrickBreakerSharedTypes
{
    /// <summary>
    /// Displays a grid of named color swatches, highlights the selected color 
    /// and shows its name.
    /// </summary>
    public class ColorPallete
    {
        /// <summary>
        /// A single white rectangle reused for every swatch. Draw tints it with each palette color,
        /// and a white texture multiplied by the tint shows the tint itself.
        /// </summary>
        Texture2D swatch = null;
        /// <summary>
        /// Built at the same size as the swatch, so drawing it at a swatch's position and origin
        /// frames that swatch exactly.
        /// </summary>
        Texture2D selectionOutline;
        SpriteFont font = null;
        Color selectedColor;

        /// <summary>
        /// Pixel size of one swatch. These values also set the grid spacing, since columns and rows
        /// advance by exactly this width and height with no gap.
        /// </summary>
        const int SWATCH_WIDTH = 20, SWATCH_HEIGHT = 15;
        /// <summary>
        /// Swatches per row before wrapping. With the 137 colors listed below, this gives two full
        /// rows of 50 and a third row of 37.
        /// </summary>
        const int COLS = 50;

        /// <summary>
        /// Same shared read-only instance as ColorList, so every ColorPallete walks the colors in
        /// the same order.
        /// </summary>
        ReadOnlyCollection<Color> colors;
        /// <summary>
        /// Color value to display name. Keys compare by color value, so any color equal to a listed
        /// one finds its name.
        /// </summary>
        Dictionary<Color, string> colorNames;
        /// <summary>
        /// Needs a live GraphicsDevice to create the two textures, and a content manager that can
        /// load the editor font.
        /// </summary>
        public ColorPallete(ContentManager content, GraphicsDevice graphicsDevice) 
        {
            this.swatch = Drawing2DHelper.CreateRectangleTexture(graphicsDevice, SWATCH_WIDTH, SWATCH_HEIGHT, 0, 0, 0, Color.White, Color.White);
            this.selectionOutline = Drawing2DHelper.CreateRectangleTexture(graphicsDevice, SWATCH_WIDTH, SWATCH_HEIGHT, 2, 0, 0, Color.Transparent, Color.Magenta);
            // The caption font asset path is fixed here, so the content project must provide this
            // asset.
            this.font = content.Load<SpriteFont>("Fonts/editor"); //hard-coded font file
            // White is one of the named colors, so the first Draw can find a caption for it.
            this.selectedColor = Color.White;
            this.colors = ColorList;
            // ColorNames builds a fresh dictionary on each get, so reading it once here avoids
            // rebuilding it on every frame.
            this.colorNames = ColorNames;
        }

        /// <summary>
        /// No check is made on assignment. If the value is not one of the named colors, the lookup
        /// in Draw throws KeyNotFoundException.
        /// </summary>
        public Color SelectedColor { get { return selectedColor; } set { selectedColor = value; } }

        /// <summary>
        /// Origin is the top-left reference for the whole widget. The caption sits on origin's row,
        /// and the grid starts 40 pixels below it.
        /// </summary>
        public void Draw(Vector2 origin, SpriteBatch spriteBatch)
        {
            // The indexer throws rather than returning a default when the color has no name, so
            // this line enforces the SelectedColor precondition.
            string selected = colorNames[selectedColor];
            // The text origin is half the measured string width, so the name is centered on x =
            // 500. The grid's 50 columns of 20 pixels span about 1000 pixels, so 500 sits near the
            // grid's horizontal middle.
            spriteBatch.DrawString(font, selected, origin + new Vector2(500, 0), Color.White, 
                0, new Vector2(0.5f*font.MeasureString(selected).X, 0), 1, SpriteEffects.None, 0);
            // i counts swatches in list order and is turned into a grid cell. It is not a foreach
            // variable, so it has to be incremented by hand at the end of the loop.
            int i = 0, row, col;
            foreach (Color color in colors)
            {
                // Row-major layout. For example, index 120 gives row 120 / 50 = 2 and column 120 %
                // 50 = 20.
                row = i / COLS;
                col = i % COLS;
                // The sprite origin is the swatch center, so the position is the swatch's center,
                // not its corner. For index 120 the center is origin + (400, 70), and the swatch
                // covers x 390..410 and y 62.5..77.5 relative to origin. Index 0 extends 10 pixels
                // left of origin.
                spriteBatch.Draw(swatch, origin + new Vector2(col*SWATCH_WIDTH, 40 + row*SWATCH_HEIGHT), 
                    null, color, 0, 
                    new Vector2(0.5f*(SWATCH_WIDTH), 0.5f*(SWATCH_HEIGHT)), 1f, SpriteEffects.None, 0);

                // Compared by value, so the match works even when SelectedColor was set from a
                // separate Color instance. The outline is drawn right after its swatch at the same
                // layer depth 0, so it appears over the swatch when the batch keeps call order.
                if(selectedColor == color)
                    spriteBatch.Draw(selectionOutline, origin + new Vector2(col * SWATCH_WIDTH, 40 + row * SWATCH_HEIGHT), 
                        null, Color.White, 0,
                        new Vector2(0.5f * (SWATCH_WIDTH), 0.5f * (SWATCH_HEIGHT)), 1f, SpriteEffects.None, 0);
                // Must stay as the last step of the loop body so the next color gets the next
                // cell.
                i++;
            }
        }

        /// <summary>
        /// Fixed display order for the grid. Its order decides where each color appears, and it
        /// holds 137 entries matching the keys of ColorNames.
        /// </summary>
        static ReadOnlyCollection<Color> colorList = new ReadOnlyCollection<Color>(new Color[]
        {
            Color.AliceBlue, Color.AntiqueWhite, Color.Aquamarine, Color.Beige, Color.Bisque, Color.Black, Color.BlanchedAlmond, Color.Blue, 
            Color.BlueViolet, Color.Brown, Color.BurlyWood, Color.CadetBlue, Color.Chartreuse, Color.Chocolate, Color.Coral, Color.CornflowerBlue,
            Color.Cornsilk, Color.Crimson, Color.Cyan, Color.DarkBlue, Color.DarkCyan, Color.DarkGoldenrod, Color.DarkGray, Color.DarkGreen, 
            Color.DarkKhaki, Color.DarkMagenta, Color.DarkOliveGreen, Color.DarkOrange, Color.DarkOrchid, Color.DarkRed, Color.DarkSalmon, 
            Color.DarkSeaGreen, Color.DarkSlateBlue, Color.DarkSlateGray, Color.DarkTurquoise, Color.DarkViolet, Color.DeepPink, 
            Color.DeepSkyBlue, Color.DimGray, Color.DodgerBlue, Color.Firebrick, Color.FloralWhite, Color.ForestGreen, Color.Gainsboro, 
            Color.GhostWhite, Color.Gold, Color.Goldenrod, Color.Gray, Color.Green, Color.GreenYellow, Color.Honeydew, Color.HotPink, 
            Color.IndianRed, Color.Indigo, Color.Ivory, Color.Khaki, Color.Lavender, Color.LavenderBlush, Color.LawnGreen, Color.LemonChiffon, 
            Color.LightBlue, Color.LightCoral, Color.LightCyan, Color.LightGoldenrodYellow, Color.LightGray, Color.LightGreen, Color.LightPink, 
            Color.LightSalmon, Color.LightSeaGreen, Color.LightSkyBlue, Color.LightSlateGray, Color.LightSteelBlue, Color.LightYellow, Color.Lime, 
            Color.LimeGreen, Color.Linen, Color.Magenta, Color.Maroon, Color.MediumAquamarine, Color.MediumBlue, Color.MediumOrchid, Color.MediumPurple, Color.MediumSeaGreen, 
            Color.MediumSlateBlue, Color.MediumSpringGreen, Color.MediumTurquoise, Color.MediumVioletRed, Color.MidnightBlue, Color.MintCream, Color.MistyRose, 
            Color.Moccasin, Color.NavajoWhite, Color.Navy, Color.OldLace, Color.Olive, Color.OliveDrab, Color.Orange, Color.OrangeRed, Color.Orchid, Color.PaleGoldenrod,
            Color.PaleGreen, Color.PaleTurquoise, Color.PaleVioletRed, Color.PapayaWhip, Color.PeachPuff, Color.Peru, Color.Pink, Color.Plum, Color.PowderBlue,
            Color.Purple, Color.Red, Color.RosyBrown, Color.RoyalBlue, Color.SaddleBrown, Color.Salmon, Color.SandyBrown, Color.SeaGreen, Color.SeaShell, Color.Sienna, 
            Color.Silver, Color.SkyBlue, Color.SlateBlue, Color.SlateGray, Color.Snow, Color.SpringGreen, Color.SteelBlue, Color.Tan, Color.Teal, Color.Thistle, 
            Color.Tomato, Color.Turquoise, Color.Violet, Color.Wheat, Color.White, Color.WhiteSmoke, Color.Yellow, Color.YellowGreen             
        });

        /// <summary>
        /// Returns the one static instance rather than a copy. It is read-only, so callers cannot
        /// reorder or change the palette.
        /// </summary>
        public static ReadOnlyCollection<Color> ColorList { get { return colorList; } }

        /// <summary>
        /// Builds and returns a new mutable dictionary on every access. Callers may change their
        /// copy without affecting other instances.
        /// </summary>
        public static Dictionary<Color, string> ColorNames
        {
            get
            {
                // Dictionary.Add throws ArgumentException on a duplicate key. Adding a color whose
                // value equals one already listed would make this getter throw, and with it the
                // constructor.
                Dictionary<Color, string> names = new Dictionary<Color, string>();
                // The entries mirror colorList one-for-one. A color added to the list without a
                // name here makes Draw throw once that color is selected.
                names.Add(Color.AliceBlue, "AliceBlue");
                names.Add(Color.AntiqueWhite, "AntiqueWhite");
                names.Add(Color.Aquamarine, "Aquamarine");
                names.Add(Color.Beige, "Beige");
                names.Add(Color.Bisque, "Bisque");
                names.Add(Color.Black, "Black");
                names.Add(Color.BlanchedAlmond, "BlanchedAlmond");
                names.Add(Color.Blue, "Blue");
                names.Add(Color.BlueViolet, "BlueViolet");
                names.Add(Color.Brown, "Brown");
                names.Add(Color.BurlyWood, "BurlyWood");
                names.Add(Color.CadetBlue, "CadetBlue");
                names.Add(Color.Chartreuse, "Chartreuse");
                names.Add(Color.Chocolate, "Chocolate");
                names.Add(Color.Coral, "Coral");
                names.Add(Color.CornflowerBlue, "CornflowerBlue");
                names.Add(Color.Cornsilk, "Cornsilk");
                names.Add(Color.Crimson, "Crimson");
                names.Add(Color.Cyan, "Cyan");
                names.Add(Color.DarkBlue, "DarkBlue");
                names.Add(Color.DarkCyan, "DarkCyan");
                names.Add(Color.DarkGoldenrod, "DarkGoldenrod");
                names.Add(Color.DarkGray, "DarkGray");
                names.Add(Color.DarkGreen, "DarkGreen");
                names.Add(Color.DarkKhaki, "DarkKhaki");
                names.Add(Color.DarkMagenta, "DarkMagenta");
                names.Add(Color.DarkOliveGreen, "DarkOliveGreen");
                names.Add(Color.DarkOrange, "DarkOrange");
                names.Add(Color.DarkOrchid, "DarkOrchid");
                names.Add(Color.DarkRed, "DarkRed");
                names.Add(Color.DarkSalmon, "DarkSalmon");
                names.Add(Color.DarkSeaGreen, "DarkSeaGreen");
                names.Add(Color.DarkSlateBlue, "DarkSlateBlue");
                names.Add(Color.DarkSlateGray, "DarkSlateGray");
                names.Add(Color.DarkTurquoise, "DarkTurquoise");
                names.Add(Color.DarkViolet, "DarkViolet");
                names.Add(Color.DeepPink, "DeepPink");
                names.Add(Color.DeepSkyBlue, "DeepSkyBlue");
                names.Add(Color.DimGray, "DimGray");
                names.Add(Color.DodgerBlue, "DodgerBlue");
                names.Add(Color.Firebrick, "Firebrick");
                names.Add(Color.FloralWhite, "FloralWhite");
                names.Add(Color.ForestGreen, "ForestGreen");
                names.Add(Color.Gainsboro, "Gainsboro");
                names.Add(Color.GhostWhite, "GhostWhite");
                names.Add(Color.Gold, "Gold");
                names.Add(Color.Goldenrod, "Goldenrod");
                names.Add(Color.Gray, "Gray");
                names.Add(Color.Green, "Green");
                names.Add(Color.GreenYellow, "GreenYellow");
                names.Add(Color.Honeydew, "Honeydew");
                names.Add(Color.HotPink, "HotPink");
                names.Add(Color.IndianRed, "IndianRed");
                names.Add(Color.Indigo, "Indigo");
                names.Add(Color.Ivory, "Ivory");
                names.Add(Color.Khaki, "Khaki");
                names.Add(Color.Lavender, "Lavender");
                names.Add(Color.LavenderBlush, "LavenderBlush");
                names.Add(Color.LawnGreen, "LawnGreen");
                names.Add(Color.LemonChiffon, "LemonChiffon");
                names.Add(Color.LightBlue, "LightBlue");
                names.Add(Color.LightCoral, "LightCoral");
                names.Add(Color.LightCyan, "LightCyan");
                names.Add(Color.LightGoldenrodYellow, "LightGoldenrodYellow");
                names.Add(Color.LightGray, "LightGray");
                names.Add(Color.LightGreen, "LightGreen");
                names.Add(Color.LightPink, "LightPink");
                names.Add(Color.LightSalmon, "LightSalmon");
                names.Add(Color.LightSeaGreen, "LightSeaGreen");
                names.Add(Color.LightSkyBlue, "LightSkyBlue");
                names.Add(Color.LightSlateGray, "LightSlateGray");
                names.Add(Color.LightSteelBlue, "LightSteelBlue");
                names.Add(Color.LightYellow, "LightYellow");
                names.Add(Color.Lime, "Lime");
                names.Add(Color.LimeGreen, "LimeGreen");
                names.Add(Color.Linen, "Linen");
                names.Add(Color.Magenta, "Magenta");
                names.Add(Color.Maroon, "Maroon");
                names.Add(Color.MediumAquamarine, "MediumAquamarine");
                names.Add(Color.MediumBlue, "MediumBlue");
                names.Add(Color.MediumOrchid, "MediumOrchid");
                names.Add(Color.MediumPurple, "MediumPurple");
                names.Add(Color.MediumSeaGreen, "MediumSeaGreen");
                names.Add(Color.MediumSlateBlue, "MediumSlateBlue");
                names.Add(Color.MediumSpringGreen, "MediumSpringGreen");
                names.Add(Color.MediumTurquoise, "MediumTurquoise");
                names.Add(Color.MediumVioletRed, "MediumVioletRed");
                names.Add(Color.MidnightBlue, "MidnightBlue");
                names.Add(Color.MintCream, "MintCream");
                names.Add(Color.MistyRose, "MistyRose");
                names.Add(Color.Moccasin, "Moccasin");
                names.Add(Color.NavajoWhite, "NavajoWhite");
                names.Add(Color.Navy, "Navy");
                names.Add(Color.OldLace, "OldLace");
                names.Add(Color.Olive, "Olive");
                names.Add(Color.OliveDrab, "OliveDrab");
                names.Add(Color.Orange, "Orange");
                names.Add(Color.OrangeRed, "OrangeRed");
                names.Add(Color.Orchid, "Orchid");
                names.Add(Color.PaleGoldenrod, "PaleGoldenrod");
                names.Add(Color.PaleGreen, "PaleGreen");
                names.Add(Color.PaleTurquoise, "PaleTurquoise");
                names.Add(Color.PaleVioletRed, "PaleVioletRed");
                names.Add(Color.PapayaWhip, "PapayaWhip");
                names.Add(Color.PeachPuff, "PeachPuff");
                names.Add(Color.Peru, "Peru");
                names.Add(Color.Pink, "Pink");
                names.Add(Color.Plum, "Plum");
                names.Add(Color.PowderBlue, "PowderBlue");
                names.Add(Color.Purple, "Purple");
                names.Add(Color.Red, "Red");
                names.Add(Color.RosyBrown, "RosyBrown");
                names.Add(Color.RoyalBlue, "RoyalBlue");
                names.Add(Color.SaddleBrown, "SaddleBrown");
                names.Add(Color.Salmon, "Salmon");
                names.Add(Color.SandyBrown, "SandyBrown");
                names.Add(Color.SeaGreen, "SeaGreen");
                names.Add(Color.SeaShell, "SeaShell");
                names.Add(Color.Sienna, "Sienna");
                names.Add(Color.Silver, "Silver");
                names.Add(Color.SkyBlue, "SkyBlue");
                names.Add(Color.SlateBlue, "SlateBlue");
                names.Add(Color.SlateGray, "SlateGray");
                names.Add(Color.Snow, "Snow");
                names.Add(Color.SpringGreen, "SpringGreen");
                names.Add(Color.SteelBlue, "SteelBlue");
                names.Add(Color.Tan, "Tan");
                names.Add(Color.Teal, "Teal");
                names.Add(Color.Thistle, "Thistle");
                names.Add(Color.Tomato, "Tomato");
                names.Add(Color.Turquoise, "Turquoise");
                names.Add(Color.Violet, "Violet");
                names.Add(Color.Wheat, "Wheat");
                names.Add(Color.White, "White");
                names.Add(Color.WhiteSmoke, "WhiteSmoke");
                names.Add(Color.Yellow, "Yellow");
                names.Add(Color.YellowGreen, "YellowGreen");

                // The names returned are the same identifiers as the Color properties they key, so
                // the caption matches the color's name in code.
                return names;
            }
        }
    }

}
