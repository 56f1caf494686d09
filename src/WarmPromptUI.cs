/*
 * A transparent, normal-mode pop-up whose backdrop, exit and confirm buttons all simply close it.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFrameWork;
using DG.Tweening;
using Soduko.Service;
using Soduko.Controller;
using Soduko.Tool;
using LitJson;

public class WarmPromptUI : BaseUI
{
    public Button BlackBtn;
    public Button ExitBtn;
    public Button SureBtn;
    private int noMoneyType;
    private Text Tips;

    void Awake()
    {
        // These settings tell the base UI class to treat the form as a normal pop-up over a
        // transparent backdrop.
        currentUIType.type = UIFormType.PopUp;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        BlackBtn = transform.Find("BlackBtn").GetComponent<Button>();
        BlackBtn.onClick.AddListener(onBlackBtn);

        ExitBtn = transform.Find("WriteBG/Exit").GetComponent<Button>();
        ExitBtn.onClick.AddListener(onBlackBtn);
        SureBtn = transform.Find("WriteBG/Sure").GetComponent<Button>();
        SureBtn.onClick.AddListener(onSure);
    }

    /// <summary>
    /// Confirm does no more than the backdrop and exit buttons: it closes the pop-up with no other
    /// effect.
    /// </summary>
    void onSure()
    {
        //==============确定==============
        CloseUI();
    }

    void onBlackBtn()
    {
        CloseUI();
    }
}
