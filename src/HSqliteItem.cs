using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the game's SQLite files: the file lives in persistentDataPath, first copied from the
/// default kept in Resources/ (or written from given bytes), then opened.
/// </summary>
public class HSqliteItem
{
	protected HSqliteDB		m_dbItem =		null;

	public HSqliteDB dbItem
	{
		get { return m_dbItem; }
	}

	/// <summary>
	/// Opens persistentDataPath/a_strDBName, copying Resources/&lt;name without extension&gt; there on
	/// the first run.
	/// </summary>
	protected void OnInit(string a_strDBName)
	{
		string strPath = GetDBPath(a_strDBName);
		if(!File.Exists(strPath))
		{
			TextAsset asset = Resources.Load(Path.ChangeExtension(a_strDBName, null), typeof(TextAsset)) as TextAsset;
			if(asset != null && asset.bytes != null)
				File.WriteAllBytes(strPath, asset.bytes);
		}
		Open(strPath);
	}

	/// <summary>
	/// Writes a_bytes to persistentDataPath/a_strDBName (when a_bOverwrite, or when the file is not
	/// there yet), then opens it.
	/// </summary>
	protected void OnInit(string a_strDBName, byte[] a_bytes, bool a_bOverwrite)
	{
		string strPath = GetDBPath(a_strDBName);
		if(m_dbItem != null)
		{
			m_dbItem.Close();
			m_dbItem = null;
		}
		if(a_bytes != null && (a_bOverwrite || !File.Exists(strPath)))
			File.WriteAllBytes(strPath, a_bytes);
		Open(strPath);
	}

	private void Open(string a_strPath)
	{
		if(m_dbItem != null)
			m_dbItem.Close();
		m_dbItem = new HSqliteDB(a_strPath);
	}

	private static string GetDBPath(string a_strDBName)
	{
		string strPath = Path.Combine(Application.persistentDataPath, a_strDBName);
		Directory.CreateDirectory(Path.GetDirectoryName(strPath));
		return strPath;
	}
}
