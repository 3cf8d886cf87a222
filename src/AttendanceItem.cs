using System;

/// <summary>
/// One day of the attendance rewards.
/// </summary>
public class AttendanceItem
{
	public int		Day =			0;
	public string	Amount =		string.Empty;
	public string	ItemType =		string.Empty;
	public string	Extra =			string.Empty;
}
