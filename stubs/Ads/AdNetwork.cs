// Stand-in for the mobile ad networks the game's ADManager asks for ads: an ad service that is not
// rebuilt. It shows nothing; it records what was asked.
using System.Collections.Generic;

public static class AdNetwork
{
    public static readonly List<string> Requests = new List<string>();

    public static void LoadSplashAd(string appId, string slotId) { Requests.Add("splash " + appId + " " + slotId); }
}
