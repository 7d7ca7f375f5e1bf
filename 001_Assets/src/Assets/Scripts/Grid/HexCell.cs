/*
 * One cell of a hex tile grid, which picks its sprite from its own type and from which of its six
 * neighbours differ from it. CalculateNeighbourCells fetches the neighbours from HexGrid.
 * SetCellType recomputes the cell's tile index and, when it changes, makes the neighbours
 * recompute too. SetCellTile turns type and index into a sprite name looked up in the current
 * world's collection. The CellType setter only stores the value, while the CellTileIndex setter
 * redraws with the given index.
 */
using System.Collections.Generic;
using System.Linq;
using ValviLix.UnityDatabase;
using UnityEngine;

namespace TimeManagerEngine
{
	public class HexCell : MonoBehaviour
	{
		[SerializeField]
		private tk2dBaseSprite spriteTile;

		[HideInInspector]
		public int row;
		[HideInInspector]
		public int column;

		private int cellTileIndex;
		public int CellTileIndex
		{
			get
			{
				return cellTileIndex;
			}
			set
			{
				cellTileIndex = value;
				SetCellTile();
			}
		}

		private int cellType;
		public int CellType 
		{ 
			get
			{
				return cellType;
			}

			set
			{
				cellType = value;
			}
		}

		private List<HexCell> neighbourCells = new List<HexCell>();
		public List<HexCell> NeighbourCells
		{
			get{
				return neighbourCells;
			}
		}

		/// <summary>
		/// Adds six entries per call in HexCellNeighbour order, with null for positions off the
		/// grid. It must run before SetCellType, which indexes this list from 0 to 5.
		/// </summary>
		public void CalculateNeighbourCells()
		{	
			neighbourCells.Add(HexGrid.I.GetCellByIndex(row + 1, column));
			neighbourCells.Add(HexGrid.I.GetCellByIndex(row, column + 1));
			neighbourCells.Add(HexGrid.I.GetCellByIndex(row - 1, column + 1));
			neighbourCells.Add(HexGrid.I.GetCellByIndex(row - 1, column));
			neighbourCells.Add(HexGrid.I.GetCellByIndex(row, column - 1));
			neighbourCells.Add(HexGrid.I.GetCellByIndex(row + 1, column - 1));
		}

		public void SetCellType(int val)
		{
			cellType = val;
			UpdateCellTile();
		}

		/// <summary>
		/// Builds a decimal digit mask: each neighbour of a different type adds 1, 10, 100 and so
		/// on by direction. Differing Up and Down neighbours therefore give 1001. Null neighbours
		/// count as matching.
		/// </summary>
		void UpdateCellTile(HexCell excludeNeighbour = null)
		{
			int oldIndex = cellTileIndex;

			int newIndex = 0;

			if(neighbourCells[HexCellNeighbour.kNeighbour_Up] != null
				&& neighbourCells[HexCellNeighbour.kNeighbour_Up].CellType != CellType) {
				newIndex += HexCellTileIndex.kIndex_Up;
			}

			if(neighbourCells[HexCellNeighbour.kNeighbour_RightUp] != null
				&& neighbourCells[HexCellNeighbour.kNeighbour_RightUp].CellType != CellType) {
				newIndex += HexCellTileIndex.kIndex_RightUp;
			}

			if(neighbourCells[HexCellNeighbour.kNeighbour_RightDown] != null
				&& neighbourCells[HexCellNeighbour.kNeighbour_RightDown].CellType != CellType) {
				newIndex += HexCellTileIndex.kIndex_RightDown;
			}

			if(neighbourCells[HexCellNeighbour.kNeighbour_Down] != null
				&& neighbourCells[HexCellNeighbour.kNeighbour_Down].CellType != CellType) {
				newIndex += HexCellTileIndex.kIndex_Down;
			}

			if(neighbourCells[HexCellNeighbour.kNeighbour_LeftDown] != null
				&& neighbourCells[HexCellNeighbour.kNeighbour_LeftDown].CellType != CellType) {
				newIndex += HexCellTileIndex.kIndex_LeftDown;
			}

			if(neighbourCells[HexCellNeighbour.kNeighbour_LeftUp] != null
				&& neighbourCells[HexCellNeighbour.kNeighbour_LeftUp].CellType != CellType) {
				newIndex += HexCellTileIndex.kIndex_LeftUp;
			}

			cellTileIndex = newIndex;
			SetCellTile();

			// Only a changed index spreads to the neighbours, and the caller is skipped, so the
			// updates stop once the tiles settle.
			if(newIndex != oldIndex){
				foreach(HexCell neighbour in neighbourCells){
					if(neighbour != null && neighbour != excludeNeighbour){
						neighbour.UpdateCellTile(this);
					}
				}
			}
		}

		/// <summary>
		/// Grass and unknown types yield an empty name, which hides the renderer. Other types pad
		/// the index to six digits, so a road with index 1001 becomes road001001.
		/// </summary>
		void SetCellTile()
		{
			string spriteName = string.Empty;

			switch(cellType) {
			case HexCellType.kCell_Road:
				spriteName = "road" + cellTileIndex.ToString("D6");
				break;
			case HexCellType.kCell_Water:
				spriteName = "water" + cellTileIndex.ToString("D6");
				break;
			case HexCellType.kCell_Ground:
				spriteName = "ground" + cellTileIndex.ToString("D6");
				break;
			default: 
				break;
			}

			// The collection is chosen by cell type and current world, and rebuilt only when it
			// differs. With no matching record, the current collection is kept.
			HexTileSprite sprite = UDB.RuntimeInstance.GetTable<HexTileSprite>().Records.FirstOrDefault(p => p.cellType == cellType && p.worldId == WorldUtils.ActualWorld);
			if(sprite!=null)
			{
				if(sprite.collection != spriteTile.Collection)
				{
					spriteTile.Collection = sprite.collection;
					spriteTile.Build();
				}
			}
			SetCellTileSprite(spriteName);
		}

		void SetCellTileSprite(string spriteName)
		{
			if(!string.IsNullOrEmpty(spriteName)){
				spriteTile.GetComponent<Renderer>().enabled = true;
				int newSpriteId = -1;
				int spriteId = spriteTile.Collection.GetSpriteIdByName(spriteName);
				// If a neighbour already shows this exact sprite id, the _2 variant is tried so
				// adjacent tiles vary. The plain name is used when the variant id is -1.
				if (neighbourCells.Any(a => a != null && a.spriteTile != null && a.spriteTile.spriteId == spriteId))
				{
					string newSpriteName = spriteName + "_2";
					newSpriteId = spriteTile.Collection.GetSpriteIdByName(newSpriteName);
				}
				if(newSpriteId!=-1)
				{
					spriteTile.SetSprite(newSpriteId);
				}
				else
				{
					spriteTile.SetSprite(spriteName);
				}
			}else{
				spriteTile.GetComponent<Renderer>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Cell type codes stored in CellType and read by SetCellTile.
	/// </summary>
	public class HexCellType
	{
		public const int kCell_Grass = 0;
		public const int kCell_Road = 1;
		public const int kCell_Water = 2;
		public const int kCell_Ground = 3;

		public const int kCellTypesNum = 4;
	}

	/// <summary>
	/// Positions in NeighbourCells, matching the order CalculateNeighbourCells adds them. Up is
	/// row+1, RightUp column+1, RightDown row-1/column+1, Down row-1, LeftDown column-1 and LeftUp
	/// row+1/column-1.
	/// </summary>
	public class HexCellNeighbour
	{
		public static int kNeighbour_Up = 0;
		public static int kNeighbour_RightUp = 1;
		public static int kNeighbour_RightDown = 2;
		public static int kNeighbour_Down = 3;
		public static int kNeighbour_LeftDown = 4;
		public static int kNeighbour_LeftUp = 5;

		public static int kNeighbourNum = 6;
	}

	/// <summary>
	/// Decimal place per neighbour direction, so each digit of a tile index is 0 or 1 and the
	/// largest index is 111111.
	/// </summary>
	public class HexCellTileIndex
	{
		public static int kIndex_Up = 1;
		public static int kIndex_RightUp = 10;
		public static int kIndex_RightDown = 100;
		public static int kIndex_Down = 1000;
		public static int kIndex_LeftDown = 10000;
		public static int kIndex_LeftUp = 100000;

        public static List<int> IndicesWithMultipleSprites = new List<int>() { 11011, 101101, 110110 };
    }
}
