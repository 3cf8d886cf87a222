/*
 * Fills a character profile card for one hero number. SetAvatar picks a background and a
 * language-specific profile image, then loads body, face and, for hero 5 only, head sprites whose
 * names start with a letter derived from the number. It scales each sprite by the shared actor
 * scale and places it at the position stored with the sprite. The face also gets a 50-frame image
 * list for its HFrameAnimation. Onbtn does nothing until OnCilck has set isDelete.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrologProfileManager : MonoBehaviour {

	public Image Body;
	public Image Face;
	public Image Head;

	public Image BG;

	public Image Profile;

	public Sprite[] BGs;
	public Sprite[] Profiles;

	bool isDelete;

	DataManager.AppData m_appData;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetAvatar(int a_num)
    {
		m_appData = DataManager.shared().appData;

		BG.sprite = ResManager.shared().LoadSprite ("ph"+a_num+"_bg", 1).sprite;
		// Profiles holds four entries per hero, one per language type: hero 2 with language type 1
		// reads index 1 + 4 = 5.
		Profile.sprite = Profiles [Language.LANGUAGE_TYPE + (4 * (a_num - 1))];

		// Hero 1 maps to 'b' and hero 2 to 'c', so hero 2 loads "c_body0" and "c4_1".
		var heronum = ((char)('a' + a_num)).ToString();
        var bodyS = ResManager.shared().LoadSprite(heronum + "_body0", 1);
		var faceS = ResManager.shared().LoadSprite(heronum + "4_1", 1);
		ResManager.LoadSpriteItem headS = null;

        if (a_num == 5)
        {
            headS = ResManager.shared().LoadSprite(heronum + "_head0", 1);
        }

		// When the card is inactive, only BG and Profile are set and the actor images are left as
		// they are.
		if (gameObject.activeSelf)
        {
			if (headS != null)
            {
				Head.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
				Head.sprite = headS.sprite;
				Head.SetNativeSize();
				Head.transform.localPosition = new Vector2(headS.rcPos.x, headS.rcPos.y);
            }else
            {
                // Heroes other than 5 get no head sprite, so the Head object is removed from the
                // card.
                Destroy(Head.gameObject);
            }

			if (bodyS != null)
            {
				Body.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);

				Body.sprite = bodyS.sprite;
				Body.SetNativeSize();			
				Body.transform.localPosition = new Vector2(bodyS.rcPos.x, bodyS.rcPos.y);
			}

			if (faceS != null)
            {
				Face.sprite = faceS.sprite;
				Face.SetNativeSize();
				Face.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
				Face.GetComponent<HFrameAnimation> ().SpriteImages = new Sprite[50];

				Sprite[] sprs = new Sprite[3];
				sprs [0] = ResManager.shared().LoadSprite(heronum + "4_1", 1).sprite;
				sprs [1] = ResManager.shared().LoadSprite(heronum + "4_2", 1).sprite;
				sprs [2] = ResManager.shared().LoadSprite(heronum + "4_3", 1).sprite;

				// Frames 1 and 4 use the second image, frames 2 and 3 the third, and frames 0 and
				// 5 to 49 the first, so the other two images fill only four frames of the 50-frame
				// list.
				for (int i = 0; i < 50; i ++) {

					if (i == 1 || i == 4) {
						Face.GetComponent<HFrameAnimation> ().SpriteImages [i] = sprs [1];
					} else if (i == 2 || i == 3) {
						Face.GetComponent<HFrameAnimation> ().SpriteImages [i] = sprs [2];
					} else {
						Face.GetComponent<HFrameAnimation> ().SpriteImages [i] = sprs [0];
					}
				}
				Face.transform.localPosition = new Vector2(faceS.rcPos.x, faceS.rcPos.y);

			}

        }
		

    }

	void OnCilck(){

		isDelete = true;

	}

	public void Onbtn(){

		// OnCilck, the event at the end of the card's animation, arms it; after that Onbtn moves the
		// game on and removes this card.
		if (isDelete) {

			GameObject.Find ("UIGame(Clone)").GetComponent<UIGame> ().ShowNext ();
			Destroy (gameObject);

		}

	}
}
