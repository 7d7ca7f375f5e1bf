/*
 * Hidden-button tutorial whose hidden button clicks the House behind it.
 */
using TimeManagerEngine;

namespace Tutorial.TutorialImplementations
{
    public sealed class TutorialImplementation03 : TutorialImplementationHiddenButton<House> { }
}
