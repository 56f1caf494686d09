/*
 * Opens a signed web page inside an embedded UniWebView when the MINE_PRIVACY event arrives,
 * showing a fill-bar loading indicator until the page finishes. MinePrivacy builds a query from
 * the account id, login key, device id, timestamp and an MD5 signature, then loads it. The return
 * button and the Android back key step back through the page history first and destroy the web
 * view and close the panel only when there is no history left. Application pause hides the native
 * view, and resume shows it again.
 */
using DG.Tweening;
using System;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class ShanhuUI : BaseUI
{
    private UniWebView webView;
    private Text TitleName;
    private Image loading;
    private Tween ani;
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        RigisterBtnOnClick("Titel/RetBtn", delegate (UnityEngine.EventSystems.PointerEventData go)
        {
            Click();
        });
        TitleName = UnityHelper.Find(gameObject.transform, "Titel/Name").GetComponent<Text>();
        loading = UnityHelper.Find(gameObject.transform, "loading").GetComponent<Image>();
    }
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Click();
            }
        }
    }

    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            webView.Show(false);
        }
        else
        {
            Debuger.Log("Something wrong in webview loading: " + errorMessage);
        }
    }


    /// <summary>
    /// Listening only while enabled means a hidden panel does not react to MINE_PRIVACY.
    /// </summary>
    void OnEnable()
    {
        EventCenter.AddListener<int>(eEventType.MINE_PRIVACY, MinePrivacy);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener<int>(eEventType.MINE_PRIVACY, MinePrivacy);
    }

    private void MinePrivacy(int what)
    {
        // Kills any running fill tween so two tweens do not drive fillAmount at once.
        if (ani != null)
        {
            ani.Kill();
        }

        loading.gameObject.SetActive(true);
        loading.fillAmount = 0;
        // Fills linearly from 0 to 0.9 over 5 seconds and stops short of full; OnPageFinished
        // hides the bar when the page is ready.
        ani = loading.DOFillAmount(.9f, 5f).SetEase(Ease.Linear);

        // The web view is created once and reused. After Click destroys it, Unity's null check is
        // true again, so the next call recreates it.
        if (webView == null)
        {
            this.webView = UnityHelper.Find(transform, "webview").gameObject.AddComponent<UniWebView>();
            // Makes the native view follow the screen area of the "webview" RectTransform.
            this.webView.ReferenceRectTransform = UnityHelper.Find(transform, "webview").GetComponent<RectTransform>();
        }

        string account_id = "";
        string login_key = "";
        Soduko.Controller.LoginController.Instance.GetIdAndToken(out account_id, out login_key);

        string timestamp = Soduko.Tool.CommonUtil.toTimestamp(DateTime.Now).ToString();
        string device_id = SystemInfo.deviceUniqueIdentifier;
        // On Android the device id comes from the activity's GetImei method instead of Unity's
        // identifier.
        if (Application.platform == RuntimePlatform.Android) //Android平台 
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            device_id = jc.GetStatic<AndroidJavaObject>("currentActivity").Call<string>("GetImei");
        }
        // Signature input is "account_id=<id>;device_id=<dev>;" then the sign key, then the
        // timestamp, hashed by md5Encrypt with length 32.
        string signItem = "account_id=" + account_id + ";device_id=" + device_id + ";YOUR_SIGN_KEY" + timestamp;
        string sign = Soduko.Tool.CommonUtil.md5Encrypt(signItem, 32);
        string param = "?appid=YOUR_APP_ID&sign=" + sign + "&_timestamp=" + timestamp + "&account_id=" + account_id + "&device_id=" + device_id + "&login_key=" + login_key;
        string url = "https://gmall.m.qq.com/homepage" + param;
        // Logs only the part before '?', so the signature and login key stay out of the log.
        Debug.Log("打开" + url.Split('?')[0]);
        this.webView.Load(url);
        this.webView.Show(false);

        webView.OnPageFinished += OnPageFinished;
    }

    private void OnPageFinished(UniWebView webView, int statusCode, string url)
    {
        Debuger.Log("网页加载成功");
        loading.gameObject.SetActive(false);
    }

    /// <summary>
    /// Navigates back within the page while history exists; otherwise it stops loading,
    /// unsubscribes, destroys the component, and closes the panel.
    /// </summary>
    private void Click()
    {
        if (webView != null && webView.CanGoBack)
        {
            webView.GoBack();
        }
        else
        {
            if (webView != null)
            {
                webView.Stop();
                webView.OnPageFinished -= OnPageFinished;
                UnityEngine.Object.Destroy(webView);
            }
            CloseUI();
        }
    }

    /// <summary>
    /// The native view draws over Unity content, so it is hidden while paused and shown again on
    /// resume, when it exists.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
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
                webView.Show(false);
            }
        }
    }
}
