namespace Tutorial.TutorialImplementations
{
    /// <summary>
    /// All behaviour comes from the hidden-button base, targeting HiddenObject instances.
    /// </summary>
    public sealed class TutorialImplementation18 : TimeManagerEngine.TutorialImplementationHiddenButton<HiddenObject> { }
}
