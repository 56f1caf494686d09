/*
 * Popup that offers a revival for watching a rewarded ad. OnEnable asks ADManager to load an ad.
 * Sure either calls the Android activity directly or plays through ADManager and routes the result
 * to onADClose or onADFailed. Exit closes the popup and broadcasts MOVIE with 0, while a closed ad
 * reloads the next one, closes the popup and broadcasts MOVIE with 1.
 */
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class ResurgenceUI : BaseUI
{

    public Button ExitBtn;
    public Button SureBtn;

    public ResurgenceUI()
    {
    }

    private void Awake()
    {
        currentUIType.type = UIFormType.PopUp;//在栈内
        currentUIType.mode = UIFormShowMode.Normal;  //是否隐藏之前界面
        currentUIType.lucenyType = UIFormLucenyType.Lucency;//叠加态

        ExitBtn = transform.Find("WriteBG/Exit").GetComponent<Button>();
        ExitBtn.onClick.AddListener(onBlackBtn);
        SureBtn = transform.Find("WriteBG/Sure").GetComponent<Button>();
        SureBtn.onClick.AddListener(onSure);
    }

    private void onSure()
    {
       // With isShanhu set and outside the Windows editor, the Java activity's onAD is called with
       // this object's name and 0 instead of ADManager.Play.
       if (ADManager.Instance.isShanhu&& Application.platform!=RuntimePlatform.WindowsEditor)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("onAD", name, 0);
        }
        else
        {
            ADManager.Instance.Play((bool succ) => {
                if (succ)
                {
                    onADClose("");
                }
                else
                {
                    onADFailed("");
                }
            });
        }
    }

    private void onBlackBtn()
    {
        CloseUI();
        EventCenter.Broadcast(eEventType.MOVIE, 0);
    }

    public void OnEnable()
    {
        ADManager.Instance.LoadAD();
    }

    public void OnDisable()
    {
    }

    private void onADClose(string transactionId)
    {
        Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        ADManager.Instance.LoadAD();
        CloseUI();
        EventCenter.Broadcast(eEventType.MOVIE, 1);
    }
    private void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");
    }
    private void onADFailed(string transactionId)
    {
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
    }
    private void onADAppActivated(string transactionId)
    {
        Debug.Log("下载激活");
    }
}
