// Stand-in for the TalkingData analytics plug-in: an analytics service that is not rebuilt. It
// records the events and pages it is given, and sends nothing.
using System.Collections.Generic;

public static class TalkingDataPlugin
{
    public static readonly List<string> Recorded = new List<string>();

    public static void TrackEvent(string eventId) { Recorded.Add("event " + eventId); }

    public static void TrackPageBegin(string pageName) { Recorded.Add("begin " + pageName); }

    public static void TrackPageEnd(string pageName) { Recorded.Add("end " + pageName); }
}
