/*
 * Swaps an Image between an on and an off sprite. Clicks from a Button on the same object flip the
 * state and report it through Callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HButtonToggle : MonoBehaviour
{
    public Image ImageTarget;

    // Sprite
    public Sprite SprSpriteOn;
    public Sprite SprSpriteOff;

    bool m_SpriteOn = false;

    public delegate void CallbackFuncButtonToggle(bool a_bSpriteOn, HButtonToggle a_obj);
    public CallbackFuncButtonToggle Callback = null ;

    public bool SpriteOn { 
        get { return m_SpriteOn; } 
        set
        {
            // Setting the state only refreshes the sprite; Callback runs only on clicks.
            m_SpriteOn = value;
            UpdateView();
        }
    }

    // Use this for initialization
    void Start()
    {
        if (ImageTarget == null)
        {
            ImageTarget = GetComponent<Image>();
        }

        Button btn = GetComponent<Button>();
        if (btn != null)
        {
            // OnBtnClick is added only when no persistent listener is set in the Inspector, so
            // such a listener is not joined by a second handler.
            if (btn.onClick.GetPersistentEventCount() < 1)
                GetComponent<Button>().onClick.AddListener(OnBtnClick);
        }

        ImageTarget.sprite = SprSpriteOn;
        UpdateView();

        
    }


    public void UpdateView()
    {
        ImageTarget.sprite = (m_SpriteOn) ? SprSpriteOn : SprSpriteOff;
    }

    public void OnBtnClick()
    {
        m_SpriteOn = !m_SpriteOn;
        UpdateView();

        if (Callback != null)
            Callback(m_SpriteOn, this);
    }
}
