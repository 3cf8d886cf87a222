// Stand-in for the publisher's AvocadoSDK Unity plugin (namespace AvocadoSDK_Unity): its analytics log and notice/banner
// calls are written to the output with Debug.Log, one line each ("[AvocadoSDK] ...").
using System;
using UnityEngine;

namespace AvocadoSDK_Unity
{
	public static class AvocadoSDK_Unity_Plugin
	{
		static bool m_bFlagABanner = false;

		public static void InitAvocadoSDK()
		{
			Debug.Log("[AvocadoSDK] InitAvocadoSDK");
		}

		public static void SendALog(string a_strUserId, string a_strLogType, string[] a_arrValues)
		{
			string strValues = (a_arrValues != null) ? string.Join(",", a_arrValues) : string.Empty;
			Debug.Log("[AvocadoSDK] SendALog user=" + a_strUserId + " type=" + a_strLogType + " values=" + strValues);
		}

		public static void ShowABanner()
		{
			m_bFlagABanner = true;
			Debug.Log("[AvocadoSDK] ShowABanner");
		}

		public static bool GetFlagABanner()
		{
			return m_bFlagABanner;
		}

		public static void ShowANotice()
		{
			Debug.Log("[AvocadoSDK] ShowANotice");
		}

		public static void Reset()
		{
			m_bFlagABanner = false;
		}
	}
}
