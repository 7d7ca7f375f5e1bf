/*
 * Crop kinds, farm states and farm mechanics as plain enums.
 */
namespace TimeManagerEngine
{
	public enum FarmType
	{
		wheat,
		corn,
		pumpkin,
		cabbage
	}

	public enum FarmState
	{
		None,
		Destroyed,
		Dry,
		ProductionInProgress,
		ReadyToCollectHarvest,
		WaitActivating
	}

	public enum FarmMechanic
	{
		Normal,
		Dry
	}
}
