using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 多题型棋盘: what the 4×4, 6×6 and silk road boards share, a Sudoku_Checkerboard_Variant of any
/// size (Size × Size cells, boxes of BoxRows × BoxCols) that serves several variants at once, as
/// FourPanel, SixPanel and SilkRoadAnswerPanel use one board for all of theirs: the diagonal line
/// (XLine), the parity tint (great_color), killer cages (Contour), the greater-than signs and the
/// consecutive marks, each with its rule, and the notes of OneKey. Cell taps and their highlights,
/// digits and notes with undo and the save after every step, the mistake check, the hint and the
/// win sweep are Sudoku_Checkerboard_Variant's.
/// </summary>
public abstract class Sudoku_Checkerboard_Sized : Sudoku_Checkerboard_Variant
{
    /// <summary>
    /// 对角线: shown for the diagonal variants; its two lines' materials take the skin's colour.
    /// </summary>
    public GameObject XLine;
    public Material XLine_m1;
    public Material XLine_m2;
    /// <summary>
    /// 奇偶底色: 1 plain; below 1 the shaded cells (Shaded) are drawn this much darker.
    /// </summary>
    public float great_color = 1;

    /// <summary>
    /// The diagonal line and each cell's marks (after the cells are found).
    /// </summary>
    protected override void BuildOverlay()
    {
        XLine = UnityHelper.Find(transform, "XLine").gameObject;
        XLine_m1 = UnityHelper.Find(XLine.transform, "DiagonalLine1").GetComponent<Image>().material;
        XLine_m2 = UnityHelper.Find(XLine.transform, "DiagonalLine2").GetComponent<Image>().material;
        XLine.SetActive(false);
        // The cells' children as Sudoku_Checkerboard_Analyse reads them: 2 the signs, 3 and 4 the
        // cage, 5 the consecutive bars.
        BuildSigns();
        BuildCages();
        BuildMarks(5);
    }

    /// <summary>
    /// Taken over from the base, whose Space key runs the 9×9 hint.
    /// </summary>
    void Update()
    {
    }

    #region 规则
    /// <summary>
    /// 同行同列同区域 (and, with the diagonal shown, the same diagonal).
    /// </summary>
    protected override bool SeesCell(int a, int b)
    {
        if (base.SeesCell(a, b))
        {
            return true;
        }
        if (XLine.activeSelf)
        {
            int ra = a / Size, ca = a % Size, rb = b / Size, cb = b % Size;
            if ((ra == ca && rb == cb) || (ra + ca == Size - 1 && rb + cb == Size - 1))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 底色格: a shaded cell (the parity variants); by default the cells whose answer is even.
    /// </summary>
    protected virtual bool Shaded(int cell)
    {
        return great_color < 1 && SudokuAnswerList[cell] > 0 && SudokuAnswerList[cell] % 2 == 0;
    }

    /// <summary>
    /// 题型规则: the board's own rule beside the marks'; here parity: with the tint on, a shaded
    /// cell holds an even digit and a plain one an odd digit.
    /// </summary>
    protected virtual bool BreaksOwnRule(int cell, int digit)
    {
        return great_color < 1 && (digit % 2 == 0) != Shaded(cell);
    }

    /// <summary>
    /// 标记规则: the cage, sign, consecutive and parity rules of the marks shown.
    /// </summary>
    protected override bool BreaksVariantRule(int cell, int digit)
    {
        return BreaksCage(cell, digit) || BreaksSigns(cell, digit) || BreaksMarks(cell, digit) || BreaksOwnRule(cell, digit);
    }
    #endregion

    /// <summary>
    /// The colour darkened by great_color on a shaded cell.
    /// </summary>
    protected override Color Tint(int cell, string color)
    {
        return Color_Table.GetColor(color) * (Shaded(cell) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
    }

    /// <summary>
    /// 一键笔记: every empty cell's notes become the digits no rule rules out there, as one undo
    /// step, saved.
    /// </summary>
    public new void OneKey()
    {
        if (isFullAndWin)
        {
            return;
        }
        Recall_Step r_step = new Recall_Step();
        for (int i = 0; i < Cells; i++)
        {
            if (grid_Button[i].isAnswer || SudokuNowList[i] != 0)
            {
                continue;
            }
            bool[] show = new bool[9];
            bool same = true;
            for (int d = 1; d <= Size; d++)
            {
                show[d - 1] = !BreaksRule(i, d);
                same &= show[d - 1] == grid_Button[i].CandidateShow[d - 1];
            }
            if (same && grid_Button[i].isCandidate)
            {
                continue;
            }
            r_step.Recall_Date_List.Add(GetOneRecallDate(i));
            grid_Button[i].Clear();
            grid_Button[i].isCandidate = true;
            for (int d = 0; d < Size; d++)
            {
                if (show[d])
                {
                    grid_Button[i].touchCandidate(d);
                }
            }
        }
        if (r_step.Recall_Date_List.Count == 0)
        {
            return;
        }
        r_step.time = (int)Global_Data.Instance.GameTimeIndex;
        Global_Data.Instance.Recall_Date_Step.Push(r_step);
        SaveStep();
        AutoKeyBoard(false);
        if (now_Select >= 0)
        {
            onTouchGridButton(now_Select);
        }
    }

    /// <summary>
    /// 新题: cages not drawn for this puzzle are gone.
    /// </summary>
    protected override void OnNewPuzzle()
    {
        for (int i = 0; i < Cells; i++)
        {
            if (!grid_Button_kill[i].Line[0].gameObject.activeSelf && !grid_Button_kill[i].Line[1].gameObject.activeSelf
                && !grid_Button_kill[i].Line[2].gameObject.activeSelf && !grid_Button_kill[i].Line[3].gameObject.activeSelf)
            {
                cageOf[i] = -1;
            }
        }
    }
}
