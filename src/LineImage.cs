using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 链线: one line of a hint chain between two candidates (prefab Line/Line); its material is its
/// own, so a dashed weak link can scale the texture.
/// </summary>
public class LineImage : MonoBehaviour
{
    public Material mat;
    public RectTransform rectTrans;
    /// <summary>
    /// The two ends as text, for reading the line in the log.
    /// </summary>
    public string POS;
    public Vector3 beginPos;

    private void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
        Image image = GetComponent<Image>();
        mat = new Material(image.material);
        image.material = mat;
    }
}
