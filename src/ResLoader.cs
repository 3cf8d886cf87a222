using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an image on the Image of its object: the first of ResourceUrl when one is set (downloaded
/// through ResManager's cache), otherwise the sprite named ResourceName.
/// </summary>
public class ResLoader : MonoBehaviour
{
	public string[] ResourceUrl;
	public string ResourceName;

	string m_strLoadingUrl = null;

	public void LoadImage()
	{
		Image image = GetComponent<Image>();

		if(ResourceUrl != null && ResourceUrl.Length > 0 && !string.IsNullOrEmpty(ResourceUrl[0]))
		{
			// Only the latest request may set the image, so a slow older download can't overwrite it.
			m_strLoadingUrl = ResourceUrl[0];
			ResManager.shared().PrepareSprite(m_strLoadingUrl, OnImageDownloadEnd, m_strLoadingUrl);
			return;
		}

		m_strLoadingUrl = null;
		if(!string.IsNullOrEmpty(ResourceName))
		{
			ResManager.LoadSpriteItem spriteItem = ResManager.shared().LoadSprite(ResourceName);
			if(spriteItem != null && image != null)
				image.sprite = spriteItem.sprite;
		}
	}

	void OnImageDownloadEnd(ResManager.LoadSpriteItem a_item, ResManager.LoadSpriteItem.LoadSpriteItemCallback a_cbInfo)
	{
		if(this == null || a_item.sprite == null || (string)a_cbInfo.objArg != m_strLoadingUrl)
			return;

		Image image = GetComponent<Image>();
		if(image != null)
			image.sprite = a_item.sprite;
	}
}
