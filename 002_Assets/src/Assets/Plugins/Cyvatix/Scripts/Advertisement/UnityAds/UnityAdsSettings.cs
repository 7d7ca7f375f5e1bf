/*
 * Asset holding a game id and a list of video entries, each an alias paired with a zone id, edited
 * in the inspector and read through getter properties.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Cyvatix.AdvertisingCore;

namespace Cyvatix.UnityAdsWrapper
{
	[CreateAssetMenu(fileName = "UnityAdsSettings", menuName = "Cyvatix/UnityAdsSettings")]
	public class UnityAdsSettings : ScriptableObject
	{
		/// <summary>
		/// Serializable so that Unity stores each m_videos entry inside the asset.
		/// </summary>
		[Serializable]
		public class Video
		{
			[SerializeField]
			private AdsAlias	m_alias		= new AdsAlias(AdsType.Video);
			[SerializeField]
			private string		m_zoneId	= string.Empty;

			public string Alias
			{
				get
				{
					return m_alias.Value;
				}
			}

			public string ZoneId
			{
				get
				{
					return m_zoneId;
				}
			}
		}

		[SerializeField]
		private	string					m_gameId		= string.Empty;
		[SerializeField]
		private	List<Video>				m_videos		= new List<Video>();

		public string GameId
		{
			get
			{
				return m_gameId;
			}
		}

		/// <summary>
		/// Returns the stored list itself, so any change a caller makes also changes the asset's
		/// list in memory.
		/// </summary>
		public List<Video> Videos
		{
			get
			{
				return m_videos;
			}
		}
	}
}
