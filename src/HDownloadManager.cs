using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Downloads images into a file cache under the app's home folder (ImageCache/), with WWW in
/// coroutines run on an object that Init makes. A URL already in the cache is read from its file.
/// </summary>
public static class HDownloadManager
{
	public delegate void CallbackFunc(HFileItem a_fileItem);

	public class HFileItem
	{
		/// <summary>The file's bytes; null when the download failed.</summary>
		public byte[] bytes = null;
		public string strFileCachePath = string.Empty;
		public string strUrl = string.Empty;
	}

	/// <summary>Runs the download coroutines.</summary>
	public class Runner : MonoBehaviour
	{
	}

	static Runner m_runner = null;

	public static void Init()
	{
		if(m_runner != null)
			return;

		GameObject obj = new GameObject("HDownloadManager");
		UnityEngine.Object.DontDestroyOnLoad(obj);
		m_runner = obj.AddComponent<Runner>();
	}

	/// <summary>Starts a coroutine on the download runner (made on first use).</summary>
	public static Coroutine StartCoroutine(IEnumerator a_routine)
	{
		Init();
		return m_runner.StartCoroutine(a_routine);
	}

	public static void DownloadImageFromURL(string a_strUrl, CallbackFunc a_cb)
	{
		StartCoroutine(Download(a_strUrl, null, a_cb));
	}

	/// <summary>
	/// Same, and shows the image on a_image when it arrives. a_nCacheGroup and a_bUseCache are
	/// accepted as the callers pass them (0, true); every image is cached.
	/// </summary>
	public static void DownloadImageFromURL(string a_strUrl, Image a_image, CallbackFunc a_cb, int a_nCacheGroup, bool a_bUseCache)
	{
		StartCoroutine(Download(a_strUrl, a_image, a_cb));
	}

	/// <summary>
	/// The cache file of a URL: ImageCache/md5(url) plus the URL's own extension.
	/// </summary>
	public static string GetFileCachePath(string a_strUrl)
	{
		string strExt = string.Empty;
		try
		{
			strExt = Path.GetExtension(new Uri(a_strUrl).AbsolutePath);
		}
		catch(UriFormatException)
		{
		}

		StringBuilder sb = new StringBuilder();
		using(MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(a_strUrl));
			for(int i = 0; i < hash.Length; ++i)
				sb.Append(hash[i].ToString("x2"));
		}

		return Path.Combine(Path.Combine(ResManager.shared().GetAppHomeDirPath(), "ImageCache"), sb.ToString() + strExt);
	}

	static IEnumerator Download(string a_strUrl, Image a_image, CallbackFunc a_cb)
	{
		HFileItem fileItem = new HFileItem();
		fileItem.strUrl = a_strUrl ?? string.Empty;
		fileItem.strFileCachePath = GetFileCachePath(fileItem.strUrl);

		if(File.Exists(fileItem.strFileCachePath))
		{
			fileItem.bytes = File.ReadAllBytes(fileItem.strFileCachePath);
		}
		else
		{
			WWW www = new WWW(fileItem.strUrl);
			yield return www;

			if(string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
			{
				fileItem.bytes = www.bytes;
				Directory.CreateDirectory(Path.GetDirectoryName(fileItem.strFileCachePath));
				File.WriteAllBytes(fileItem.strFileCachePath, fileItem.bytes);
			}
			else
			{
				Debug.Log("HDownloadManager: download failed " + fileItem.strUrl + " : " + www.error);
			}
		}

		if(fileItem.bytes != null && a_image != null)
			a_image.sprite = ResManager.CreateSprite(fileItem.bytes, Path.GetFileNameWithoutExtension(fileItem.strUrl));

		if(a_cb != null)
			a_cb(fileItem);
	}
}
