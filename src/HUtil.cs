using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Small shared helpers: network state, MD5, one-shot sounds and the shared back-key time.
/// </summary>
public static class HUtil
{
	private static float	m_fLastEscapedTime =	0.0f;

	public static bool IsConnectedInternet()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	/// <summary>
	/// MD5 of the UTF-8 text as lowercase hex.
	/// </summary>
	public static string MD5(string a_strData)
	{
		byte[] arrHash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(a_strData ?? string.Empty));
		StringBuilder sb = new StringBuilder(arrHash.Length * 2);
		for(int i = 0; i < arrHash.Length; i++)
			sb.Append(arrHash[i].ToString("x2"));
		return sb.ToString();
	}

	public static void PlayClipAtPoint(AudioClip a_clip, Vector3 a_vtPos, float a_fVolume)
	{
		if(a_clip == null)
			return;
		// As Unity's AudioSource.PlayClipAtPoint: a temporary object that plays the clip once and
		// goes when it ends.
		GameObject objSound = new GameObject("One shot audio");
		objSound.transform.position = a_vtPos;
		AudioSource source = objSound.AddComponent(typeof(AudioSource)) as AudioSource;
		source.clip = a_clip;
		source.volume = a_fVolume;
		source.Play();
		UnityEngine.Object.Destroy(objSound, a_clip.length);
	}

	public static float GetLastEscapedTime()
	{
		return m_fLastEscapedTime;
	}

	public static void SetLastEscapedTime(float a_fTime)
	{
		m_fLastEscapedTime = a_fTime;
	}
}
