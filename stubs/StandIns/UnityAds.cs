// Stand-in for the legacy Unity Ads SDK (namespace UnityEngine.Advertisements, 2.x): supported, becomes ready the frame
// after Initialize (never when AdStandIn.FailToLoad is set), and a shown ad plays for one frame and reports Finished.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Finished,
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool m_bInitialized = false;
		static bool m_bReady = false;
		static bool m_bShowing = false;

		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isInitialized
		{
			get { return m_bInitialized; }
		}

		public static bool isShowing
		{
			get { return m_bShowing; }
		}

		public static void Initialize(string a_strGameId, bool a_bTestMode)
		{
			m_bInitialized = true;
			StandInPump.Post(() =>
			{
				if (AdStandIn.FailToLoad == false)
					m_bReady = true;
			});
		}

		public static bool IsReady(string a_strPlacementId)
		{
			return m_bInitialized && m_bReady && !m_bShowing && !AdStandIn.FailToLoad;
		}

		public static void Show(string a_strPlacementId, ShowOptions a_options)
		{
			Action<ShowResult> cb = (a_options != null) ? a_options.resultCallback : null;
			if (IsReady(a_strPlacementId) == false)
			{
				if (cb != null)
					cb(ShowResult.Failed);
				return;
			}

			m_bShowing = true;
			StandInPump.Post(() =>
			{
				m_bShowing = false;
				if (cb != null)
					cb(ShowResult.Finished);
			});
		}

		internal static void ResetStandIn()
		{
			m_bInitialized = false;
			m_bReady = false;
			m_bShowing = false;
		}
	}
}
