/*
 * Editor-made asset that holds the ad service app id and a list of video placements. Each Video
 * pairs an alias of the video ad type with a zone id and a rewarded flag. Everything is exposed
 * read-only.
 */
using Cyvatix.AdvertisingCore;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyvatix.AdColonyWrapper
{
    /// <summary>
    /// Adds a Create menu entry that makes this asset under the given default file name.
    /// </summary>
    [CreateAssetMenu(fileName = "AdColonySettings", menuName = "Cyvatix/AdColonySettings")]
    public class AdColonySettings : ScriptableObject
    {
        #region Fields

        [SerializeField]
        [Tooltip("Идентификатор приложения.")]
        private string m_appID = string.Empty;
        [SerializeField]
        private List<Video> m_videos = new List<Video>();

        #endregion

        #region Properties

        public string AppID => m_appID;

        public List<Video> Videos => m_videos;

        #endregion

        #region Nested Types

        [Serializable]
        public class Video
        {
            #region Fields

            [SerializeField]
            private AdsAlias m_alias;
            [SerializeField]
            [Tooltip("Идентификатор зоны.")]
            private string m_zoneId = string.Empty;
            [SerializeField]
            [Tooltip("С вознаграждением.")]
            private bool m_rewarded;

            #endregion

            #region Constructors

            public Video()
            {
                // A newly constructed entry starts with an alias bound to AdsType.Video.
                m_alias = new AdsAlias(AdsType.Video);
            }

            #endregion

            #region Properties

            /// <summary>
            /// Callers receive only the alias string, not the AdsAlias object.
            /// </summary>
            public string Alias => m_alias.Value;

            public string ZoneId => m_zoneId;

            public bool Rewarded => m_rewarded;

            #endregion
        }

        #endregion
    }
}
