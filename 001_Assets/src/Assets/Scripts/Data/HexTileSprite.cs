/// <summary>
/// A serializable database record linking a cell type and world id to a sprite collection.
/// </summary>
[System.Serializable]
public class HexTileSprite : ValviLix.UnityDatabase.Records.BaseRecord
{
	public int cellType;
	public tk2dSpriteCollectionData collection;
	public int worldId;
}

[System.Serializable]
public class HexTileSpriteTable : ValviLix.UnityDatabase.Tables.BaseTable<HexTileSprite>
{
}
