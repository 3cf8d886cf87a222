/*
 * Shows a grid of advertised entries when quitting. SetAd borrows the entry list and the matching
 * sprite array from a scene manager object. OnInit then builds the grid or, when there are no
 * entries, closes the popup and calls the native back-button handler at once. Each cell opens its
 * entry's link and reports the click.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIQuitAdPopup : HPopup
{
    public GameObject
        Item,
        Scroll;

    List<FAdvertise>
        quitAds = null;

    DataManager.AppData m_appData;

    List<FAdvertise>
        qad = null;

    Sprite[]
        m_qadFileSprite;

    void Awake()
    {
        m_appData = DataManager.shared().appData;
        InitCanvas();
    }

    void Start()
    {

        SetAd();

        OnInit();

    }

    void OnInit()
    {
        if (qad == null || qad.Count<1)
        {
            SuperView.current.PopPopup(this, true);
            NativeManager.CallBackButtonInMain();
        }
        else
        {
            InitList();

        }
    }

    void OnPopupShow()
    {

        if (SuperView.current.GetCurPopup() == this)
        {
            SetActiveIncludeChildren(true, false);
        }

    }

    public void OnPopupClosed()
    {
		SuperView.current.PopPopup (this, true);
    }

    public void InitList()
    {
        // Clears the cells from any earlier build before adding new ones.
        for(var i = Scroll.transform.childCount - 1; i >= 0 ; i--)
        {
            Destroy(Scroll.transform.GetChild(i).gameObject);
        }
        for(var i = 0; i < qad.Count; i++)
        {
            // The index is copied on each pass, so each click handler keeps its own slot.
            var nSlotIndex = i;
            var item = Instantiate(Item, Vector2.zero, Quaternion.identity) as GameObject;
            item.transform.SetParent(Scroll.transform);
            item.transform.localScale = new Vector2(1 , 1);
            // Cells sit in three columns 256 apart: entry 4 goes to (512, -512).
            item.transform.localPosition = new Vector2(256 + (i % 3) * 256  , -256 - (i / 3) * 256);

            // m_qadFileSprite must be at least as long as qad, and a null sprite leaves the
            // prefab's image in place.
            if (m_qadFileSprite[i] !=null) {
                item.transform.Find("Image").GetComponent<Image>().sprite = m_qadFileSprite[i];
			}

            item.transform.Find("Text").GetComponent<Text>().text = qad[nSlotIndex].Name;
            item.GetComponent<Button>().onClick.AddListener(() => { ShowURL(nSlotIndex); });
        }
    }

    void SetAd()
    {
        qad = GameObject.Find("2CatsManager").GetComponent<Common2catManager>().qad;
        m_qadFileSprite= GameObject.Find("2CatsManager").GetComponent<Common2catManager>().m_qadFileSprite;
    }

    public void ClosePopup()
    {
		SuperView.current.PopPopup (this, true);
    }

    public void QuitGame()
    {
        NativeManager.CallBackButtonInMain();
    }

    public void ShowURL(int i)
    {
        if (qad[i] != null) {
            Application.OpenURL (qad [i].LinkUrl);

            // The entry's number is sent with the click report.
            DataManager.ReportRenletoStatistics ("QAD_LINK", 1, qad [i].No.ToString());
		}
    }
}
