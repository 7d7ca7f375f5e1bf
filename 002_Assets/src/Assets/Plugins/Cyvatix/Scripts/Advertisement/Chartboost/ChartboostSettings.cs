/*
 * Settings asset for the Chartboost wrapper, edited in the inspector: app ID, app signature, and
 * lists of interstitial and video entries. Each entry pairs an alias with a location, and videos
 * add a rewarded flag. Every field is private and serialized behind a read-only getter; the lists
 * are returned as they are, so adding to them changes the asset.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Cyvatix.AdvertisingCore;

namespace Cyvatix.ChartboostWrapper
{
	[Serializable]
	public class Interstitial
	{
		/// <summary>
		/// Each entry's alias is created with its matching AdsType.
		/// </summary>
		[SerializeField]
		private AdsAlias	m_alias		= new AdsAlias(AdsType.Interstitial);
		[SerializeField]
		private string		m_location	= string.Empty;

		public string Alias
		{
			get
			{
				return m_alias.Value;
			}
		}

		public string Location
		{
			get
			{
				return m_location;
			}
		}
	}

	[Serializable]
	public class Video
	{
		[SerializeField]
		private AdsAlias	m_alias		= new AdsAlias(AdsType.Video);
		[SerializeField]
		private string		m_location	= string.Empty;
		[SerializeField]
		private bool		m_rewarded;

		public string Alias
		{
			get
			{
				return m_alias.Value;
			}
		}

		public string Location
		{
			get
			{
				return m_location;
			}
		}

		/// <summary>
		/// Stays false unless set.
		/// </summary>
		public bool Rewarded
		{
			get
			{
				return m_rewarded;
			}
		}
	}

	[CreateAssetMenu(fileName = "ChartboostSettings", menuName = "Cyvatix/ChartboostSettings")]
	public class ChartboostSettings : ScriptableObject
	{
		[SerializeField]
		private	string				m_appId			= string.Empty;
		[SerializeField]
		private	string				m_appSignature	= string.Empty;
		[SerializeField]
		private	List<Interstitial>	m_interstitials	= new List<Interstitial>();
		[SerializeField]
		private	List<Video>			m_videos		= new List<Video>();

		public string AppID
		{
			get
			{
				return m_appId;
			}
		}

		public string AppSignature
		{
			get
			{
				return m_appSignature;
			}
		}

		public List<Interstitial> Interstitials
		{
			get
			{
				return m_interstitials;
			}
		}

		public List<Video> Videos
		{
			get
			{
				return m_videos;
			}
		}
	}
}
