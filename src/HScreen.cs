using System;
using UnityEngine;

/// <summary>
/// The design screen size and the scale from it to the real screen.
/// </summary>
public static class HScreen
{
	private static float	m_fDevWidth =		450.0f;
	private static float	m_fDevHeight =		800.0f;

	public static void SetDevScreenSize(float a_fWidth, float a_fHeight)
	{
		m_fDevWidth = a_fWidth;
		m_fDevHeight = a_fHeight;
	}

	/// <summary>
	/// Screen pixels per design pixel across.
	/// </summary>
	public static float GetScaleX()
	{
		return (float)Screen.width / m_fDevWidth;
	}

	/// <summary>
	/// Screen pixels per design pixel down.
	/// </summary>
	public static float GetScaleY()
	{
		return (float)Screen.height / m_fDevHeight;
	}
}
