/*
 * Opens the studio's store and legal pages in the system browser through Application.OpenURL, one
 * public method per page. Awake assigns the Android store values to the instance field urlOurGames
 * and the static urlRateGame on every platform.
 */
using UnityEngine;


namespace TimeManagerEngine
{
    public class LinkManager : MonoBehaviour
    {
        private string urlOurGames;
        /// <summary>
        /// Being static, this single value is shared by all instances and is readable from any
        /// class. It is set only once some LinkManager has run Awake, and the last Awake to run
        /// wins.
        /// </summary>
        public static string urlRateGame;
        private string urlPolicePrivacy = "https://studio.example/pp/";
        private string urlTermsServices = "https://studio.example/tos/";


        //URL для GooglePlay
        private string urlOurGamesAndroid = "https://store.example/apps/developer?id=sample-studio";
        private string urlRateGameAndroid = "https://store.example/apps/details?id=com.sample.game";

        //URL для AmazonStore
        private string urlOurGamesAmazon = "https://appstore.example/android?asin=SAMPLEASIN&showAll=1";
        private string urlRateGameAmazon = "https://appstore.example/android?asin=SAMPLEASIN";

        //URL для iOS
        private string urlOurGamesIOS = "https://apps.example/developer/sample-studio/id000000000";
        private string urlRateGameIOS = "https://apps.example/app/id0000000001";

        //URL для MacOS
        private string urlRateGameMacOS = "https://apps.example/app/id0000000002";

        void Awake()
        {
            urlOurGames = urlOurGamesAndroid;
            urlRateGame = urlRateGameAndroid;
        }

        public void OpenURLPolicePrivacy()
        {
            Application.OpenURL(urlPolicePrivacy);
        }

        public void OpenURLTermsServices()
        {
            Application.OpenURL(urlTermsServices);
        }

        public void OpenURLOurGames()
        {
            Application.OpenURL(urlOurGames);
        }
    }
}
