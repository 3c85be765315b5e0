// Stand-in for the Google Play expansion-file (OBB) downloader plug-in: this machine has no shared storage and no expansion files.
public static class GooglePlayDownloader
{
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
