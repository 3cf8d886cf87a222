using UnityEngine;

/// <summary>
/// Tweens the object's localScale (x and y; z kept), then calls back once.
/// </summary>
public class HScaleAnimation : HTweenAnimation
{
	public void ScaleAnimation(float a_fStart, float a_fFrom, float a_fTo, float a_fDuration, float a_fDelay, CallbackFunc a_cbEnd = null)
	{
		StartTween(a_fStart, a_fFrom, a_fTo, a_fDuration, a_fDelay, a_cbEnd);
	}

	protected override void SetValue(float a_fScale)
	{
		transform.localScale = new Vector3(a_fScale, a_fScale, transform.localScale.z);
	}
}
