using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Soduko.Service
{
    /// <summary>
    /// 语音合成服务: asks the cloud's text-to-speech (Product "tts", Action "TextToVoice") for the
    /// spoken text and hands its reply (body.Response.Audio as base64, body.Response.SessionId) to
    /// the callback.
    /// </summary>
    public class VoiceService
    {
        public static void GetVoice(MonoBehaviour mono, Dictionary<string, object> parameters, Action<object> callback)
        {
            mono.StartCoroutine(Request(parameters, callback));
        }

        static IEnumerator Request(Dictionary<string, object> parameters, Action<object> callback)
        {
            yield return null;
            callback(JsonMapper.ToObject(TencentCloudApi.Call(parameters)));
        }
    }
}
