/*
 * Lays out and draws a vertical menu list that shows at most maxVisibleEntries entries and scrolls
 * through the rest. AddEntry recomputes the list's pixel size. Draw uses that size to align
 * entries and to centre the up and down arrows, which appear only while entries outnumber the
 * visible slots. HighlightNext and HighlightPrevious move the highlight with wrap-around and shift
 * firstVisibleIndex so the highlighted entry stays in the window. Draw also slides entries
 * sideways by a transition position.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace BrickBreaker.Menu
{
    public class EntryList
    {
     

        #region Types

        public enum Alignment
        {
            Center,
            Left,
            Right
        }

        #endregion


        #region Constants

        /// <summary>
        /// Vertical gap in pixels between consecutive rows, including between an arrow and the
        /// nearest visible entry.
        /// </summary>
        public const int SPACING = 8;

        #endregion


        #region Content and Rendering Resources

        private Texture2D upArrow;
        private Texture2D downArrow;

        #endregion


        #region Fields

        private List<Entry> entries;
        private int maxVisibleEntries;
        private int highlightedIndex;
        private int firstVisibleIndex;
        private Vector2 size;
        private Alignment entryAlignment;

        #endregion


        #region Properties

        public Vector2 Size
        {
            get { return size; }
        }

        public Alignment EntryAlignment
        {
            get { return entryAlignment; }
            set { entryAlignment = value; }
        }

        public Entry HighlightedEntry
        {
            // Indexes entries directly, so it needs at least one entry.
            get { return entries[highlightedIndex]; }
        }

        public int EntryCount
        {
            get { return entries.Count; }
        }

        #endregion


        #region Initialisation

        public EntryList(int maxVisibleEntries, ContentManager content)
        {
            upArrow = content.Load<Texture2D>("Menu/up_arrow");
            downArrow = content.Load<Texture2D>("Menu/down_arrow");

            entries = new List<Entry>();

            this.maxVisibleEntries = maxVisibleEntries;

            highlightedIndex = 0;
            firstVisibleIndex = 0;

            size = Vector2.Zero;

            entryAlignment = Alignment.Center;
        }

        #endregion


        #region Size Update

        /// <summary>
        /// Example: three entries 100 wide and 20 high, maxVisibleEntries 2, and arrows 16 by 10.
        /// The arrows give width 16 and height 28, and the two visible entries raise these to 100
        /// and 68. Two gaps of 8 then give 84, which is where Draw ends the down arrow. Only the
        /// first visible-count rows are measured, so scrolling never changes the size.
        /// </summary>
        private void UpdateSize()
        {
            size = Vector2.Zero;

            if (entries.Count > maxVisibleEntries)
            {
                size.X = Math.Max(size.X, 
                    upArrow.Width);
                size.X = Math.Max(size.X,
                    downArrow.Width);

                size.Y += upArrow.Height;
                size.Y += downArrow.Height;

                size.Y += SPACING;
            }
            
            for (int i = 0; i < entries.Count && i < maxVisibleEntries; i++)
            {
                size.X = Math.Max(size.X, entries[i].Size.X);
                size.Y += entries[i].Size.Y;
            }

            // With arrows this counts one gap per visible entry, the extra one separating the last
            // entry from the down arrow; without arrows it is Count minus 1 gaps.
            size.Y += Math.Min(entries.Count - 1, maxVisibleEntries) * SPACING;
        }

        #endregion


        #region Entry Management

        public void AddEntry(Entry entry)
        {
            if (entries.Contains(entry))
                throw new Exception("entry already present");

            entries.Add(entry);

            UpdateSize();
        }

        public bool ContainsEntryName(string name)
        {
            foreach (Entry entry in entries)
            {
                if (entry.Text == name)
                    return true;
            }
            return false;
        }

        #endregion


        #region Entry Control

        /// <summary>
        /// Example with 5 entries and 3 visible: moving from index 2 to 3 leaves the window 0 to 2,
        /// so the window starts at 1. Moving past index 4 resets both indices to 0.
        /// </summary>
        public void HighlightNext()
        {
            highlightedIndex++;

            if (highlightedIndex > firstVisibleIndex + maxVisibleEntries - 1)
                firstVisibleIndex++;

            if (highlightedIndex > entries.Count - 1)
            {
                highlightedIndex = 0;
                firstVisibleIndex = 0;
            }
        }

        public void HighlightPrevious()
        {
            highlightedIndex--;

            // The window scrolls up only when there are more entries than slots; otherwise
            // firstVisibleIndex stays 0.
            if (highlightedIndex < firstVisibleIndex && entries.Count > maxVisibleEntries)
                firstVisibleIndex--;

            // Wrapping from the top selects the last entry. With 5 entries and 3 visible, the
            // window then starts at 2 so the last three rows show.
            if (highlightedIndex < 0)
            {
                highlightedIndex = entries.Count - 1;

                if (entries.Count > maxVisibleEntries)
                    firstVisibleIndex = entries.Count - maxVisibleEntries;
            }
        }

        public void SelectHighlighted(PlayerIndex playerIndex)
        {
            if (entries.Count > 0)
                entries[highlightedIndex].OnSelectEntry(playerIndex);
        }

        #endregion


        #region Rendering

        public void Draw(float transitionPosition, Vector2 position,
            SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Squaring makes the slide ease in. A position of 1 pushes entries right by up to 128
            // pixels; a position of -1 pushes them left by up to 256.
            float transitionOffset = (float)Math.Pow(
                transitionPosition, 2);

            if (Math.Sign(transitionPosition) == 1)
                transitionOffset *= 128.0f;
            else
                transitionOffset *= -256.0f;
            
            float currY = 0;
            if (entries.Count > maxVisibleEntries)
            {
                spriteBatch.Draw(upArrow, position +
                    new Vector2((int)(0.5f * (size.X - upArrow.Width)), currY),
                    Color.White);

                currY += upArrow.Height + SPACING;
            }
            
            for (int i = firstVisibleIndex; i < firstVisibleIndex + maxVisibleEntries &&
                i < entries.Count; i++)
            {
                int currX;
                switch (entryAlignment)
                {
                    case Alignment.Center:
                        // Centre splits the leftover width evenly on both sides; the int cast
                        // keeps entries on whole pixels.
                        currX = (int)(0.5f * (size.X - entries[i].Size.X));
                        break;
                    case Alignment.Left:
                        currX = 0;
                        break;
                    case Alignment.Right:
                        currX = (int)(size.X - entries[i].Size.X);
                        break;
                    default:
                        throw new Exception("alignment");
                }
                // Each row's share of the offset grows with its place in the window. With 3
                // visible rows the fractions are 1/4, 2/4 and 3/4, so an offset of 32 shifts them
                // 8, 16 and 24 pixels.
                float entryFraction = (i - firstVisibleIndex + 1) / ((float)Math.Min(maxVisibleEntries, entries.Count) + 1);
                float entryOffset = entryFraction * transitionOffset;
                
                entries[i].Draw(position + new Vector2(currX + entryOffset, currY),
                    highlightedIndex == i, spriteBatch, gameTime);

                currY += entries[i].Size.Y + SPACING;
            }

            if (entries.Count > maxVisibleEntries)
            {
                spriteBatch.Draw(downArrow, position +
                    new Vector2((int)(0.5f * (size.X - downArrow.Width)), currY),
                    Color.White);
            }
        }

        #endregion
    }
}
