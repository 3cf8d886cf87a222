/*
 * Drives the album screen. Awake registers the instance in the static current field and loads the
 * background, and Start locks or unlocks the hidden button from a saved flag. Selecthero switches
 * from the title to a hero page. It fills the profile texts from a slash-separated localized
 * string, and it sets the five picture buttons and the voice buttons by fixed strides per hero
 * from what the user has unlocked. OnBackBtn first returns to the title, and only a second press
 * leaves the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAlbum : HView 
{
	public static UIAlbum current;
	DataManager.AppData m_appData;

	public Button[] CGBtns;
	public Button[] VoiceBtns;

	int m_nSelHeroNo;

	int photoCount = 5;

	public string[] CharaImagesResName;
	public string[] AlbumSumnailResName;
	public string[] AlbumSumnailLockResName;

	public Sprite[] VoiceImages;

	public GameObject CharaImage;
	public GameObject Title;

	public Text NameText;
	public Text AgeText;
	public Text AnswerText;
	public Text LikeText;
	public Text CVText;
	public Text DiscText;

	public Button HiddenBtn;
	public Sprite[] HiddenSprites;

    public Image BG;

    void Awake()
	{
		m_appData = DataManager.shared().appData;
		
		current = this;

		InitCanvas();

		SetLocalrize ();

        BG.sprite = ResManager.shared().LoadSprite("library_bg", 1).sprite;

    }


	void Start ()
    {
		if (!DataManager.GetBool("SKIP_SCENE_" + 5 + "_" + 5, false))
		{
			HiddenBtn.interactable = false;

			// HiddenSprites holds a pair per language type, with the locked image at the even
			// index and the unlocked one at the odd index: language type 2 uses 4 or 5.
			HiddenBtn.image.sprite = HiddenSprites[Language.LANGUAGE_TYPE * 2];
		}
		else
		{
			HiddenBtn.interactable = true;
			HiddenBtn.image.sprite = HiddenSprites[1 + Language.LANGUAGE_TYPE * 2];
		}
	}



    void OnDestroy()
    {
        // The static reference is cleared only if no newer instance has replaced it.
        if (current == this)
        {
            current = null;
        }
    }

    void Update () {
	}

	public void Selecthero(int a_heroNum)
    {
		CharaImage.SetActive (true);
		Title.SetActive (false);

		// The string needs at least six '/'-separated fields, in this order: name, age, answer,
		// like, CV, description.
		string[] strDesc = Language.GetString("HERO" + a_heroNum + "_PROFILE").Split('/');

		NameText.text = strDesc[0];		//hero name
		AgeText.text = Language.GetString("HERO_1") + " : " + strDesc[1];	//hero age
		AnswerText.text = strDesc[2];	//hero goodAnswer

		LikeText.text = Language.GetString("HERO_2") + " : " + strDesc[3];	//hero like
		if (a_heroNum == 3 || a_heroNum == 5)
		{
			CVText.transform.localPosition = new Vector2(290, 508);
		}
		else
		{
			CVText.transform.localPosition = new Vector2(338, 508);
		}
		CVText.text = "(CV." + strDesc[4] + ")";	//hero cv

		DiscText.text = strDesc[5];	//hero desc

		int i = 0;
		if (i == 0) {

			m_nSelHeroNo = a_heroNum;

			var charaImage = ResManager.shared().LoadSprite(CharaImagesResName[Language.LANGUAGE_TYPE + (4 * (a_heroNum - 1))], 0);

			if (charaImage != null)
			{
				CharaImage.GetComponent<Image>().sprite = charaImage.sprite;
			}

            IllustItem[] illusts = ResManager.shared().IllustItems;

            // IllustItems holds five entries per hero, so hero 2 takes indices 5 to 9.
            var curillusts = new IllustItem[] { illusts[0 + ((m_nSelHeroNo - 1) * 5)] ,
                                                illusts[1 + ((m_nSelHeroNo - 1) * 5)] ,
                                                illusts[2 + ((m_nSelHeroNo - 1) * 5)] ,
                                                illusts[3 + ((m_nSelHeroNo - 1) * 5)] ,
                                                illusts[4 + ((m_nSelHeroNo - 1) * 5)]
            };


            for (int j = 0; j < curillusts.Length; j++)
            {

                // If the sprite fails to load, the button keeps the sprite and enabled state from
                // the previously selected hero.
                if (AppManager.current.IsAddedIllust(curillusts[j].nResNo))
                {

                    var charaImage2 = ResManager.shared().LoadSprite(AlbumSumnailResName[j + ((m_nSelHeroNo - 1) * photoCount)], 0);

                    if (charaImage2 != null)
                    {

                        CGBtns[j].image.sprite = charaImage2.sprite;
                        CGBtns[j].enabled = true;
                    }


                }
                else
                {

                    var charaImage2 = ResManager.shared().LoadSprite(AlbumSumnailLockResName[j + ((m_nSelHeroNo - 1) * photoCount)], 0);

                    if (charaImage2 != null)
                    {

                        CGBtns[j].image.sprite = charaImage2.sprite;
                        CGBtns[j].enabled = false;
                    }

                }

			}

            curillusts[4].nIllustCount = 2;

            for (int j = 0; j < CGBtns.Length; j++)
            {

                // Each listener needs its own copy of the index, because capturing j would give
                // every button the loop's final value. CGBtns may hold at most five buttons, since
                // the index is used on curillusts.
                var temp = j;

                // Clears the handlers from earlier selections, so one click opens one popup.
                CGBtns[j].onClick.RemoveAllListeners();
                CGBtns[j].onClick.AddListener(() => { ShowImage(curillusts[temp]); });
			}




			for (int j = 0; j < VoiceBtns.Length; j++) {

				// Each hero has six voice pages starting at 1001, so hero 2, button 0 checks page
				// 1007. VoiceImages holds the unlocked images at j and the locked ones at j + 6.
				if (m_appData.user.HasPage (1001 + ((m_nSelHeroNo-1) * 6) + j))
				{
					VoiceBtns[j].interactable = true;
					VoiceBtns[j].image.sprite = VoiceImages[j];
				}
				else
				{
					VoiceBtns[j].interactable = false;
					VoiceBtns[j].image.sprite = VoiceImages[j + 6];
				}

			}
		}
		
	}

	public static bool DEBUG_MODE = false;

	void ShowImage(IllustItem a_imageNum)
	{
		SuperView.current.PushEndingPopup(a_imageNum);
	}

	public void OnBackBtn()    
    {
        if (CharaImage.activeSelf)
        {
            CharaImage.SetActive(false);
            Title.SetActive(true);
        }
		else
		{
			SuperView.current.PopView(this, true);
        }
        // Voice playback stops on either back step.
        SoundManager.current.StopVoice();

    }

    public void PlayVoice(int a_num)
    {
        // Uses the same page numbering: hero 3, button 2 plays "ppv1015".
        ResManager.shared().PlayAudioClipVoice("ppv" + (1001 + ((m_nSelHeroNo - 1) * 6) + a_num));
    }

	void SetLocalrize()
	{
    }
}
