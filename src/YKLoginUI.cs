/*
 * Shows a confirmation popup for the YK login. Sure closes it and broadcasts eEventType.YK with
 * true, while the backdrop and Exit buttons close it and broadcast false. LoginUI listens for this
 * event and starts a login with the device's unique identifier only when the value is true.
 */
using UnityEngine;
using Soduko.Service;
using Soduko.Tool;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using Soduko.Enum;
using UnityEngine.EventSystems;
using Soduko.Controller;
using UIFrameWork;



public class YKLoginUI : UIFrameWork.BaseUI
{
    public Button BlackBtn;
    public Button ExitBtn;
    public Button SureBtn;



    void Awake()
    {
        base.currentUIType.type = UIFormType.PopUp;
        base.currentUIType.mode = UIFormShowMode.Normal;
        base.currentUIType.lucenyType = UIFormLucenyType.Lucency;





        BlackBtn = transform.Find("BlackBtn").GetComponent<Button>();
        BlackBtn.onClick.AddListener(onBlackBtn);
        ExitBtn = transform.Find("WriteBG/Exit").GetComponent<Button>();
        ExitBtn.onClick.AddListener(onBlackBtn);
        SureBtn = transform.Find("WriteBG/Sure").GetComponent<Button>();
        SureBtn.onClick.AddListener(onSure);

    }




    /// <summary>
    /// CloseUI is requested before the broadcast, so the popup is already closing when the listener
    /// begins the login.
    /// </summary>
    void onSure()
    {
        CloseUI();
        EventCenter.Broadcast(eEventType.YK, true);
    }

    void onBlackBtn()
    {
        CloseUI();
        EventCenter.Broadcast(eEventType.YK, false);
    }



}
