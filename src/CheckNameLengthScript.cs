using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 输入长度限制: keeps an InputField's text within maxLength, a Chinese (wide) character
/// counting two; a longer text is cut back to what fits.
/// </summary>
public class CheckNameLengthScript : MonoBehaviour
{
    public InputField input;
    public int maxLength = 40;

    /// <summary>Cuts str back to maxLength and puts it in the input when it was longer.</summary>
    public void Check(string str)
    {
        if (string.IsNullOrEmpty(str)) return;
        int length = 0;
        for (int i = 0; i < str.Length; i++)
        {
            length += str[i] > 127 ? 2 : 1;
            if (length > maxLength)
            {
                input.text = str.Substring(0, i);
                return;
            }
        }
    }
}
