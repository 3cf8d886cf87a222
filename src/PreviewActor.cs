using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws an actor (0 = the player, 1.. = heroes) as a body and a face sprite. The sprite names
/// follow the letter of the actor: 'a' + actor, e.g. hero 2 gives "c_body0" and "c4_1".
/// </summary>
public class PreviewActor : MonoBehaviour
{
	public Image m_imgBody;
	public Image m_imgFace;
	private DataManager.AppData m_appData;

	void Awake() {
		m_appData = DataManager.shared().appData;
	}

	/// <summary>
	/// Loads the body and face sprites of an actor into the sprite cache before the line shows them.
	/// </summary>
	public static void PrepareAvatar(int a_nActor, int a_nFace, int a_nLineNum) {
		if(a_nActor < 0)
			return;
		ResManager.shared().LoadSprite(GetActorName(a_nActor) + "_body" + GetBodyIndex(a_nActor), 0);
		ResManager.shared().LoadSprite(GetActorName(a_nActor) + a_nFace + "_1", 0);
	}

	/// <summary>
	/// Shows the actor's body, and its face when a_bShowFace is set.
	/// </summary>
	public void SetAvatar(int a_nActor, int a_nFace, bool a_bShowFace) {
		if(m_appData == null)
			m_appData = DataManager.shared().appData;

		ResManager.LoadSpriteItem sprBody = ResManager.shared().LoadSprite(GetActorName(a_nActor) + "_body" + GetBodyIndex(a_nActor), 1);
		ResManager.LoadSpriteItem sprFace = ResManager.shared().LoadSprite(GetActorName(a_nActor) + a_nFace + "_1", 1);
		float fScale = m_appData.appValue.fSprRenScaleActor;

		if(sprBody != null) {
			m_imgBody.sprite = sprBody.sprite;
			m_imgBody.SetNativeSize();
			m_imgBody.transform.localScale = new Vector3(fScale, fScale, fScale);
			m_imgBody.transform.localPosition = new Vector2(sprBody.rcPos.x, sprBody.rcPos.y);
		}
		m_imgFace.gameObject.SetActive(a_bShowFace && sprFace != null);
		if(a_bShowFace && sprFace != null) {
			m_imgFace.sprite = sprFace.sprite;
			m_imgFace.SetNativeSize();
			m_imgFace.transform.localScale = new Vector3(fScale, fScale, fScale);
			m_imgFace.transform.localPosition = new Vector2(sprFace.rcPos.x, sprFace.rcPos.y);
		}
	}

	static string GetActorName(int a_nActor) {
		return ((char)('a' + a_nActor)).ToString();
	}

	/// <summary>
	/// The player's body follows the worn outfit as in UISelectHero (31002 gives 5, 30004 gives 9,
	/// 30002 gives 2, none gives 0); heroes wear body 0.
	/// </summary>
	static int GetBodyIndex(int a_nActor) {
		if(a_nActor != 0)
			return 0;
		int nItem = DataManager.shared().appData.game.nPlayerItem[0];
		if(nItem > 31000)	return nItem - 31000 + 3;
		if(nItem == 30004)	return 9;
		if(nItem == 0)		return 0;
		return nItem - 30000;
	}
}
