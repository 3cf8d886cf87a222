/*
 * Builds a scrollable list of the event banners marked active. Each banner gets an image picked at
 * random from its "img" parameter, loaded from a URL or a resource name. A tap on a banner follows
 * its "link" parameter and closes the popup. The content size fitter is turned off while old items
 * are cleared and switched back on in the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPopupEvent : HPopup
{
    public static UIPopupEvent current = null;

    public GameObject EventScrollItem;
    public Text TitleText;
    public GameObject Scroll;
    private DataManager.AppData m_appData;

    void Awake()
    {
        m_appData = DataManager.shared().appData;
        current = this;
        this.InitCanvas();
    }

    void Start()
    {
        this.OnInit();
    }

    private void OnDestroy()
    {
        if (current == this)
            current = null;
    }

    private void OnInit()
    {
        this.SetLocalrize();
        this.SetItemList();
    }

    public void OnPopupClosed()
    {
        SuperView.current.PopPopup(this);
    }

    public void SetItemList()
    {
        List<EventBannerItem> list = new List<EventBannerItem>();
        // Banners whose bActive is false are left out.
        for (int index = 0; index < ResManager.shared().EventBannerItems.Length; ++index)
        {
            if (ResManager.shared().EventBannerItems[index].bActive)
                list.Add(ResManager.shared().EventBannerItems[index]);
        }
        if (Scroll.transform.childCount > 0)
            Scroll.GetComponent<ContentSizeFitter>().enabled = false;
        // Children are destroyed from last to first. Unity defers Destroy to the end of the frame.
        for (int index = Scroll.transform.childCount - 1; index >= 0; --index)
            Destroy(Scroll.transform.GetChild(index).gameObject);
        for (int i = 0; i < list.Count; i++)
        {
            // The loop variable is shared across iterations, so this copy gives each click
            // listener its own index.
            int temp = i;
            string strParam = list[temp].strParams;
            string strImage = string.Empty;
            
            string strImgParam = HString.ParsingXml(strParam, "img", 0, -1, string.Empty).ToString();
            // "img" may hold several comma-separated names, and one is chosen at random. An empty
            // value yields a single empty name.
            string[] strImages = strImgParam.Split(',');
            if (strImages.Length > 0)
                strImage = strImages[Random.Range(0, strImages.Length)];   

            GameObject go = Instantiate(EventScrollItem, new Vector3(0, 0, 0), Quaternion.identity);
            go.transform.SetParent(Scroll.transform);
            go.transform.localScale = new Vector2(1.0f, 1.0f);
            ResLoader resLoader = go.GetComponent<ResLoader>();

            // A value containing an http or https scheme is loaded as a URL, and anything else as
            // a resource name.
            if (strImage.Contains("http://") || strImage.Contains("https://"))
            {
                resLoader.ResourceUrl = new string[] {strImage};
            }
            else
            {
                resLoader.ResourceName = strImage;
            }

            resLoader.LoadImage();

            // The native size is applied right after LoadImage, so it reflects whatever sprite the
            // Image holds at that moment.
            go.GetComponent<Image>().SetNativeSize();
            go.GetComponent<Button>().onClick.AddListener( () => OnBtnBannerItem(list[temp]));

        }
        
        //즉시 접속할 경우, 파싱되기전에 http이미지라 크기가 (64, 64)로 보려져 스크롤 전체 크기가 짧아짐.  
        HProcManager.RunNextFrameOnMainThread( OnContentSizeFilterEnable );
    }

    private void OnContentSizeFilterEnable()
    {
        Scroll.GetComponent<ContentSizeFitter>().enabled = true;
    }

    private void OnBtnBannerItem(EventBannerItem a_item)
    {
        // The "link" value is handed to ProcLink before the popup is popped.
        string link = HString.ParsingXml(a_item.strParams, "link", 0, -1, string.Empty).ToString();
        AppManager.current.ProcLink(link);
        SuperView.current.PopPopup(this);
    }

    private void SetLocalrize()
    {
        this.TitleText.text = Language.GetString("EVENT_TEXT_TITLE");
    }
}
