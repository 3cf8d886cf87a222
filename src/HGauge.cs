using UnityEngine;

public class HGauge : HSprite
{
    Sprite m_sprCurGaugeSprite = null;
    public Sprite SpriteGauge;

    public GameObject ObjectCursor = null;
    
    //! 1.0f 은 full gague, 0.0f 은 gague 가 비었음을 나타냄
    //! 물론 0.0f 값을 1.0f로 반전할 수도 있음(IsInverse 변수 이용)
    public float CurrentGauge = 0.5f;    

    //! 가로 게이지이면 true, 세로 게이지이면 false
    public bool IsHorizontal = true;

    //! false는 왼쪽에서 오른쪽임, true 는 오른쪽에서 왼쪽
    public bool IsInverse = false;

    float m_fCurrentGauge = -1.0f;

	void Update () 
    {
	    // The sprite is reassigned only when the gauge sprite reference changes.
	    if( SpriteGauge != null && m_sprCurGaugeSprite != SpriteGauge )
        {
            m_sprCurGaugeSprite = SpriteGauge;
            SpriteRendererObject.sprite = SpriteGauge;
        }

        // Redraws only on a value change. m_fCurrentGauge starts at -1, which cannot equal a
        // clamped value, so the first frame always draws.
        if( m_fCurrentGauge != CurrentGauge )
        { 
            CurrentGauge = ( CurrentGauge < 0.0f ) ? 0.0f : CurrentGauge;
            CurrentGauge = ( CurrentGauge > 1.0f ) ? 1.0f : CurrentGauge;

            if( IsHorizontal )
            {
                // IsInverse moves the horizontal pivot to the right edge. The vertical gauge
                // always grows from the bottom.
                Crop( new Rect( 0.0f, 0.0f, CurrentGauge, 1.0f ), SpriteGauge, new Vector2( (IsInverse==false) ? 0.0f : 1.0f, 0.5f ) );

                if (ObjectCursor != null)
                {
                    // Cursor offset in units at 100 pixels per unit. Example: a 300-pixel-wide
                    // texture at 0.5 puts it at x = 1.5.
                    float fPos = SpriteGauge.texture.width / 100.0f * CurrentGauge;
                    ObjectCursor.transform.localPosition = new Vector3(fPos, ObjectCursor.transform.localPosition.y, ObjectCursor.transform.localPosition.z);
                }
            }
            else
            {
                // y 축은 width height 가 0~1
                Crop( new Rect( 0.0f, 0.0f, 1.0f, CurrentGauge ), SpriteGauge, new Vector2( 0.5f, 0.0f ) );

                if (ObjectCursor != null)
                {
                    float fPos = SpriteGauge.texture.height / 100.0f * CurrentGauge;
                    ObjectCursor.transform.localPosition = new Vector3(ObjectCursor.transform.localPosition.x, fPos, ObjectCursor.transform.localPosition.z);
                }
            }

            m_fCurrentGauge = CurrentGauge;
        }
	}
}
