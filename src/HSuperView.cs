using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The navigator: a stack of views and, above them, a stack of popups, all kept under this object.
/// Only the top view is active (the views below keep their state, inactive); every popup stays
/// active over the views. A loading overlay can be shown above everything.
/// SuperView derives from it and is told of every change through the virtual On... methods.
/// </summary>
public class HSuperView : MonoBehaviour
{
	// Made here and not in Awake: SuperView's Awake pushes the first view before any base code runs.
	protected List<HView> m_ltViews = new List<HView>();
	protected List<HPopup> m_ltPopups = new List<HPopup>();

	bool m_bActive = true;

	int m_nLoadingCount = 0;
	bool m_bShowBG = false;
	GameObject m_objPopupLoading = null;
	GameObject m_objPopupBG = null;

	#region stack state
	public HView GetCurView()
	{
		return (m_ltViews.Count > 0) ? m_ltViews[m_ltViews.Count - 1] : null;
	}
	public HPopup GetCurPopup()
	{
		return (m_ltPopups.Count > 0) ? m_ltPopups[m_ltPopups.Count - 1] : null;
	}
	public int GetViewCount()
	{
		return m_ltViews.Count;
	}
	public int GetPopupCount()
	{
		return m_ltPopups.Count;
	}
	#endregion

	#region views
	/// <summary>
	/// Puts the view under the navigator on top of the stack; the view below goes inactive.
	/// </summary>
	public void PushView(HView a_view)
	{
		if(a_view == null)
			return;

		a_view.transform.SetParent(transform);
		m_ltViews.Remove(a_view);
		m_ltViews.Add(a_view);
		UpdateVisible();

		OnViewChanged(GetCurView());
	}

	public void PopView()
	{
		PopView(GetCurView(), false);
	}
	public void PopView(bool a_bCleanMemory)
	{
		PopView(GetCurView(), a_bCleanMemory);
	}
	/// <summary>
	/// Removes and destroys the given view, wherever it is in the stack; a view not on the stack
	/// (or null) is left alone. a_bCleanMemory also frees unused memory afterwards.
	/// </summary>
	public void PopView(HView a_view, bool a_bCleanMemory = false)
	{
		if(a_view == null || !m_ltViews.Remove(a_view))
			return;

		Destroy(a_view.gameObject);
		UpdateVisible();

		OnViewChanged(GetCurView());

		if(a_bCleanMemory)
			OnCleanMemory();
	}
	public void PopViewAll()
	{
		if(m_ltViews.Count < 1)
			return;

		for(int i = m_ltViews.Count - 1; i >= 0; --i)
		{
			if(m_ltViews[i] != null)
				Destroy(m_ltViews[i].gameObject);
		}
		m_ltViews.Clear();

		OnViewChanged(null);
	}
	#endregion

	#region popups
	public void PushPopup(HPopup a_popup)
	{
		if(a_popup == null)
			return;

		a_popup.transform.SetParent(transform);
		m_ltPopups.Remove(a_popup);
		m_ltPopups.Add(a_popup);
		UpdateVisible();

		OnPopupVisible(a_popup);
	}

	public void PopPopup()
	{
		PopPopup(GetCurPopup(), false);
	}
	/// <summary>
	/// Removes and destroys the given popup; one not on the stack (or null) is left alone.
	/// a_bCleanMemory also frees unused memory afterwards.
	/// </summary>
	public void PopPopup(HPopup a_popup, bool a_bCleanMemory = false)
	{
		if(a_popup == null || !m_ltPopups.Remove(a_popup))
			return;

		Destroy(a_popup.gameObject);

		OnPopupInvisible(a_popup);

		if(a_bCleanMemory)
			OnCleanMemory();
	}
	public void PopPopupAll()
	{
		for(int i = m_ltPopups.Count - 1; i >= 0; --i)
		{
			HPopup popup = m_ltPopups[i];
			m_ltPopups.RemoveAt(i);
			if(popup != null)
			{
				Destroy(popup.gameObject);
				OnPopupInvisible(popup);
			}
		}
	}
	#endregion

	#region loading overlay
	/// <summary>
	/// Shows the loading overlay (with the dim background when a_bShowBG). Calls are counted: the
	/// overlay stays until as many HidePopupLoading calls have come.
	/// </summary>
	public void ShowPopupLoading(bool a_bShowBG)
	{
		m_nLoadingCount++;

		if(m_objPopupLoading == null)
			m_objPopupLoading = MakeOverlay("PopupLoading");
		m_objPopupLoading.SetActive(m_bActive);

		if(a_bShowBG)
		{
			m_bShowBG = true;
			if(m_objPopupBG == null)
				m_objPopupBG = MakeOverlay("PopupBG");
			m_objPopupBG.SetActive(m_bActive);
		}
	}
	public void HidePopupLoading()
	{
		if(m_nLoadingCount > 0)
			m_nLoadingCount--;

		if(m_nLoadingCount == 0)
		{
			if(m_objPopupLoading != null)
				m_objPopupLoading.SetActive(false);
			HidePopupBG();
		}
	}
	public void HidePopupBG()
	{
		m_bShowBG = false;
		if(m_objPopupBG != null)
			m_objPopupBG.SetActive(false);
	}
	GameObject MakeOverlay(string a_strName)
	{
		GameObject obj = new GameObject(a_strName);
		obj.transform.SetParent(transform);
		return obj;
	}
	#endregion

	#region active
	public bool IsActive()
	{
		return m_bActive;
	}
	/// <summary>
	/// False hides every view, popup and overlay (the navigator itself keeps running); true shows
	/// them again as the stacks say.
	/// </summary>
	public void SetActive(bool a_bActive)
	{
		m_bActive = a_bActive;
		UpdateVisible();

		if(m_objPopupLoading != null)
			m_objPopupLoading.SetActive(m_bActive && m_nLoadingCount > 0);
		if(m_objPopupBG != null)
			m_objPopupBG.SetActive(m_bActive && m_bShowBG);
	}
	#endregion

	void UpdateVisible()
	{
		for(int i = 0; i < m_ltViews.Count; ++i)
		{
			if(m_ltViews[i] != null)
				m_ltViews[i].gameObject.SetActive(m_bActive && i == m_ltViews.Count - 1);
		}
		for(int i = 0; i < m_ltPopups.Count; ++i)
		{
			if(m_ltPopups[i] != null)
				m_ltPopups[i].gameObject.SetActive(m_bActive);
		}
	}

	#region notifications for the subclass
	/// <summary>After every change of the view stack, with the new top view (null when empty).</summary>
	protected virtual void OnViewChanged(HView a_curView)
	{
	}
	/// <summary>After a popup was pushed, with that popup.</summary>
	protected virtual void OnPopupVisible(HView a_curView)
	{
	}
	/// <summary>After a popup was popped, with that popup.</summary>
	protected virtual void OnPopupInvisible(HView a_curView)
	{
	}
	/// <summary>After a pop asked to free memory.</summary>
	protected virtual void OnCleanMemory()
	{
	}
	#endregion
}
