using System;

/// <summary>
/// A cross-promotion ad.
/// </summary>
public class FAdvertise
{
	public int		No =			0;
	public string	Name =			string.Empty;
	public string	ImgUrl =		string.Empty;
	public string	LinkUrl =		string.Empty;
}
