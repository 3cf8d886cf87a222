/*
 * Holds the app's runtime configuration, built from tagged text read with HString.ParsingXml and
 * queried by the rest of the game. The constructor seeds names and endpoints from the Language
 * string table. FromRenletoDataString sets the API, CDN and file base URLs, and FromDataString
 * parses the main config block. That block sets flags and limits, picks the resolution tier
 * through OnParsingResFile, and loads file URL, resource, event and package catalogs into arrays
 * plus key lookups. Most URL getters pass through ConvertUrl, which depends on the base URLs and
 * on nResFileType. Call both parsing methods before reading URLs or catalogs.
 */
using System;
using System.Text;
using UnityEngine;
using System.Collections.Generic;

public class AppValues
{
	/// <summary>
	/// Maps a name to a URL and extra text; GetFileUrl and GetFileExtra look entries up by strName.
	/// </summary>
	public class FileUrlItem
	{
		public int nFileUrlNo;
		
		public string strName = string.Empty;
		
		public string strUrl = string.Empty;
		
		public string strExtra = string.Empty;
		
		public FileUrlItem()
		{
		}
		
		/// <summary>
		/// Fills each field from its tag in one fileurlitem node. A missing or non-numeric
		/// FileUrlNo becomes 0 through the ToAtoi fallback.
		/// </summary>
		public void FromDataString(string a_strData)
		{
			this.nFileUrlNo = HString.ParsingXml(a_strData, "FileUrlNo", 0, -1, string.Empty).ToAtoi(0);
			this.strName = HString.ParsingXml(a_strData, "Name", 0, -1, string.Empty).ToString();
			this.strUrl = HString.ParsingXml(a_strData, "Url", 0, -1, string.Empty).ToString();
			this.strExtra = HString.ParsingXml(a_strData, "Extra", 0, -1, string.Empty).ToString();
		}
		
	}
	
	/// <summary>
	/// One resource catalog entry; FromDataString in AppValues indexes it by nResNo and GetResItems
	/// filters it by strCategory.
	/// </summary>
	public class ResItem
	{
		public string strCategory = string.Empty;
		
		public int nResNo;
		
		public int nItemNo;
		
		public string strName = string.Empty;
		
		public string strResName = string.Empty;
		
		public string strParams = string.Empty;
		
		public string strExtra = string.Empty;
		
		public object[] objArgs;
		
		public ResItem()
		{
		}
		
		/// <summary>
		/// Reads one resitem node. Numeric tags fall back to 0 and text tags to an empty string
		/// when absent.
		/// </summary>
		public void FromDataString(string a_strData)
		{
			this.nResNo = HString.ParsingXml(a_strData, "ResNo", 0, -1, string.Empty).ToAtoi(0);
			this.strCategory = HString.ParsingXml(a_strData, "Category", 0, -1, string.Empty).ToString();
			this.nItemNo = HString.ParsingXml(a_strData, "ItemNo", 0, -1, string.Empty).ToAtoi(0);
			this.strName = HString.ParsingXml(a_strData, "Name", 0, -1, string.Empty).ToString();
			this.strResName = HString.ParsingXml(a_strData, "ResName", 0, -1, string.Empty).ToString();
			this.strParams = HString.ParsingXml(a_strData, "Params", 0, -1, string.Empty).ToString();
			this.strExtra = HString.ParsingXml(a_strData, "Extra", 0, -1, string.Empty).ToString();
		}
		
	}
	
	/// <summary>
	/// One event or mission entry; GetEventItems filters by strCategory and the share lookups also
	/// match nType against the type codes below.
	/// </summary>
	public class EventItem
	{
		/// <summary>
		/// Type codes stored in nType; only the values listed here are named, and other numbers
		/// pass through unchanged.
		/// </summary>
		public const int EVENT_TYPE_LINK_URL = 0;
		
		public const int EVENT_TYPE_POST_TWITTER = 10;
		
		public const int EVENT_TYPE_POST_FACEBOOK = 11;
		
		public const int EVENT_TYPE_POST_KAKAO_STORY = 12;
		
		public const int EVENT_TYPE_POST_KAKAO_TALK = 13;
		
		public const int EVENT_TYPE_APP_INSTALL = 20;
		
		public const int EVENT_TYPE_MISSION = 30;
		
		public const int EVENT_TYPE_FREECHARGE = 50;
		
		public const int EVENT_TYPE_MOVIE_AD = 60;
		
		public int nEventNo;
		
		public string strName = string.Empty;
		
		public string strCategory = string.Empty;
		
		public int nType;
		
		public string strIconUrl = string.Empty;
		
		public string strParams = string.Empty;
		
		public int nRewardGold;
		
		public int nLimitType;
		
		public int nLimitCount;
		
		/// <summary>
		/// When nonzero, GetMissionItems keeps the mission in its list even after the user already
		/// has this event.
		/// </summary>
		public int nFixed;
		
		public int nSortOrder;
		
		public string strExtra = string.Empty;
		
		public object[] objArgs;
		
		public EventItem()
		{
		}
		
		/// <summary>
		/// Reads one eventitem node; numeric tags fall back to 0 when absent or not numeric.
		/// </summary>
		public void FromDataString(string a_strData)
		{
			this.nEventNo = HString.ParsingXml(a_strData, "EventNo", 0, -1, string.Empty).ToAtoi(0);
			this.strName = HString.ParsingXml(a_strData, "Name", 0, -1, string.Empty).ToString();
			this.strCategory = HString.ParsingXml(a_strData, "Category", 0, -1, string.Empty).ToString();
			this.nType = HString.ParsingXml(a_strData, "Type", 0, -1, string.Empty).ToAtoi(0);
			this.strIconUrl = HString.ParsingXml(a_strData, "IconUrl", 0, -1, string.Empty).ToString();
			this.strParams = HString.ParsingXml(a_strData, "Params", 0, -1, string.Empty).ToString();
			this.nRewardGold = HString.ParsingXml(a_strData, "RewardGold", 0, -1, string.Empty).ToAtoi(0);
			this.nLimitType = HString.ParsingXml(a_strData, "LimitType", 0, -1, string.Empty).ToAtoi(0);
			this.nLimitCount = HString.ParsingXml(a_strData, "LimitCount", 0, -1, string.Empty).ToAtoi(0);
			this.nFixed = HString.ParsingXml(a_strData, "Fixed", 0, -1, string.Empty).ToAtoi(0);
			this.nSortOrder = HString.ParsingXml(a_strData, "SortOrder", 0, -1, string.Empty).ToAtoi(0);
			this.strExtra = HString.ParsingXml(a_strData, "Extra", 0, -1, string.Empty).ToString();
			// Turns each literal backslash-n pair in the params text into a real newline after
			// parsing; strExtra is left as parsed.
			this.strParams = this.strParams.Replace("\\n", "\n");
		}
		
		/// <summary>
		/// Reads a nested tag from strParams; GetMissionItems uses it for the "need" and "maxcnt"
		/// values.
		/// </summary>
		public string GetParamXmlData(string a_strXmlKey)
		{
			return HString.ParsingXml(this.strParams, a_strXmlKey, 0, -1, string.Empty).ToString();
		}
		
		public string GetExtraXmlData(string a_strXmlKey)
		{
			return HString.ParsingXml(this.strExtra, a_strXmlKey, 0, -1, string.Empty).ToString();
		}
		
	}
	
	/// <summary>
	/// One purchasable package; GetPackageItems filters it by category and expiry and
	/// GetPackageItem finds it by nResNo.
	/// </summary>
	public class PackageItem
	{
		public int nResNo;
		
		public string strName = string.Empty;
		
		public string strCategory = string.Empty;
		
		public string strInfo = string.Empty;
		
		public string strResName = string.Empty;
		
		public string strIabPID = string.Empty;
		
		public string strIabPrice = string.Empty;
		
		public int nGoldPrice;
		
		public int nBuyItemNo;
		
		/// <summary>
		/// Date text; GetPackageItems hides the package once this parses and lies before the
		/// current local time. Empty or unparseable text never hides it.
		/// </summary>
		public string strExpireDt = string.Empty;
		
		public string strExtra = string.Empty;
		
		public int nSortOrder;
		
		public string strPkgItems = string.Empty;
		
		public PackageItem()
		{
		}
		
		/// <summary>
		/// Reads one pkgitem node; the package contents come from the PackageItems tag.
		/// </summary>
		public void FromDataString(string a_strData)
		{
			this.nResNo = HString.ParsingXml(a_strData, "ResNo", 0, -1, string.Empty).ToAtoi(0);
			this.strName = HString.ParsingXml(a_strData, "Name", 0, -1, string.Empty).ToString();
			this.strCategory = HString.ParsingXml(a_strData, "Category", 0, -1, string.Empty).ToString();
			this.strInfo = HString.ParsingXml(a_strData, "Info", 0, -1, string.Empty).ToString();
			this.strResName = HString.ParsingXml(a_strData, "ResName", 0, -1, string.Empty).ToString();
			this.strIabPID = HString.ParsingXml(a_strData, "IabPID", 0, -1, string.Empty).ToString();
			this.strIabPrice = HString.ParsingXml(a_strData, "IabPrice", 0, -1, string.Empty).ToString();
			this.nGoldPrice = HString.ParsingXml(a_strData, "GoldPrice", 0, -1, string.Empty).ToAtoi(0);
			this.nBuyItemNo = HString.ParsingXml(a_strData, "BuyItemNo", 0, -1, string.Empty).ToAtoi(0);
			this.strExpireDt = HString.ParsingXml(a_strData, "ExpireDt", 0, -1, string.Empty).ToString();
			this.strExtra = HString.ParsingXml(a_strData, "Extra", 0, -1, string.Empty).ToString();
			this.nSortOrder = HString.ParsingXml(a_strData, "SortOrder", 0, -1, string.Empty).ToAtoi(0);
			this.strPkgItems = HString.ParsingXml(a_strData, "PackageItems", 0, -1, string.Empty).ToString();
		}
		
		public string GetExtraXmlData(string a_strXmlKey)
		{
			return HString.ParsingXml(this.strExtra, a_strXmlKey, 0, -1, string.Empty).ToString();
		}
		
	}
	
	public const string RenletoApiUrl = "http://api.gamehost.example/api/common/api.php";
	
	/// <summary>
	/// The whole config text from the last non-empty FromDataString call, read back by
	/// ParsingXmlData; empty until then.
	/// </summary>
	private string m_strOriginData = string.Empty;
	
	/// <summary>
	/// Replacement rows for ConvertShareReplaceString, each a backtick-separated list whose first
	/// element is the text to find.
	/// </summary>
	private string[] m_strShareReplaceStrings;
	
	private float m_fAppVer = 1f;
	
	public string strAppVer = "1.0";
	
	public string strAppVerLatest = "0.5";
	
	public string strAppName = string.Empty;
	
	public string strAppPackageName = string.Empty;
	
	private string m_strRenletoApiBaseURL = string.Empty;
	
	private string m_strRenletoCdnBaseURL = string.Empty;
	
	private string m_strRenletoFileBaseURL = string.Empty;
	
	private string m_strRenleToApiHJURL = string.Empty;
	
	private string m_strGameApiURL = string.Empty;
	
	private string m_strGameApiHJURL = string.Empty;
	
	private string m_strMSGApiURL = string.Empty;
	
	private string m_strFileApiURL = string.Empty;
	
	private string m_strUploadFileURL = string.Empty;
	
	private string m_strAssetbundleURL = string.Empty;
	
	private string m_strAppCDNUrl = string.Empty;
	
	private string m_strAppFileUrl = string.Empty;
	
	private string m_strResInfoUrl = string.Empty;
	
	private string m_strAppInfoUrl = string.Empty;
	
	public string strMarketUrlAnd = string.Empty;
	
	public string strMarketUrlIos = string.Empty;
	
	public string strUpdatePopupMessage = string.Empty;
	
	/// <summary>
	/// Index of the current resolution tier into every per-tier array below. It stays 0 until
	/// OnParsingResFile picks a tier from a valid server list.
	/// </summary>
	public int nResFileType;
	
	/// <summary>
	/// Fixed tier sizes used only to build card event tag names in FromDataString. The server never
	/// replaces them, unlike nResFileResolution.
	/// </summary>
	public int[] nResFileResolutionDev = new int[]
	{
		450, 
		720, 
		900
	};
	
	/// <summary>
	/// Screen-height thresholds per tier, replaced by OnParsingResFile when the server sends a
	/// consistent list.
	/// </summary>
	public int[] nResFileResolution = new int[]
	{
		450, 
		720, 
		1080
	};
	
	/// <summary>
	/// Per-tier defaults for the scale, cache and preload arrays, one entry per tier in the same
	/// order as nResFileResolution.
	/// </summary>
	public float[] fResFileScaleBG = new float[]
	{
		2f, 
		1.25f, 
		1.25f
	};
	
	public float[] fResFileScaleActor = new float[]
	{
		2f, 
		1.25f, 
		1f
	};
	
	public float[] fResFileScaleExtra = new float[]
	{
		2f, 
		1.25f, 
		1.25f
	};
	
	public float[] fResFileScaleIllust = new float[]
	{
		2f, 
		1.25f, 
		1f
	};
	
	public long[] lResFileSpriteCacheSize = new long[]
	{
		10000000L, 
		20000000L, 
		30000000L
	};
	
	public long[] lResFileAudioCacheSize = new long[]
	{
		1000000L, 
		1000000L, 
		1000000L
	};
	
	/// <summary>
	/// Default preload line counts per tier, read through nPreloadLineCount.
	/// </summary>
	public int[] nResFilePreloadLineCount = new int[]
	{
		2, 
		6, 
		10
	};
	
	public string strResInfoKey = string.Empty;
	
	public string strAppInfoKey = string.Empty;
	
	public string strFacebookAppId = string.Empty;
	
	public int nSaveSlotItemMaxCount = 5;
	
	public int nDiceMaxCountPerDay = 1;
	
	public int nMovieAdMaxCountPerDay = 5;
	
	public int nMovieAdRewardAmount = 300;
	
	public string strNoticeList;
	
	/// <summary>
	/// Four free-charge slots. FromDataString overwrites each from a platform-specific tag and
	/// falls back to the slot's 1-based position.
	/// </summary>
	public int[] nFreeChargeIndex = new int[]
	{
		1, 
		2, 
		3, 
		4
	};
	
	public string[] strCardEventUrlLists;
	
	public string strCardEventVoiceUrlList;
	
	public string[] strCardEventSaveImgUrlLists;
	
	public string[] strCardEventUrlListsType2;
	
	public string strCardEventVoiceUrlListType2;
	
	public string[] strCardEventSaveImgUrlListsType2;
	
	public bool bUseFad = true;
	
	public bool bUseQuitPopup = true;
	
	public string strAdmobBannerAdid = string.Empty;
	
	public string strAdmobFadAdid = string.Empty;
	
	public string strAdmobVideoAdid = string.Empty;
	
	public string strAdmobBannerHeight = string.Empty;
	
	public string strVungleAppKey = string.Empty;
	
	public string strVunglePlacementIDs = string.Empty;
	
	public string strUnityAdsKey = string.Empty;
	
	public string strUnityAdsZoneID = string.Empty;
	
	public string strMovieAdPriority = string.Empty;
	
	public long lNeedDiskFreeSpace;
	
	public int nMovieAdSceneCount;
	
	public int nFreeChargeMainIndex;
	
	/// <summary>
	/// Key lookups from number to item, filled beside the arrays in FromDataString and read by
	/// GetResItem, GetEventItem and GetPackageItem.
	/// </summary>
	private HDecTree m_treeResItems = new HDecTree();
	
	private HDecTree m_treeEventItems = new HDecTree();

	private HDecTree m_treePackageItems = new HDecTree();
	
	/// <summary>
	/// Per-language bubble message arrays, ordered ko, en, tw, jp and indexed by
	/// Language.LANGUAGE_TYPE.
	/// </summary>
	private string[][] m_strLobbyBubbleMessages;
	
	private string[] m_strLobbyBubbleMessagesKo;
	
	private string[] m_strLobbyBubbleMessagesEn;
	
	private string[] m_strLobbyBubbleMessagesTw;
	
	private string[] m_strLobbyBubbleMessagesJp;
	
	public bool bUseAdmobBanner;
	
	public bool bUseAdmobFad;
	
	/// <summary>
	/// Catalog arrays built in FromDataString; they stay null until it runs with non-empty data, so
	/// the lookup methods need that call first.
	/// </summary>
	private AppValues.FileUrlItem[] m_arrFileUrlItems;
	
	private AppValues.ResItem[] m_arrResItems;
	
	private AppValues.EventItem[] m_arrEventItems;
	
	private AppValues.PackageItem[] m_arrPackageItems;
	
	/// <summary>
	/// Seeds names, endpoint templates and market settings from the Language table. FromDataString
	/// later overwrites the market URLs, but the game, message, file and upload endpoints are set
	/// only here.
	/// </summary>
	public AppValues()
	{
		this.strAppName = Language.GetString("APP_NAME");
		this.strAppPackageName = Language.GetString("APP_PACKAGE_NAME");
		this.m_strRenleToApiHJURL = Language.GetString("RENLETO_API_HJ_URL");
		this.m_strGameApiURL = Language.GetString("GAME_API_URL");
		this.m_strGameApiHJURL = Language.GetString("GAME_API_HJ_URL");
		this.m_strMSGApiURL = Language.GetString("MSG_API_URL");
		this.m_strFileApiURL = Language.GetString("FILE_API_URL");
		this.m_strUploadFileURL = Language.GetString("UPLOAD_FILE_URL");
		this.strMarketUrlAnd = Language.GetString("MARKET_URL_AND");
		this.strMarketUrlIos = Language.GetString("MARKET_URL_IOS");
		this.strUpdatePopupMessage = Language.GetString("UPDATE_POPUP_MESSAGE");
	}
	
	/// <summary>
	/// Looks up any tag in the stored config text, so callers can read keys this class does not
	/// parse itself.
	/// </summary>
	public HString ParsingXmlData(string a_strKey)
	{
		return HString.ParsingXml(this.m_strOriginData, a_strKey, 0, -1, string.Empty);
	}
	
	/// <summary>
	/// Parses strAppVer each time it is read; text that is not a number yields 0.
	/// </summary>
	public float fAppVer
	{
		get
		{
			return HString.ToAtof(this.strAppVer, 0f);
		}
	}
	
	public float fAppVerLatest
	{
		get
		{
			return HString.ToAtof(this.strAppVerLatest, 0f);
		}
	}
	
	public string strRenletoApiBaseURL
	{
		get
		{
			return this.m_strRenletoApiBaseURL;
		}
	}
	
	public string strRenletoCdnBaseURL
	{
		get
		{
			return this.m_strRenletoCdnBaseURL;
		}
	}
	
	public string strRenletoFileBaseURL
	{
		get
		{
			return this.m_strRenletoFileBaseURL;
		}
	}
	
	/// <summary>
	/// These endpoint getters return the stored template after ConvertUrl, so their results change
	/// when the base URLs or the resolution tier change.
	/// </summary>
	public string strRenleToApiHJURL
	{
		get
		{
			return this.ConvertUrl(this.m_strRenleToApiHJURL);
		}
	}
	
	public string strGameApiURL
	{
		get
		{
			return this.ConvertUrl(this.m_strGameApiURL);
		}
	}
	
	public string strGameApiHJURL
	{
		get
		{
			return this.ConvertUrl(this.m_strGameApiHJURL);
		}
	}
	
	public string strMSGApiURL
	{
		get
		{
			return this.ConvertUrl(this.m_strMSGApiURL);
		}
	}
	
	public string strFileApiURL
	{
		get
		{
			return this.ConvertUrl(this.m_strFileApiURL);
		}
	}
	
	public string strUploadFileURL
	{
		get
		{
			return this.ConvertUrl(this.m_strUploadFileURL);
		}
	}
	
	public string strAssetbundleURL
	{
		get
		{
			return this.ConvertUrl(this.m_strAssetbundleURL);
		}
	}
	
	public string strAppCDNUrl
	{
		get
		{
			return this.ConvertUrl(this.m_strAppCDNUrl);
		}
	}
	
	public string strAppFileUrl
	{
		get
		{
			return this.ConvertUrl(this.m_strAppFileUrl);
		}
	}
	
	/// <summary>
	/// Per-tier value lookups that index by nResFileType; each array must have more entries than
	/// the current tier index.
	/// </summary>
	public float fSprRenScaleBG
	{
		get
		{
			return this.fResFileScaleBG[this.nResFileType];
		}
	}
	
	public float fSprRenScaleActor
	{
		get
		{
			return this.fResFileScaleActor[this.nResFileType];
		}
	}
	
	public float fSprRenScaleExtra
	{
		get
		{
			return this.fResFileScaleExtra[this.nResFileType];
		}
	}
	
	public float fSprRenScaleIllust
	{
		get
		{
			return this.fResFileScaleIllust[this.nResFileType];
		}
	}
	
	public long lSpriteCacheSize
	{
		get
		{
			return this.lResFileSpriteCacheSize[this.nResFileType];
		}
	}
	
	public long lAudioCacheSize
	{
		get
		{
			return this.lResFileAudioCacheSize[this.nResFileType];
		}
	}
	
	public int nPreloadLineCount
	{
		get
		{
			return this.nResFilePreloadLineCount[this.nResFileType];
		}
	}
	
	/// <summary>
	/// The card event arrays are null until FromDataString runs and hold one entry per
	/// nResFileResolutionDev tier.
	/// </summary>
	public string strCardEventUrlList
	{
		get
		{
			return this.strCardEventUrlLists[this.nResFileType];
		}
	}
	
	public string strCardEventSaveImgUrlList
	{
		get
		{
			return this.strCardEventSaveImgUrlLists[this.nResFileType];
		}
	}
	
	public string strCardEventUrlListType2
	{
		get
		{
			return this.strCardEventUrlListsType2[this.nResFileType];
		}
	}
	
	public string strCardEventSaveImgUrlListType2
	{
		get
		{
			return this.strCardEventSaveImgUrlListsType2[this.nResFileType];
		}
	}
	
	public string strResInfoUrl
	{
		get
		{
			return this.ConvertUrl(this.m_strResInfoUrl);
		}
	}
	
	public string strAppInfoUrl
	{
		get
		{
			return this.ConvertUrl(this.m_strAppInfoUrl);
		}
	}
	
	/// <summary>
	/// Returns the message array for the current language, or null before FromDataString has built
	/// the table.
	/// </summary>
	public string[] strLobbyBubbleMessages
	{
		get
		{
			return (this.m_strLobbyBubbleMessages != null) ? this.m_strLobbyBubbleMessages[Language.LANGUAGE_TYPE] : null;
		}
	}
	
	/// <summary>
	/// Linear search that returns the converted URL of the first entry whose name matches exactly,
	/// or an empty string when none matches.
	/// </summary>
	public string GetFileUrl(string a_strName)
	{
		for (int a = 0; a < this.m_arrFileUrlItems.Length; a++)
		{
			if (this.m_arrFileUrlItems[a].strName.CompareTo(a_strName) == 0)
			{
				return this.ConvertUrl(this.m_arrFileUrlItems[a].strUrl);
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Same search as GetFileUrl, but returns the raw extra text with no URL conversion.
	/// </summary>
	public string GetFileExtra(string a_strName)
	{
		for (int a = 0; a < this.m_arrFileUrlItems.Length; a++)
		{
			if (this.m_arrFileUrlItems[a].strName.CompareTo(a_strName) == 0)
			{
				return this.m_arrFileUrlItems[a].strExtra;
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Returns a new list holding shared item references. An empty category returns every item;
	/// otherwise only exact category matches are kept, in catalog order.
	/// </summary>
	public List<AppValues.ResItem> GetResItems(string a_strCategory = "")
	{
		List<AppValues.ResItem> ltItems = new List<AppValues.ResItem>();
		for (int a = 0; a < this.m_arrResItems.Length; a++)
		{
			if (a_strCategory.Length < 1 || this.m_arrResItems[a].strCategory.CompareTo(a_strCategory) == 0)
			{
				ltItems.Add(this.m_arrResItems[a]);
			}
		}
		return ltItems;
	}
	
	/// <summary>
	/// Direct lookup by resource number through the tree filled in FromDataString.
	/// </summary>
	public AppValues.ResItem GetResItem(int a_nResNo)
	{
		return (AppValues.ResItem)this.m_treeResItems.Get(a_nResNo);
	}
	
	public List<AppValues.EventItem> GetEventItems(string a_strCategory = "")
	{
		List<AppValues.EventItem> ltItems = new List<AppValues.EventItem>();
		for (int a = 0; a < this.m_arrEventItems.Length; a++)
		{
			if (a_strCategory.Length < 1 || this.m_arrEventItems[a].strCategory.CompareTo(a_strCategory) == 0)
			{
				ltItems.Add(this.m_arrEventItems[a]);
			}
		}
		return ltItems;
	}
	
	public AppValues.EventItem GetEventItem(int a_nEventNo)
	{
		return (AppValues.EventItem)this.m_treeEventItems.Get(a_nEventNo);
	}
	
	/// <summary>
	/// Scans the "IllustShare" events and returns the first whose strExtra, read as an integer,
	/// equals the illustration number and whose nType matches. Returns null when nothing matches.
	/// </summary>
	public AppValues.EventItem GetIllustShareEventItem(int a_nIllustResNo, int a_nType)
	{
		AppValues.EventItem eventItem = null;
		List<AppValues.EventItem> eventItems = this.GetEventItems("IllustShare");
		for (int i = 0; i < eventItems.Count; i++)
		{
			// strExtra holds the linked resource number; non-numeric text becomes 0.
			int nIllustResNo = HString.ToAtoi(eventItems[i].strExtra, 0);
			if (nIllustResNo == a_nIllustResNo && eventItems[i].nType == a_nType)
			{
				eventItem = eventItems[i];
				break;
			}
		}
		return eventItem;
	}
	
	/// <summary>
	/// Same match as GetIllustShareEventItem, but over events in the "ItemShare" category.
	/// </summary>
	public AppValues.EventItem GetItemShareEventItem(int a_nIllustResNo, int a_nType)
	{
		AppValues.EventItem eventItem = null;
		List<AppValues.EventItem> eventItems = this.GetEventItems("ItemShare");
		for (int i = 0; i < eventItems.Count; i++)
		{
			int nIllustResNo = HString.ToAtoi(eventItems[i].strExtra, 0);
			if (nIllustResNo == a_nIllustResNo && eventItems[i].nType == a_nType)
			{
				eventItem = eventItems[i];
				break;
			}
		}
		return eventItem;
	}
	
	/// <summary>
	/// Builds the visible mission list from the "Mission" events in two passes. The first pass
	/// resolves prerequisite chains and the second drops missions already done. Example: mission 5
	/// needs 3. If the user has 3, mission 3 is removed and 5 shows in its place; if not, 5 is
	/// hidden.
	/// </summary>
	public List<AppValues.EventItem> GetMissionItems()
	{
		List<AppValues.EventItem> ltItems = this.GetEventItems("Mission");

		for (int i = 0; i < ltItems.Count; i++)
		{
			AppValues.EventItem item = ltItems[i];
			// A "need" value of 0 or absent marks a mission with no prerequisite, which this pass
			// leaves alone.
			int nNeedMission = HString.ToAtoi(item.GetParamXmlData("need"), 0);
			if (nNeedMission > 0)
			{
				// The prerequisite is done, so the prerequisite mission is removed from the list
				// and its follow-up takes its place.
				if (DataManager.shared().appData.user.HasEvent(nNeedMission))
				{
					int j = 0;
					while (j < ltItems.Count)
					{
						if (ltItems[j].nEventNo == nNeedMission)
						{
							ltItems.RemoveAt(j);
							// A removal before position i shifts the current item left, so i is
							// lowered to keep it and the loop does not skip the next one.
							if (j < i)
							{
								i--;
							}
							break;
						}
						else
						{
							j++;
						}
					}
				}
				else
				{
					// The prerequisite is not done, so this locked mission is removed; the
					// post-decrement makes the loop revisit the same index.
					ltItems.RemoveAt(i--);
				}
			}
		}
		// Second pass: drops missions the user already has unless nFixed is nonzero. The k-- after
		// each removal keeps the scan from skipping the next item.
		for (int k = 0; k < ltItems.Count; k++)
		{
			AppValues.EventItem item2 = ltItems[k];
			int nMissionCount = DataManager.shared().appData.user.GetMissionCount(item2.nEventNo);
			int nMaxCount = HString.ToAtoi(item2.GetParamXmlData("maxcnt"), 0);
			
			if (DataManager.shared().appData.user.HasEvent(item2.nEventNo) && item2.nFixed == 0)
			{
				ltItems.RemoveAt(k--);
			}
		}
		return ltItems;
	}

	/// <summary>
	/// Returns a new list of packages that have not expired and match the category; an empty
	/// category matches all.
	/// </summary>
	public List<AppValues.PackageItem> GetPackageItems(string a_strCategory = "")
	{
		List<AppValues.PackageItem> ltItems = new List<AppValues.PackageItem>();
		for (int a = 0; a < this.m_arrPackageItems.Length; a++)
		{
			if (this.m_arrPackageItems[a].strExpireDt.Length > 0)
			{
				DateTime dtExpire = default(DateTime);
				// An expiry date is applied only when it parses; the package is skipped once the
				// current local time is past it.
				if (DateTime.TryParse(this.m_arrPackageItems[a].strExpireDt, out dtExpire) && DateTime.Now.CompareTo(dtExpire) > 0)
				{
					continue;
				}
			}
			if (a_strCategory.Length < 1 || this.m_arrPackageItems[a].strCategory.CompareTo(a_strCategory) == 0)
			{
				ltItems.Add(this.m_arrPackageItems[a]);
			}
		}
		return ltItems;
	}
	
	public AppValues.PackageItem GetPackageItem(int a_nPackageResNo)
	{
		return (AppValues.PackageItem)this.m_treePackageItems.Get(a_nPackageResNo);
	}
	
	/// <summary>
	/// Sets the base URLs that ConvertUrl substitutes. Each tag may hold several backtick-separated
	/// choices, and one is picked at random, e.g. "a`b`c" yields a, b or c.
	/// </summary>
	public void FromRenletoDataString(string a_strData)
	{
		this.m_strRenletoApiBaseURL = HString.ParsingXml(a_strData, "API_URL", 0, -1, string.Empty).ToString();
		// Prefers a CDN entry keyed by the integer value of the device's system language enum and
		// falls back to the plain CDN_URL tag when that is empty.
		this.m_strRenletoCdnBaseURL = HString.ParsingXml(a_strData, "CDN_URL_" + (int)Application.systemLanguage, 0, -1, string.Empty).ToString();
		if (this.m_strRenletoCdnBaseURL.Length < 1)
		{
			this.m_strRenletoCdnBaseURL = HString.ParsingXml(a_strData, "CDN_URL", 0, -1, string.Empty).ToString();
		}
		this.m_strRenletoFileBaseURL = HString.ParsingXml(a_strData, "FILE_URL", 0, -1, string.Empty).ToString();
		// Splitting an empty string gives one empty element, so the random pick still has a valid
		// index and yields an empty base.
		string[] arr = this.m_strRenletoApiBaseURL.Split(new char[]
		{
			'`'
		});
		// The integer overload of UnityEngine.Random.Range excludes its upper bound, so the index
		// always falls within the array.
		this.m_strRenletoApiBaseURL = arr[UnityEngine.Random.Range(0, arr.Length)];
		arr = this.m_strRenletoCdnBaseURL.Split(new char[]
		{
			'`'
		});
		this.m_strRenletoCdnBaseURL = arr[UnityEngine.Random.Range(0, arr.Length)];
		arr = this.m_strRenletoFileBaseURL.Split(new char[]
		{
			'`'
		});
		this.m_strRenletoFileBaseURL = arr[UnityEngine.Random.Range(0, arr.Length)];
	}
	
	/// <summary>
	/// Expands a URL template, returning empty input unchanged. Host prefixes are swapped first,
	/// then the bracketed placeholders. Example: "[CDN_URL]/x/[RESOLUTION]" with tier 1 becomes the
	/// CDN base plus "/x/720".
	/// </summary>
	public string ConvertUrl(string a_strUrl)
	{
		if (a_strUrl.Length < 1)
		{
			return a_strUrl;
		}
		string strOut = a_strUrl;
		// Two fixed host prefixes are rewritten to the CDN base chosen in FromRenletoDataString.
		strOut = strOut.Replace("http://cdn.gamehost.example", this.m_strRenletoCdnBaseURL);
		strOut = strOut.Replace("http://cdn.storyhost.example", this.m_strRenletoCdnBaseURL);
		strOut = strOut.Replace("[API_URL]", this.m_strRenletoApiBaseURL);
		strOut = strOut.Replace("[CDN_URL]", this.m_strRenletoCdnBaseURL);
		strOut = strOut.Replace("[FILE_URL]", this.m_strRenletoFileBaseURL);
		strOut = strOut.Replace("[PKG_NAME]", this.strAppPackageName);
		// Fixed folder names per tier. nResFileType must stay below 3 here even if the server list
		// has more tiers.
		string[] strResolutions = new string[]
		{
			"450", 
			"720", 
			"900"
		};
		string strResolution = strResolutions[this.nResFileType];
		strOut = strOut.Replace("[RESOLUTION]", strResolution);
		return strOut;
	}
	
	/// <summary>
	/// Rewrites share text for the current language using the replacement rows from FromDataString.
	/// Example: row "A`B`C" with language 2 replaces A with C.
	/// </summary>
	public string ConvertShareReplaceString(string a_strOrigin)
	{
		// Language 0 uses the source text as is, so no replacement runs and the rows are never
		// read.
		if (Language.LANGUAGE_TYPE == 0)
		{
			return a_strOrigin;
		}
		string strOut = a_strOrigin;
		for (int i = 0; i < this.m_strShareReplaceStrings.Length; i++)
		{
			string[] arrCur = this.m_strShareReplaceStrings[i].Split(new char[]
			{
				'`'
			});
			// Rows without an element for the current language are skipped and leave the text
			// unchanged.
			if (Language.LANGUAGE_TYPE < arrCur.Length)
			{
				strOut = strOut.Replace(arrCur[0], arrCur[Language.LANGUAGE_TYPE]);
			}
		}
		return strOut;
	}
	
	/// <summary>
	/// Parses the main config block. Empty input changes nothing, so earlier values and defaults
	/// stay.
	/// </summary>
	public void FromDataString(string a_strData)
	{
		if (a_strData.Length > 0)
		{
			this.m_strOriginData = a_strData;
			// Runs first because it sets nResFileType, which the asset bundle folder later in this
			// method depends on.
			this.OnParsingResFile(a_strData);
			this.strAppVerLatest = HString.ParsingXml(a_strData, "APP_LATEST_VER", 0, -1, string.Empty).ToString();
			this.bUseFad = (HString.ParsingXml(a_strData, "USE_FAD_POPUP", 0, -1, string.Empty).ToAtoi(0) != 0);
			this.bUseQuitPopup = (HString.ParsingXml(a_strData, "USE_QUIT_POPUP", 0, -1, string.Empty).ToAtoi(0) != 0);
			this.bUseAdmobBanner = (HString.ParsingXml(a_strData, "ADMOB_USE_BANNER", 0, -1, string.Empty).ToAtoi(0) != 0);
			this.bUseAdmobFad = (HString.ParsingXml(a_strData, "ADMOB_USE_FAD", 0, -1, string.Empty).ToAtoi(0) != 0);
			this.strAdmobBannerAdid = HString.ParsingXml(a_strData, "ADMOB_BANNER_ADID", 0, -1, string.Empty).ToString();
			this.strAdmobFadAdid = HString.ParsingXml(a_strData, "ADMOB_FAD_ADID", 0, -1, string.Empty).ToString();
			this.strAdmobVideoAdid = HString.ParsingXml(a_strData, "ADMOB_VIDEO_ADID", 0, -1, string.Empty).ToString();
			this.strAdmobBannerHeight = HString.ParsingXml(a_strData, "ADMOB_BANNER_HEIGHT", 0, -1, string.Empty).ToString();
			this.strUnityAdsKey = HString.ParsingXml(a_strData, "UNITY_ADS_KEY", 0, -1, string.Empty).ToString();
			this.strUnityAdsZoneID = HString.ParsingXml(a_strData, "UNITY_ADS_ZONE_ID", 0, -1, string.Empty).ToString();
			// An empty zone ID falls back to a fixed default name.
			if (this.strUnityAdsZoneID.Length < 1)
			{
				this.strUnityAdsZoneID = "rewardedVideo";
			}
			this.strVungleAppKey = HString.ParsingXml(a_strData, "VUNGLE_APP_KEY", 0, -1, string.Empty).ToString();
			this.strVunglePlacementIDs = HString.ParsingXml(a_strData, "VUNGLE_PLACEMENT_IDS", 0, -1, string.Empty).ToString();
			this.strMovieAdPriority = HString.ParsingXml(a_strData, "MOVIE_AD_PRIORITY", 0, -1, string.Empty).ToString();
			this.m_strResInfoUrl = HString.ParsingXml(a_strData, "RES_INFO_URL", 0, -1, string.Empty).ToString();
			this.strResInfoKey = HString.ParsingXml(a_strData, "RES_INFO_KEY", 0, -1, string.Empty).ToString();
			this.strMarketUrlAnd = HString.ParsingXml(a_strData, "MARKET_URL_AND", 0, -1, string.Empty).ToString();
			this.strMarketUrlIos = HString.ParsingXml(a_strData, "MARKET_URL_IOS", 0, -1, string.Empty).ToString();
			this.strFacebookAppId = HString.ParsingXml(a_strData, "FACEBOOK_APP_ID", 0, -1, string.Empty).ToString();
			// The ToAtoi argument is the value used when the tag is missing or not numeric,
			// matching each field's initial value.
			this.nSaveSlotItemMaxCount = HString.ParsingXml(a_strData, "SAVE_SLOT_ITEM_MAX_COUNT", 0, -1, string.Empty).ToAtoi(5);
			this.nDiceMaxCountPerDay = HString.ParsingXml(a_strData, "DICE_MAX_COUNT_PER_DAY", 0, -1, string.Empty).ToAtoi(1);
			this.nMovieAdMaxCountPerDay = HString.ParsingXml(a_strData, "MOVIE_AD_MAX_COUNT_PER_DAY", 0, -1, string.Empty).ToAtoi(5);
			this.nMovieAdRewardAmount = HString.ParsingXml(a_strData, "MOVIE_AD_REWARD", 0, -1, string.Empty).ToAtoi(300);
			this.nMovieAdSceneCount = HString.ParsingXml(a_strData, "MOVIEADS_SCENE_COUNT", 0, -1, string.Empty).ToAtoi(0);
			// Parsed as an int and widened to long, so the value must fit in an int.
			this.lNeedDiskFreeSpace = HString.ParsingXml(a_strData, "NEED_DISK_FREESPACE", 0, -1, string.Empty).ToAtoi(0);
			string strLobbyBubbleMessages = HString.ParsingXml(a_strData, "LOBBY_BUBBLE_MESSAGE", 0, -1, string.Empty).ToString();
			// Each language's messages come from one backtick-separated tag; a missing tag gives a
			// one-element array holding an empty string.
			this.m_strLobbyBubbleMessagesKo = HString.ParsingXml(strLobbyBubbleMessages, "ko", 0, -1, string.Empty).ToString().Split(new char[]
			{
				'`'
			});
			this.m_strLobbyBubbleMessagesEn = HString.ParsingXml(strLobbyBubbleMessages, "en", 0, -1, string.Empty).ToString().Split(new char[]
			{
				'`'
			});
			this.m_strLobbyBubbleMessagesTw = HString.ParsingXml(strLobbyBubbleMessages, "tw", 0, -1, string.Empty).ToString().Split(new char[]
			{
				'`'
			});
			this.m_strLobbyBubbleMessagesJp = HString.ParsingXml(strLobbyBubbleMessages, "jp", 0, -1, string.Empty).ToString().Split(new char[]
			{
				'`'
			});
			// Array order must match Language.LANGUAGE_TYPE values, because strLobbyBubbleMessages
			// indexes this table with it.
			this.m_strLobbyBubbleMessages = new string[][]
			{
				this.m_strLobbyBubbleMessagesKo, 
				this.m_strLobbyBubbleMessagesEn, 
				this.m_strLobbyBubbleMessagesTw, 
				this.m_strLobbyBubbleMessagesJp
			};
			this.strNoticeList = HString.ParsingXml(a_strData, "NOTICE_LIST", 0, -1, string.Empty).ToString();
			// The shared pending-notice list is replaced only when a notice list is sent; each
			// backtick part is read as an integer, with non-numbers becoming 0.
			if (this.strNoticeList.Length > 0)
			{
				string[] arrNotics = this.strNoticeList.Split(new char[]
				{
					'`'
				});
				if (arrNotics.Length > 0)
				{
					DataManager.shared().appData.tmp.ltRemainNotices.Clear();
					for (int i = 0; i < arrNotics.Length; i++)
					{
						DataManager.shared().appData.tmp.ltRemainNotices.Add(HString.ToAtoi(arrNotics[i], 0));
					}
				}
			}
			// iOS builds read tags with the _IOS suffix; the main index falls back to 1.
			this.nFreeChargeMainIndex = HString.ParsingXml(a_strData, (!DataManager.bIsIOS) ? "FREE_CHARGE_MAIN_INDEX" : "FREE_CHARGE_MAIN_INDEX_IOS", 0, -1, string.Empty).ToAtoi(1);
			for (int i = 0; i < this.nFreeChargeIndex.Length; i++)
			{
				// Example: slot 0 reads FREE_CHARGE_INDEX_1, or FREE_CHARGE_INDEX_IOS_1 on iOS,
				// and defaults to 1.
				this.nFreeChargeIndex[i] = HString.ParsingXml(a_strData, (!DataManager.bIsIOS) ? ("FREE_CHARGE_INDEX_" + (i + 1)) : ("FREE_CHARGE_INDEX_IOS_" + (i + 1)), 0, -1, string.Empty).ToAtoi(i + 1);
			}
			// Tag names use the fixed nResFileResolutionDev sizes, e.g. CARD_EVENT_URLS_450, so
			// there is always one entry per tier there.
			this.strCardEventUrlLists = new string[this.nResFileResolutionDev.Length];
			for (int j = 0; j < this.strCardEventUrlLists.Length; j++)
			{
				this.strCardEventUrlLists[j] = HString.ParsingXml(a_strData, "CARD_EVENT_URLS_" + this.nResFileResolutionDev[j], 0, -1, string.Empty).ToString();
			}
			this.strCardEventUrlLists = new string[this.nResFileResolutionDev.Length];
			this.strCardEventSaveImgUrlLists = new string[this.nResFileResolutionDev.Length];
			for (int k = 0; k < this.strCardEventUrlLists.Length; k++)
			{
				this.strCardEventUrlLists[k] = HString.ParsingXml(a_strData, "CARD_EVENT_URLS_" + this.nResFileResolutionDev[k], 0, -1, string.Empty).ToString();
				this.strCardEventSaveImgUrlLists[k] = HString.ParsingXml(a_strData, "CARD_EVENT_SAVE_IMG_URLS_" + this.nResFileResolutionDev[k], 0, -1, string.Empty).ToString();
			}
			// Voice lists are single values shared by all tiers, not per-tier arrays.
			this.strCardEventVoiceUrlList = HString.ParsingXml(a_strData, "CARD_EVENT_URLS_VOICE", 0, -1, string.Empty).ToString();
			this.strCardEventUrlListsType2 = new string[this.nResFileResolutionDev.Length];
			this.strCardEventSaveImgUrlListsType2 = new string[this.nResFileResolutionDev.Length];
			for (int l = 0; l < this.strCardEventUrlListsType2.Length; l++)
			{
				this.strCardEventUrlListsType2[l] = HString.ParsingXml(a_strData, "CARD_EVENT_URLS_TYPE2_" + this.nResFileResolutionDev[l], 0, -1, string.Empty).ToString();
				this.strCardEventSaveImgUrlListsType2[l] = HString.ParsingXml(a_strData, "CARD_EVENT_SAVE_IMG_URLS_TYPE2_" + this.nResFileResolutionDev[l], 0, -1, string.Empty).ToString();
			}
			this.strCardEventVoiceUrlListType2 = HString.ParsingXml(a_strData, "CARD_EVENT_URLS_VOICE_TYPE2", 0, -1, string.Empty).ToString();
			// Builds the asset bundle folder from the tier chosen by OnParsingResFile. Example:
			// base "B" at tier 1 becomes "B/720/".
			string[] strResolutions = new string[]
			{
				"450", 
				"720", 
				"900"
			};
			string strResolution = strResolutions[this.nResFileType];
			this.m_strAssetbundleURL = HString.ParsingXml(a_strData, "ASSET_BUNDLE_URL", 0, -1, string.Empty).ToString() + "/" + strResolution + "/";
			this.m_strAppInfoUrl = HString.ParsingXml(a_strData, "APP_INFO_URL", 0, -1, string.Empty).ToString();
			this.strAppInfoKey = HString.ParsingXml(a_strData, "APP_INFO_KEY", 0, -1, string.Empty).ToString();
			this.m_strAppCDNUrl = HString.ParsingXml(a_strData, "APP_CDN_URL", 0, -1, string.Empty).ToString();
			this.m_strAppFileUrl = HString.ParsingXml(a_strData, "APP_FILE_URL", 0, -1, string.Empty).ToString();
			string strShareReplaceStrings = HString.ParsingXml(a_strData, "SHARE_REPLACE_STRINGS", 0, -1, string.Empty).ToString();
			// Each repstr node becomes one replacement row for ConvertShareReplaceString.
			List<HString> ltShareReplaceStrings = HString.ParsingXmlAllNodes(strShareReplaceStrings, "repstr", 0, -1);
			this.m_strShareReplaceStrings = new string[ltShareReplaceStrings.Count];
			for (int j = 0; j < ltShareReplaceStrings.Count; j++)
			{
				this.m_strShareReplaceStrings[j] = ltShareReplaceStrings[j].ToString();
			}
			// Logs the URLs after ConvertUrl, so they show the substituted base and resolution.
			Debug.Log("RES_INFO_URL : " + this.strResInfoUrl);
			Debug.Log("APP_INFO_URL : " + this.strAppInfoUrl);
			string strFileUrlItems = HString.ParsingXml(a_strData, "FileUrlItems", 0, -1, string.Empty).ToString();
			List<HString> ltFileUrlItems = HString.ParsingXmlAllNodes(strFileUrlItems, "fileurlitem", 0, -1);
			// Each catalog is rebuilt from its nodes in document order. Resources, events and
			// packages are also stored in their trees under their number tag.
			this.m_arrFileUrlItems = new AppValues.FileUrlItem[ltFileUrlItems.Count];
			for (int j = 0; j < ltFileUrlItems.Count; j++)
			{
				this.m_arrFileUrlItems[j] = new AppValues.FileUrlItem();
				this.m_arrFileUrlItems[j].FromDataString(ltFileUrlItems[j].ToString());
			}
			string strResItems = HString.ParsingXml(a_strData, "ResItems", 0, -1, string.Empty).ToString();
			List<HString> ltResItems = HString.ParsingXmlAllNodes(strResItems, "resitem", 0, -1);
			this.m_arrResItems = new AppValues.ResItem[ltResItems.Count];
			for (int j = 0; j < ltResItems.Count; j++)
			{
				this.m_arrResItems[j] = new AppValues.ResItem();
				this.m_arrResItems[j].FromDataString(ltResItems[j].ToString());
				// Items with the same number share one tree key, so only one of them can be found
				// by GetResItem.
				this.m_treeResItems.Set(this.m_arrResItems[j], this.m_arrResItems[j].nResNo);
			}
			// The same locals are reused to parse the event catalog and then the package catalog.
			strResItems = HString.ParsingXml(a_strData, "EventItems", 0, -1, string.Empty).ToString();
			ltResItems = HString.ParsingXmlAllNodes(strResItems, "eventitem", 0, -1);
			this.m_arrEventItems = new AppValues.EventItem[ltResItems.Count];
			for (int j = 0; j < ltResItems.Count; j++)
			{
				this.m_arrEventItems[j] = new AppValues.EventItem();
				this.m_arrEventItems[j].FromDataString(ltResItems[j].ToString());
				this.m_treeEventItems.Set(this.m_arrEventItems[j], this.m_arrEventItems[j].nEventNo);
			}
			strResItems = HString.ParsingXml(a_strData, "PkgItems", 0, -1, string.Empty).ToString();
			ltResItems = HString.ParsingXmlAllNodes(strResItems, "pkgitem", 0, -1);
			this.m_arrPackageItems = new AppValues.PackageItem[ltResItems.Count];
			for (int j = 0; j < ltResItems.Count; j++)
			{
				this.m_arrPackageItems[j] = new AppValues.PackageItem();
				this.m_arrPackageItems[j].FromDataString(ltResItems[j].ToString());
				this.m_treePackageItems.Set(this.m_arrPackageItems[j], this.m_arrPackageItems[j].nResNo);
			}
		}
	}
	
	/// <summary>
	/// Reads per-tier resolution thresholds, scales, cache sizes and preload counts from comma
	/// lists, replaces the default arrays, then picks nResFileType from the screen height.
	/// </summary>
	private void OnParsingResFile(string a_strData)
	{
		string strResFileResolution = HString.ParsingXml(a_strData, "RES_FILE_RESOLUTION", 0, -1, string.Empty).ToString();
		string strResFileScaleBG = HString.ParsingXml(a_strData, "RES_FILE_SCALE_BG", 0, -1, string.Empty).ToString();
		string strResFileScaleActor = HString.ParsingXml(a_strData, "RES_FILE_SCALE_ACTOR", 0, -1, string.Empty).ToString();
		string strResFileScaleExtra = HString.ParsingXml(a_strData, "RES_FILE_SCALE_EXTRA", 0, -1, string.Empty).ToString();
		string strResFileScaleIllust = HString.ParsingXml(a_strData, "RES_FILE_SCALE_ILLUST", 0, -1, string.Empty).ToString();
		string strResFileSpriteCacheSize = HString.ParsingXml(a_strData, "RES_FILE_SPRITE_CACHE_SIZE", 0, -1, string.Empty).ToString();
		string strResFileAudioCacheSize = HString.ParsingXml(a_strData, "RES_FILE_AUDIO_CACHE_SIZE", 0, -1, string.Empty).ToString();
		string strResFilePreloadLineCount = HString.ParsingXml(a_strData, "RES_FILE_PRELOAD_LINE_COUNT", 0, -1, string.Empty).ToString();
		// Example: "450,720,1080" splits into three tiers; an empty tag splits into one empty
		// element.
		string[] arrResFileResolution = strResFileResolution.Split(new char[]
		{
			','
		});
		string[] arrResFileScaleBG = strResFileScaleBG.Split(new char[]
		{
			','
		});
		string[] arrResFileScaleActor = strResFileScaleActor.Split(new char[]
		{
			','
		});
		string[] arrResFileScaleExtra = strResFileScaleExtra.Split(new char[]
		{
			','
		});
		string[] arrResFileScaleIllust = strResFileScaleIllust.Split(new char[]
		{
			','
		});
		string[] arrResFileSpriteCacheSize = strResFileSpriteCacheSize.Split(new char[]
		{
			','
		});
		string[] arrResFileAudioCacheSize = strResFileAudioCacheSize.Split(new char[]
		{
			','
		});
		string[] arrResFilePreloadLineCount = strResFilePreloadLineCount.Split(new char[]
		{
			','
		});
		// Every comma list must have the same number of entries. If any count differs, or no
		// resolution is sent, none of the arrays are replaced, the defaults above stay, and no tier
		// is chosen here.
		if (strResFileResolution.Length > 0 && arrResFileResolution.Length == arrResFileScaleBG.Length && arrResFileResolution.Length == arrResFileScaleActor.Length && arrResFileResolution.Length == arrResFileScaleExtra.Length && arrResFileResolution.Length == arrResFileScaleIllust.Length && arrResFileResolution.Length == arrResFileSpriteCacheSize.Length && arrResFileResolution.Length == arrResFileAudioCacheSize.Length && arrResFileResolution.Length == arrResFilePreloadLineCount.Length)
		{
			this.nResFileResolution = new int[arrResFileResolution.Length];
			for (int i = 0; i < arrResFileResolution.Length; i++)
			{
				this.nResFileResolution[i] = HString.ToAtoi(arrResFileResolution[i], 0);
			}
			this.fResFileScaleBG = new float[arrResFileScaleBG.Length];
			for (int i = 0; i < arrResFileScaleBG.Length; i++)
			{
				this.fResFileScaleBG[i] = HString.ToAtof(arrResFileScaleBG[i], 0f);
			}
			this.fResFileScaleActor = new float[arrResFileScaleActor.Length];
			for (int i = 0; i < arrResFileScaleActor.Length; i++)
			{
				this.fResFileScaleActor[i] = HString.ToAtof(arrResFileScaleActor[i], 0f);
			}
			this.fResFileScaleIllust = new float[arrResFileScaleIllust.Length];
			for (int i = 0; i < arrResFileScaleIllust.Length; i++)
			{
				this.fResFileScaleIllust[i] = HString.ToAtof(arrResFileScaleIllust[i], 0f);
			}
			this.fResFileScaleExtra = new float[arrResFileScaleExtra.Length];
			for (int i = 0; i < arrResFileScaleExtra.Length; i++)
			{
				this.fResFileScaleExtra[i] = HString.ToAtof(arrResFileScaleExtra[i], 0f);
			}
			this.lResFileSpriteCacheSize = new long[arrResFileSpriteCacheSize.Length];
			for (int i = 0; i < arrResFileSpriteCacheSize.Length; i++)
			{
				this.lResFileSpriteCacheSize[i] = HString.ToAtol(arrResFileSpriteCacheSize[i], 0L);
			}
			this.lResFileAudioCacheSize = new long[arrResFileAudioCacheSize.Length];
			for (int i = 0; i < arrResFileAudioCacheSize.Length; i++)
			{
				this.lResFileAudioCacheSize[i] = HString.ToAtol(arrResFileAudioCacheSize[i], 0L);
			}
			this.nResFilePreloadLineCount = new int[arrResFilePreloadLineCount.Length];
			for (int i = 0; i < arrResFilePreloadLineCount.Length; i++)
			{
				this.nResFilePreloadLineCount[i] = HString.ToAtoi(arrResFilePreloadLineCount[i], 0);
			}
			// Picks the first tier whose resolution is at least the screen height, so the tier
			// list is expected in ascending order. With 450,720,1080 and a screen 800 high, the
			// result is tier 2. If the screen is taller than every tier, the last (highest) tier is
			// used.
			this.nResFileType = this.nResFileResolution.Length - 1;
			for (int i = 0; i < this.nResFileResolution.Length; i++)
			{
				if (Screen.height <= this.nResFileResolution[i])
				{
					this.nResFileType = i;
					break;
				}
			}
			// Keeps the tier index at 0 or above so that every per-tier array lookup stays valid.
			if (this.nResFileType < 0)
			{
				this.nResFileType = 0;
			}
			Debug.Log("RES_FILE_TYPE_CUR : " + this.nResFileType);
		}
	}
}
