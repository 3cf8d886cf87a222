using System;

/// <summary>
/// One messenger message.
/// </summary>
public class KaTalkMessage
{
	public int		SendIndex =		0;		// sender's messenger user number
	public int		RecIndex =		0;		// receiver's messenger user number
	public int		num =			0;		// message number
	public int		messageType =	0;
	public string	message =		string.Empty;
	public string	strName =		string.Empty;
	public string	time =			string.Empty;
	public string	url =			string.Empty;
}
