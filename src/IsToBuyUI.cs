/*
 * Confirmation popup for a special purchase: while shown, it records the answer type sent with
 * each difficulty touch event; confirming closes it, opens SpecialBuyUI and broadcasts the
 * matching Special_Button from Global_Data; backdrop, Exit or Android back only close it.
 */
using UnityEngine;
using UnityEngine.UI;
public class IsToBuyUI : UIFrameWork.BaseUI
{
    public Button BlackBtn;
    public Button ExitBtn;
    public Button SureBtn;
    private AnswerType NowAnswerType;

    void Awake()
    {
        currentUIType.type = UIFrameWork.UIFormType.PopUp;
        currentUIType.mode = UIFrameWork.UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFrameWork.UIFormLucenyType.Lucency;
        // Backdrop and Exit buttons share one handler, so both only close the popup.
        BlackBtn = transform.Find("BlackBtn").GetComponent<Button>();
        BlackBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(onBlackBtn));
        ExitBtn = transform.Find("WriteBG/Exit").GetComponent<Button>();
        ExitBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(onBlackBtn));
        SureBtn = transform.Find("WriteBG/Sure").GetComponent<Button>();
        SureBtn.onClick.AddListener(new UnityEngine.Events.UnityAction(onSure));

    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so touches sent while hidden leave NowAnswerType
        // unchanged.
        EventCenter.AddListener<AnswerType,int>(eEventType.TOUCH_DIFFICULTY, new CallBack<AnswerType,int>(onDifficultyButton));
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener<AnswerType,int>(eEventType.TOUCH_DIFFICULTY, new CallBack<AnswerType,int>(onDifficultyButton));
    }
    void onDifficultyButton(AnswerType answerType,int Difficulty)
    {
        NowAnswerType = answerType;
    }

    void onSure()
    {
        CloseUI();
        OpenUI("SpecialBuyUI");
        // List.Find yields null when no entry matches; NowAnswerType keeps the enum default until
        // a touch arrives. The broadcast follows OpenUI.
        EventCenter.Broadcast<Special_Button>(eEventType.SPECIAL_NOCLICK, Global_Data.Instance.SB_List.Find((a) => { return a.answerType == NowAnswerType; }));
    }

    void onBlackBtn()
    {
        CloseUI();
    }

    private void Update()
    {
        // Escape is checked only on Android, where it reports the system back button.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                onBlackBtn();
            }
        }
    }
}
