using System;

/// <summary>
/// Base of the resource-table items: each subclass sets strResType and reads its row with its own
/// FromDataString.
/// </summary>
public class ResItem
{
	public int		nResNo =		0;
	public string	strResType =	string.Empty;
}
