using UnityEngine;

/// <summary>
/// The game's three sound channels (BGM, Voice, Effect) and the voices and effects it plays by
/// name. Clips come from ResManager.LoadAudioClip (a downloaded bundle or Resources/); a clip not
/// found plays nothing. Volumes follow the options (BGM_VALUE, VOICE_VALUE, EFFECT_VALUE).
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager current = null;

	public AudioSource BGM;
	public AudioSource Voice;
	public AudioSource Effect;

	// Clip names: dice voices "dice_voice_0".."dice_voice_9" ((hero-1)*2 + 0/1), lobby voices
	// "lobby_voice_1".."lobby_voice_5" (per hero), and the three effects.
	const string DICE_VOICE_PREFIX = "dice_voice_";
	const string LOBBY_VOICE_PREFIX = "lobby_voice_";
	const string NEED_GOLD_EFFECT = "effect_need_gold";
	const string RECV_GOLD_EFFECT = "effect_recv_gold";
	const string SUB_STORY_EFFECT = "effect_substory";

	void Awake()
	{
		current = this;

		if(BGM == null)
			BGM = gameObject.AddComponent<AudioSource>();
		if(Voice == null)
			Voice = gameObject.AddComponent<AudioSource>();
		if(Effect == null)
			Effect = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// The saved volumes are applied once the app data is loaded (AppManager loads it in Awake).
	/// </summary>
	void Start()
	{
		DataManager.AppData appData = DataManager.shared().appData;
		if(appData != null && appData.option != null)
		{
			BGM.volume = appData.option.BGMVolume;
			Voice.volume = appData.option.VoiceVolume;
			Effect.volume = appData.option.EffectVolume;
		}
	}

	void OnDestroy()
	{
		if(current == this)
			current = null;
	}

	/// <summary>a_nIndex = (hero - 1) * 2 + 0 or 1.</summary>
	public void PlayDiceVoice(int a_nIndex)
	{
		PlayVoice(ResManager.shared().LoadAudioClip(DICE_VOICE_PREFIX + a_nIndex));
	}

	/// <summary>The lobby voice of hero 1..5; -1 (the options' sample) picks a hero at random.</summary>
	public void PlayLobbyVoice(int a_nHeroNo)
	{
		if(a_nHeroNo < 1)
			a_nHeroNo = Random.Range(1, 6);
		PlayVoice(ResManager.shared().LoadAudioClip(LOBBY_VOICE_PREFIX + a_nHeroNo));
	}

	public void PlayNeedGoldEffect()
	{
		PlayEffect(ResManager.shared().LoadAudioClip(NEED_GOLD_EFFECT));
	}

	public void PlayRecvGoldEffect()
	{
		PlayEffect(ResManager.shared().LoadAudioClip(RECV_GOLD_EFFECT));
	}

	public void PlaySubStoryEffect()
	{
		PlayEffect(ResManager.shared().LoadAudioClip(SUB_STORY_EFFECT));
	}

	/// <summary>Plays the clip on Voice, replacing the voice playing.</summary>
	public void PlayVoice(AudioClip a_clip)
	{
		if(a_clip == null)
			return;

		Voice.Stop();
		Voice.clip = a_clip;
		Voice.Play();
	}

	public void StopVoice()
	{
		Voice.Stop();
	}

	public void StopEffect()
	{
		Effect.Stop();
	}

	void PlayEffect(AudioClip a_clip)
	{
		if(a_clip == null)
			return;

		Effect.Stop();
		Effect.clip = a_clip;
		Effect.Play();
	}
}
