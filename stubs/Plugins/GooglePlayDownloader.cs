using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeepThought;

public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid() { return false; }
    public static string GetExpansionFilePath() { return null; }
    public static string GetMainOBBPath(string expansionFilePath) { return null; }
    public static void FetchOBB() { }
}
