namespace Toolbox
{
    /// <summary>
    /// A pair of integer coordinates, such as a brick's cell in the level grid. Public fields let
    /// XmlSerializer store it, and being a struct it is copied and compared by value.
    /// </summary>
    public struct IntVec2
    {
        #region Fields

        public int X;
        public int Y;

        #endregion

        #region Initialization

        public IntVec2(int x, int y)
        {
            X = x;
            Y = y;
        }

        #endregion

        #region Operators

        /// <summary>
        /// Adds the two vectors component by component; (2,3) + (-1,1) gives (1,4).
        /// </summary>
        public static IntVec2 operator +(IntVec2 a, IntVec2 b)
        {
            return new IntVec2(a.X + b.X, a.Y + b.Y);
        }

        #endregion
    }
}
