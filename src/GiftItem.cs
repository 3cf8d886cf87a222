using System;

/// <summary>
/// One gift in the user's gift box.
/// </summary>
public class GiftItem
{
	public int		GiftID =		0;
	public int		RewardNo =		0;
	public string	EndTime =		string.Empty;
	public string	strMessage =	string.Empty;
	public string	RewardData =	string.Empty;
	public string	RewardExtra =	string.Empty;
	public string	RewardType =	string.Empty;
	public string	strSender =		string.Empty;
}
