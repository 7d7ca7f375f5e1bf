/*
 * Holds a rows-by-columns table of hex cells, creates the cells from level data and centres the
 * grid on the origin. LoadData sizes the table, instantiates a cell per record at its offset
 * position and stores it by row and column. GetCellByIndex serves lookups and returns null outside
 * the bounds. ClearAll resets the loaded cells to empty grass, and RemoveGrid destroys every child
 * cell object. The fields i and j are loop counters shared by these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class HexGridData
    {
    }

	public class HexGrid : wqLocalSingletonBehaviour<HexGrid>
	{
        private const float GridZ = 900f;

        [SerializeField]
		private HexCell cellPrefab;

		[SerializeField]
		private int rowsCount = 34;

		[SerializeField]
		private int columnsCount = 45;

		[SerializeField]
		private Vector3 rowsOffset = new Vector3(18f, 78f, 0f);

		[SerializeField]
		private Vector3 columnsOffset = new Vector3(76f, 24f, 0f);

		private List<List<HexCell>> cells = new List<List<HexCell>>();

		private int i, j;

		public void BuildGrid()
        {
        }

		/// <summary>
		/// Expects every slot in the table to hold a cell, since each one is asked to gather its
		/// neighbours.
		/// </summary>
		private void CalculateNeigbours()
		{
			i = 0;
			while(i < rowsCount)
			{
				j = 0;
				while(j < columnsCount) 
				{
					cells[i][j].CalculateNeighbourCells();
					j++;
				}
				i++;
			}
		}

        /// <summary>
        /// Returns null out of bounds and for slots never loaded. HexCell relies on this to treat
        /// grid edges as missing neighbours.
        /// </summary>
        public HexCell GetCellByIndex(int row, int column)
        {
            if (row >= 0 && row < rowsCount && column >= 0 && column < columnsCount)
            {
                return cells[row][column];
            }

            return null;
        }

        public void RemoveGrid()
        {
            HexCell[] childCells = gameObject.GetComponentsInChildren<HexCell>();
            i = 0;
            while (i < childCells.Length)
            {
                DestroyImmediate(childCells[i].gameObject);
                i++;
            }

            // Puts the grid back at the origin at its fixed depth.
            transform.position = new Vector3(0f, 0f, GridZ);
        }

        public void ClearAll()
        {
            // Does nothing until the first LoadData has allocated the table.
            if (cells.Count <= 0)
                return;

            i = 0;
            while (i < rowsCount)
            {
                j = 0;
                while (j < columnsCount)
                {
                    if (cells[i][j] != null)
                    {
                        // The type is set before the index so the redraw sees grass, whose empty
                        // sprite name hides the tile.
                        cells[i][j].CellType = HexCellType.kCell_Grass;
                        cells[i][j].CellTileIndex = 0;
                    }
                    j++;
                }
                i++;
            }
        }

        public void LoadData(List<LDGridCell> grid_cells)
        {
            if (cellPrefab == null)
                return;

            Vector3 posOffset;
            HexCell cell;
            LDGridCell gridCell;
            // Rows are created with columnsCount null slots, and each record's row and column must
            // lie inside these bounds.
            while (cells.Count < rowsCount)
                cells.Add(new List<HexCell>(new HexCell[columnsCount]));
            for (int i = 0; i < grid_cells.Count; i++)
            {
                gridCell = grid_cells[i];

                // Position is row × rowsOffset + column × columnsOffset. With the default offsets,
                // row 2 and column 3 give (264, 228).
                posOffset = gridCell.index_i * rowsOffset + gridCell.index_j * columnsOffset;
                posOffset.z = GridZ;

                cell = Instantiate(cellPrefab);
                cell.transform.parent = this.gameObject.transform;
                cell.transform.position = posOffset;
                cell.row = gridCell.index_i;
                cell.column = gridCell.index_j;
                // The type must be set before the index, since only the index setter redraws the
                // sprite.
                cell.CellType = gridCell.cell_type;
                cell.CellTileIndex = gridCell.cell_index;
                cells[cell.row][cell.column] = cell;
            }

            // Moves the grid by minus half its far corner so it is centred, and the children
            // already placed move with it. With the default 34 × 45 grid, this is (-1969, -1815).
            posOffset = (rowsCount - 1) * rowsOffset + (columnsCount - 1) * columnsOffset;
            posOffset = posOffset / (-2f);
            posOffset.z = GridZ;
            transform.position = posOffset;
        }
	}
}
