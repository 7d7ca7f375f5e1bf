/*
 * Lists resource kinds; the final Res_MaxIndex, value nine, counts the entries before it.
 */
namespace TimeManagerEngine
{
	public enum ResourceType
	{
		Res_Food,
		Res_Wood,
		Res_Stone,
		Res_Gem,
		Res_Worker,
		Res_Fireman,
		Res_Wizard,
		Res_Humorist,
		Res_Sheepfold,
		Res_MaxIndex
	}
}
