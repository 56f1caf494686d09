using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Soduko.Const;
using Soduko.Controller;
using UIFrameWork;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 网络请求: posts the parameters as JSON to Constant.base_url + path, with the logged-in user's id
/// and token in the headers, and hands the reply (JsonData) to the callback. A request that gets
/// no answer hands on {"status":"neterror"}.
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
    /// animation while the request runs; isRefresh marks the calls that refresh the login itself.
    /// The request runs as a coroutine of mono, so mono must be active.
    /// </summary>
    public static void Request(MonoBehaviour mono, string path, MethodType type, Dictionary<string, object> dict, Action<object> callback, string dataType = "TEXT", bool isShowLoading = true, bool isRefresh = false)
    {
        mono.StartCoroutine(Send(path, type, dict, callback, isShowLoading));
    }

    static IEnumerator Send(string path, MethodType type, Dictionary<string, object> dict, Action<object> callback, bool isShowLoading)
    {
        UnityWebRequest request = new UnityWebRequest(Constant.base_url + path, type.ToString());
        string body = dict == null ? "{}" : JsonMapper.ToJson(dict);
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
        if (callback != null)
        {
            callback(reply);
        }
    }
}
