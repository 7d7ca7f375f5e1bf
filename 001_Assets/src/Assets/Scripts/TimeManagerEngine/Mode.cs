/*
 * Two play modes; PlayerData starts in Standart.
 */
namespace TimeManagerEngine
{
	public enum Mode
	{
		Standart,
		Easy
	}
}
