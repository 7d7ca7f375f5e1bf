/*
 * Serializable pair of an ad type, set by the constructor, and an alias string that code here
 * never assigns, so its value comes from serialized data.
 */
using System;
using UnityEngine;

namespace Cyvatix.AdvertisingCore
{
    [Serializable]
    public class AdsAlias
    {
        #region Fields

        [SerializeField]
        private AdsType m_type;
        [SerializeField]
        private string m_value;

        #endregion

        #region Constructors

        public AdsAlias(AdsType type)
        {
            m_type = type;
        }

        #endregion

        #region Properties

        public AdsType Type => m_type;

        public string Value => m_value;

        #endregion
    }
}
