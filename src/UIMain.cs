using UnityEngine;

/// <summary>
/// Main hub under the lobby: its buttons reach the other screens.
/// </summary>
public class UIMain : HView
{
	public static UIMain current = null;

	void Awake() {
		current = this;
		InitCanvas();
	}

	void OnDestroy() {
		if(current == this)
			current = null;
	}

	public void OnBtnLobby()		{ SuperView.current.PushLobbyView(); }
	public void OnBtnSelectHero()	{ SuperView.current.PushSelectHeroView(); }
	public void OnBtnAlbum()		{ SuperView.current.PushAlbumView(); }
	public void OnBtnShop()			{ SuperView.current.PushBuyGoldPopup(); }
	public void OnBtnOption()		{ SuperView.current.PushOptionPopup(); }
	public void OnBtnCoupon()		{ SuperView.current.PushCouponPopup(); }
}
