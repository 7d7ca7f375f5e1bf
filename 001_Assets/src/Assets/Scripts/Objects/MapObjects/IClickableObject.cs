namespace TimeManagerEngine.Objects.MapObjects
{
	// Объект карты, на который можно нажать из кода (обучение).
	public interface IClickableObject
	{
		void SimulateClick();
	}
}

namespace Objects.MapObjects
{
	/// <summary>
	/// An empty alias, so types in Objects.MapObjects implement the engine contract under the short
	/// name.
	/// </summary>
	public interface IClickableObject : TimeManagerEngine.Objects.MapObjects.IClickableObject
	{
	}
}
