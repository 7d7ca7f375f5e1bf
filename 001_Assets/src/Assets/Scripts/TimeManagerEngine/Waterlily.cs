namespace TimeManagerEngine
{
	// Кувшинка: цвет задаётся в additionalInfo_1 уровня.
	public static class Waterlily
	{
		public enum MovedDirection
		{
			WaterlilyPink,
			WaterlilyYellow
		}
	}
}
