using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's resources: the data tables of the resource table, the in-app items of the app
/// values, sprites and clips by name (art is blank placeholders: a name that a downloaded asset
/// bundle lists, or that Resources/ holds, gives a blank asset of that name), downloaded sprites,
/// the sprite cache by group, and the download of the resource table, the app-info DB and the
/// asset bundles into the home folder. On a later launch the tables come from those cached files.
/// </summary>
public class ResManager
{
	static ResManager m_instance = null;

	public static ResManager shared()
	{
		if(m_instance == null)
			m_instance = new ResManager();
		return m_instance;
	}

	public class LoadSpriteItem
	{
		public delegate void CallbackFunc(LoadSpriteItem a_item, LoadSpriteItemCallback a_cbInfo);

		/// <summary>The arguments given to PrepareSprite, handed back with its result.</summary>
		public class LoadSpriteItemCallback
		{
			public object objArg;
			public int nIntArg;
		}

		/// <summary>Null when the sprite could not be had.</summary>
		public Sprite sprite;
		/// <summary>Local position (x, y) and size in pixels from the app-info DB's SlicedInfo.</summary>
		public Rect rcPos;
	}

	// Files in the home folder.
	const string RES_INFO_FILE = "resinfo.txt";
	const string APP_INFO_DB_FILE = "appinfo.db";
	const string BUNDLE_DIR = "bundles";
	const string BUNDLE_LIST_FILE = "list.txt";

	#region tables
	HeroInfoItem[] m_arrHeroInfoItems = new HeroInfoItem[0];
	EpisodeTextItem[] m_arrEpisodeTextItems = new EpisodeTextItem[0];
	EventBannerItem[] m_arrEventBannerItems = new EventBannerItem[0];
	IllustItem[] m_arrIllustItems = new IllustItem[0];
	CheckEndingItem[] m_arrCheckEndingItems = new CheckEndingItem[0];
	SubStoryInfoItem[] m_arrSubStoryInfoItems = new SubStoryInfoItem[0];
	ItemShopItem[] m_arrDressShopItems = new ItemShopItem[0];
	PromotionPopupItem[] m_arrPromotionPopupItems = new PromotionPopupItem[0];
	Dictionary<string, List<string>> m_dicResRows = new Dictionary<string, List<string>>();

	/// <summary>Heroes in table order: hero n at [n - 1].</summary>
	public HeroInfoItem[] HeroInfoItems { get { LoadCachedData(); return m_arrHeroInfoItems; } }
	public EpisodeTextItem[] EpisodeTextItems { get { LoadCachedData(); return m_arrEpisodeTextItems; } }
	public EventBannerItem[] EventBannerItems { get { LoadCachedData(); return m_arrEventBannerItems; } }
	public IllustItem[] IllustItems { get { LoadCachedData(); return m_arrIllustItems; } }
	public CheckEndingItem[] CheckEndingItems { get { LoadCachedData(); return m_arrCheckEndingItems; } }
	public SubStoryInfoItem[] SubStoryInfoItems { get { LoadCachedData(); return m_arrSubStoryInfoItems; } }
	/// <summary>The ItemShopItem rows.</summary>
	public ItemShopItem[] DressShopItems { get { LoadCachedData(); return m_arrDressShopItems; } }
	public PromotionPopupItem[] PromotionPopupItems { get { LoadCachedData(); return m_arrPromotionPopupItems; } }

	List<AppValues.ResItem> m_ltIabSource = null;
	List<IabInfoItem> m_ltIabInfoItems = new List<IabInfoItem>();

	/// <summary>
	/// The in-app items: every resource item of the app values whose params name a PID, read with
	/// IabInfoItem.FromResItem. Built again only when the app values' resource items change.
	/// </summary>
	public List<IabInfoItem> IabInfoItems
	{
		get
		{
			DataManager.AppData appData = DataManager.shared().appData;
			if(appData == null || appData.appValue == null)
				return new List<IabInfoItem>();

			List<AppValues.ResItem> ltResItems = appData.appValue.GetResItems();
			if(m_ltIabSource != null && ltResItems.SequenceEqual(m_ltIabSource))
				return m_ltIabInfoItems;

			m_ltIabSource = ltResItems;
			m_ltIabInfoItems = new List<IabInfoItem>();
			for(int i = 0; i < ltResItems.Count; ++i)
			{
				if(HString.ParsingXml(ltResItems[i].strParams, "PID").ToString().Length < 1)
					continue;

				IabInfoItem item = new IabInfoItem();
				item.FromResItem(ltResItems[i]);
				m_ltIabInfoItems.Add(item);
			}
			return m_ltIabInfoItems;
		}
	}

	/// <summary>
	/// The in-app item with this store product id, or whose res number written as a string is it
	/// (the promotion popup passes the res number); null when none.
	/// </summary>
	public IabInfoItem GetIabInfoItem(string a_strPID)
	{
		if(a_strPID == null)
			return null;

		List<IabInfoItem> ltItems = IabInfoItems;
		for(int i = 0; i < ltItems.Count; ++i)
		{
			if(ltItems[i].strPID == a_strPID)
				return ltItems[i];
		}
		for(int i = 0; i < ltItems.Count; ++i)
		{
			if(HString.ToItoa(ltItems[i].nResNo) == a_strPID)
				return ltItems[i];
		}
		return null;
	}

	/// <summary>
	/// The data strings (after "Type`") of the resource table's rows of that type, in file order;
	/// StoryManager reads the StorydataItem rows this way.
	/// </summary>
	public List<string> GetResRows(string a_strType)
	{
		LoadCachedData();

		List<string> ltRows;
		if(m_dicResRows.TryGetValue(a_strType, out ltRows))
			return ltRows;
		return new List<string>();
	}

	/// <summary>
	/// Reads the resource table: one row a line, "ItemType`data"; empty lines and '#' lines skipped.
	/// </summary>
	void ParseResInfo(string a_strText)
	{
		Dictionary<string, List<string>> dicRows = new Dictionary<string, List<string>>();

		string[] arrLines = a_strText.Replace("\r", string.Empty).Split('\n');
		for(int i = 0; i < arrLines.Length; ++i)
		{
			string strLine = arrLines[i];
			if(strLine.Trim().Length < 1 || strLine.StartsWith("#"))
				continue;

			int nSep = strLine.IndexOf('`');
			if(nSep < 1)
				continue;

			string strType = strLine.Substring(0, nSep);
			if(!dicRows.ContainsKey(strType))
				dicRows[strType] = new List<string>();
			dicRows[strType].Add(strLine.Substring(nSep + 1));
		}
		m_dicResRows = dicRows;

		List<string> ltRows;

		ltRows = GetRows(dicRows, "HeroInfoItem");
		m_arrHeroInfoItems = new HeroInfoItem[ltRows.Count];
		for(int i = 0; i < ltRows.Count; ++i) { m_arrHeroInfoItems[i] = new HeroInfoItem(); m_arrHeroInfoItems[i].FromDataString(ltRows[i]); }

		ltRows = GetRows(dicRows, "EpisodeTextItem");
		m_arrEpisodeTextItems = new EpisodeTextItem[ltRows.Count];
		for(int i = 0; i < ltRows.Count; ++i) { m_arrEpisodeTextItems[i] = new EpisodeTextItem(); m_arrEpisodeTextItems[i].FromDataString(ltRows[i]); }

		ltRows = GetRows(dicRows, "EventBannerItem");
		m_arrEventBannerItems = new EventBannerItem[ltRows.Count];
		for(int i = 0; i < ltRows.Count; ++i) { m_arrEventBannerItems[i] = new EventBannerItem(); m_arrEventBannerItems[i].FromDataString(ltRows[i]); }

		ltRows = GetRows(dicRows, "IllustItem");
		m_arrIllustItems = new IllustItem[ltRows.Count];
		for(int i = 0; i < ltRows.Count; ++i) { m_arrIllustItems[i] = new IllustItem(); m_arrIllustItems[i].FromDataString(ltRows[i]); }

		ltRows = GetRows(dicRows, "CheckEndingItem");
		m_arrCheckEndingItems = new CheckEndingItem[ltRows.Count];
		for(int i = 0; i < ltRows.Count; ++i) { m_arrCheckEndingItems[i] = new CheckEndingItem(); m_arrCheckEndingItems[i].FromDataString(ltRows[i]); }

		ltRows = GetRows(dicRows, "SubStoryInfoItem");
		m_arrSubStoryInfoItems = new SubStoryInfoItem[ltRows.Count];
		for(int i = 0; i < ltRows.Count; ++i) { m_arrSubStoryInfoItems[i] = new SubStoryInfoItem(); m_arrSubStoryInfoItems[i].FromDataString(ltRows[i]); }

		ltRows = GetRows(dicRows, "ItemShopItem");
		m_arrDressShopItems = new ItemShopItem[ltRows.Count];
		for(int i = 0; i < ltRows.Count; ++i) { m_arrDressShopItems[i] = new ItemShopItem(); m_arrDressShopItems[i].FromDataString(ltRows[i]); }

		ltRows = GetRows(dicRows, "PromotionPopupItem");
		m_arrPromotionPopupItems = new PromotionPopupItem[ltRows.Count];
		for(int i = 0; i < ltRows.Count; ++i) { m_arrPromotionPopupItems[i] = new PromotionPopupItem(); m_arrPromotionPopupItems[i].FromDataString(ltRows[i]); }
	}

	static List<string> GetRows(Dictionary<string, List<string>> a_dicRows, string a_strType)
	{
		List<string> ltRows;
		if(a_dicRows.TryGetValue(a_strType, out ltRows))
			return ltRows;
		return new List<string>();
	}
	#endregion

	#region cached files
	bool m_bCachedDataLoaded = false;
	HashSet<string> m_setBundleAssets = new HashSet<string>();
	AppInfoDBItem m_appInfoDB = null;

	/// <summary>
	/// On first use, loads what an earlier download left in the home folder: the resource table,
	/// the names the bundles list, and the app-info DB.
	/// </summary>
	void LoadCachedData()
	{
		if(m_bCachedDataLoaded)
			return;
		m_bCachedDataLoaded = true;

		string strHome = GetAppHomeDirPath();

		string strResInfoPath = Path.Combine(strHome, RES_INFO_FILE);
		if(File.Exists(strResInfoPath))
			ParseResInfo(File.ReadAllText(strResInfoPath, Encoding.UTF8));

		string strListPath = Path.Combine(Path.Combine(strHome, BUNDLE_DIR), BUNDLE_LIST_FILE);
		if(File.Exists(strListPath))
			ReadBundles(File.ReadAllText(strListPath, Encoding.UTF8));

		string strDBPath = Path.Combine(strHome, APP_INFO_DB_FILE);
		if(File.Exists(strDBPath))
			OpenAppInfoDB(File.ReadAllBytes(strDBPath));
	}

	/// <summary>
	/// Bundle list lines "name`size"; the bundle files of the home folder list one asset name a line.
	/// </summary>
	static List<KeyValuePair<string, long>> ParseBundleList(string a_strText)
	{
		List<KeyValuePair<string, long>> ltBundles = new List<KeyValuePair<string, long>>();
		string[] arrLines = a_strText.Replace("\r", string.Empty).Split('\n');
		for(int i = 0; i < arrLines.Length; ++i)
		{
			string[] arrCols = arrLines[i].Trim().Split('`');
			if(arrCols[0].Length < 1 || arrCols[0].StartsWith("#"))
				continue;
			long lSize = (arrCols.Length > 1) ? HString.ToAtol(arrCols[1], 0) : 0;
			ltBundles.Add(new KeyValuePair<string, long>(arrCols[0], lSize));
		}
		return ltBundles;
	}

	void ReadBundles(string a_strListText)
	{
		HashSet<string> setAssets = new HashSet<string>();
		string strDir = Path.Combine(GetAppHomeDirPath(), BUNDLE_DIR);

		List<KeyValuePair<string, long>> ltBundles = ParseBundleList(a_strListText);
		for(int i = 0; i < ltBundles.Count; ++i)
		{
			string strPath = Path.Combine(strDir, ltBundles[i].Key);
			if(!File.Exists(strPath))
				continue;

			string[] arrNames = File.ReadAllText(strPath, Encoding.UTF8).Replace("\r", string.Empty).Split('\n');
			for(int j = 0; j < arrNames.Length; ++j)
			{
				string strName = arrNames[j].Trim();
				if(strName.Length > 0)
					setAssets.Add(strName);
			}
		}
		m_setBundleAssets = setAssets;
	}

	void OpenAppInfoDB(byte[] a_bytes)
	{
		if(m_appInfoDB != null)
			m_appInfoDB.Close();

		m_appInfoDB = new AppInfoDBItem();
		m_appInfoDB.Init(APP_INFO_DB_FILE, a_bytes);
	}

	/// <summary>
	/// The home folder: the device's home path when the app set one, else persistentDataPath.
	/// </summary>
	public string GetAppHomeDirPath()
	{
		DataManager.AppData appData = DataManager.shared().appData;
		if(appData != null && appData.device != null && !string.IsNullOrEmpty(appData.device.strHomeDirPath))
			return appData.device.strHomeDirPath;

		return Application.persistentDataPath;
	}
	#endregion

	#region sprites
	class CacheEntry
	{
		public LoadSpriteItem item;
		public int nGroup;
	}

	Dictionary<string, CacheEntry> m_dicSpriteCache = new Dictionary<string, CacheEntry>();
	Dictionary<string, CacheEntry> m_dicUrlSpriteCache = new Dictionary<string, CacheEntry>();

	public LoadSpriteItem LoadSprite(string a_strName)
	{
		return LoadSprite(a_strName, 0);
	}

	/// <summary>
	/// The sprite of that name, kept in cache group a_nGroup: a blank sprite when a downloaded
	/// bundle lists the name, or the one Resources/ holds; null when neither has it. rcPos comes
	/// from the app-info DB's SlicedInfo row of that name.
	/// </summary>
	public LoadSpriteItem LoadSprite(string a_strName, int a_nGroup)
	{
		if(string.IsNullOrEmpty(a_strName))
			return null;

		CacheEntry entry;
		if(m_dicSpriteCache.TryGetValue(a_strName, out entry))
			return entry.item;

		LoadCachedData();

		AppInfoDBItem.PosInfo posInfo = (m_appInfoDB != null) ? m_appInfoDB.GetPosInfo(a_strName) : null;

		Sprite sprite = null;
		if(m_setBundleAssets.Contains(a_strName))
		{
			int nWidth = (posInfo != null && posInfo.fWidth >= 1.0f) ? (int)posInfo.fWidth : 2;
			int nHeight = (posInfo != null && posInfo.fHeight >= 1.0f) ? (int)posInfo.fHeight : 2;
			sprite = CreateBlankSprite(a_strName, nWidth, nHeight);
		}
		else
		{
			sprite = Resources.Load(a_strName, typeof(Sprite)) as Sprite;
		}

		if(sprite == null)
			return null;

		LoadSpriteItem item = new LoadSpriteItem();
		item.sprite = sprite;
		if(posInfo != null)
			item.rcPos = new Rect(posInfo.fPosX, posInfo.fPosY, posInfo.fWidth, posInfo.fHeight);

		entry = new CacheEntry();
		entry.item = item;
		entry.nGroup = a_nGroup;
		m_dicSpriteCache[a_strName] = entry;
		return item;
	}

	/// <summary>
	/// A named sprite made ready ahead of use; the same as LoadSprite(a_strName).
	/// </summary>
	public LoadSpriteItem PrepareSprite(string a_strName)
	{
		return LoadSprite(a_strName);
	}

	/// <summary>
	/// Downloads the image at a_strUrl (through HDownloadManager's file cache) as a sprite kept in
	/// group a_nGroup, and calls a_cb with it and the arguments given. The item is never null; its
	/// sprite is null when the download failed.
	/// </summary>
	public void PrepareSprite(string a_strUrl, LoadSpriteItem.CallbackFunc a_cb, object a_objArg = null, int a_nIntArg = 0, int a_nGroup = 0)
	{
		LoadSpriteItem.LoadSpriteItemCallback cbInfo = new LoadSpriteItem.LoadSpriteItemCallback();
		cbInfo.objArg = a_objArg;
		cbInfo.nIntArg = a_nIntArg;

		string strUrl = a_strUrl ?? string.Empty;
		CacheEntry entry;
		if(m_dicUrlSpriteCache.TryGetValue(strUrl, out entry))
		{
			if(a_cb != null)
				a_cb(entry.item, cbInfo);
			return;
		}

		HDownloadManager.DownloadImageFromURL(strUrl, delegate(HDownloadManager.HFileItem a_fileItem) {
			LoadSpriteItem item = new LoadSpriteItem();
			if(a_fileItem.bytes != null)
			{
				item.sprite = CreateSprite(a_fileItem.bytes, Path.GetFileNameWithoutExtension(a_fileItem.strFileCachePath));
				item.rcPos = new Rect(0.0f, 0.0f, item.sprite.texture.width, item.sprite.texture.height);

				CacheEntry newEntry = new CacheEntry();
				newEntry.item = item;
				newEntry.nGroup = a_nGroup;
				m_dicUrlSpriteCache[strUrl] = newEntry;
			}

			if(a_cb != null)
				a_cb(item, cbInfo);
		});
	}

	/// <summary>A sprite of the whole image in a_bytes (PNG/JPG), pivot in the centre.</summary>
	public static Sprite CreateSprite(byte[] a_bytes, string a_strName)
	{
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(a_bytes);
		Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
		sprite.name = a_strName;
		return sprite;
	}

	static Sprite CreateBlankSprite(string a_strName, int a_nWidth, int a_nHeight)
	{
		Texture2D texture = new Texture2D(a_nWidth, a_nHeight);
		texture.name = a_strName;
		Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, a_nWidth, a_nHeight), new Vector2(0.5f, 0.5f), 100.0f);
		sprite.name = a_strName;
		return sprite;
	}

	/// <summary>
	/// Empties the sprite cache: the named sprites, and with a_bIncludeDownloaded also the
	/// downloaded ones.
	/// </summary>
	public void ClearCache(bool a_bIncludeDownloaded)
	{
		m_dicSpriteCache.Clear();
		if(a_bIncludeDownloaded)
			m_dicUrlSpriteCache.Clear();
	}

	/// <summary>Drops the cached sprites of one group.</summary>
	public void ClearUsedCache(int a_nGroup)
	{
		RemoveGroup(m_dicSpriteCache, a_nGroup);
		RemoveGroup(m_dicUrlSpriteCache, a_nGroup);
	}

	static void RemoveGroup(Dictionary<string, CacheEntry> a_dicCache, int a_nGroup)
	{
		List<string> ltKeys = new List<string>();
		foreach(KeyValuePair<string, CacheEntry> pair in a_dicCache)
		{
			if(pair.Value.nGroup == a_nGroup)
				ltKeys.Add(pair.Key);
		}
		for(int i = 0; i < ltKeys.Count; ++i)
			a_dicCache.Remove(ltKeys[i]);
	}

	/// <summary>Bytes of the cached sprites' textures (4 a pixel).</summary>
	public long GetSpriteCacheSize()
	{
		long lSize = 0;
		foreach(CacheEntry entry in m_dicSpriteCache.Values)
			lSize += GetTextureSize(entry.item.sprite);
		foreach(CacheEntry entry in m_dicUrlSpriteCache.Values)
			lSize += GetTextureSize(entry.item.sprite);
		return lSize;
	}

	static long GetTextureSize(Sprite a_sprite)
	{
		if(a_sprite == null || a_sprite.texture == null)
			return 0;
		return (long)a_sprite.texture.width * a_sprite.texture.height * 4;
	}
	#endregion

	#region sound
	Dictionary<string, AudioClip> m_dicClips = new Dictionary<string, AudioClip>();

	/// <summary>
	/// The clip of that name from Resources/ (cached); null when there is none.
	/// </summary>
	public AudioClip LoadAudioClip(string a_strName)
	{
		if(string.IsNullOrEmpty(a_strName))
			return null;

		AudioClip clip;
		if(m_dicClips.TryGetValue(a_strName, out clip))
			return clip;

		clip = Resources.Load(a_strName, typeof(AudioClip)) as AudioClip;

		if(clip != null)
			m_dicClips[a_strName] = clip;
		return clip;
	}

	/// <summary>
	/// Puts the named clip on SoundManager's Voice source and plays it (nothing when the clip is
	/// not found).
	/// </summary>
	public void PlayAudioClipVoice(string a_strClipName)
	{
		AudioClip clip = LoadAudioClip(a_strClipName);
		if(clip == null)
		{
			Debug.Log("PlayAudioClipVoice: no clip " + a_strClipName);
			return;
		}
		if(SoundManager.current != null)
			SoundManager.current.PlayVoice(clip);
	}
	#endregion

	#region asset bundle download
	const int DOWNLOAD_IDLE = 0;
	const int DOWNLOAD_RUNNING = 1;
	const int DOWNLOAD_DONE = 2;
	const int DOWNLOAD_FAILED = 3;

	int m_nDownloadState = DOWNLOAD_IDLE;
	bool m_bDownloadResultRead = false;
	float m_fDownloadProgress = 0.0f;
	int m_nBundleCount = 0;
	int m_nBundleDone = 0;

	/// <summary>
	/// Fetches the resource table, the app-info DB, the bundle list and every bundle (one already
	/// in the home folder with the listed size is kept) into the home folder, then loads them.
	/// Does nothing while a download runs.
	/// </summary>
	public void StartDownloadAssetBundles()
	{
		if(m_nDownloadState == DOWNLOAD_RUNNING)
			return;

		m_nDownloadState = DOWNLOAD_RUNNING;
		m_bDownloadResultRead = false;
		m_fDownloadProgress = 0.0f;
		m_nBundleCount = 0;
		m_nBundleDone = 0;

		HDownloadManager.StartCoroutine(DownloadAssetBundles());
	}

	/// <summary>
	/// True from StartDownloadAssetBundles until its final progress (100, or negative on failure)
	/// has been read once through GetAssetBundleDownloadProgress.
	/// </summary>
	public bool IsDownloadingAssetBundles()
	{
		return m_nDownloadState == DOWNLOAD_RUNNING ||
			((m_nDownloadState == DOWNLOAD_DONE || m_nDownloadState == DOWNLOAD_FAILED) && !m_bDownloadResultRead);
	}

	/// <summary>0 to 100; -1 when the download failed.</summary>
	public float GetAssetBundleDownloadProgress()
	{
		if(m_nDownloadState == DOWNLOAD_DONE || m_nDownloadState == DOWNLOAD_FAILED)
			m_bDownloadResultRead = true;

		if(m_nDownloadState == DOWNLOAD_FAILED)
			return -1.0f;
		return m_fDownloadProgress;
	}

	/// <summary>For example "45% (3/10)": percent, then bundles done of bundles listed.</summary>
	public string GetAssetBundleProgressString()
	{
		return string.Format("{0}% ({1}/{2})", (int)m_fDownloadProgress, m_nBundleDone, m_nBundleCount);
	}

	IEnumerator DownloadAssetBundles()
	{
		AppValues appValue = DataManager.shared().appData.appValue;
		string strHome = GetAppHomeDirPath();
		string strBundleDir = Path.Combine(strHome, BUNDLE_DIR);
		Directory.CreateDirectory(strBundleDir);

		// 1. resource table (5%), 2. app-info DB (10%), 3. bundle list (15%), 4. bundles (to 100%).
		WWW www = new WWW(appValue.strResInfoUrl);
		yield return www;
		if(!IsDownloadOK(www)) yield break;
		File.WriteAllBytes(Path.Combine(strHome, RES_INFO_FILE), www.bytes);
		m_fDownloadProgress = 5.0f;

		www = new WWW(appValue.strAppInfoUrl);
		yield return www;
		if(!IsDownloadOK(www)) yield break;
		File.WriteAllBytes(Path.Combine(strHome, APP_INFO_DB_FILE), www.bytes);
		m_fDownloadProgress = 10.0f;

		string strBundleUrl = appValue.strAssetbundleURL;
		www = new WWW(strBundleUrl + BUNDLE_LIST_FILE);
		yield return www;
		if(!IsDownloadOK(www)) yield break;
		string strListText = Encoding.UTF8.GetString(www.bytes);
		m_fDownloadProgress = 15.0f;

		List<KeyValuePair<string, long>> ltBundles = ParseBundleList(strListText);
		m_nBundleCount = ltBundles.Count;
		long lTotalSize = 0;
		for(int i = 0; i < ltBundles.Count; ++i)
			lTotalSize += Math.Max(ltBundles[i].Value, 1);

		long lDoneSize = 0;
		for(int i = 0; i < ltBundles.Count; ++i)
		{
			string strPath = Path.Combine(strBundleDir, ltBundles[i].Key);
			bool bCached = ltBundles[i].Value > 0 && File.Exists(strPath) && new FileInfo(strPath).Length == ltBundles[i].Value;
			if(!bCached)
			{
				www = new WWW(strBundleUrl + ltBundles[i].Key);
				yield return www;
				if(!IsDownloadOK(www)) yield break;
				File.WriteAllBytes(strPath, www.bytes);
			}

			lDoneSize += Math.Max(ltBundles[i].Value, 1);
			m_nBundleDone = i + 1;
			m_fDownloadProgress = 15.0f + 85.0f * lDoneSize / lTotalSize;
		}

		File.WriteAllText(Path.Combine(strBundleDir, BUNDLE_LIST_FILE), strListText, Encoding.UTF8);

		// The new files replace what was loaded before.
		m_bCachedDataLoaded = false;
		m_dicSpriteCache.Clear();
		m_dicClips.Clear();
		LoadCachedData();

		m_fDownloadProgress = 100.0f;
		m_nDownloadState = DOWNLOAD_DONE;
	}

	bool IsDownloadOK(WWW a_www)
	{
		if(string.IsNullOrEmpty(a_www.error) && a_www.bytes != null)
			return true;

		Debug.Log("Asset bundle download failed: " + a_www.url + " : " + a_www.error);
		m_nDownloadState = DOWNLOAD_FAILED;
		return false;
	}
	#endregion
}
