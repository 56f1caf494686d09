using UnityEngine;

/// <summary>
/// 锚点预设
/// </summary>
public enum AnchorPresets
{
    TopCenter,
    MiddleCenter
}

public static class RectTransformExtensions
{
    /// <summary>
    /// Anchors the rect to the preset point of its parent, then places it at (offsetX, offsetY)
    /// from there.
    /// </summary>
    public static void SetAnchor(this RectTransform source, AnchorPresets align, int offsetX = 0, int offsetY = 0)
    {
        switch (align)
        {
            case AnchorPresets.TopCenter:
                source.anchorMin = new Vector2(0.5f, 1);
                source.anchorMax = new Vector2(0.5f, 1);
                break;
            case AnchorPresets.MiddleCenter:
                source.anchorMin = new Vector2(0.5f, 0.5f);
                source.anchorMax = new Vector2(0.5f, 0.5f);
                break;
        }
        source.anchoredPosition = new Vector3(offsetX, offsetY, 0);
    }
}
