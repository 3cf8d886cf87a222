using System;
using UnityEngine;

/// <summary>
/// The player's options: volumes 0..1 (BGM_VALUE, VOICE_VALUE, EFFECT_VALUE) and push (PUSH_ON).
/// </summary>
public class OptionData
{
	public float	BGMVolume =			1.0f;
	public float	VoiceVolume =		1.0f;
	public float	EffectVolume =		1.0f;
	public bool		bPushEnable =		true;

	public void LoadData()
	{
		BGMVolume = PlayerPrefs.GetFloat("BGM_VALUE", 1.0f);
		VoiceVolume = PlayerPrefs.GetFloat("VOICE_VALUE", 1.0f);
		EffectVolume = PlayerPrefs.GetFloat("EFFECT_VALUE", 1.0f);
		bPushEnable = DataManager.GetBool("PUSH_ON", true);
	}
}
