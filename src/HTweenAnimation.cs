using UnityEngine;

/// <summary>
/// The tween that HScaleAnimation and HUAlphaAnimation share: shows a start value at once, waits a
/// delay, goes linearly from one value to another over a duration in Update, then calls back once.
/// </summary>
public abstract class HTweenAnimation : MonoBehaviour
{
	public delegate void CallbackFunc();

	bool m_bAnimating = false;
	float m_fFrom = 1.0f;
	float m_fTo = 1.0f;
	float m_fDuration = 0.0f;
	float m_fDelay = 0.0f;
	float m_fTime = 0.0f;
	CallbackFunc m_cbEnd = null;

	/// <summary>
	/// Shows a_fStart at once, waits a_fDelay seconds, then goes from a_fFrom to a_fTo over
	/// a_fDuration seconds and calls a_cbEnd. A new call replaces a running one (whose callback
	/// is then dropped).
	/// </summary>
	protected void StartTween(float a_fStart, float a_fFrom, float a_fTo, float a_fDuration, float a_fDelay, CallbackFunc a_cbEnd)
	{
		m_fFrom = a_fFrom;
		m_fTo = a_fTo;
		m_fDuration = a_fDuration;
		m_fDelay = a_fDelay;
		m_fTime = 0.0f;
		m_cbEnd = a_cbEnd;
		m_bAnimating = true;

		SetValue(a_fStart);
	}

	/// <summary>
	/// Stops a running tween where it is, without its callback.
	/// </summary>
	protected void StopTween()
	{
		m_bAnimating = false;
		m_cbEnd = null;
	}

	protected abstract void SetValue(float a_fValue);

	void Update()
	{
		if(!m_bAnimating)
			return;

		m_fTime += Time.deltaTime;
		if(m_fTime < m_fDelay)
			return;

		float fRate = (m_fDuration <= 0.0f) ? 1.0f : (m_fTime - m_fDelay) / m_fDuration;
		if(fRate >= 1.0f)
		{
			SetValue(m_fTo);
			m_bAnimating = false;

			CallbackFunc cbEnd = m_cbEnd;
			m_cbEnd = null;
			if(cbEnd != null)
				cbEnd();
			return;
		}

		SetValue(m_fFrom + (m_fTo - m_fFrom) * fRate);
	}
}
