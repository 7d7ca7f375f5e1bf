/*
 * Asset, created from the editor menu, that lists the AdMob banners and interstitials available by
 * alias. AdMobWrapper picks an entry by comparing its Alias with the caller's alias using
 * List.Find, so when aliases repeat, the first match in the list wins. Banner entries also carry
 * the position and size that the wrapper converts to SDK values; interstitial entries carry only
 * an alias and an ad unit id.
 */
using Cyvatix.AdvertisingCore;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.AdMobWrapper
{
    [CreateAssetMenu(fileName = "AdMobSettings", menuName = "Cyvatix/AdMobSettings")]
    public class AdMobSettings : ScriptableObject
    {
        #region Fields

        /// <summary>
        /// Serialized for editing in the inspector. The properties return these same list
        /// instances, so changes made through them alter the asset's lists.
        /// </summary>
        [SerializeField]
        private List<Banner> m_banners = new List<Banner>();
        [SerializeField]
        private List<Interstitial> m_interstitials = new List<Interstitial>();

        #endregion

        #region Properties

        public List<Banner> Banners => m_banners;

        public List<Interstitial> Interstitials => m_interstitials;

        #endregion

        #region Nested Types

        [Serializable]
        public class Banner
        {
            #region Fields

            [SerializeField]
            private AdsAlias m_alias;
            [SerializeField]
            [Tooltip("Расположение.")]
            private AdMobWrapper.BannerLayout m_layout;
            [SerializeField]
            [Tooltip("Размер.")]
            private AdMobWrapper.BannerSize m_size;
            [SerializeField]
            [Tooltip("Идентификатор рекламного блока.")]
            private string m_adUnitID = string.Empty;

            #endregion

            #region Constructors

            /// <summary>
            /// Each new entry starts with an alias tagged as a banner type.
            /// </summary>
            public Banner()
            {
                m_alias = new AdsAlias(AdsType.Banner);
            }

            #endregion

            #region Properties

            /// <summary>
            /// The string that AdMobWrapper compares with == against the requested alias.
            /// </summary>
            public string Alias => m_alias.Value;

            /// <summary>
            /// Passed unchanged to the BannerView constructor; defaults to an empty string.
            /// </summary>
            public string AdUnitID => m_adUnitID;

            /// <summary>
            /// Converted by the wrapper to an SDK position; values other than TOP map to bottom.
            /// </summary>
            public AdMobWrapper.BannerLayout Layout => m_layout;

            public AdMobWrapper.BannerSize Size => m_size;

            #endregion
        }

        [Serializable]
        public class Interstitial
        {
            #region Fields

            [SerializeField]
            private AdsAlias m_alias;
            [SerializeField]
            [Tooltip("Идентификатор рекламного блока.")]
            private string m_adUnitID = string.Empty;

            #endregion

            #region Constructors

            /// <summary>
            /// Each new entry starts with an alias tagged as an interstitial type.
            /// </summary>
            public Interstitial()
            {
                m_alias = new AdsAlias(AdsType.Interstitial);
            }

            #endregion

            #region Properties

            public string Alias => m_alias.Value;

            /// <summary>
            /// Passed unchanged to the InterstitialAd constructor, both on first use and after each
            /// close.
            /// </summary>
            public string AdUnitID => m_adUnitID;

            #endregion
        }

        #endregion
    }
}
