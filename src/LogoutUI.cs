/*
 * Logs the player out when LogoutBtn is clicked. It calls the logout storage helper, opens
 * LoginUI, sets the global InvokeStop flag and then calls the server logout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Soduko.Tool;
using Soduko.Service;
using LitJson;
using Soduko.Controller;
using UIFrameWork;

public class LogoutUI : UIFrameWork.BaseUI
{


    public void Awake()
    {
        base.currentUIType.type = UIFormType.Normal;
        base.currentUIType.mode = UIFormShowMode.Normal;
        base.currentUIType.lucenyType = UIFormLucenyType.Lucency;
        RigisterBtnOnClick("LogoutBtn", delegate (PointerEventData go)
        {
            Logout();
        });



    }




    private void Logout()
    {
        CommonUtil.logoutStorage();
        OpenUI("LoginUI");
        Global_Data.Instance.InvokeStop = true;
        // The login screen is requested before this network call starts, so switching screens does
        // not wait for the reply.
        LoginService.Logout(this, null, (obj) =>
        {
            string code = CommonUtil.getStatus(obj);
        });

    }



}
