/*
 * Endless horizontal shop carousel of five cells, created under Scroll at Start. Update turns
 * Scroll's x position into a step index measured in ItemLenght units. When that index changes, one
 * cell at the far edge moves to the opposite end so the row never runs out, and PlayAnimation
 * marks the cell for the new index as selected. When a drag ends, SetIconScale snaps Scroll to the
 * current index and tells UILobby which cell, from 1 to 5, is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIShop : MonoBehaviour,IDragHandler, IEndDragHandler
{
    private GameObject[] Items;
    public GameObject Item;
    public Sprite[] SelectedSprites;
    public Sprite[] NotSelectedSprites;
    public GameObject Scroll;
    private bool isOnDrag;
    private int maxObject = 5;
    /// <summary>
    /// Cell spacing in Scroll's local units; SetIconScale snaps with a literal 220, so the two
    /// values must change together.
    /// </summary>
    private float ItemLenght = 220;
    private int currentIndex = 0;
    public GameObject Preview;
    private DataManager.AppData m_appData;
    

    private ResManager.LoadSpriteItem originalItem;


    // Use this for initialization
    void Start()
    {
        m_appData = DataManager.shared().appData;
        SetShop();
    }

    // Update is called once per frame
    void Update()
    {
        
        // Rounds to the nearest step: half a step is subtracted from x at or below 0 and added
        // above 0, the result is truncated toward zero, then negated so scrolling left raises the
        // index. For example, x = -330 gives -2, so index 2; x = -100 gives index 0.
        int tmpIndex = (int)((Scroll.GetComponent<RectTransform>().localPosition.x  - ItemLenght/2)/ ItemLenght);
        if (Scroll.GetComponent<RectTransform>().localPosition.x > 0)
        {            
            tmpIndex = (int)((Scroll.GetComponent<RectTransform>().localPosition.x + ItemLenght / 2) / ItemLenght);
        }
        tmpIndex = tmpIndex * -1;
        if(tmpIndex != currentIndex)
        {
            // A higher index moves the leftmost cell to the right end and a lower index moves the
            // rightmost cell to the left end; one cell moves per change.
            if(tmpIndex - currentIndex>0)
            {
                SetRightPosition();
            }
            else if (tmpIndex - currentIndex < 0)
            {
                SetLeftPosition();
            }
            currentIndex = tmpIndex;
            PlayAnimation();
        }
    }

    /// <summary>
    /// Picks the cell with the largest x and shifts it left by the full row width, 220 times 5 =
    /// 1100, making it the new leftmost cell.
    /// </summary>
    void SetLeftPosition()
    {
        int tmpIndex = 0;
        for(int i = 1; i< Items.Length ; i++)
        {
            if(Items[tmpIndex].transform.localPosition.x < Items[i].transform.localPosition.x)
            {
                tmpIndex = i;
            }
        }
        Items[tmpIndex].transform.localPosition = new Vector2(Items[tmpIndex].transform.localPosition.x - ItemLenght*Items.Length,0);
    }
    /// <summary>
    /// Mirror of SetLeftPosition: the cell with the smallest x moves right by 1100.
    /// </summary>
    void SetRightPosition()
    {
        int tmpIndex = 0;
        for (int i = 1; i < Items.Length; i++)
        {
            if (Items[tmpIndex].transform.localPosition.x > Items[i].transform.localPosition.x)
            {
                tmpIndex = i;
            }
        }
        Items[tmpIndex].transform.localPosition = new Vector2(Items[tmpIndex].transform.localPosition.x + ItemLenght * Items.Length, 0);

    }

    void SetIconScale()
    {
        int tmpIndex = 0;
        // C# % keeps the sign, so negative indices are wrapped by hand: -1 gives 5 - 1 = 4, then
        // 5; -5 gives 5, which is reset to 0, then 1. A positive 7 gives 7 % 5 + 1 = 3.
        if(currentIndex <0)
        {
            tmpIndex = maxObject - Mathf.Abs(currentIndex) % maxObject;
            if (tmpIndex == maxObject)
                tmpIndex = 0;
            tmpIndex = tmpIndex + 1;
        }
        else {
            tmpIndex = (currentIndex % maxObject) + 1;
        }
        // Looks up the lobby by its clone name on every drag end and passes the one-based cell
        // number.
        GameObject.Find("UILobby(Clone)").GetComponent<UILobby>().SetItem(tmpIndex);
        // Snaps Scroll to the exact step, so Update's rounding yields the same index on the next
        // frame.
        Scroll.transform.localPosition = new Vector2((float)(currentIndex * -220), 0);
    }

    public void SetShop()
    {
        // Cells 0 to 2 start at x 0, 220 and 440, and cells 3 and 4 at -440 and -220. Cell 0 is
        // therefore centred with two neighbours on each side, matching index 0.
        Items = new GameObject[maxObject];
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i] = Instantiate(Item);
            Items[i].name = "ShopItem_" + (i+1);
            Items[i].transform.SetParent(Scroll.transform);
            Items[i].transform.localScale = Vector3.one;  
            if(i<Items.Length -2) { 
                Items[i].transform.localPosition = new Vector2(ItemLenght * i , 0);
            }else { 
                Items[i].transform.localPosition = new Vector2(-ItemLenght * (Items.Length - i), 0);
            }

            if (i == 0)
            {
                Items[i].transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
                // The sprite arrays hold a block of four entries per cell, one per language type;
                // for example, language 1 for cell 2 reads entry 9.
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = SelectedSprites[Language.LANGUAGE_TYPE + i * 4] ;
            }
            else  {
                Items[i].transform.GetChild(0).localScale = new Vector3(0.8f, 0.8f, 1f);
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = NotSelectedSprites[Language.LANGUAGE_TYPE + i * 4];
            }


        }


    }


    void PlayAnimation()
    {
        int tmpIndex = 0;
        // Uses the same wrap as SetIconScale to get the one-based cell that matches the current
        // index.
        if (currentIndex <0)
        {
            tmpIndex = maxObject - Mathf.Abs(currentIndex) % maxObject;
            if (tmpIndex == maxObject)
                tmpIndex = 0;
            tmpIndex = tmpIndex + 1;
        }
        else
        {
            tmpIndex = (currentIndex % maxObject) + 1;
        }

        for (int i = 0; i < Items.Length; i++)
        {
            // The scale animation only starts when the item isn't already at its target scale, so
            // it does not restart every change; the selected item is never shrunk.
            if ((i == tmpIndex-1 ) && Items[i].transform.GetChild(0).localScale != new Vector3(1f, 1f, 1f))
            {
                Items[i].transform.GetChild(0).GetComponent<HScaleAnimation>().ScaleAnimation(0.8f, 0.8f, 1f, 0.1f, 0f);
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = SelectedSprites[Language.LANGUAGE_TYPE + i * 4];
            }
            else if ((i != tmpIndex-1) && Items[i].transform.GetChild(0).localScale != new Vector3(0.8f, 0.8f, 1f))
            {
                Items[i].transform.GetChild(0).GetComponent<HScaleAnimation>().ScaleAnimation(1f, 1f, 0.8f, 0.1f, 0f);
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = NotSelectedSprites[Language.LANGUAGE_TYPE + i * 4];
            }
        }

    }

    private void PreviewItem(int a_index)
    {
        Preview.SetActive(true);
        
        // Index 5 is remapped to 10, so it loads a_body9; other indices load a_body with the index
        // minus one.
        if(a_index == 5) { a_index = 10; }
        ResManager.LoadSpriteItem body = ResManager.shared().LoadSprite("a_body"+(a_index-1),0);
        if (body != null)
        {
            // Reloads the sprite currently on Preview by name and keeps it so UnPreviewItem can
            // restore it; UnPreviewItem needs this to have run first.
            originalItem = ResManager.shared().LoadSprite(Preview.GetComponent<SpriteRenderer>().sprite.name, 0);
            Preview.transform.GetComponentInChildren<SpriteRenderer>().sprite= body.sprite;
            Preview.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
            Preview.transform.localPosition = new Vector2(body.rcPos.x/100, body.rcPos.y/100);
        }



    }

    private void UnPreviewItem()
    {
        Preview.transform.GetComponentInChildren<SpriteRenderer>().sprite = originalItem.sprite;
        Preview.transform.localPosition = new Vector2(originalItem.rcPos.x/100, originalItem.rcPos.y/100);
    }

    /// <summary>
    /// Implementing IDragHandler makes this object the event system's drag target, which is what
    /// routes OnEndDrag here.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        isOnDrag = true;
       
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        SetIconScale();        
    }
}
