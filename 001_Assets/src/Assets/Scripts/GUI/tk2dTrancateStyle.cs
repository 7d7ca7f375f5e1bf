/*
 * Enumerates kNone plus three trancate positions, left, center and right, numbered zero to three.
 */
using tk2dRuntime;

namespace TimeManagerEngine
{
	public enum tk2dTrancateStyle
	{
		kNone,
		kTrancateLeft,
		kTrancateCenter,
		kTrancateRight
	}
}
