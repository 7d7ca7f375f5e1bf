/*
 * Members take default values 0 to 15 in declaration order. Since they index prefab positions,
 * inserting a member shifts every later one.
 */
namespace TimeManagerEngine
{
	// Порядок совпадает со списком префабов в EffectManager.Start.
	public enum EffectType
	{
		kEffect_LevelFinish,
		kEffect_BuildingEnd,
		kEffect_BuildingLevelUp,
		kEffect_BuildingLoop,
		kEffect_StoneDestruction,
		kEffect_WoodDestruction,
		kEffect_WorkSpark,
		kEffect_FallDownResource,
		kEffect_FlyUpResources,
		kEffect_ResourceGroup,
		kEffect_FarmGrow,
		kEffect_ItemFly,
		kEffect_Seed,
		kEffect_CommonMagic,
		kEffect_BoostAvailable,
		kEffect_Butterflies,
	}
}
