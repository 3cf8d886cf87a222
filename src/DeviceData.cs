using System;

/// <summary>
/// What the device reports (native plugin, push registration, file paths).
/// </summary>
public class DeviceData
{
	public string	strDeviceID =			string.Empty;
	public string	strDeviceInfo =			string.Empty;
	public string	strHomeDirPath =		string.Empty;
	public string	strCaptureDirPath =		string.Empty;
	public string	strPushToken =			string.Empty;
	public string	strRecCode =			string.Empty;
	public long		lDiskFreeSpace =		0;
}
