/*
 * Popup shown when an action lacks diamonds or VIP. Awake wires its buttons and subscribes to
 * NOMONEY_OR_NOVIP; the broadcast int sets the tip and button text and is kept in noMoneyType.
 * onSure reads that value to log an analytics event, open StoreUI and tell it which tab to show.
 * The backdrop, the exit button and the Android Back key only close the popup.
 */
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class NoMoneyUI : BaseUI
{
    public Button BlackBtn;
    public Button ExitBtn;
    public Button SureBtn;
    private Text Tips;
    private int noMoneyType;//0:钻石 1:vip
    private void Awake()
    {
        currentUIType.type = UIFormType.PopUp;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        BlackBtn = this.transform.Find("BlackBtn").GetComponent<Button>();
        BlackBtn.onClick.AddListener(onBlackBtn);
        ExitBtn = this.transform.Find("WriteBG/Exit").GetComponent<Button>();
        ExitBtn.onClick.AddListener(onBlackBtn);
        SureBtn = this.transform.Find("WriteBG/Sure").GetComponent<Button>();
        SureBtn.onClick.AddListener(onSure);
        Tips = this.transform.Find("WriteBG/Tips").GetComponent<Text>();
        // Registered in Awake with no removal here, so it lasts as long as the object; without the
        // event, noMoneyType stays 0 and Tips keeps its prefab text.
        EventCenter.AddListener<int>(eEventType.NOMONEY_OR_NOVIP, OnNoMoneyOnVip);
    }
    private void OnNoMoneyOnVip(int what)
    {
        //钻石不足 
        noMoneyType = what;
        // Values other than 0, 1 or 2 still overwrite noMoneyType but leave the previous texts.
        if (what == 0)
        {
            Tips.text = "钻石不足，是否前往充值？";
            SureBtn.transform.GetChild(0).GetComponent<Text>().text = "确定";
        }
        else if (what == 1)
        {
            Tips.text = "复盘只能会员查看，是否购买会员？";
            SureBtn.transform.GetChild(0).GetComponent<Text>().text = "确定";
        }
        else if (what == 2)
        {
            Tips.text = "成为会员可享受无广告体验";
            SureBtn.transform.GetChild(0).GetComponent<Text>().text = "成为会员";
        }
    }
    private void onSure()
    {
        if (noMoneyType == 0)
        {
            TalkingdataManager.Instance.Event("ToBuyAsk_recharge");
        }
        else if (noMoneyType == 1)
        {
            TalkingdataManager.Instance.Event("ToBuyAsk_vip");
        }
        CloseUI();
        OpenUI("StoreUI");
        // Type 2, the ad-free offer, is mapped to 1, so it opens the same store tab as the VIP
        // prompt; 0 passes unchanged.
        int what = noMoneyType;
        if (what == 2)
        {
            what = 1;
        }
        EventCenter.Broadcast<int, bool>(eEventType.STORETYPE, what, false);
    }
    private void onBlackBtn()
    {
        CloseUI();
    }
    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            onBlackBtn();
        }
    }
}
