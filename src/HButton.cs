/*
 * A sprite button that turns screen-space pointer input into press, hold-repeat, long-press,
 * release-inside and release callbacks, with an optional toggle state that picks its idle sprite.
 * In onLateUpdate, an override of the base class, it rebuilds a screen-space touch polygon from
 * the transform when the polygon is missing or the position or scale has changed. It then reads
 * either the mouse or the touch list, depending on the static HUIBUTTON_CHECK_MOUSE, and
 * dispatches events from the press state in m_bButtonDown and two timers. IsButtonSelected and
 * IsButtonDown are polling queries that refresh the same cached polygon and can be called outside
 * that cycle. The setters configure callbacks, delays, sound and flags between frames.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HButton : HObject
{
    /// <summary>
    /// Touch area in screen pixels, cached between frames. It is rebuilt when it has fewer than two
    /// points, or when the transform's position or lossy scale differs from m_vtLastPos and
    /// m_vtLastScale.
    /// </summary>
    HPolygon   m_plTouchArea                = new HPolygon();

    /// <summary>
    /// Seconds between repeated OnTouch callbacks while a press is held inside; 0 makes them fire
    /// every frame.
    /// </summary>
    float      m_fTouchingDelay             = 0.0f;
    /// <summary>
    /// Time accumulated since the last OnTouch call. A new press sets it equal to m_fTouchingDelay
    /// so the first repeat fires in that same frame.
    /// </summary>
    float      m_fCurTouchingDelay          = 0.0f;

    /// <summary>
    /// Seconds a press must stay inside the area before the long-touch callbacks run.
    /// </summary>
    float      m_fLongTouchRecTime          = 2.5f;
    /// <summary>
    /// Hold time accumulated toward m_fLongTouchRecTime; reset on a press, on a release inside, and
    /// whenever the hold leaves the area.
    /// </summary>
    float      m_fLongTouchDeltaTime        = 0.0f;
    /// <summary>
    /// Cleared once the long-touch callbacks have fired, so each press triggers them at most once;
    /// set again on the next press.
    /// </summary>
    bool       m_bLongTouchReady            = true;

    /// <summary>
    /// Filled lazily from DataManager's default button sound the first time a press plays a sound.
    /// </summary>
    AudioClip  m_audioButtonSound           = null;

    bool       m_bPlayButtonSound           = true;
    /// <summary>
    /// When false, onLateUpdate reads no input, ends any held press with the touch-up callback and
    /// forgets the tracked finger.
    /// </summary>
    bool       m_bCheckButtonEvent          = true;

    bool       m_bCheckOnlyTouchDownInsideEvent = true;  // 터치 다운이 버튼 사각 영역 내부에서만 만 버튼 클릭 인정 (root_platform stage)

    /// <summary>
    /// When false, onLateUpdate keeps whatever polygon is stored, such as one from SetTouchRect;
    /// IsButtonSelected and IsButtonDown still rebuild it when the transform moves or rescales.
    /// </summary>
    bool       m_bTouchPolygonAutoUpdate    = true;

    bool       m_bCheckFingerID             = false;      // 멀티 터치 처리용
    /// <summary>
    /// Finger ID of the touch that began the current press, or -1 when none is tracked. It is
    /// recorded on every touch press but filters touches only when m_bCheckFingerID is true.
    /// </summary>
    int        m_nCurFingerIndex            = -1;

    public  static   bool       HUIBUTTON_CHECK_MOUSE     = true; // 실제 핸드폰 터치 테스트시 에디터에서 테스트 하기 위해

    /// <summary>
    /// Position and lossy scale at the last polygon rebuild; a change in either triggers the next
    /// rebuild.
    /// </summary>
    Vector3    m_vtLastPos                  = Vector3.zero;
    Vector3    m_vtLastScale                = new Vector3(1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Callbacks without argument; each is null-checked before use, so any of them may be left
    /// unset.
    /// </summary>
    CallbackFunc m_cbOnTouchDown            = null;
    CallbackFunc m_cbOnTouch	            = null;
    CallbackFunc m_cbOnTouchUpInside        = null;
    CallbackFunc m_cbOnLongTouch            = null;
    CallbackFunc m_cbOnActiveEnd            = null;
    CallbackFunc m_cbOnTouchUp              = null; // 버튼 up 이벤트 발생시 버튼에서 값을 처리해 줄때 사용

    /// <summary>
    /// The same events as the callbacks above, passed the inherited m_objCallbackArgument; when
    /// both forms are set, both run.
    /// </summary>
    CallbackFuncArg m_cbOnTouchDownArg	       = null;
    CallbackFuncArg m_cbOnTouchArg             = null;
    CallbackFuncArg m_cbOnTouchUpInsideArg     = null;
    CallbackFuncArg m_cbOnLongTouchArg         = null;

    /// <summary>
    /// Toggle state, flipped on each release inside a pressed button while BUTTON_MODE_TOGGLE is
    /// on; selects sprite 1 when true and sprite 0 when false.
    /// </summary>
    bool       m_bButtonToggleActive           = false;

    /// <summary>
    /// True from an accepted press until it is released, or until events are disabled or the button
    /// is inactive or paused; gates the hold, release-inside and touch-up callbacks.
    /// </summary>
    bool       m_bButtonDown                   = false;

    public  bool             BUTTON_MODE_TOGGLE        = false;

    /// <summary>
    /// When true, the renderer color takes its RGB from SpriteColor; otherwise the renderer's
    /// current RGB is kept and only the alpha is rewritten.
    /// </summary>
    public  bool             ApplyUseSpriteColor                 = false;
    /// <summary>
    /// Optional touch-area vertices in texture pixels. They are scaled by the lossy scale and
    /// placed around the sprite's screen position; when the array is empty, the sprite's scaled
    /// rectangle is used instead.
    /// </summary>
    public  Vector2[] VectorTouchArea                    = null;    
    public  bool             VectorTouchAreaFromCenter       = false;   // VectorTouchArea 가 중심에서 얼마만큼 떨어져 있는지 등록
    /// <summary>
    /// Screen points from the last rebuild, stored before any rotation is applied, so for a rotated
    /// button they differ from the polygon actually tested.
    /// </summary>
    public  Vector2[] VectorCurTouchArea                    = null;

    public const int BUTTON_CHECK_TYPE_TOUCH_DOWN		     = 0;
    public const int BUTTON_CHECK_TYPE_TOUCH			     = 1;
    public const int BUTTON_CHECK_TYPE_TOUCH_UP_INSIDE		 = 2;
    public const int BUTTON_CHECK_TYPE_LONG_TOUCH            = 3;

    /// <summary>
    /// Used when ApplyUseSpriteColor is set. In toggle mode its own alpha is applied too; elsewhere
    /// m_fAlpha replaces that alpha.
    /// </summary>
    public   Color           SpriteColor                     = new Color(1,1,1,1);

    /// <summary>
    /// Assigns Camera.main as the worldCamera of every Canvas found on this object or its active
    /// descendants.
    /// </summary>
    public void  InitCanvas()
    {
        var comList = this.GetComponentsInChildren<Canvas>();
        for (int i = 0; i < comList.Length; ++i)
        {
            comList[i].worldCamera = Camera.main;
        }
    }

    public void SetCheckOnlyTouchDownInsideEvent(bool a_bCheck)
    {
        m_bCheckOnlyTouchDownInsideEvent = a_bCheck;
    }

    public void SetCheckButtonEvent(bool a_bCheck)
    {
        m_bCheckButtonEvent = a_bCheck;
    }

    /// <summary>
    /// Reports whether a held pointer is over the button: the left mouse button held with the
    /// cursor inside, or a touch inside in the Moved or Stationary phase. Touches in the frame they
    /// begin or end do not count. It returns false when the GameObject itself is inactive.
    /// </summary>
    public bool IsButtonSelected()    {
        if (!this.gameObject.activeSelf)
            return false;

        // Refreshes the shared polygon with the same rules as onLateUpdate, but regardless of
        // m_bTouchPolygonAutoUpdate.
        if (m_plTouchArea.size() < 2 || m_vtLastScale != transform.lossyScale || m_vtLastPos != transform.position)
        {
            // The pivot in screen pixels, with z forced to 0; every vertex is placed relative to
            // it, and it is also the rotation pivot.
            Vector3 vtScreenPos = Camera.main.WorldToScreenPoint (new Vector3(transform.position.x, transform.position.y, 0.0f));

            if (VectorTouchArea.Length > 0)
            {
                m_plTouchArea.clear();
                VectorCurTouchArea = new Vector2[VectorTouchArea.Length];
                for (int i = 0; i < VectorTouchArea.Length; ++i)
                {
                    Vector2 vt = new Vector2(transform.lossyScale.x * VectorTouchArea[i].x, transform.lossyScale.y * VectorTouchArea[i].y);
                    vt.x += vtScreenPos.x;
                    vt.y += vtScreenPos.y;
                    if (!VectorTouchAreaFromCenter)
                    {
                        Vector3 vtSpriteSize = new Vector3(SpriteImages[0].texture.width * transform.lossyScale.x, SpriteImages[0].texture.height * transform.lossyScale.y, 0.0f);
                        vt.x -= vtSpriteSize.x / 2;
                        vt.y -= vtSpriteSize.y / 2;
                    }
                    m_plTouchArea.addPoint(vt.x, vt.y);
                    VectorCurTouchArea[i] = vt;
                }
            }
            else
            {
                Vector3 vtSpriteSize = new Vector3(SpriteImages[0].texture.width * transform.lossyScale.x, SpriteImages[0].texture.height * transform.lossyScale.y, 0.0f);
                Rect rcRect = new Rect(vtScreenPos.x, vtScreenPos.y, vtSpriteSize.x, vtSpriteSize.y);

                rcRect.width *= HScreen.GetScaleX() / HCamera.Scale;
                rcRect.height *= HScreen.GetScaleY() / HCamera.Scale;

                rcRect.x -= rcRect.width / 2;
                rcRect.y -= rcRect.height / 2;

                m_plTouchArea.clear();
                m_plTouchArea.addPoint(rcRect.x, rcRect.y);
                m_plTouchArea.addPoint(rcRect.x + rcRect.width, rcRect.y);
                m_plTouchArea.addPoint(rcRect.x + rcRect.width, rcRect.y + rcRect.height);
                m_plTouchArea.addPoint(rcRect.x, rcRect.y + rcRect.height);
                VectorCurTouchArea = new Vector2[m_plTouchArea.size()];
                for (int i = 0; i < m_plTouchArea.size(); ++i)
                {
                    VectorCurTouchArea[i] = m_plTouchArea.getPoint(i);
                }
            }

            if (transform.rotation.z != 0)
            {
                m_plTouchArea.Rotate(vtScreenPos, transform.rotation.eulerAngles.z);
            }
            m_vtLastScale = transform.lossyScale;
            m_vtLastPos = transform.position;
        }

        bool bTouchDown = false;

        if (HUIBUTTON_CHECK_MOUSE) {
            bool bMouseButtonDown = Input.GetMouseButton(0);
            if (bMouseButtonDown) {
                Vector2[] avtTouchPos = null;
                avtTouchPos = new Vector2[1];
                avtTouchPos[0].x = Input.mousePosition.x;
                avtTouchPos[0].y = Input.mousePosition.y;

                bTouchDown = false;
                for (int i = 0; i < avtTouchPos.Length; ++i)
                {
                    if (m_plTouchArea.IsContain(avtTouchPos[i]))
                    {
                        bTouchDown = true;
                        break;
                    }
                }
            }
        }
        else
        {
            if (Input.touchCount > 0)    {
                for (int i = 0; i < Input.touchCount; ++i) {
                    Touch rTouch = Input.GetTouch(i);
                    // Only held touches count here; the Began, Ended and Canceled phases are
                    // skipped.
                    if( !(rTouch.phase.Equals(TouchPhase.Moved) || rTouch.phase.Equals(TouchPhase.Stationary)))
                        continue;
                    Vector2 rPos = new Vector2();

                    rPos.x = rTouch.position.x;
                    rPos.y = rTouch.position.y;

                    if (m_plTouchArea.IsContain(rPos))
                    {
                        bTouchDown = true;
                    }
                    if (bTouchDown)
                        break;
                }
            }
        }
        return bTouchDown;
    }

    /// <summary>
    /// True only in the frame a press begins with a pointer inside the area: the mouse pressed this
    /// frame with the cursor inside, or, on touch input, a Began touch together with a touch
    /// inside.
    /// </summary>
    public bool IsButtonDown()    {
        if (!this.gameObject.activeSelf)
            return false;

        if (m_plTouchArea.size() < 2 || m_vtLastScale != transform.lossyScale || m_vtLastPos != transform.position)
        {
            Vector3 vtScreenPos = Camera.main.WorldToScreenPoint (new Vector3(transform.position.x, transform.position.y, 0.0f));

            if (VectorTouchArea.Length > 0)
            {
                m_plTouchArea.clear();
                VectorCurTouchArea = new Vector2[VectorTouchArea.Length];
                for (int i = 0; i < VectorTouchArea.Length; ++i)
                {
                    Vector2 vt = new Vector2(transform.lossyScale.x * VectorTouchArea[i].x, transform.lossyScale.y * VectorTouchArea[i].y);
                    vt.x += vtScreenPos.x;
                    vt.y += vtScreenPos.y;
                    if (!VectorTouchAreaFromCenter)
                    {
                        Vector3 vtSpriteSize = new Vector3(SpriteImages[0].texture.width * transform.lossyScale.x, SpriteImages[0].texture.height * transform.lossyScale.y, 0.0f);
                        vt.x -= vtSpriteSize.x / 2;
                        vt.y -= vtSpriteSize.y / 2;
                    }
                    m_plTouchArea.addPoint(vt.x, vt.y);
                    VectorCurTouchArea[i] = vt;
                }
            }
            else
            {
                Vector3 vtSpriteSize = new Vector3(SpriteImages[0].texture.width * transform.lossyScale.x, SpriteImages[0].texture.height * transform.lossyScale.y, 0.0f);
                Rect rcRect = new Rect(vtScreenPos.x, vtScreenPos.y, vtSpriteSize.x, vtSpriteSize.y);

                rcRect.width *= HScreen.GetScaleX() / HCamera.Scale;
                rcRect.height *= HScreen.GetScaleY() / HCamera.Scale;

                rcRect.x -= rcRect.width / 2;
                rcRect.y -= rcRect.height / 2;

                m_plTouchArea.clear();
                m_plTouchArea.addPoint(rcRect.x, rcRect.y);
                m_plTouchArea.addPoint(rcRect.x + rcRect.width, rcRect.y);
                m_plTouchArea.addPoint(rcRect.x + rcRect.width, rcRect.y + rcRect.height);
                m_plTouchArea.addPoint(rcRect.x, rcRect.y + rcRect.height);
                VectorCurTouchArea = new Vector2[m_plTouchArea.size()];
                for (int i = 0; i < m_plTouchArea.size(); ++i)
                {
                    VectorCurTouchArea[i] = m_plTouchArea.getPoint(i);
                }
            }

            if (transform.rotation.z != 0)
            {
                m_plTouchArea.Rotate(vtScreenPos, transform.rotation.eulerAngles.z);
            }
            m_vtLastScale = transform.lossyScale;
            m_vtLastPos = transform.position;
        }

        bool bTouchDown = false;
        bool bTouching = false;
        if (HUIBUTTON_CHECK_MOUSE) {
            Vector2[] avtTouchPos = null;    
            bTouchDown = Input.GetMouseButtonDown(0);
            avtTouchPos = new Vector2[1];
            avtTouchPos[0].x = Input.mousePosition.x;
            avtTouchPos[0].y = Input.mousePosition.y;
            bTouching = false;
            for (int i = 0; i < avtTouchPos.Length; ++i)
            {
                if (m_plTouchArea.IsContain(avtTouchPos[i]))
                {
                    bTouching = true;
                    break;
                }
            }
        }
        else
        {
            if (Input.touchCount > 0)    {
                for (int i = 0; i < Input.touchCount; ++i) {
                    Touch rTouch = Input.GetTouch(i);

                    Vector2 rPos = new Vector2();
                    rPos.x = rTouch.position.x;
                    rPos.y = rTouch.position.y;

                    // Any Began touch seen before the loop breaks on the first inside touch sets
                    // this flag, so the two flags need not come from the same finger.
                    if (rTouch.phase.Equals(TouchPhase.Began))
                    {
                        bTouchDown = true;
                    }

                    if (m_plTouchArea.IsContain(rPos))
                    {
                        bTouching = true;
                    }
                    if (bTouching)
                        break;
                }
            }
        }
        return (bTouchDown && bTouching);
    }

    public void SetButtonSoundOn(bool a_bOn)
    {
        m_bPlayButtonSound = a_bOn;
    }

    /// <summary>
    /// When on, a press follows only the finger that began it; other fingers are ignored until that
    /// finger ends or all touches stop.
    /// </summary>
    public void SetCheckFingerID(bool a_bCheck)
    {
        m_bCheckFingerID = a_bCheck;
    }

    /// <summary>
    /// The active-end callback runs on a release, or on every frame of a hold, while no pointer is
    /// found inside the area.
    /// </summary>
    public void SetActiveEndFunc(CallbackFunc a_cbOnActiveEnd)
    {
        m_cbOnActiveEnd = a_cbOnActiveEnd;
    }

    /// <summary>
    /// The touch-up callback runs when a held press ends through a release, through disabled
    /// events, or through an inactive or paused button.
    /// </summary>
    public void SetTouchUpFunc(CallbackFunc a_cbOnTouchUp)
    {
        m_cbOnTouchUp = a_cbOnTouchUp;
    }

    /// <summary>
    /// The argument-free and argument overloads store into separate fields, so setting one set
    /// leaves the other in place.
    /// </summary>
    public void SetCallbackFunc (CallbackFunc a_cbTouchDown, CallbackFunc a_cbTouch, CallbackFunc a_cbTouchUpInside, CallbackFunc a_cbOnLongTouch)
    {
        m_cbOnTouchDown = a_cbTouchDown;
        m_cbOnTouch = a_cbTouch;
        m_cbOnTouchUpInside = a_cbTouchUpInside;
        m_cbOnLongTouch = a_cbOnLongTouch;
    }

    public void SetCallbackFunc(CallbackFuncArg a_cbTouchDown, CallbackFuncArg a_cbTouch, CallbackFuncArg a_cbTouchUpInside, CallbackFuncArg a_cbOnLongTouch)
    {
        m_cbOnTouchDownArg = a_cbTouchDown;
        m_cbOnTouchArg = a_cbTouch;
        m_cbOnTouchUpInsideArg = a_cbTouchUpInside;
        m_cbOnLongTouchArg = a_cbOnLongTouch;
    }

    public void SetLongTouchRecTime(float a_fTime)
    {
        m_fLongTouchRecTime = a_fTime;
    }

    /// <summary>
    /// For example, 0.2 makes OnTouch fire on the press frame and then again each time 0.2 s of
    /// hold has accumulated.
    /// </summary>
    public void SetTouchingDelay(float a_fDelay)
    {
        m_fTouchingDelay = a_fDelay;
    }

    public void SetButtonToggleMode(bool a_bToggleMode)
    {
        BUTTON_MODE_TOGGLE = a_bToggleMode;
    }

    /// <summary>
    /// Sets the toggle state directly without running any callback; the sprite follows on the next
    /// onLateUpdate.
    /// </summary>
    public void SetButtonToggleActive(bool a_bActive)
    {
        m_bButtonToggleActive = a_bActive;
    }

    public bool GetButtonToggleActive()
    {
        return m_bButtonToggleActive;
    }

    /// <summary>
    /// Clearing the polygon forces a rebuild from the transform at the next check, for example
    /// after the sprite or VectorTouchArea has changed.
    /// </summary>
    public void UpdateTouchRect()
    {
        m_plTouchArea.clear();
    }

    /// <summary>
    /// Stores a screen-pixel rectangle as four corners. With auto update on, it is replaced as soon
    /// as the transform moves or rescales.
    /// </summary>
    public void SetTouchRect(Rect a_rcRect)
    {
        m_plTouchArea.clear();
        m_plTouchArea.addPoint(a_rcRect.x, a_rcRect.y);
        m_plTouchArea.addPoint(a_rcRect.x + a_rcRect.width, a_rcRect.y);
        m_plTouchArea.addPoint(a_rcRect.x + a_rcRect.width, a_rcRect.y + a_rcRect.height);
        m_plTouchArea.addPoint(a_rcRect.x, a_rcRect.y + a_rcRect.height);
    }

    /// <summary>
    /// Returns the cached polygon, whose points come from the last rebuild or from SetTouchRect.
    /// </summary>
    public HPolygon GetTouchPolygon()
    {
        return m_plTouchArea;
    }

    public void SetTouchPolygonAutoUpdate(bool a_bUpdate)
    {
        m_bTouchPolygonAutoUpdate = a_bUpdate;
    }

    /// <summary>
    /// Loads the default sound on first use and plays it through HUtil.PlayClipAtPoint at the world
    /// origin; if no sound is available, it does nothing.
    /// </summary>
    protected void PlayButtonSound()
    {
        if (m_audioButtonSound == null)
        {
            m_audioButtonSound = DataManager.GetDefaultButtonSound();
        }

        if (m_audioButtonSound != null)
        {
            HUtil.PlayClipAtPoint(m_audioButtonSound, new Vector3(0.0f, 0.0f, 0.0f), 0.15f);
        }
    }

    //-----------------------------------------------------------------------------------------------//
    protected override void onLateUpdate()
    {
        if (!m_bCheckButtonEvent)
        {
            if (m_bButtonDown && m_cbOnTouchUp != null)
            {
                m_cbOnTouchUp();
            }
            m_bButtonDown = false;
            // Also forgets the tracked finger, so once events are re-enabled a new press can start
            // with any finger.
            m_nCurFingerIndex = -1;
            return;
        }

        // While the button is inactive, or paused because the time scale is 0 and it does not use
        // real time, it shows the idle sprite and ends any press without reading input.
        if (m_bActive == false || (bUseRealTime == false && Time.timeScale <= 0))
        {
            // For example, in toggle mode with the toggle on it shows sprite 1; in every other
            // case it shows sprite 0.
            SpriteRendererObject.sprite = SpriteImages[BUTTON_MODE_TOGGLE ? (m_bButtonToggleActive ? 1 : 0) : 0];
            if (ApplyUseSpriteColor)
                SpriteRendererObject.color = new Color(SpriteColor.r, SpriteColor.g, SpriteColor.b, m_fAlpha);
            
            if (m_bButtonDown && m_cbOnTouchUp != null)
            {
                m_cbOnTouchUp();
            }
            m_bButtonDown = false;
            return;
        }

        if (m_bTouchPolygonAutoUpdate)
        {
            if (m_plTouchArea.size() < 2 || m_vtLastScale != transform.lossyScale || m_vtLastPos != transform.position)
            {
                Vector3 vtScreenPos = Camera.main.WorldToScreenPoint (new Vector3(transform.position.x, transform.position.y, 0.0f));

                // Example: point (10,20) at lossy scale (2,2) with the pivot at screen (400,300)
                // becomes (420,340). With VectorTouchAreaFromCenter false and a 100x50 texture,
                // the scaled size is 200x100, so (100,50) is subtracted, giving (320,290).
                if (VectorTouchArea.Length > 0)
                {
                    m_plTouchArea.clear();
                    VectorCurTouchArea = new Vector2[VectorTouchArea.Length];
                    for (int i = 0; i < VectorTouchArea.Length; ++i)
                    {
                        Vector2 vt = new Vector2(transform.lossyScale.x * VectorTouchArea[i].x, transform.lossyScale.y * VectorTouchArea[i].y);
                        vt.x += vtScreenPos.x;
                        vt.y += vtScreenPos.y;
                        if (!VectorTouchAreaFromCenter)
                        {
                            Vector3 vtSpriteSize = new Vector3(SpriteImages[0].texture.width * transform.lossyScale.x, SpriteImages[0].texture.height * transform.lossyScale.y, 0.0f);
                            vt.x -= vtSpriteSize.x / 2;
                            vt.y -= vtSpriteSize.y / 2;
                        }
                        m_plTouchArea.addPoint(vt.x, vt.y);
                        VectorCurTouchArea[i] = vt;
                    }
                }
                else
                {
                    // Example: a 100x50 texture at lossy scale 1 centered on screen (400,300)
                    // gives corners (350,275) to (450,325) when both HScreen factors and
                    // HCamera.Scale are 1. A larger HCamera.Scale shrinks the rectangle.
                    Vector3 vtSpriteSize = new Vector3(SpriteImages[0].texture.width * transform.lossyScale.x, SpriteImages[0].texture.height * transform.lossyScale.y, 0.0f);
                    Rect rcRect = new Rect(vtScreenPos.x, vtScreenPos.y, vtSpriteSize.x, vtSpriteSize.y);

                    rcRect.width *= HScreen.GetScaleX() / HCamera.Scale;
                    rcRect.height *= HScreen.GetScaleY() / HCamera.Scale;

                    rcRect.x -= rcRect.width / 2;
                    rcRect.y -= rcRect.height / 2;

                    m_plTouchArea.clear();
                    // Corners are added lower-left, lower-right, upper-right, upper-left, since
                    // screen y grows upward.
                    m_plTouchArea.addPoint(rcRect.x, rcRect.y);
                    m_plTouchArea.addPoint(rcRect.x + rcRect.width, rcRect.y);
                    m_plTouchArea.addPoint(rcRect.x + rcRect.width, rcRect.y + rcRect.height);
                    m_plTouchArea.addPoint(rcRect.x, rcRect.y + rcRect.height);
                    VectorCurTouchArea = new Vector2[m_plTouchArea.size()];
                    for (int i = 0; i < m_plTouchArea.size(); ++i)
                    {
                        VectorCurTouchArea[i] = m_plTouchArea.getPoint(i);
                    }
                }

                // Only a rotation with a nonzero quaternion z component turns the polygon, about
                // the screen pivot by the Euler z angle.
                if (transform.rotation.z != 0)
                {
                    m_plTouchArea.Rotate(vtScreenPos, transform.rotation.eulerAngles.z);
                }
                m_vtLastScale = transform.lossyScale;
                m_vtLastPos = transform.position;
            }
        }

        bool bTouching = false;
        bool bTouchDown = false;
        bool bTouch = false;
        bool bTouchUp = false;

        if (HUIBUTTON_CHECK_MOUSE) {
            Vector2[] avtTouchPos = null;    

            bTouchDown = Input.GetMouseButtonDown(0);
            bTouch = Input.GetMouseButton(0);
            // A press and a release landing in the same frame count only as a press.
            bTouchUp = bTouchDown ? false : Input.GetMouseButtonUp(0) ;
            avtTouchPos = new Vector2[1];

            avtTouchPos[0].x = Input.mousePosition.x;
            avtTouchPos[0].y = Input.mousePosition.y;
        
            // On mouse input this means the cursor is inside the area, whether or not a button is
            // held.
            bTouching = false;
            for (int i = 0; i < avtTouchPos.Length; ++i)
            {
                if (m_plTouchArea.IsContain(avtTouchPos[i]))
                {
                    bTouching = true;
                    break;
                }
            }
        }
        else
        {
            if (Input.touchCount > 0) {
                for (int x = 0; x < Input.touchCount; ++x) {
                    Touch rTouch = Input.GetTouch(x);

                    // With finger checking on and a press tracked, every other finger is skipped.
                    if (m_bCheckFingerID && m_nCurFingerIndex >= 0 && m_nCurFingerIndex != rTouch.fingerId)
                        continue;

                    Vector2 rPos = new Vector2();
                    rPos.x = rTouch.position.x;
                    rPos.y = rTouch.position.y;

                    // bTouching is never reset inside the loop. Touches before the first inside
                    // one are skipped, but once one touch is inside, the phases of later touches
                    // count even if those touches lie outside.
                    if (m_plTouchArea.IsContain(rPos))
                    {
                        bTouching = true;
                    }

                    if (!bTouching)
                        continue;

                    if (rTouch.phase.Equals(TouchPhase.Began))
                    {
                        bTouchDown = true;
                        bTouch = true;
                        // The finger that began the press is recorded so the finger filter can
                        // follow it.
                        m_nCurFingerIndex = rTouch.fingerId;
                    }
                    else if (rTouch.phase.Equals(TouchPhase.Stationary))
                    {
                        bTouch = true;
                    }
                    else if (rTouch.phase.Equals(TouchPhase.Moved))
                    {
                        bTouch = true;
                    }
                    else if (rTouch.phase.Equals(TouchPhase.Ended))
                    {
                        // Ended and Canceled both end the press and forget the tracked finger.
                        bTouchUp = true;
                        m_nCurFingerIndex = -1;
                    }
                    else if (rTouch.phase.Equals(TouchPhase.Canceled))
                    {
                        bTouchUp = true;
                        m_nCurFingerIndex = -1;
                    }
                }
            }
            else
            {
                // No touches at all: a tracked finger that vanished is treated as released, and the
                // release below clears the press.
                if (m_nCurFingerIndex >= 0)
                {
                    bTouchUp = true;
                    m_nCurFingerIndex = -1;
                }
                else
                    m_bButtonDown = false;
            }
        }


        // A press takes precedence: when bTouchDown is set, a release in the same frame is not
        // processed.
        if (bTouchDown)
        {
            if (bTouching && !m_bButtonDown)    // 버튼 터치시 한번만 호출 (딜레이 중에 한번만 호출)
            {
                // Runs the down callbacks, restarts both timers and plays the press sound if
                // enabled.
                if( m_cbOnTouchDown != null )
                    m_cbOnTouchDown();
                if( m_cbOnTouchDownArg != null )
                    m_cbOnTouchDownArg(m_objCallbackArgument);
                // Setting the accumulator to the full delay makes the OnTouch repeat below fire in
                // this same frame, because bTouch is also true on a press frame.
                m_fCurTouchingDelay = m_fTouchingDelay;     // Sound 재생에 대한 부분 처리
                m_fLongTouchDeltaTime = 0.0f;
                if (m_bPlayButtonSound)
                {
                    if (m_audioButtonSound == null)
                    {
                        m_audioButtonSound = DataManager.GetDefaultButtonSound();
                    }

                    if (m_audioButtonSound != null)
                    {
                        HUtil.PlayClipAtPoint(m_audioButtonSound, new Vector3(0.0f, 0.0f, 0.0f), 0.15f);
                    }
                }

                m_bLongTouchReady = true;
                m_bButtonDown = true;
            }

            //! 지금 Title 씬의 List 들의 터치가 되지 않는 문제가 있어서..
            if (!m_bCheckOnlyTouchDownInsideEvent)
            {
                // On mouse input, a press that begins outside the area still marks the button
                // down, without the down callbacks or sound. Dragging into the area then runs the
                // hold callbacks, and releasing there counts as a release inside. On touch input,
                // bTouchDown is only set for touches inside the area.
                m_bLongTouchReady = true;
                m_bButtonDown = true;
            }
        }
        else if (bTouchUp)
        {
            // A release inside an accepted press flips the toggle, runs the release-inside
            // callbacks and resets both timers.
            if (bTouching && m_bButtonDown)
            {
                if (BUTTON_MODE_TOGGLE)
                {
                    m_bButtonToggleActive = (m_bButtonToggleActive == false) ? true : false;
                }

                if( m_cbOnTouchUpInside != null )
                    m_cbOnTouchUpInside();
                if( m_cbOnTouchUpInsideArg != null )
                    m_cbOnTouchUpInsideArg(m_objCallbackArgument);
                m_fCurTouchingDelay = 0.0f;                                 // Sound 재생에 대한 부분 처리
                m_fLongTouchDeltaTime = 0.0f;
            }
            else if (m_cbOnActiveEnd != null && !bTouching)
            {
                m_cbOnActiveEnd();
            }

            // The touch-up callback ends the press after the release-inside or active-end
            // callback.
            if (m_bButtonDown && m_cbOnTouchUp != null)
            {
                m_cbOnTouchUp();
            }
            m_bButtonDown = false;
        }

        if (bTouch)
        {
            // Repeat and long-touch timing advance only while the pointer stays inside an accepted
            // press.
            if (bTouching && m_bButtonDown)
            {
                if( m_fCurTouchingDelay >= m_fTouchingDelay )           // 터치 딜레이에 따름
                {
                    if( m_cbOnTouch != null )
                        m_cbOnTouch();
                    if( m_cbOnTouchArg != null )
                        m_cbOnTouchArg(m_objCallbackArgument);
                    m_fCurTouchingDelay = 0.0f;
                }
                else
                {
                    // For example, with a 0.2 s delay at 60 fps, after the call on the press frame
                    // the next one comes once about 0.2 s has accumulated; the firing frame itself
                    // adds no time.
                    m_fCurTouchingDelay += Time.deltaTime;
                }

                // With the default 2.5 s this is roughly 150 frames at 60 fps of continuous hold
                // inside.
                if (m_fLongTouchDeltaTime >= m_fLongTouchRecTime)
                {
                    if (m_cbOnLongTouch != null && m_bLongTouchReady)    // 터치 딜레이에 따름
                    {
                        m_cbOnLongTouch();
                        // After the plain callback, readiness stays true only if an argument
                        // callback is waiting. Both variants then fire once in the same frame, and
                        // neither fires again until the next press.
                        m_bLongTouchReady = (m_cbOnLongTouchArg != null);
                    }
                    if (m_cbOnLongTouchArg != null && m_bLongTouchReady)    // 터치 딜레이에 따름
                    {
                        m_cbOnLongTouchArg(m_objCallbackArgument);
                        m_bLongTouchReady = false;
                    }
                    // The timer restarts, but with readiness cleared no further long touch runs
                    // during this press.
                    m_fLongTouchDeltaTime = 0.0f;
                }
                else
                {
                    m_fLongTouchDeltaTime += Time.deltaTime;
                }
            }
            else
            {
                // The hold is outside the area or has no accepted press. Both timers reset, so
                // dragging back inside restarts the counting, and the active-end callback runs
                // every such frame while the pointer is outside.
                if (m_cbOnActiveEnd != null && !bTouching)
                {
                    m_cbOnActiveEnd();
                }
                
                m_fCurTouchingDelay = 0.0f;                             // Sound 재생에 대한 부분 처리
                m_fLongTouchDeltaTime = 0.0f;
            }
        }

        if (!BUTTON_MODE_TOGGLE)
        {
            if (bTouching && bTouch)
            {
                // The pressed sprite shows while a pointer is held inside, even when m_bButtonDown
                // is false.
                SpriteRendererObject.sprite = SpriteImages[1];

                if (SpriteRendererObject.sprite == null && SpriteImages[0] != null)    // 1번 터치 이미지 없으면 0번 이미지로 대체
                {
                    // The fallback dims the alpha to 60% to mark the press; for example, m_fAlpha
                    // 1 becomes 0.6.
                    SpriteRendererObject.sprite = SpriteImages[0];

                    if (ApplyUseSpriteColor)
                        SpriteRendererObject.color = new Color(SpriteColor.r, SpriteColor.g, SpriteColor.b, (float)(m_fAlpha * 0.6));                        
                    else 
                        SpriteRendererObject.color = new Color(SpriteRendererObject.color.r, SpriteRendererObject.color.g, SpriteRendererObject.color.b, (float)(m_fAlpha * 0.6)); 
                }
                else 
                { 
                    if (ApplyUseSpriteColor)
                        SpriteRendererObject.color = new Color(SpriteColor.r, SpriteColor.g, SpriteColor.b, m_fAlpha);
                    else 
                        SpriteRendererObject.color = new Color(SpriteRendererObject.color.r, SpriteRendererObject.color.g, SpriteRendererObject.color.b, m_fAlpha);
                }
            }
            else
            {
                // Idle: sprite 0 at full m_fAlpha.
                SpriteRendererObject.sprite = SpriteImages[0];

                if (ApplyUseSpriteColor)
                    SpriteRendererObject.color = new Color (SpriteColor.r, SpriteColor.g, SpriteColor.b, m_fAlpha);
                else
                    SpriteRendererObject.color = new Color (SpriteRendererObject.color.r, SpriteRendererObject.color.g, SpriteRendererObject.color.b, m_fAlpha);
            }
        }
        else
        {
            // In toggle mode the pressed look is always sprite 1; otherwise the sprite is 1 when
            // toggled on and 0 when off.
            SpriteRendererObject.sprite = (bTouching && bTouch) ? SpriteImages[BUTTON_MODE_TOGGLE ? (m_bButtonToggleActive ? 1 : 1) : 1] : SpriteImages[BUTTON_MODE_TOGGLE ? (m_bButtonToggleActive ? 1 : 0) : 0];

            // Here SpriteColor is applied with its own alpha, and m_fAlpha is not used.
            if (ApplyUseSpriteColor)
                SpriteRendererObject.color = SpriteColor;
        }


    }
};
