using System;
using System.Collections.Generic;

/// <summary>
/// Data kept only while the app runs.
/// </summary>
public class TmpData
{
	/// <summary>Notice numbers still to show.</summary>
	public List<int>	ltRemainNotices =	new List<int>();
}
