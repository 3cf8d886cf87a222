/*
 * Sets up a scene title card. The scene number, or the replay flag, chooses the background, title
 * sprite and shadow tint, and the hero number chooses the illustration and shadow sprites. Later
 * steps override earlier ones. Scene 1 and hero numbers below 1 both give the bare title-4 layout,
 * with the Animator off and the illustration and shadow hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneInfoManager : MonoBehaviour {

    public Image BGImg;
	public Image CharaImg;
	public Image ShadowImg;
	public Image TitleImg;

	public Sprite[] BGImgs;
	public Sprite[] CharaImgs;
	public Sprite[] ShadowImgs;
	public Sprite[] TitleImgs;

	public void SetSceneInfo (int a_HeroNum, int a_SceneNum, bool isReplay = false)
	{
		// A replay always gets the regular episode look, whatever the scene number.
		if (isReplay) {
			
			BGImg.sprite = ResManager.shared().LoadSprite ("ep_title_bg", 1).sprite;

			TitleImg.sprite = TitleImgs[0];

			ShadowImg.color = new Color32 (0x66, 0xAA, 0xFF, 255);

		} else {
			if (a_SceneNum == 20) {

				BGImg.sprite = ResManager.shared().LoadSprite ("ending_title_bg", 1).sprite;

				TitleImg.sprite = TitleImgs[3];

				ShadowImg.color = new Color32 (0x66, 0xAA, 0xFF, 255);

			} else if (a_SceneNum == 4 || a_SceneNum == 14 || a_SceneNum == 9) {

				BGImg.sprite = ResManager.shared().LoadSprite ("date_title_bg", 1).sprite;

				TitleImg.sprite = TitleImgs[2];

				ShadowImg.color = new Color32 (0xFC, 0xCC, 0xE7, 255);
			} else if (a_SceneNum == 12) {

				BGImg.sprite = ResManager.shared().LoadSprite ("event_title_bg", 1).sprite;

				TitleImg.sprite = TitleImgs[1];

				ShadowImg.color = new Color32 (0xD6, 0xC8, 0xFE, 255);
			}else if(a_SceneNum == 1){

				gameObject.GetComponent<Animator> ().enabled = false;

				TitleImg.sprite = TitleImgs[4];

				ShadowImg.color = new Color32 (0x66, 0xAA, 0xFF, 255);
				

			} else {

				BGImg.sprite = ResManager.shared().LoadSprite ("ep_title_bg", 1).sprite;

				TitleImg.sprite = TitleImgs[0];

				ShadowImg.color = new Color32 (0x66, 0xAA, 0xFF, 255);

			}
		}

		// The hero number is appended after a zero: hero 3 gives "title_illust03".
		CharaImg.sprite = ResManager.shared().LoadSprite ("title_illust0" + a_HeroNum, 1).sprite;

		ShadowImg.sprite = ResManager.shared().LoadSprite ("date_shadow0" + a_HeroNum, 1).sprite;

		if (a_SceneNum == 1) {
			CharaImg.gameObject.SetActive (false);

			ShadowImg.gameObject.SetActive (false);

		} else {
			CharaImg.gameObject.SetActive (true);

			ShadowImg.gameObject.SetActive (true);
		}


        // This runs last, so it overrides every earlier choice except the background.
        if (a_HeroNum < 1)
        {
			gameObject.GetComponent<Animator> ().enabled = false;

			TitleImg.sprite = TitleImgs[4];

			ShadowImg.color = new Color32 (0x66, 0xAA, 0xFF, 255);

			CharaImg.gameObject.SetActive (false);

			ShadowImg.gameObject.SetActive (false);
		}

	}


}
