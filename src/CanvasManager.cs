using UnityEngine;

/// <summary>
/// 画布: the scene's root canvas (tagged "Canvas").
/// </summary>
public class CanvasManager
{
    private static Transform cavas;

    public static Transform Cavas
    {
        get
        {
            if (cavas == null)
            {
                cavas = GameObject.FindGameObjectWithTag("Canvas").transform;
            }
            return cavas;
        }
    }
}
