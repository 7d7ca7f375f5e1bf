/*
 * Menu that opens either the music viewer or the concept-art viewer: each click shows the chosen
 * viewer, deactivates three assigned objects and hides this window. ConceptArtWindow re-activates
 * its own three assigned objects when it is hidden.
 */
using UnityEngine;

namespace GnomesGarden.GUI
{
    public sealed class ExtraWindow : BaseViewer
    {
        [SerializeField]
        private BaseViewer musicWindow;
        [SerializeField]
        private BaseViewer conceptArtWindow;


        [SerializeField]
        public GameObject hideObject1;
        [SerializeField]
        public GameObject hideObject2;
        [SerializeField]
        public GameObject hideObject3;


        public void OnMusicWindowClicked()
        {
            musicWindow.Show();
            hideObject1.SetActive(false);
            hideObject2.SetActive(false);
            hideObject3.SetActive(false);
            Hide();
            
        }

        public void OnConceptArtWindowClicked()
        {
            conceptArtWindow.Show();
            Hide();
            hideObject1.SetActive(false);
            hideObject2.SetActive(false);
            hideObject3.SetActive(false);

       }
    }
}
