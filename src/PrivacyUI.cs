/*
 * Shows legal pages in an embedded UniWebView, or an about panel. While enabled it listens for
 * MINE_PRIVACY, whose int picks a page, and MINE_PRIVACY_SOMEVIEW, which carries an address. Each
 * page request closes the previous web view, starts a loading-bar tween, adds a new UniWebView
 * laid out on the "webview" rect, loads and shows it, and hooks OnPageFinished to hide the bar.
 * The webView field is the single instance that CloseWebView, Click and OnApplicationPause act on.
 */
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PrivacyUI : BaseUI
{
    private ScrollRect ToggleView;
    private UniWebView webView;
    private Text TitleName;
    private Image loading;
    /// <summary>
    /// Current loading-bar fill tween, kept so the next MINE_PRIVACY request can stop it.
    /// </summary>
    private Tween ani;
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        ToggleView = UnityHelper.Find(this.transform, "All_Toggle").GetComponent<ScrollRect>();
        RigisterBtnOnClick("Titel/return_Button", go =>
        {
            Click();
        });
        TitleName = UnityHelper.Find(this.gameObject.transform, "Titel/Name").GetComponent<Text>();
        loading = UnityHelper.Find(this.gameObject.transform, "loading").GetComponent<Image>();
    }
    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            Click();
        }
    }
    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            webView.Show();
        }
        else
        {
            Debuger.Log("Something wrong in webview loading: " + errorMessage);
        }
    }
    private void OnEnable()
    {
        // Added in OnEnable and removed in OnDisable, so events reach this panel only while it is
        // active.
        EventCenter.AddListener<int>(eEventType.MINE_PRIVACY, MinePrivacy);
        EventCenter.AddListener<string>(eEventType.MINE_PRIVACY_SOMEVIEW, PagePrivacy);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener<int>(eEventType.MINE_PRIVACY, MinePrivacy);
        EventCenter.RemoveListener<string>(eEventType.MINE_PRIVACY_SOMEVIEW, PagePrivacy);
    }
    private void MinePrivacy(int what)
    {
        if (ani != null)
        {
            // Kill(false) stops the tween where it is instead of jumping to its end value.
            ani.Kill(false);
        }
        loading.gameObject.SetActive(false);
        // Only codes 0–4 close the current view; any other value just hides the loading bar and
        // leaves an existing web view in place.
        if (what >= 0 && what <= 4)
        {
            CloseWebView();
        }
        if (what == 0)
        {
            loading.gameObject.SetActive(true);
            loading.fillAmount = 0;
            // Fills linearly to 0.9 over 5 s and never reaches full by itself; a page finishing at
            // 2 s leaves it near 0.36 when OnPageFinished hides it.
            ani = loading.DOFillAmount(0.9f, 5f).SetEase(Ease.Linear);
            TitleName.text = "隐私政策";
            ToggleView.gameObject.SetActive(false);
            // Each call adds a new UniWebView component; the one shown before was closed above.
            webView = UnityHelper.Find(this.transform, "webview").gameObject.AddComponent<UniWebView>();
            webView.ReferenceRectTransform = UnityHelper.Find(this.transform, "webview").GetComponent<RectTransform>();
            webView.Load("https://www.studio.example/static/pc/privacy.html");
            webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
            // Codes 2, 3 and 4 repeat these steps with only the title and address changed;
            // CloseWebView detaches this handler again.
            webView.OnPageFinished += OnPageFinished;
        }
        else if (what == 1)
        {
            // About-us uses the scroll view; no tween or web view is created, so the view closed
            // above is not replaced.
            TitleName.text = "关于我们";
            ToggleView.gameObject.SetActive(true);

        }
        else if (what == 2)
        {
            loading.gameObject.SetActive(true);
            loading.fillAmount = 0;
            ani = loading.DOFillAmount(0.9f, 5f).SetEase(Ease.Linear);
            TitleName.text = "服务条款";
            ToggleView.gameObject.SetActive(false);
            webView = UnityHelper.Find(this.transform, "webview").gameObject.AddComponent<UniWebView>();
            webView.ReferenceRectTransform = UnityHelper.Find(this.transform, "webview").GetComponent<RectTransform>();
            webView.Load("https://www.studio.example/static/pc/serviceClause.html");
            webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
            webView.OnPageFinished += OnPageFinished;
        }
        else if (what == 3)
        {
            loading.gameObject.SetActive(true);
            loading.fillAmount = 0;
            ani = loading.DOFillAmount(0.9f, 5f).SetEase(Ease.Linear);
            TitleName.text = "会员服务协议";
            ToggleView.gameObject.SetActive(false);
            webView = UnityHelper.Find(this.transform, "webview").gameObject.AddComponent<UniWebView>();
            webView.ReferenceRectTransform = UnityHelper.Find(this.transform, "webview").GetComponent<RectTransform>();
            webView.Load("https://www.studio.example/static/pc/vipServiceClause.html");
            webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
            webView.OnPageFinished += OnPageFinished;
        }
        else if (what == 4)
        {
            loading.gameObject.SetActive(true);
            loading.fillAmount = 0;
            ani = loading.DOFillAmount(0.9f, 5f).SetEase(Ease.Linear);
            TitleName.text = "自动续费服务协议";
            ToggleView.gameObject.SetActive(false);
            webView = UnityHelper.Find(this.transform, "webview").gameObject.AddComponent<UniWebView>();
            webView.ReferenceRectTransform = UnityHelper.Find(this.transform, "webview").GetComponent<RectTransform>();
            webView.Load("https://www.studio.example/static/pc/vipAutoRenew-ServiceClause.html");
            webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
            webView.OnPageFinished += OnPageFinished;
        }
    }
    private void PagePrivacy(string bugPath)
    {
        // Same steps as the numbered pages, but for any address sent with the event and with an
        // empty title.
        CloseWebView();
        loading.gameObject.SetActive(true);
        loading.fillAmount = 0;
        ani = loading.DOFillAmount(0.9f, 5f).SetEase(Ease.Linear);
        TitleName.text = "";
        ToggleView.gameObject.SetActive(false);
        webView = UnityHelper.Find(this.transform, "webview").gameObject.AddComponent<UniWebView>();
        webView.ReferenceRectTransform = UnityHelper.Find(this.transform, "webview").GetComponent<RectTransform>();
        webView.Load(bugPath);
        webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        webView.OnPageFinished += OnPageFinished;
    }

    private void OnPageFinished(UniWebView webView, int statusCode, string url)
    {
        Debuger.Log("网页加载成功");
        // Hides the bar for any status code, including error pages.
        loading.gameObject.SetActive(false);
    }
    private void CloseWebView()
    {
        // The null check makes repeat calls harmless. Destroy removes only the component, so the
        // "webview" object can take a new one.
        if (webView != null)
        {
            webView.Stop();
            webView.OnPageFinished -= OnPageFinished;
            Destroy(webView);
            webView = null;
        }
    }
    private void Click()
    {
        // The web view is torn down before the panel closes so it is not left showing.
        CloseWebView();
        CloseUI();

    }
    private void OnApplicationPause(bool pauseStatus)
    {
        // The web view is hidden while the app is paused and shown again on resume, only if one
        // exists.
        if (pauseStatus)
        {
            if (webView != null)
            {
                webView.Hide();
            }
        }
        else
        {
            if (webView != null)
            {
                webView.Show();
            }
        }
    }
}
