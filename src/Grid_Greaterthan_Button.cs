using UnityEngine.UI;

/// <summary>
/// 不等号数独的格子符号: a cell's four sign texts (one per side) and the cell's index. A plain
/// holder; the board fills it from the cell's child 2.
/// </summary>
public class Grid_Greaterthan_Button
{
    public Text[] Greaterthan = new Text[4];
    public int id;
}
