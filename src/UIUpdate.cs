/*
 * Asset download screen. Awake registers the view in current, requests the five avatar body images
 * for the current resolution and hooks up animator events. Start resets the gauge, splits the
 * loading messages and starts the asset bundle download. Update polls progress every 0.1 s while
 * bundles download; OnCheckProgress shows a failure alert on a negative value, or at 100 opens the
 * main view and removes this one. Animator events call OnChangeAvatar, which shows a random
 * loading message, avatar and voice line, and OnStartBlinkEye, which plays the face animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIUpdate : HView {
	public static bool DEBUG_MODE = false;
	private DataManager.AppData m_appData;

	//이펙트
	public HUGauge m_gauge;
	
	public Text m_textMessage;
	public Text m_textProgress;
	public Animator m_animator;
	public AnimationCallback m_animationCallback;
	public static UIUpdate current;

	//로딩
	private float m_fDownloadingTime = 0f;
	private float m_fProgressUpdateInterVal = 0.1f;
	private float m_fProgressUpdateTimeCur = 0f;
	private string[] m_arrLoadingMessage;
	private float m_fProgressPercentCur = 0f;
	
	private string m_strProcMessageCur = string.Empty;

	/// <summary>
	/// Latched on failure or completion so that OnCheckProgress pushes its popup and views only
	/// once.
	/// </summary>
	private bool m_bDownloadEnd = false;

	//아바타 이펙트
	private List<AvatarAniItem> m_ltAvatarAniItems = new List<AvatarAniItem>();
	private List<string> m_ltLoadTexts  = new List<string>();
	public Image AvatarBody;
	public Image AvatarFace;
	public Image AvatarTop;
	public Image AvtarProfile;
	public HFrameAnimation AvatarFaceAni;

	public Sprite[] AvatarSprite1;
	public Sprite[] AvatarSprite2;
	public Sprite[] AvatarSprite3;
	public Sprite[] AvatarSprite4;
	public Sprite[] AvatarSprite5;
	public Sprite[] AvatarTopsprites;
	public Sprite[] AvatarProfilesprites;

	public AudioClip[] LoadMention1;
	public AudioClip[] LoadMention2;
	public AudioClip[] LoadMention3;
	public AudioClip[] LoadMention4;
	public AudioClip[] LoadMention5;

	public Image Image;

	/// <summary>
	/// Per-avatar display data. AvatarIndex, which must be 0 to 4, selects a fixed body size, body
	/// position and face position from the tables below, and the clips are copied into
	/// LoadMentions.
	/// </summary>
	public class AvatarAniItem
	{
		public int AvatarIndex;
		public Sprite[] AvatarSprites;
		public Vector2 AvatarBodySize;
		public Vector3 AvatarBodyPos;
		public Vector3 AvatarFacePos;
		public List<AudioClip> LoadMentions = new List<AudioClip>();

		public AvatarAniItem(int a_nAvatarIndex, Sprite[] a_avatarSprites, AudioClip[] a_audioClip)
		{
			this.AvatarIndex = a_nAvatarIndex;
			// Keeps the array reference, so a body sprite written later by OnDownloadAvatarEnd
			// still appears.
			this.AvatarSprites = a_avatarSprites;
			Vector2[] bodyVec = { new Vector2(686f, 1406f), new Vector2(676f, 1405f), new Vector2(715f, 1332f), new Vector2(688f, 1308f), new Vector2(579f, 1402f) };
			Vector3[] bodypos = { new Vector3(107f,-97f,0f), new Vector3(112f, -97.5f, 0f), new Vector3(92.5f,-134f,0f), new Vector3(106f, -146f, 0f), new Vector3(158.5f, -99f, 0f) };
			Vector3[] facepos = { new Vector3(133.5f, 365.5f, 0f), new Vector3(115f, 335f, 0f), new Vector3(112f, 301f, 0f), new Vector3(130f, 289f, 0f), new Vector3(132.5f, 370f, 0f) };
			this.AvatarBodySize = bodyVec[this.AvatarIndex];
			this.AvatarBodyPos = bodypos[this.AvatarIndex];
			this.AvatarFacePos = facepos[this.AvatarIndex];
			for (int i = 0; i < a_audioClip.Length; i++)
			{
				LoadMentions.Add(a_audioClip[i]);
			}
		}
	}

	void Awake() {
		m_appData = DataManager.shared().appData;
		UIUpdate.current = this;
		this.InitCanvas();
		this.UpdateAvatarQuality();
		// Animator events reach OnAnimationCallback through this delegate.
		m_animationCallback.CallbackFunc = OnAnimationCallback;
	}

	private void Start() {
		this.OnInit();
	}

	new void OnDestroy() {
		ResManager.shared().ClearUsedCache(2);
		if(UIUpdate.current==this) {
			UIUpdate.current = null;
		}
	}

	/// <summary>
	/// Escape is ignored while this screen is up.
	/// </summary>
	public override bool OnBtnEscape() {
		return false;
	}

	// Update is called once per frame
	void Update () {
		m_fDownloadingTime += Time.deltaTime;

		if(ResManager.shared().IsDownloadingAssetBundles()) {
			m_fProgressUpdateTimeCur += Time.deltaTime;
			// The timer resets to 0 instead of subtracting the interval, so polls are at least 0.1
			// s apart.
			if(m_fProgressUpdateTimeCur>=m_fProgressUpdateInterVal) {
				m_fProgressUpdateTimeCur = 0f;
				this.OnCheckProgress();
			}
		}
	}

	public delegate void CallbackFunc();

	private void OnInit() {
		m_gauge.CurrentGauge = 0f;
		m_textProgress.text = string.Empty;
		// Each backtick-separated segment becomes one candidate message; Split always yields at
		// least one segment.
		this.m_arrLoadingMessage = Language.GetString("DOWNLOAD_LOADING_MESSAGE").Split(new char[1] {'`'});
		
		ResManager.shared().StartDownloadAssetBundles();
	}
	private void UpdateAvatarQuality () {
		string resName = "720";

		// Type 1 uses 720 and type 2 uses 900; any other type returns without requesting downloads
		// and keeps the assigned sprites.
		if (m_appData.appValue.nResFileType == 1) {
			resName = "720";
		}else if(m_appData.appValue.nResFileType == 2){
			resName = "900";
		}else	return;

		var arrTextInfo = new string [] {
			"[CDN_URL]/renleto/app/magicschool/ui/[RES]/down_img01.png",
			"[CDN_URL]/renleto/app/magicschool/ui/[RES]/down_img02.png",
			"[CDN_URL]/renleto/app/magicschool/ui/[RES]/down_img03.png",
			"[CDN_URL]/renleto/app/magicschool/ui/[RES]/down_img04.png",
			"[CDN_URL]/renleto/app/magicschool/ui/[RES]/down_img05.png",
		};
		
		var all = new Sprite[][] { 
			AvatarSprite1, AvatarSprite2, AvatarSprite3,AvatarSprite4,AvatarSprite5,
		};
		
		for (int i = 0; i < all.Length; i++) {
			string texUrl = m_appData.appValue.ConvertUrl(arrTextInfo[i]);
			texUrl = texUrl.Replace("[RES]", resName);
			
			// The target array travels as the callback argument, so OnDownloadAvatarEnd knows
			// which avatar to update.
			ResManager.shared().PrepareSprite(texUrl, OnDownloadAvatarEnd, all[i], 0, 0);
		}
		
	}

	
	private void OnDownloadAvatarEnd(ResManager.LoadSpriteItem a_sprite, ResManager.LoadSpriteItem.LoadSpriteItemCallback a_cbInfo) {
		if(a_sprite!=null && a_sprite.sprite!=null) {
			
			// Only element 0, the body sprite, is replaced; a failed load leaves the assigned
			// sprite in place.
			Sprite[] tarSprites = (Sprite[])a_cbInfo.objArg;
			tarSprites[0] = a_sprite.sprite;

		}
	}

	void OnAnimationCallback(string a_strParam)
	{
		switch (a_strParam)
		{
			case "OnChangeAvatar":
				this.OnChangeAvatar();
			break;

			case "OnStartBlinkEye":
				this.OnStartBlinkEye();
			break;
		}
	}

	void OnChangeAvatar()
	{
		var randomNum = 0;
		// Messages and avatars are drawn without repeats, and each pool refills once empty, so
		// every entry appears once per cycle.
		if (m_ltLoadTexts.Count < 1)
		{
			for (int i = 0; i < m_arrLoadingMessage.Length; i++)
			{
				m_ltLoadTexts.Add(m_arrLoadingMessage[i]);
			}
		}
		if (m_ltAvatarAniItems.Count < 1)
		{
			var Loadaudios = new AudioClip[][] { 
				LoadMention1, LoadMention2, LoadMention3, LoadMention4, LoadMention5
			};

			var Avatarsprites = new Sprite[][] { 
				AvatarSprite1, AvatarSprite2, AvatarSprite3, AvatarSprite4, AvatarSprite5
			};
			for (int i = 0; i < Loadaudios.Length; i++)
			{
				m_ltAvatarAniItems.Add(new AvatarAniItem(i, Avatarsprites[i], Loadaudios[i]));
			}
		}

		//Load Text 부분
		randomNum = UnityEngine.Random.Range(0, m_ltLoadTexts.Count);
		m_textMessage.text = m_ltLoadTexts[randomNum];
		m_ltLoadTexts.RemoveAt(randomNum);

		//헤어&바디 부분
		randomNum = UnityEngine.Random.Range(0, m_ltAvatarAniItems.Count);
		
		var avatar = m_ltAvatarAniItems[randomNum];
		m_ltAvatarAniItems.RemoveAt(randomNum);

		// The top and profile arrays hold five entries per language type; for example, avatar 2 in
		// language 1 reads entry 7.
		AvatarTop.sprite = AvatarTopsprites[avatar.AvatarIndex + Language.LANGUAGE_TYPE*5];
		AvtarProfile.sprite = AvatarProfilesprites[avatar.AvatarIndex + Language.LANGUAGE_TYPE * 5];
		AudioClip clip = null;
		// LoadMention arrays must be non-empty: Range(0, 0) returns 0, which would index an empty
		// list.
		randomNum = UnityEngine.Random.Range(0, avatar.LoadMentions.Count);
		clip = avatar.LoadMentions[randomNum];

		// AvatarSprites holds the body at index 0 and face sprites at indices 1 to 3.
		AvatarBody.sprite = avatar.AvatarSprites[0];
		AvatarBody.rectTransform.sizeDelta = avatar.AvatarBodySize;
		AvatarBody.rectTransform.localPosition = avatar.AvatarBodyPos;

		AvatarFace.sprite = avatar.AvatarSprites[1];
		AvatarFace.SetNativeSize();
		AvatarFace.rectTransform.localPosition = avatar.AvatarFacePos;

		
		// 50-frame face sequence: frames 1 and 4 use sprite 2, frames 2 and 3 use sprite 3, and
		// all others use sprite 1.
		var Sprites = new Sprite[50];
		for (int i = 0; i < Sprites.Length; i++)
		{
			if (i == 1 || i == 4) {
				Sprites[i] = avatar.AvatarSprites[2];
			}
			else if(i == 2 || i == 3){
				Sprites[i] = avatar.AvatarSprites[3];
			}
			else
			{
				Sprites[i] = avatar.AvatarSprites[1];
			}
		}
		AvatarFaceAni.SetSprite(Sprites);
		
		//Avatar Voice Part
		SoundManager.current.StopVoice();
		// The previous voice is stopped just above so two clips do not overlap.
		SoundManager.current.PlayVoice(clip);
	}
	
	void OnStartBlinkEye()
	{
		AvatarFaceAni.Play(1);
	}



	

	public void OnCheckProgress() {
		if(this.m_bDownloadEnd) return;

		// A negative value is treated as failure; otherwise progress runs from 0 to 100.
		m_fProgressPercentCur = ResManager.shared().GetAssetBundleDownloadProgress();
		if(this.m_fProgressPercentCur<0f) {
			this.m_bDownloadEnd = true;
			Debug.Log("OnProgress Error => "+m_fProgressPercentCur);
			string buttonName = "확인";
			SuperView.current.PushPopupAlert(Language.GetString("UPDATE_FAILED_MESSAGE"), new UIPopupAlert2.CallbackFunc(this.OnFailedPopupAlert), buttonName, string.Empty);
			return;
		}
		
		// The gauge takes a fraction; for example, 45 becomes 0.45.
		m_gauge.CurrentGauge = m_fProgressPercentCur / 100f;
		m_textProgress.text = ResManager.shared().GetAssetBundleProgressString();

		if(m_fProgressPercentCur>=100f) {
			this.m_bDownloadEnd = true;
			Debug.Log("Sprite Cache Size = "+m_appData.resManager.GetSpriteCacheSize());
			// Pushes the main view before popping this one, then shows the completion alert with
			// no callback.
			SuperView.current.PushMainView();
			SuperView.current.PopView(this);
			SuperView.current.PushPopupAlert(Language.GetString("DOWNLOAD_COMPLETE_POPUP_MESSAGE"), null, "확인", string.Empty);
		}
	}

	
	/// <summary>
	/// Runs for any button of the failure alert.
	/// </summary>
	public void OnFailedPopupAlert(int a_nButtonIndex, object a_objArg)
	{
		NativeManager.CallBackButtonInMain();
	}


}
