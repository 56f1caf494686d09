using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 弹幕文字: the moving comment object (ButtonPrefabs/Danmu): its Text and the text's width,
/// which tells when it has passed the left edge.
/// </summary>
public class DanmuText : MonoBehaviour
{
    public Text text;
    public float textLong;

    void Awake()
    {
        text = GetComponent<Text>();
    }
}
