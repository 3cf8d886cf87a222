using UnityEngine;

/// <summary>
/// Base of a list cell: the list hands each cell its item.
/// </summary>
public class HScrollListItem : MonoBehaviour
{
	public virtual void OnUpdateItem(object a_item)
	{
	}
}
