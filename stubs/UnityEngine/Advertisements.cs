// Stand-in for Unity's video-ad service (an ad service, not rebuilt): it shows nothing and reports
// every ad as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Show(string zoneId, ShowOptions options)
        {
            Console.WriteLine("A video ad plays.");
            options.resultCallback(ShowResult.Finished);
        }
    }
}
