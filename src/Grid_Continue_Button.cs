using UnityEngine;

/// <summary>
/// 连续数独的格子标记: a cell's two consecutive marks, Line[0] on its border with the cell to its
/// right and Line[1] on its border with the cell below, and the cell's index. A plain holder; the
/// board fills it from the cell's child 2.
/// </summary>
public class Grid_Continue_Button
{
    public GameObject[] Line = new GameObject[2];
    public int id;
}
