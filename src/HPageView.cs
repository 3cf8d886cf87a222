using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of pages built from ltItemList: one page a child object, in list order. An item that is
/// a ResManager.LoadSpriteItem shows its sprite on the page's Image; with PageItem set, each page
/// is a copy of that cell and gets its item through OnUpdateItem.
/// </summary>
public class HPageView : MonoBehaviour
{
	public List<object> ltItemList = new List<object>();

	/// <summary>Optional page template; pages are plain Images when empty.</summary>
	public HScrollListItem PageItem;

	List<GameObject> m_ltPages = new List<GameObject>();

	public void InitPageView()
	{
		for(int i = 0; i < m_ltPages.Count; ++i)
			Destroy(m_ltPages[i]);
		m_ltPages.Clear();

		for(int i = 0; i < ltItemList.Count; ++i)
		{
			GameObject objPage;
			if(PageItem != null)
			{
				HScrollListItem cell = Instantiate(PageItem);
				objPage = cell.gameObject;
				objPage.transform.SetParent(transform);
				cell.OnUpdateItem(ltItemList[i]);
			}
			else
			{
				objPage = new GameObject("Page" + i);
				objPage.transform.SetParent(transform);
				Image image = objPage.AddComponent<Image>();
				ResManager.LoadSpriteItem spriteItem = ltItemList[i] as ResManager.LoadSpriteItem;
				if(spriteItem != null)
					image.sprite = spriteItem.sprite;
			}
			m_ltPages.Add(objPage);
		}
	}
}
