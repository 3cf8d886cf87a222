// Stand-in for the phone's native plugin (com.common.appdata.AppDataManager), reached through AndroidJavaClass.CallStatic.
// Placeholder: the services part fills it in.
public static class NativePluginStandIn
{
	public static void CallStatic(string a_strClass, string a_strMethod, object[] a_args)
	{
		System.Console.WriteLine("[native] " + a_strClass + "." + a_strMethod);
	}
}
