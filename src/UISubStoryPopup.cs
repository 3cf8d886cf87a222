/*
 * Shows the sub-story list and handles buying and starting sub stories. Start builds the buttons
 * from ownership of items numbered 60000 + 5 × index, and button 0 is unlocked only when every
 * other one is owned. Buying goes through a confirm alert, then AppManager's purchase, then a
 * rebuild and a delayed start of the bought story; m_buyingItem holds the chosen item between
 * those callbacks. ShowPopup opens a detail panel whose OK button starts the matching story.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UISubStoryPopup : HView
{
	public static UISubStoryPopup current = null;
	
	DataManager.AppData m_appData;

	public Button[] SubStoryBtns;

	public GameObject Popup;
	public Image Icon;
	public Sprite[] Icons;
	public Text DiscText;

	private List<SubStoryInfoItem> subStoryItems;

    public Image BG;

    public Text[] LocalTexts;
	
	void Awake()
    {
        m_appData = DataManager.shared().appData;
		
		current = this;

		InitCanvas();

        SetLocal();

        BG.sprite = ResManager.shared().LoadSprite("class_bg", 1).sprite;

        BG.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
	}



	void Start()
	{
		OnInit();
	}

	void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }

	void OnInit()
	{

		SetItemList();
	}

	public void OnPopupClosed()
	{
		SuperView.current.PopView (this, true);
	}

	public override bool OnBtnEscape()
	{
		if (Popup.activeSelf)
		{
			Popup.SetActive(false);
			// Returns false when the press only closed the detail panel, and true when there was
			// nothing here to close.
			return false;
		}

		return true;
		
	}

	public void SetItemList()
	{
		// subStoryItems is null only before the first build.
		bool bFirstBuild = (subStoryItems == null);
		subStoryItems = new List<SubStoryInfoItem>();
		for (int i = 0; i < ResManager.shared().SubStoryInfoItems.Length; i++)
		{
			subStoryItems.Add(ResManager.shared().SubStoryInfoItems[i]);
		}

		string sbnImageTag = "_item0";

		// Indexed by Language.LANGUAGE_TYPE, so types 0 to 3 are covered: button 2 in type 1 loads
		// "C_item02_en" when open and "S_item02_en" when locked.
		string[] sprSufix = new string[] {
			"",
			"_en",
			"_tw",
            "_jp"
		};

		for (int i = 0; i < SubStoryBtns.Length; i++)
		{
            if (i == 0)
            {
                var spr = ResManager.shared().LoadSprite("C" + sbnImageTag + i + sprSufix[Language.LANGUAGE_TYPE], 0);
                
                if (spr != null && spr.sprite != null)
                {
                    SubStoryBtns[i].image.sprite = spr.sprite;
                }
                SubStoryBtns[i].interactable = true;

                // Any missing item from button 1 onward switches button 0 to its locked "S" sprite
                // and disables it.
                for (int j = 1; j < SubStoryBtns.Length; j++)
                {
                    if (!DataManager.shared().appData.user.HasItem(60000 + (j * 5)))
                    {
                        var spr2 = ResManager.shared().LoadSprite("S" + sbnImageTag + i + sprSufix[Language.LANGUAGE_TYPE], 0);
                        
                        if (spr2 != null && spr2.sprite != null)
                        {
                            SubStoryBtns[i].image.sprite = spr2.sprite;
                        }
                        SubStoryBtns[i].interactable = false;
                    }
                }
                // Removes the button's first child on the first build only; SetItemList runs again
                // after a purchase.
                if (bFirstBuild) Destroy(SubStoryBtns[i].transform.GetChild(0).gameObject);

            }
            else
            {

                // Button i is owned through item 60000 + 5i, so button 3 checks 60015.
                if (DataManager.shared().appData.user.HasItem(60000 + (i * 5)))
                {
                    var spr = ResManager.shared().LoadSprite("C" + sbnImageTag + i + sprSufix[Language.LANGUAGE_TYPE], 0);
                    
                    if (spr != null && spr.sprite != null)
                    {
                        SubStoryBtns[i].image.sprite = spr.sprite;
                    }
                    SubStoryBtns[i].interactable = true;
                }
                else
                {
                    var spr = ResManager.shared().LoadSprite("S" + sbnImageTag + i + sprSufix[Language.LANGUAGE_TYPE], 0);
                    
                    if (spr != null && spr.sprite != null)
                    {
                        SubStoryBtns[i].image.sprite = spr.sprite;
                    }
                    SubStoryBtns[i].interactable = false;
                }
                if (bFirstBuild) Destroy(SubStoryBtns[i].transform.GetChild(0).gameObject);

            }
		}
	}

	public void BuySubStory(SubStoryInfoItem a_item)
	{
		if (a_item.nHeroNo == 5)
		{
			// Hero 5's story is offered only when that actor is not hidden. Otherwise a lock
			// notice with no callback is shown, and m_buyingItem is left unchanged.
			if (!AppManager.current.IsActor5Hidden())
			{
				m_buyingItem = a_item;
				SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
			}
			else { SuperView.current.PushPopupAlert(Language.GetString("HERO_5_LOCK"), null, "확인"); }
		}
		else
		{
			m_buyingItem = a_item;
			SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
		}

	}

	void OnBuyPopupResult(int a_nButtonIndex, object a_objArg)
	{
		// Index 0 is the first, confirming button.
		if (a_nButtonIndex == 0)
		{
			AppManager.current.BuyItem(m_buyingItem.nResNo, OnBuySubStoryResponse, true,false);
		}
	}

	void OnBuySubStoryResponse(int a_nRcode, string a_strData)
	{
		// Only codes 1 and 102 lead to the rebuild and start; any other code does nothing here.
		if (a_nRcode == 1 || a_nRcode == 102)
		{
			SoundManager.current.PlaySubStoryEffect();
			SetItemList();
			// The bought story starts half a second later, on the main thread, after the list has
			// been rebuilt.
			HProcManager.RunOnMainThread(OnSelectBuyingSubStory, 0.5f);
		}
	}

	void OnSelectBuyingSubStory()
	{
		SelectSubStory(m_buyingItem);
	}

	void SelectSubStory(SubStoryInfoItem a_item)
	{
		SaveDataItem saveDataItem = new SaveDataItem();
		saveDataItem.subStoryItem = a_item;

		// The game view gets a save item that carries only the sub story, and then this view is
		// removed.
		SuperView.current.PushGameView(saveDataItem);
		SuperView.current.PopView(this, true);
	}

	SubStoryInfoItem m_buyingItem;

	public void ShowPopup(int a_Index)
	{
		string[] strDesc = Language.GetString("HERO" + a_Index + "_PROFILE").Split('/');

		Popup.SetActive(true);

		Icon.sprite = Icons[a_Index];
		Icon.SetNativeSize();

		if (a_Index != 0) {
			// This branch needs a seventh profile field, at index 6.
			DiscText.text = strDesc[0] + Language.GetString("SUB_2") + strDesc[6] + "\n" + Language.GetString("SUB_3");
		} else {
			// Language type 1 leaves out the player-name prefix, and type 3 also swaps one fixed
			// phrase in the text.
			if (Language.LANGUAGE_TYPE == 1) {
				DiscText.text = Language.GetString ("SUB_4");
			} else {
				DiscText.text = m_appData.game.strPlayerName + Language.GetString ("SUB_4");
                if (Language.LANGUAGE_TYPE == 3)
                {
                    DiscText.text = DiscText.text.Replace("全員の魔法の杖", "マジックワンド");
                }
            }
		}
		
		

		SubStoryInfoItem selectItem = null;

		for (int i = 0; i < subStoryItems.Count; i++) {
			// Index 0 looks for 20006 and other indices for 20000 + index, so 3 gives 20003. The
			// loop does not stop at a match, so the last match wins, and for index 0 that item's
			// nHeroNo is set to 0.
			int numero = a_Index == 0 ? 20006 : 20000 + a_Index;
			if (subStoryItems [i].nResNo == numero) {
				selectItem = subStoryItems [i];
				if (a_Index == 0)
				{
					selectItem.nHeroNo = 0;
				}	
			}	
		}

		// Listeners are cleared first, so when no item matches, the OK button does nothing.
		Popup.transform.Find("OKBtn").GetComponent<Button>().onClick.RemoveAllListeners();

		if (selectItem != null) {
			Popup.transform.Find("OKBtn").GetComponent<Button>().onClick.AddListener(() => { SelectSubStory(selectItem); });
		}
	}

	public void UnShowPopup()
	{
		Popup.SetActive(false);
	}

    void SetLocal()
    {
        // LocalTexts needs at least one entry.
        LocalTexts[0].text = Language.GetString("SUB_1");
    }

}
