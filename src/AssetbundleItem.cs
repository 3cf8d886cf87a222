using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a loaded bundle and its asset names. Callers fill every field.
/// </summary>
public class AssetbundleItem
{
	public string                           Name;
	public List<string>                     AssetNames;
  
    public AssetBundle                      AssetbunbleItem;

	public AssetbundleItem(){}
}
