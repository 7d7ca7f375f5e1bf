namespace TimeManagerEngine
{
	// Декорации уровня; имя задаёт спрайт (без kEnvObject_), "animated" - анимированный префаб, "world5" - атлас пятого мира.
	public enum EnvironmentType
	{
		kEnvObject_hide,
		kEnvObject_tree01,
		kEnvObject_tree02,
		kEnvObject_bush01,
		kEnvObject_stone01,
		kEnvObject_flowers01,
		kEnvObject_mushrooms01,
		kEnvObject_StatueModern,
		kEnvObject_StatueModern2,
		kEnvObject_animated_butterflies,
		kEnvObject_animated_fountain,
		kEnvObject_world5_tree01,
		kEnvObject_world5_bush01,
	}
}
