using System;
using System.Collections.Generic;

/// <summary>
/// Lookup of objects by an int key; Get returns null when the key is absent.
/// </summary>
public class HDecTree
{
	private Dictionary<int, object>		m_dicItems =		new Dictionary<int, object>();

	public void Set(object a_objValue, int a_nKey)
	{
		m_dicItems[a_nKey] = a_objValue;
	}

	public object Get(int a_nKey)
	{
		object objValue;
		if(m_dicItems.TryGetValue(a_nKey, out objValue))
			return objValue;
		return null;
	}
}
