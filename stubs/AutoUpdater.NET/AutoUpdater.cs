// Stand-in for AutoUpdater.NET (the update service); not the real library.
// Start(url) keeps the address and finds no update: it raises nothing and opens nothing. DownloadUpdate() does
// nothing and returns false.
namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        public static bool LetUserSelectRemindLater { get; set; }

        public static bool RunUpdateAsAdmin { get; set; }

        internal static string AppCastUrl { get; private set; }

        public static void Start(string appCast)
        {
            AppCastUrl = appCast;
        }

        public static bool DownloadUpdate()
        {
            return false;
        }
    }
}
