using UnityEngine;

/// <summary>
/// A sprite-renderer widget that can show a part of a sprite (HGauge's fill).
/// </summary>
public class HSprite : HObject
{
	/// <summary>
	/// Puts on the renderer a sprite made of the part a_rcUV (0..1 of width and height, from the
	/// lower-left corner) of a_sprSrc, with the given pivot. An empty part shows nothing.
	/// Example: (0, 0, 0.5, 1) of a 300x40 sprite gives its left 150x40.
	/// </summary>
	public void Crop(Rect a_rcUV, Sprite a_sprSrc, Vector2 a_vtPivot)
	{
		if(a_sprSrc == null)
			return;

		Rect rcSrc = a_sprSrc.rect;
		Rect rcPart = new Rect(rcSrc.x + a_rcUV.x * rcSrc.width, rcSrc.y + a_rcUV.y * rcSrc.height,
			a_rcUV.width * rcSrc.width, a_rcUV.height * rcSrc.height);

		if(rcPart.width < 1.0f || rcPart.height < 1.0f)
		{
			SpriteRendererObject.sprite = null;
			return;
		}

		Sprite sprPart = Sprite.Create(a_sprSrc.texture, rcPart, a_vtPivot, 100.0f);
		sprPart.name = a_sprSrc.name;
		SpriteRendererObject.sprite = sprPart;
	}
}
