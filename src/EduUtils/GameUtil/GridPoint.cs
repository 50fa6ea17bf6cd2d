using System;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// A cell position in a GridRep: x is the row (0 at the top), y the column (0 at the left).
    /// Two points are equal when both coordinates are.
    /// </summary>
    [Serializable]
    public struct GridPoint : IEquatable<GridPoint>
    {
        public int x;
        public int y;

        public GridPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(GridPoint other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is GridPoint other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (x * 397) ^ y;
        }

        public static bool operator ==(GridPoint a, GridPoint b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(GridPoint a, GridPoint b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
