using System.Collections.Generic;
using TimeManagerEngine.Objects.MapObjects;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>   Обучение: подсказки из списка tutorials показываются по одной. </summary>
    public class TutorialImplementation : MonoBehaviour
    {
        [SerializeField]
        protected List<GameObject> tutorials = new List<GameObject>();

        /// <summary>
        /// -1 means no hint is shown yet: HideCurrent skips it, and the first Next moves to index
        /// 0.
        /// </summary>
        protected int curTutorialIndex = -1;

        /// <inheritdoc />
        protected virtual void Awake()
        {
            // All hints start hidden, so the only visible one is the hint Next switches on.
            foreach (var tutorial in tutorials)
            {
                tutorial.SetActive(false);
            }
        }

        /// <summary>   Показывает первую подсказку. </summary>
        public virtual void Launch()
        {
            curTutorialIndex = -1;
            Next();
        }

        /// <summary>   Скрывает текущую подсказку и показывает следующую; после последней обучение заканчивается. </summary>
        protected virtual void Next()
        {
            // Next does nothing once this object is inactive, so events or clicks after the end
            // cannot show a hint again.
            if (!gameObject.activeSelf) return; // ended or switched off: events it waits for no longer step it on

            HideCurrent();
            curTutorialIndex++;

            if (curTutorialIndex < tutorials.Count)
            {
                GameGUIManager.I.UIBlockerSetActive(true);
                tutorials[curTutorialIndex].SetActive(true);
            }
            else
            {
                // After the last hint, the blocker is released before OnFinish runs and this
                // object switches off.
                GameGUIManager.I.UIBlockerSetActive(false);
                OnFinish();
                gameObject.SetActive(false);
            }
        }

        protected void HideCurrent()
        {
            if (curTutorialIndex >= 0 && curTutorialIndex < tutorials.Count)
            {
                tutorials[curTutorialIndex].SetActive(false);
            }
        }

        protected virtual void OnFinish()
        {
        }

        /// <summary>   Кнопка «Дальше» на подсказке. </summary>
        protected void OnNextButton_Clicked()
        {
            Next();
        }

        /// <summary>   Нажатие на кнопку подсказки передаётся объекту карты под ней. </summary>
        protected void ObjButton_Clicked(tk2dUIItem item)
        {
            // The hint button hides itself. Only the first hit carrying IClickableObject, in
            // RaycastAll order, gets the simulated click.
            item.gameObject.SetActive(false);

            foreach (var hit in Physics.RaycastAll(item.transform.position, item.transform.forward, 10000))
            {
                var clickable = hit.transform.GetComponent<IClickableObject>();
                if (clickable != null)
                {
                    clickable.SimulateClick();
                    break;
                }
            }
        }
    }
}
