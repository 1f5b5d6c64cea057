// Stand-in for the Google Play OBB downloader plugin (finds and fetches an Android app's expansion file). This is
// not an Android device: it reports not running on Android, finds no expansion path or package, and fetches nothing.
public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid()
	{
		return false;
	}

	public static string GetExpansionFilePath()
	{
		return null;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return null;
	}

	public static void FetchOBB()
	{
	}
}
