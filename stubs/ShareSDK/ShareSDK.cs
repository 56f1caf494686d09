// Stand-in for the ShareSDK plug-in (cn.sharesdk.unity3d): third-party sign-in and sharing are a
// service that is not rebuilt. Authorize answers with the identity the setting SUDOKU_SIGNIN_IDENTITY
// gives ("openid,token,name"), else the user cancelled. A share answers as the setting
// SUDOKU_SHARE_RESULT says ("success" or "fail"), else the user cancelled.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { Unknown = 0, QQ = 24, WeChat = 22, WeChatMoments = 23 }

    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler shareHandler;
        readonly Dictionary<PlatformType, Hashtable> authorized = new Dictionary<PlatformType, Hashtable>();
        int reqID;

        public int Authorize(PlatformType platform)
        {
            reqID++;
            string identity = Environment.GetEnvironmentVariable("SUDOKU_SIGNIN_IDENTITY");
            if (string.IsNullOrEmpty(identity))
            {
                authHandler?.Invoke(reqID, ResponseState.Cancel, platform, null);
                return reqID;
            }
            string[] parts = identity.Split(',');
            Hashtable info = new Hashtable();
            info["openID"] = parts[0];
            info["token"] = parts.Length > 1 ? parts[1] : parts[0];
            info["userName"] = parts.Length > 2 ? parts[2] : parts[0];
            authorized[platform] = info;
            authHandler?.Invoke(reqID, ResponseState.Success, platform, info);
            return reqID;
        }

        public bool IsAuthorized(PlatformType platform) { return authorized.ContainsKey(platform); }

        public void CancelAuthorize(PlatformType platform) { authorized.Remove(platform); }

        /// <summary>Shares at once; shareHandler hears the result of SUDOKU_SHARE_RESULT.</summary>
        public int ShareContent(PlatformType platform, ShareContent content)
        {
            reqID++;
            string result = Environment.GetEnvironmentVariable("SUDOKU_SHARE_RESULT");
            ResponseState state = result == "success" ? ResponseState.Success : result == "fail" ? ResponseState.Fail : ResponseState.Cancel;
            Hashtable data = new Hashtable();
            if (state == ResponseState.Fail)
            {
                data["stack"] = "";
                data["msg"] = "share failed";
            }
            shareHandler?.Invoke(reqID, state, platform, data);
            return reqID;
        }

        /// <summary>The editor the user confirms the share in: answers as ShareContent does.</summary>
        public int ShowShareContentEditor(PlatformType platform, ShareContent content) { return ShareContent(platform, content); }

        public Hashtable GetAuthInfo(PlatformType platform)
        {
            return authorized.TryGetValue(platform, out Hashtable info) ? info : null;
        }
    }
}
