/*
 * Forwards messages to Unity's console as normal logs or errors only while Global_Data's canLogic
 * flag is set, and drops them otherwise.
 */
using UnityEngine;

public class Debuger{
	public static void Log(object message)
    {
        if (Global_Data.Instance.canLogic)
        {
            UnityEngine.Debug.Log(message);
        }
    }

    public static void LogError(object message)
    {
        if (Global_Data.Instance.canLogic)
        {
            UnityEngine.Debug.LogError(message);
        }
    }
}
