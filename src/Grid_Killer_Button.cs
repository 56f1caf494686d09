using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 杀手数独的格子围栏: a cell's four cage edges (left, top, right, bottom), their materials and
/// the cage sum shown on the cage's first cell. A plain holder; the board fills it from the
/// cell's children 3 (edges) and 4 (number image with its Text).
/// </summary>
public class Grid_Killer_Button
{
    public Image[] Line = new Image[4];
    public Material[] LineM = new Material[4];
    public Image LeftNumObj;
    public Text LeftNum;
}
