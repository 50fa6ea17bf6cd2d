using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// A grid laid out in the hierarchy: the children of this object are the rows, top row first,
    /// and the children of each row are its cells, left cell first. <c>grid[row][col]</c> is the
    /// cell's GameObject. The layout is read in Awake (or on first use if that comes earlier).
    /// </summary>
    public class GridRep : MonoBehaviour
    {
        private GameObject[][] _cells;

        private GameObject[][] Cells
        {
            get
            {
                if (_cells == null)
                {
                    Build();
                }

                return _cells;
            }
        }

        public int rows => Cells.Length;

        public int cols => Cells.Length > 0 ? Cells[0].Length : 0;

        /// <summary>The cells of one row.</summary>
        public GameObject[] this[int row] => Cells[row];

        private void Awake()
        {
            Build();
        }

        private void Build()
        {
            _cells = new GameObject[transform.childCount][];
            for (int row = 0; row < _cells.Length; row++)
            {
                Transform rowTransform = transform.GetChild(row);
                _cells[row] = new GameObject[rowTransform.childCount];
                for (int col = 0; col < _cells[row].Length; col++)
                {
                    _cells[row][col] = rowTransform.GetChild(col).gameObject;
                }
            }
        }

        public bool hasAbove(GridPoint p)
        {
            return p.x > 0;
        }

        public bool hasBelow(GridPoint p)
        {
            return p.x < rows - 1;
        }

        public bool hasToLeft(GridPoint p)
        {
            return p.y > 0;
        }

        public bool hasToRight(GridPoint p)
        {
            return p.y < cols - 1;
        }

        /// <summary>True when the two cells share a side.</summary>
        public bool isNeighbor(GridPoint a, GridPoint b)
        {
            return Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y) == 1;
        }

        /// <summary>The cells sharing a side with p: above, below, left, right, as far as they exist.</summary>
        public List<GridPoint> getNeighbors(GridPoint p)
        {
            var neighbors = new List<GridPoint>();
            if (hasAbove(p))
            {
                neighbors.Add(new GridPoint(p.x - 1, p.y));
            }

            if (hasBelow(p))
            {
                neighbors.Add(new GridPoint(p.x + 1, p.y));
            }

            if (hasToLeft(p))
            {
                neighbors.Add(new GridPoint(p.x, p.y - 1));
            }

            if (hasToRight(p))
            {
                neighbors.Add(new GridPoint(p.x, p.y + 1));
            }

            return neighbors;
        }
    }
}
