using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades every uGUI graphic under its object (their colour's alpha) linearly in Update, then calls
/// back once.
/// </summary>
public class HUAlphaAnimation : MonoBehaviour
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
	/// Shows alpha a_fStart at once, waits a_fDelay seconds, then goes from a_fFrom to a_fTo over
	/// a_fDuration seconds and calls a_cbEnd.
	/// </summary>
	public void AlphaAnimation(float a_fStart, float a_fFrom, float a_fTo, float a_fDuration, float a_fDelay, CallbackFunc a_cbEnd)
	{
		m_fFrom = a_fFrom;
		m_fTo = a_fTo;
		m_fDuration = a_fDuration;
		m_fDelay = a_fDelay;
		m_fTime = 0.0f;
		m_cbEnd = a_cbEnd;
		m_bAnimating = true;

		SetAlpha(a_fStart);
	}

	/// <summary>
	/// Stops a running fade where it is, without its callback.
	/// </summary>
	public void ClearAnimation()
	{
		m_bAnimating = false;
		m_cbEnd = null;
	}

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
			SetAlpha(m_fTo);
			m_bAnimating = false;

			CallbackFunc cbEnd = m_cbEnd;
			m_cbEnd = null;
			if(cbEnd != null)
				cbEnd();
			return;
		}

		SetAlpha(m_fFrom + (m_fTo - m_fFrom) * fRate);
	}

	void SetAlpha(float a_fAlpha)
	{
		Graphic[] arrGraphics = GetComponentsInChildren<Graphic>(true);
		for(int i = 0; i < arrGraphics.Length; ++i)
		{
			Color color = arrGraphics[i].color;
			arrGraphics[i].color = new Color(color.r, color.g, color.b, a_fAlpha);
		}
	}
}
