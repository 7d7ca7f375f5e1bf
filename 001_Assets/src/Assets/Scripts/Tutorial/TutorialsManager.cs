/*
 * Creates and launches the tutorial for the current level. On the first level start it picks the
 * description whose targetLevel matches the player's current level and instantiates its banner or
 * plain prefab under itself. It then waits for the game time scale to reach exactly 1 before
 * calling Launch and raising TutorialShowen. Turning tutorials on reloads the scene; turning them
 * off hides the instance and unblocks the UI.
 */
using System;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class TutorialsManager : wqLocalSingletonBehaviour<TutorialsManager>
    {
        #region FIELDS: PRIVATE

        /// <summary>
        /// The instantiated tutorial; null until a matching description is found.
        /// </summary>
        private TutorialImplementation implementation;
        private bool needToLaunchTutorial;
		/// <summary>
		/// Set when the time-scale handler is attached, so that OnDisable detaches only what was
		/// attached.
		/// </summary>
		private bool gameTimeEventAssociated;

        #endregion FIELDS: PRIVATE

        #region FIELDS: PUBLIC 

        [SerializeField]
        private ImplementationPrefabDescription[] implementationsPrefabsDescriptions;

        /// <summary>
        /// Starts with an empty handler so invoking it never hits a null delegate; CameraHandler
        /// listens to it to reset the view.
        /// </summary>
        public event Action TutorialShowen = () => { }; 

        #endregion FIELDS: PUBLIC 

        #region PROPERTIES: PUBLIC

        public bool NeedToLaunchTutorial
        {
            get { return needToLaunchTutorial; }
            set { needToLaunchTutorial = value; }
        }

        #endregion PROPERTIES: PUBLIC 

        #region METHODS: PUBLIC (MonoBehaviour)

        /// <inheritDoc />
        private void Awake()
        {
            base.Awake();

            NeedToLaunchTutorial = false;
            GameLogicManager.I.event_levelStarted += LevelStarted_handler;
        }

        /// <inheritDoc />
        private void OnEnable()
        {
            Player.I.event_tutorial_enabled_changed += TutorialEnabledChanged_handler;
        }

        #endregion METHODS: PUBLIC (MonoBehaviour)

        #region METHODS: PRIVATE

        /// <summary> Handler, called when the level started. </summary>
        /// <param name="targetLevel"> The target level. </param>
        private void LevelStarted_handler(int targetLevel)
        {
            // One-shot: only the first level start after Awake creates a tutorial.
            GameLogicManager.I.event_levelStarted -= LevelStarted_handler;

            if(!Player.I.TutorialEnabled)
            {
                return;
            }

            // Matches on Player.I.CurrentLevel; if several descriptions share a level, the first
            // wins.
            var implementationDescription =
                implementationsPrefabsDescriptions.FirstOrDefault(x => (x.targetLevel.Equals(Player.I.CurrentLevel)));

            if(implementationDescription != null)
            {
                // Players who have not bought the game get the banner prefab when one is set;
                // everyone else gets the plain prefab.
                if (!Player.I.isGameBought && implementationDescription.targePrefabWithTopBanner != null)
                {
                    implementation = Instantiate(implementationDescription.targePrefabWithTopBanner).GetComponent<TutorialImplementation>();
                }
                else
                {
                    implementation = Instantiate(implementationDescription.targetPrefab).GetComponent<TutorialImplementation>();
                }
                
                implementation.transform.parent = this.transform;
                implementation.transform.localPosition = new Vector3(0F, 0F, -10F);

				gameTimeEventAssociated = true;
				// Launch is deferred until the game time scale is set to 1; see
				// GameTimeScaled_handler.
				AppTimer.I.event_GameTimeScaleChanged += GameTimeScaled_handler;
            }
        }

        /// <summary> Handler, called when the tutorial enabled changed. </summary>
        private void TutorialEnabledChanged_handler()
        {
            if(Player.I.TutorialEnabled)
            {
                // Enabling tutorials reloads the current scene so the tutorial is created again
                // from the level start.
                Application.LoadLevel(Application.loadedLevelName);
            }
            else
            {
                if(implementation != null)
                {
                    implementation.gameObject.SetActive(false);
                }

                GameGUIManager.I.UIBlockerSetActive(false);
            }
        }

		/// <inheritDoc />
		private void OnDisable()
		{
			Player.I.event_tutorial_enabled_changed -= TutorialEnabledChanged_handler;

			if(gameTimeEventAssociated)
			{
				gameTimeEventAssociated = false;
				AppTimer.I.event_GameTimeScaleChanged -= GameTimeScaled_handler;
			}
		}

		/// <summary> Handler, called when the game time scaled. </summary>
		private void GameTimeScaled_handler(float val)
		{
			// Only an exact 1 launches; any other value, such as 0, keeps waiting.
			if(val.Equals(1f))
			{
				// Detached here while gameTimeEventAssociated stays true, so OnDisable removes it
				// again; removing a handler that is not attached does nothing in C#.
				AppTimer.I.event_GameTimeScaleChanged -= GameTimeScaled_handler;
				LaunchImplementation();
			}
		}

		private void LaunchImplementation()
		{
			// Tutorials may have been turned off while waiting for a time scale of 1.
			if (!Player.I.TutorialEnabled)
			{
				return;
			}

			implementation.Launch();
			TutorialShowen();
		}

        #endregion METHODS: PRIVATE

        #region METHODS: PUBLIC

        /// <summary> Query if this object has implementation for level. </summary>
        /// <param name="level"> The level. </param>
        /// <returns> True if implementation for level, false if not. </returns>
        public bool HasImplementationForLevel(int level)
        {
            // False when the array is null or when no description targets the level.
            return implementationsPrefabsDescriptions != null
                   && implementationsPrefabsDescriptions.FirstOrDefault(x => x.targetLevel.Equals(level)) != null;
        }

        #endregion METHODS: PUBLIC
        
        #region NESTED

        /// <summary>   A description of the implementation prefab. </summary>
        [Serializable]
        public class ImplementationPrefabDescription
        {
        	#region FIELDS: PUBLIC (SERIALIZED)

        	/// <summary>   The target level. </summary>
            public int targetLevel;

        	/// <summary>   The target prefab. </summary>
            public GameObject targetPrefab;

        	/// <summary>   The target prefab with the top banner. </summary>
            public GameObject targePrefabWithTopBanner;

        	#endregion FIELDS: PUBLIC (SERIALIZED) 
        }

        #endregion NESTED
    }
}
