/*
 * Hidden-button tutorial whose hidden button clicks the Obstacle behind it.
 */
using TimeManagerEngine;

namespace Tutorial.TutorialImplementations
{
    public class TutorialImplementation05 : TutorialImplementationHiddenButton<Obstacle>
    {    
    }
}
