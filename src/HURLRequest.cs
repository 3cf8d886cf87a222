using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// One form POST to the game's servers: the arguments (and files, sent as multipart) go through
/// WWW + WWWForm in a coroutine that the caller starts, and the finished WWW is handed back.
/// </summary>
public class HURLRequest
{
	public delegate void CallbackFuncResponse(WWW a_response);

	class FileArgument
	{
		public string strField;
		public string strFileName;
		public byte[] bytes;
	}

	string m_strUrl;
	List<KeyValuePair<string, string>> m_ltArguments = new List<KeyValuePair<string, string>>();
	List<FileArgument> m_ltFiles = new List<FileArgument>();

	public HURLRequest(string a_strUrl)
	{
		m_strUrl = a_strUrl;
	}

	public void AddArgument(string a_strKey, string a_strValue)
	{
		m_ltArguments.Add(new KeyValuePair<string, string>(a_strKey, a_strValue ?? string.Empty));
	}

	public void AddArgument(string a_strKey, int a_nValue)
	{
		AddArgument(a_strKey, a_nValue.ToString());
	}

	public void AddFile(string a_strField, string a_strFileName, byte[] a_bytes)
	{
		FileArgument file = new FileArgument();
		file.strField = a_strField;
		file.strFileName = a_strFileName;
		file.bytes = a_bytes;
		m_ltFiles.Add(file);
	}

	/// <summary>
	/// The request for the log: url?key=value&amp;..., files as field=[name, n bytes].
	/// </summary>
	public string ToArgumentsString()
	{
		StringBuilder sb = new StringBuilder(m_strUrl);
		string strSep = "?";
		for(int i = 0; i < m_ltArguments.Count; ++i)
		{
			sb.Append(strSep).Append(m_ltArguments[i].Key).Append('=').Append(m_ltArguments[i].Value);
			strSep = "&";
		}
		for(int i = 0; i < m_ltFiles.Count; ++i)
		{
			sb.Append(strSep).Append(m_ltFiles[i].strField).Append("=[").Append(m_ltFiles[i].strFileName)
				.Append(", ").Append(m_ltFiles[i].bytes == null ? 0 : m_ltFiles[i].bytes.Length).Append(" bytes]");
			strSep = "&";
		}
		return sb.ToString();
	}

	/// <summary>
	/// Posts the form and, once the reply (or the error) is in, calls a_cb with the WWW.
	/// </summary>
	public IEnumerator RequestPost(CallbackFuncResponse a_cb)
	{
		WWWForm form = new WWWForm();
		for(int i = 0; i < m_ltArguments.Count; ++i)
			form.AddField(m_ltArguments[i].Key, m_ltArguments[i].Value);
		for(int i = 0; i < m_ltFiles.Count; ++i)
			form.AddBinaryData(m_ltFiles[i].strField, m_ltFiles[i].bytes, m_ltFiles[i].strFileName);

		WWW www = new WWW(m_strUrl, form);
		yield return www;

		if(a_cb != null)
			a_cb(www);
	}
}
