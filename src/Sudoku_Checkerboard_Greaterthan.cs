using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 数比数独棋盘 (GreaterthanPanel): a 9×9 board with inequality signs between neighbouring cells.
/// Each cell has a sign on each side (0 left, 1 top, 2 right, 3 bottom); the panel switches on
/// the cell's signs from the puzzle, and a sign on a side means the cell is greater than its
/// neighbour there.
/// </summary>
public class Sudoku_Checkerboard_Greaterthan : Sudoku_Checkerboard_Variant
{
    /// <summary>
    /// 不等号: per cell its four signs.
    /// </summary>
    public Grid_Greaterthan_Button[] grid_Button_Greaterthan = new Grid_Greaterthan_Button[81];
    /// <summary>
    /// 有符号的格子: the cells showing at least one sign (the panel fills it).
    /// </summary>
    public List<Grid_Greaterthan_Button> FuHaoList = new List<Grid_Greaterthan_Button>();

    /// <summary>
    /// What each side's sign reads: the neighbour there is the smaller.
    /// </summary>
    static readonly string[] Signs = { "<", "∧", ">", "∨" };

    /// <summary>
    /// Each cell's child 2 holds the four sign Texts, as Sudoku_Checkerboard_Analyse reads them.
    /// </summary>
    protected override void BuildOverlay()
    {
        for (int i = 0; i < 81; i++)
        {
            grid_Button_Greaterthan[i] = new Grid_Greaterthan_Button();
            grid_Button_Greaterthan[i].id = i;
            for (int j = 0; j < 4; j++)
            {
                Text sign = grid_Button[i].transform.GetChild(2).GetChild(j).GetComponent<Text>();
                sign.text = Signs[j];
                sign.color = Color_Table.GetColor(Color_Table.GREATER_THAN);
                sign.gameObject.SetActive(false);
                grid_Button_Greaterthan[i].Greaterthan[j] = sign;
            }
        }
    }

    /// <summary>
    /// The neighbour of cell on side (0 left, 1 top, 2 right, 3 bottom), -1 at the edge.
    /// </summary>
    static int Neighbour(int cell, int side)
    {
        switch (side)
        {
            case 0: return cell % 9 == 0 ? -1 : cell - 1;
            case 1: return cell < 9 ? -1 : cell - 9;
            case 2: return cell % 9 == 8 ? -1 : cell + 1;
            default: return cell >= 72 ? -1 : cell + 9;
        }
    }

    bool HasSign(int cell, int side)
    {
        return grid_Button_Greaterthan[cell].Greaterthan[side].gameObject.activeSelf;
    }

    /// <summary>
    /// 不等号规则: a sign between digit and a filled neighbour that the two digits don't keep.
    /// </summary>
    protected override bool BreaksVariantRule(int cell, int digit)
    {
        for (int side = 0; side < 4; side++)
        {
            int other = Neighbour(cell, side);
            if (other < 0 || SudokuNowList[other] == 0)
            {
                continue;
            }
            // The neighbour's sign facing this cell is on the opposite side.
            if (HasSign(cell, side) && digit <= SudokuNowList[other])
            {
                return true;
            }
            if (HasSign(other, (side + 2) % 4) && SudokuNowList[other] <= digit)
            {
                return true;
            }
        }
        return false;
    }
}
