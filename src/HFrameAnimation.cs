using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays SpriteImages frame by frame on the Image of its object, a given number of times, then
/// rests on frame 0.
/// </summary>
public class HFrameAnimation : MonoBehaviour
{
	public Sprite[] SpriteImages;

	/// <summary>Seconds each frame shows.</summary>
	public float FrameTime = 1.0f / 30.0f;

	int m_nRemainPlayCount = 0;
	int m_nFrame = 0;
	float m_fFrameTime = 0.0f;

	public void SetSprite(Sprite[] a_arrFrames)
	{
		SpriteImages = a_arrFrames;
		m_nFrame = 0;
		m_fFrameTime = 0.0f;
		ShowFrame(0);
	}

	/// <summary>
	/// Plays the frames a_nCount times from frame 0.
	/// </summary>
	public void Play(int a_nCount)
	{
		m_nRemainPlayCount = a_nCount;
		m_nFrame = 0;
		m_fFrameTime = 0.0f;
		ShowFrame(0);
	}

	void Update()
	{
		if(m_nRemainPlayCount <= 0 || SpriteImages == null || SpriteImages.Length < 1)
			return;

		m_fFrameTime += Time.deltaTime;
		while(m_fFrameTime >= FrameTime && m_nRemainPlayCount > 0)
		{
			m_fFrameTime -= FrameTime;
			m_nFrame++;
			if(m_nFrame >= SpriteImages.Length)
			{
				m_nFrame = 0;
				m_nRemainPlayCount--;
			}
		}
		ShowFrame(m_nFrame);
	}

	void ShowFrame(int a_nFrame)
	{
		if(SpriteImages == null || a_nFrame >= SpriteImages.Length || SpriteImages[a_nFrame] == null)
			return;

		Image image = GetComponent<Image>();
		if(image != null)
			image.sprite = SpriteImages[a_nFrame];
	}
}
