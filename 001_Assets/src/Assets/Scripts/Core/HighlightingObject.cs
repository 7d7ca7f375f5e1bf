/*
 * Adds a pulsing overlay sprite to a map object and reports whether the object is worth
 * highlighting right now. Start finds the scene's ObjectsHighlighter and looks up a sprite with
 * the same name in its atlas. If one is found, it registers this component with the highlighter
 * and builds a transparent child sprite from it. Highlight then runs a coroutine that fades that
 * child in and out. ShouldBeHighlighted asks GameLogicManager.I whether an action is available,
 * reachable and doable for the object. It relies on the collider and base object that Awake
 * caches.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
    public class HighlightingObject : MonoBehaviour
    {
        private tk2dSprite highlightSprite;

        private const float HIGHLIGHT_DURATION = 0.6f;
        private const int HIGHLIGHT_TIMES = 3;
        private const float HIGHLIGHT_INTERVAL_BETWEEN_TIMES = 0;

        private bool highlightingNow = false;

        private BaseObject currentBaseObj;
        private Collider objectCollider;

        private ObjectsHighlighter objHighlihter;

        void Awake()
        {
            // Cached as the BaseMapObject component of the same GameObject; it is the object
            // passed to every GameLogicManager query below.
            currentBaseObj = gameObject.GetComponent<BaseMapObject>();
            objectCollider = gameObject.GetComponent<Collider>();
        }
		
		void Start()
		{
            tk2dSprite mainSprite = gameObject.GetComponent<tk2dSprite>();
            
            // Destroy(this) removes only this component, not the GameObject. The return keeps the
            // rest of setup from running on an object with a disabled renderer.
            if (!gameObject.GetComponent<Renderer>().enabled)
            {
                Destroy(this);
                return;
            }

            objHighlihter = GameObject.FindObjectOfType<ObjectsHighlighter>();

			// Without a highlighter, or without a matching atlas sprite, setup stops here: the
			// object is not registered and no child sprite is built.
			if (objHighlihter == null)
				{
				return;
				}

			// The second argument is the value returned when the atlas has no sprite of that name,
			// which is why -1 is tested next.
			int spriteId = objHighlihter.HighlightingAtlas.GetSpriteIdByName(mainSprite.CurrentSprite.name, -1);
			if (spriteId == -1)
				{
				return;
				}

			objHighlihter.RegisterHighlightingObject(this);

				//создаем элемент
			GameObject highlightObject = new GameObject("highlightElement");
			// A zero local position and identity rotation place the overlay exactly over the
			// parent sprite, and parenting makes it follow the parent's movement.
			highlightObject.transform.parent = gameObject.transform;
			highlightObject.transform.localPosition = Vector3.zero;
			highlightObject.transform.localRotation = Quaternion.identity;

			highlightSprite = highlightObject.AddComponent<tk2dSprite>();
			highlightSprite.Collection = objHighlihter.HighlightingAtlas;
			highlightSprite.spriteId = spriteId;

			// Alpha starts at 0 so the overlay stays invisible until Highlight runs.
			Color col = highlightSprite.color;
			col.a = 0;
			highlightSprite.color = col;

			highlightingNow = false;
		}

		public void Highlight()
		{
		    // This guard stops a second call from starting an overlapping coroutine while one
		    // pulse sequence is still running.
		    if (highlightingNow)
            {
                return;
            }
			// Unity cannot start coroutines on an inactive GameObject, so the call is skipped
			// instead.
			if (!gameObject.activeInHierarchy)
				{
				return;
				}
		    StartCoroutine(HighlightCoroutine());
		}

        /// <summary>
        /// Each of the HIGHLIGHT_TIMES cycles ramps alpha from 0 to 1 over HIGHLIGHT_DURATION and
        /// then back to 0. For example, 0.3 s into a fade-in the alpha is 0.3 / 0.6 = 0.5. The
        /// whole sequence takes about 3 × 1.2 = 3.6 s, plus frame overrun.
        /// </summary>
        private IEnumerator HighlightCoroutine()
        {
            highlightingNow = true;

            Color highlightSpriteColor = highlightSprite.color;
            // A sorting order of 1 draws the overlay in front of sprites at lower orders.
            highlightSprite.SortingOrder = 1;

            for (var i = 0; i < HIGHLIGHT_TIMES; i++)
            {
                float timePast = 0;
                while (timePast < HIGHLIGHT_DURATION)
                {
                    highlightSpriteColor.a = timePast / HIGHLIGHT_DURATION;
                    highlightSprite.color = highlightSpriteColor;
                    timePast += Time.deltaTime;
                    yield return null;
                }

                timePast = 0;
                while (timePast < HIGHLIGHT_DURATION)
                {
                    highlightSpriteColor.a = 1 - (timePast / HIGHLIGHT_DURATION);
                    highlightSprite.color = highlightSpriteColor;
                    timePast += Time.deltaTime;
                    yield return null;
                }

                // The last frame of the fade-out can leave a small leftover alpha, so it is forced
                // to exactly 0.
                highlightSpriteColor.a = 0;
                highlightSprite.color = highlightSpriteColor;

                yield return new WaitForSeconds(HIGHLIGHT_INTERVAL_BETWEEN_TIMES);
            }

            highlightingNow = false;
        }

        /// <summary>
        /// The checks run in order and stop at the first failure. The cheap collider test comes
        /// first, and the full doability check runs last.
        /// </summary>
        public bool ShouldBeHighlighted()
        {
            if (!objectCollider.enabled)
            {
                return false;
            }

            ActionType action = GameLogicManager.I.GetAvailableAction(currentBaseObj, true);
            if (action == ActionType.Act_None)
            {
                return false; //nothing to do
            }

            if (!GameLogicManager.I.PathExists(action, currentBaseObj))
            {
                return false; //pathway is not completed
            }

            return GameLogicManager.I.CheckIfActionCanBeDone(action, currentBaseObj);
        }
    }
}
