using System;

/// <summary>
/// A gacha page: its text, reward and piece numbers.
/// </summary>
public class PageItem
{
	/// <summary>Pieces a page holds; Pages is filled by index as the server lists them.</summary>
	public const int	PIECE_COUNT =	9;

	public string	Desc =			string.Empty;
	public string	Name =			string.Empty;
	public string	Reward =		string.Empty;
	public int[]	Pages =			new int[PIECE_COUNT];
}
