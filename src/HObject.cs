using UnityEngine;

/// <summary>
/// Base of the sprite-renderer widgets (HButton, HSprite): the sprites, the renderer that draws
/// them, the state the subclass reads, and a late-update hook.
/// </summary>
public class HObject : MonoBehaviour
{
	public delegate void CallbackFunc();
	public delegate void CallbackFuncArg(object a_objArg);

	/// <summary>[0] normal, [1] pressed.</summary>
	public Sprite[] SpriteImages;
	public SpriteRenderer SpriteRendererObject;

	/// <summary>When true the object keeps working while Time.timeScale is 0.</summary>
	public bool bUseRealTime = false;

	protected bool m_bActive = true;
	protected float m_fAlpha = 1.0f;
	protected object m_objCallbackArgument = null;

	void Awake()
	{
		if(SpriteRendererObject == null)
			SpriteRendererObject = GetComponent<SpriteRenderer>();
	}

	void LateUpdate()
	{
		onLateUpdate();
	}

	protected virtual void onLateUpdate()
	{
	}
}
