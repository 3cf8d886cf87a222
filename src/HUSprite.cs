using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An Image that switches between a set of sprites.
/// </summary>
public class HUSprite : MonoBehaviour
{
	public Sprite[] SpriteImages;

	public void SetSprite(int a_nIndex)
	{
		GetComponent<Image>().sprite = SpriteImages[a_nIndex];
	}
}
