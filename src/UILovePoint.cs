using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Love-point popup: each hero's love points as a percentage, hero 1 first.
/// </summary>
public class UILovePoint : HPopup
{
	public Text[] m_textLovePoints;

	void Awake() {
		InitCanvas();
	}

	void Start() {
		SaveDataItem game = DataManager.shared().appData.game;
		for(int i = 0; i < m_textLovePoints.Length; i++)
			m_textLovePoints[i].text = Language.GetString("LOVEPOINT_TEXT_TITLE") + " " + game.GetLovePoint(i + 1, true) + "%";
	}

	public void OnBtnClose() {
		SuperView.current.PopPopup(this);
	}
}
