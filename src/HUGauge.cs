using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A uGUI gauge: CurrentGauge (0..1, clamped) is the fill amount of its Image.
/// </summary>
public class HUGauge : MonoBehaviour
{
	/// <summary>The filled image; the Image on this object when left empty.</summary>
	public Image GaugeImage;

	float m_fCurrentGauge = 0.0f;

	public float CurrentGauge
	{
		get { return m_fCurrentGauge; }
		set
		{
			m_fCurrentGauge = (value < 0.0f) ? 0.0f : ((value > 1.0f) ? 1.0f : value);

			if(GaugeImage == null)
				GaugeImage = GetComponent<Image>();
			if(GaugeImage != null)
				GaugeImage.fillAmount = m_fCurrentGauge;
		}
	}
}
