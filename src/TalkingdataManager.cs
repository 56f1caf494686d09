/*
 * Sends analytics to TalkingDataPlugin through one shared instance, but only when
 * Constant.base_url equals one fixed address; otherwise every method returns without recording.
 * PageBegin closes the previously begun page before opening the next. PageEnd does nothing.
 */
using DG.Tweening;
using Soduko.Const;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TalkingdataManager
{
    private static readonly TalkingdataManager _instance = new TalkingdataManager();
    public static TalkingdataManager Instance => _instance;
    string lastBegin = "";
    public void Event(string msg)
    {
        if (Constant.base_url != "https://sudoku.example")
        {
            return;
        }
        TalkingDataPlugin.TrackEvent(msg);
    }

    public void PageBegin(string msg)
    {
        if (Constant.base_url != "https://sudoku.example")
        {
            return;
        }
        // An empty lastBegin means no page has begun yet, so the first call sends no page end.
        if (!string.IsNullOrEmpty(lastBegin))
        {
            TalkingDataPlugin.TrackPageEnd(lastBegin);
        }
        lastBegin = msg;
        TalkingDataPlugin.TrackPageBegin(msg);
    }

    public void PageEnd(string msg)
    {
    }
}
