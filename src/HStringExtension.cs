using System;

/// <summary>
/// String extensions used by the game (a_arg.ToAtol()).
/// </summary>
public static class HStringExtension
{
	public static long ToAtol(this string a_strData)
	{
		return HString.ToAtol(a_strData, 0L);
	}
}
