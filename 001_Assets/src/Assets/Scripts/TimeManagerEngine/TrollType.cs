/*
 * Two troll variants, left and right.
 */
namespace TimeManagerEngine
{
	public enum TrollType
	{
		left,
		right
	}
}
