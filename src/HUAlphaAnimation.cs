using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades every uGUI graphic under its object (their colour's alpha), then calls back once.
/// </summary>
public class HUAlphaAnimation : HTweenAnimation
{
	public void AlphaAnimation(float a_fStart, float a_fFrom, float a_fTo, float a_fDuration, float a_fDelay, CallbackFunc a_cbEnd)
	{
		StartTween(a_fStart, a_fFrom, a_fTo, a_fDuration, a_fDelay, a_cbEnd);
	}

	/// <summary>
	/// Stops a running fade where it is, without its callback.
	/// </summary>
	public void ClearAnimation()
	{
		StopTween();
	}

	protected override void SetValue(float a_fAlpha)
	{
		Graphic[] arrGraphics = GetComponentsInChildren<Graphic>(true);
		for(int i = 0; i < arrGraphics.Length; ++i)
		{
			Color color = arrGraphics[i].color;
			arrGraphics[i].color = new Color(color.r, color.g, color.b, a_fAlpha);
		}
	}
}
