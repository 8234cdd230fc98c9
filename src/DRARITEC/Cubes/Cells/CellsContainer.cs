using DRARITEC.MoveObject;
using UnityEngine;

namespace DRARITEC.Cubes.Cells
{
    /// <summary>
    /// A cell of the grid; it is free when it holds no object.
    /// </summary>
    public class Cell
    {
        public Cell(IntVector3 index)
        {
            Index = index;
        }

        public IntVector3 Index { get; }

        public BaseDragObject CellObject { get; set; }

        public bool IsFree => CellObject == null;
    }

    /// <summary>
    /// The island's grid of cells, Size by Height by Size; a cell is one world unit.
    /// </summary>
    public class CellsContainer : MonoBehaviour
    {
        public int Size = 5;
        public int Height = 6;

        private Cell[,,] _cells;

        private Cell[,,] Cells
        {
            get
            {
                if (_cells != null)
                    return _cells;
                _cells = new Cell[Size, Height, Size];
                for (int x = 0; x < Size; x++)
                for (int y = 0; y < Height; y++)
                for (int z = 0; z < Size; z++)
                    _cells[x, y, z] = new Cell(new IntVector3(x, y, z));
                return _cells;
            }
        }

        /// <summary>
        /// Null outside the grid.
        /// </summary>
        public Cell this[IntVector3 index]
        {
            get
            {
                bool inside = index.X >= 0 && index.X < Size && index.Y >= 0 && index.Y < Height && index.Z >= 0 && index.Z < Size;
                return inside ? Cells[index.X, index.Y, index.Z] : null;
            }
        }

        public Vector3 GetCellPosition(IntVector3 index)
        {
            return new Vector3(index.X, index.Y, index.Z);
        }

        public bool IsEmptyAbove(IntVector3 index)
        {
            for (var cell = this[index + IntVector3.Up]; cell != null; cell = this[cell.Index + IntVector3.Up])
                if (!cell.IsFree)
                    return false;
            return true;
        }

        /// <summary>
        /// Walks up from the cell to the first cell that holds no terrain; null past the top.
        /// </summary>
        public Cell GetNotTerrainCellAbove(Cell cell)
        {
            while (cell != null && cell.CellObject is TerrainEntity)
                cell = this[cell.Index + IntVector3.Up];
            return cell;
        }
    }
}
