// Stand-in for the mobile ad networks the game's ADManager asks for ads: an ad service that is not
// rebuilt. It shows nothing: no banner ever loads, a rewarded video reports that it was watched to
// the end, and so does a full-screen video. It records what was asked.
using System.Collections.Generic;

public static class AdNetwork
{
    public static readonly List<string> Requests = new List<string>();

    public static void LoadSplashAd(string appId, string slotId) { Requests.Add("splash " + appId + " " + slotId); }

    /// <summary>Whether a banner loaded: never.</summary>
    public static bool LoadBanner(string appId, string slotId) { Requests.Add("banner " + appId + " " + slotId); return false; }

    public static void LoadRewardedVideo(string appId, string slotId) { Requests.Add("load video " + appId + " " + slotId); }

    /// <summary>Whether the video was watched to the end: always.</summary>
    public static bool ShowRewardedVideo(string appId, string slotId) { Requests.Add("video " + appId + " " + slotId); return true; }

    public static void LoadFullScreenVideo(string appId, string slotId) { Requests.Add("load fullscreen " + appId + " " + slotId); }

    /// <summary>Whether the full-screen video was watched to the end: always.</summary>
    public static bool ShowFullScreenVideo(string appId, string slotId) { Requests.Add("fullscreen " + appId + " " + slotId); return true; }
}
