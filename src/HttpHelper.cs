using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Soduko;
using Soduko.Const;
using Soduko.Controller;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 网络请求: posts the parameters as JSON to Constant.base_url + path, with the logged-in user's id
/// and token in the headers, and hands the reply (JsonData) to the callback. A request that gets
/// no answer hands on {"status":"neterror"}. A lost login (tokenexpire) or no answer also opens
/// LoginAskUI, unless it is already asking or the user logged out (Global_Data.InvokeStop).
/// </summary>
public class HttpHelper
{
    public enum MethodType
    {
        GET,
        POST
    }

    /// <summary>
    /// dataType is the reply's format ("TEXT": a JSON text); isShowLoading shows the loading
    /// animation while the request runs; isRefresh marks the calls that refresh the login itself,
    /// whose failure asks nothing. The request runs as a coroutine of mono, so mono must be active.
    /// </summary>
    public static void Request(MonoBehaviour mono, string path, MethodType type, Dictionary<string, object> dict, Action<object> callback, string dataType = "TEXT", bool isShowLoading = true, bool isRefresh = false)
    {
        mono.StartCoroutine(Send(path, type, dict, callback, isShowLoading, isRefresh));
    }

    static IEnumerator Send(string path, MethodType type, Dictionary<string, object> dict, Action<object> callback, bool isShowLoading, bool isRefresh)
    {
        UnityWebRequest request = new UnityWebRequest(Constant.base_url + path, type.ToString());
        // Written through a JsonWriter of its own, so a JsonData value (a reply's field passed on
        // as it is) is written as its value: JsonMapper.ToJson(dict) throws on one.
        JsonWriter writer = new JsonWriter();
        if (dict != null)
        {
            JsonMapper.ToJson(dict, writer);
        }
        string body = dict == null ? "{}" : writer.ToString();
        request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        string userId;
        string token;
        LoginController.Instance.GetIdAndToken(out userId, out token);
        request.SetRequestHeader("userId", userId);
        request.SetRequestHeader("token", token);

        if (isShowLoading)
        {
            UIManager.instance.ShowLoading(false, 500);
        }
        yield return request.SendWebRequest();
        if (isShowLoading)
        {
            UIManager.instance.StopLoading();
        }

        JsonData reply;
        if (request.isNetworkError || request.isHttpError)
        {
            Debuger.LogError(path + " " + request.error);
            reply = new JsonData();
            reply["status"] = "neterror";
        }
        else
        {
            reply = JsonMapper.ToObject(request.downloadHandler.text);
        }
        if (!isRefresh)
        {
            string status = CommonUtil.getStatus(reply);
            if (status == ErrorCode.code_tokenexpire)
            {
                AskLogin(OpenErrorAskType.UserTimeOut);
            }
            else if (status == "neterror")
            {
                AskLogin(OpenErrorAskType.NetError);
            }
        }
        if (callback != null)
        {
            callback(reply);
        }
    }

    /// <summary>
    /// 登录提示: opens LoginAskUI, unless it is open already or the user logged out.
    /// </summary>
    static void AskLogin(OpenErrorAskType type)
    {
        LoginAskUI open = UnityEngine.Object.FindObjectOfType<LoginAskUI>();
        if (Global_Data.Instance.InvokeStop || (open != null && open.gameObject.activeInHierarchy))
        {
            return;
        }
        UIManager.instance.ShowUI("LoginAskUI");
        EventCenter.Broadcast(eEventType.LOGIN_ASK, (int)type);
    }
}
