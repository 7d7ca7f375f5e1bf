/*
 * Serializable pair of a sprite name and a devocote type number.
 */
namespace Assets.Scripts.Objects.MapObjects {
	[System.SerializableAttribute]
	public class DevocoteSpriteInfo {
		
		public string spriteName;
		
		public int devocoteType;
	}
}
