// Stand-in for the UniWebView plug-in: a native web view over the game, which can't be had here.
// It fetches nothing: it records the address it was asked to load (Url) and whether it is shown,
// and logs "UniWebView shows URL" when the page is shown.
using System;
using UnityEngine;

public enum UniWebViewTransitionEdge { None = 0, Top, Left, Bottom, Right }

public class UniWebView : MonoBehaviour
{
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);

    /// <summary>Never raised: no page is fetched.</summary>
    public event PageFinishedDelegate OnPageFinished { add { } remove { } }

    public RectTransform ReferenceRectTransform { get; set; }

    /// <summary>The address last loaded.</summary>
    public string Url { get; private set; }

    public bool Shown { get; private set; }

    /// <summary>The addresses loaded, the current one last.</summary>
    readonly System.Collections.Generic.List<string> history = new System.Collections.Generic.List<string>();

    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        Url = url;
        history.Add(url);
    }

    public bool CanGoBack { get { return history.Count > 1; } }

    public void GoBack()
    {
        if (!CanGoBack) return;
        history.RemoveAt(history.Count - 1);
        Url = history[history.Count - 1];
    }

    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        Shown = true;
        Debug.Log("UniWebView shows " + Url);
        if (completionHandler != null) completionHandler();
        return true;
    }

    public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        Shown = false;
        if (completionHandler != null) completionHandler();
        return true;
    }

    public void Stop() { }
}
