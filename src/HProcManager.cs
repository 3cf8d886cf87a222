using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs calls on the main thread, at once, after a delay in game seconds or after some frames.
/// Safe to call from any thread; the queued calls run in the Update of a hidden pump object.
/// </summary>
public static class HProcManager
{
	public delegate void CallbackFunc();
	public delegate void CallbackFuncArg(object a_objArg);

	private class ProcItem
	{
		public CallbackFunc		cb;
		public CallbackFuncArg	cbArg;
		public object			objArg;
		public float			fDueTime;		// game time (pump clock) at or after which it runs
		public int				nDueFrame;		// frame index at or after which it runs
	}

	/// <summary>
	/// The pump: its Update runs the calls that are due; LateUpdate closes the frame for the counters.
	/// </summary>
	private class Pump : MonoBehaviour
	{
		void Update()
		{
			RunDueItems();
		}

		void LateUpdate()
		{
			lock(m_objLock)
			{
				m_fTime += Time.deltaTime;
				m_nFrame++;
			}
		}
	}

	private static object			m_objLock =			new object();
	private static List<ProcItem>	m_ltItems =			new List<ProcItem>();
	private static Pump				m_pump =			null;
	private static int				m_nMainThreadID =	-1;
	private static float			m_fTime =			0.0f;	// game time at the end of the last frame
	private static int				m_nFrame =			0;		// frames ended so far

	/// <summary>
	/// Makes the pump object (once; again if the previous one was destroyed).
	/// </summary>
	public static void Init()
	{
		if(m_pump != null)
			return;

		// A pump that was destroyed ended its run: the calls it left belong to objects gone with it.
		if((object)m_pump != null)
		{
			lock(m_objLock)
			{
				m_ltItems.Clear();
			}
		}

		GameObject objPump = new GameObject("HProcManager");
		m_pump = objPump.AddComponent(typeof(Pump)) as Pump;
		UnityEngine.Object.DontDestroyOnLoad(objPump);
	}

	/// <summary>
	/// Records the calling thread as the main thread.
	/// </summary>
	public static void InitThread()
	{
		m_nMainThreadID = Thread.CurrentThread.ManagedThreadId;
	}

	private static bool IsMainThread()
	{
		return m_nMainThreadID == Thread.CurrentThread.ManagedThreadId;
	}

	/// <summary>
	/// Runs a_cb on the main thread after a_fDelay game seconds and at least a_nFrames more frames;
	/// with neither, at once when called on the main thread. a_objArg is not passed to a no-arg callback.
	/// </summary>
	public static void RunOnMainThread(CallbackFunc a_cb, float a_fDelay = 0.0f, int a_nFrames = 0, object a_objArg = null)
	{
		if(a_cb == null)
			return;
		if(a_fDelay <= 0.0f && a_nFrames <= 0 && IsMainThread())
		{
			a_cb();
			return;
		}
		Add(a_cb, null, a_objArg, a_fDelay, a_nFrames);
	}

	public static void RunOnMainThread(CallbackFuncArg a_cb, object a_objArg, float a_fDelay = 0.0f)
	{
		if(a_cb == null)
			return;
		if(a_fDelay <= 0.0f && IsMainThread())
		{
			a_cb(a_objArg);
			return;
		}
		Add(null, a_cb, a_objArg, a_fDelay, 0);
	}

	/// <summary>
	/// Runs a_cb on the main thread a_nFrames frames later (the next frame by default).
	/// </summary>
	public static void RunNextFrameOnMainThread(CallbackFunc a_cb, object a_objArg = null, int a_nFrames = 1)
	{
		if(a_cb == null)
			return;
		Add(a_cb, null, a_objArg, 0.0f, a_nFrames < 1 ? 1 : a_nFrames);
	}

	public static void RunNextFrameOnMainThread(CallbackFuncArg a_cb, object a_objArg, int a_nFrames = 1)
	{
		if(a_cb == null)
			return;
		Add(null, a_cb, a_objArg, 0.0f, a_nFrames < 1 ? 1 : a_nFrames);
	}

	private static void Add(CallbackFunc a_cb, CallbackFuncArg a_cbArg, object a_objArg, float a_fDelay, int a_nFrames)
	{
		lock(m_objLock)
		{
			ProcItem item = new ProcItem();
			item.cb = a_cb;
			item.cbArg = a_cbArg;
			item.objArg = a_objArg;
			// The frame under way is m_nFrame + 1 (a call between frames counts for the coming one).
			item.nDueFrame = m_nFrame + 1 + a_nFrames;
			item.fDueTime = m_fTime + (a_fDelay > 0.0f ? a_fDelay : 0.0f);
			m_ltItems.Add(item);
		}
	}

	private static void RunDueItems()
	{
		List<ProcItem> ltDue = new List<ProcItem>();
		lock(m_objLock)
		{
			int nFrameNow = m_nFrame + 1;
			float fTimeNow = m_fTime + Time.deltaTime;
			for(int i = 0; i < m_ltItems.Count; i++)
			{
				ProcItem item = m_ltItems[i];
				if(nFrameNow >= item.nDueFrame && fTimeNow >= item.fDueTime)
				{
					ltDue.Add(item);
					m_ltItems.RemoveAt(i--);
				}
			}
		}

		for(int i = 0; i < ltDue.Count; i++)
		{
			try
			{
				if(ltDue[i].cb != null)
					ltDue[i].cb();
				else
					ltDue[i].cbArg(ltDue[i].objArg);
			}
			catch(Exception e)
			{
				Debug.Log(e);
			}
		}
	}
}
