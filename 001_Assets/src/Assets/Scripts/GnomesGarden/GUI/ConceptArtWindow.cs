/*
 * Pages through a list of concept-art sprites shown in one renderer, starting at the first. The
 * current position is found from the displayed sprite with IndexOf. Next and Prev clamp at the
 * ends, and SetIcon hides the next or previous button at the last or first image. Hiding the
 * window re-activates three assigned objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GnomesGarden.GUI
{
    public sealed class ConceptArtWindow : BaseViewer
    {
        [SerializeField]
        private SpriteRenderer currentIcon;
        [SerializeField]
        private List<Sprite> icons;
        [SerializeField]
        private GameObject nextButton;
        [SerializeField]
        private GameObject prevButton;
        [SerializeField]
        public GameObject showObject1;
        [SerializeField]
        public GameObject showObject2;
        [SerializeField]
        public GameObject showObject3;

        protected override void Awake()
        {
            base.Awake();

            SetIcon(0);
        }

        public void NextIcon()
        {
            // IndexOf finds the first matching sprite in the list, so the position comes from what
            // is displayed rather than from a stored counter.
            var targetIndex = icons.IndexOf(currentIcon.sprite) + 1;

            if (targetIndex >= icons.Count)
            {
                targetIndex = icons.Count - 1;
            }

            SetIcon(targetIndex);
        }

        public void PrevIcon()
        {
            int targetIndex = icons.IndexOf(currentIcon.sprite) - 1;
            if (targetIndex < 0)
            {
                targetIndex = 0;
            }

            SetIcon(targetIndex);
        }

        private void SetIcon(int targetIndex)
        {
            currentIcon.sprite = icons[targetIndex];

            nextButton.SetActive(icons.IndexOf(currentIcon.sprite) < icons.Count - 1);
            prevButton.SetActive(icons.IndexOf(currentIcon.sprite) != 0);
        }

        public override void Hide()
        {
            base.Hide();
            showObject1.SetActive(true);
            showObject2.SetActive(true);
            showObject3.SetActive(true);
        }
    }
}
