/*
 * Holds objects in memory under string keys in one static dictionary, so every caller shares the
 * same entries until they are removed or cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Soduko.Storage
{
    public class StorageUtil
    {
        static private Dictionary<string, object> dict = new Dictionary<string, object>();

        public static object GetDictByKey(string key)
        {
            if (dict.ContainsKey(key))
            {
                return dict[key];
            }
            return null;
        }

        public static void SetDict(string key, object value)
        {
            // Dictionary.Add throws if the key already exists, so call remove first to replace a
            // value.
            dict.Add(key, value);
        }

        public static void remove(string key)
        {
            if (dict.ContainsKey(key))
            {
                dict.Remove(key);
            }
        }

        public static void clear(string key)
        {
            dict.Clear();
        }
    }
}
