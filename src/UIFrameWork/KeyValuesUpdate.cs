using System;
using System.Collections.Generic;

namespace UIFrameWork
{
    /// <summary>
    /// 页面消息: a message sent to the pages under a key, with its values.
    /// </summary>
    public class KeyValuesUpdate
    {
        public string Key;
        public object Values;

        public KeyValuesUpdate(string key, object values)
        {
            Key = key;
            Values = values;
        }
    }

    /// <summary>
    /// 页面消息中心: a page receives the messages sent under a key (ReceiveMsg); SendMsg hands
    /// them to every receiver of that key.
    /// </summary>
    public static class UIMessage
    {
        private static readonly Dictionary<string, Action<KeyValuesUpdate>> receivers = new Dictionary<string, Action<KeyValuesUpdate>>();

        /// <summary>
        /// 接收消息: the page's handler is called with each message sent under key.
        /// </summary>
        public static void ReceiveMsg(this BaseUI ui, string key, Action<KeyValuesUpdate> handler)
        {
            receivers.TryGetValue(key, out Action<KeyValuesUpdate> all);
            receivers[key] = all + handler;
        }

        /// <summary>
        /// 发送消息 to the receivers of key.
        /// </summary>
        public static void SendMsg(string key, object values)
        {
            if (receivers.TryGetValue(key, out Action<KeyValuesUpdate> all) && all != null)
            {
                all(new KeyValuesUpdate(key, values));
            }
        }
    }
}
