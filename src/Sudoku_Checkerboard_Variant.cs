using System.Collections.Generic;
using DG.Tweening;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 变型数独棋盘: what the killer, greater-than and consecutive boards (9×9) and the boards of any
/// size (Sudoku_Checkerboard_Sized) share, written after Sudoku_Checkerboard_Parity and _Diagonal:
/// cell taps and their highlights, digits and notes with undo and the save after every step, the
/// mistake check, the hint and the win sweep, and the killer cages, the greater-than signs and the
/// consecutive marks with their rules. Each variant builds its marks over the cells (BuildOverlay)
/// and adds its own rule (BreaksVariantRule) to the row, column and box rule.
/// </summary>
public abstract class Sudoku_Checkerboard_Variant : Sudoku_Checkerboard
{
    private Button yingyong;

    /// <summary>
    /// 错误格子: the wrong digits onAI shows on the hint layer, cleared by its button.
    /// </summary>
    protected List<int> wrongCells = new List<int>();

    /// <summary>
    /// 边长: cells a row (4, 6 or 9); digits run 1..Size.
    /// </summary>
    protected virtual int Size { get { return 9; } }
    /// <summary>
    /// 宫: rows and columns of a box.
    /// </summary>
    protected virtual int BoxRows { get { return 3; } }
    protected virtual int BoxCols { get { return 3; } }

    protected int Cells { get { return Size * Size; } }

    protected virtual void Awake()
    {
        Sudoku_Checkerboard_Dwon = UnityHelper.Find(transform, "Sudoku_Checkerboard_Down");
        Sudoku_Checkerboard_Pause = UnityHelper.Find(transform, "Sudoku_Checkerboard_Pause");
        Black_Panel = UnityHelper.Find(transform, "Black_Panel").GetComponent<Image>();
        yingyong = UnityHelper.Find(Black_Panel.transform, "Tips_Kuang/Tips_ButtonDown").GetComponent<Button>();
        Tips_Kuang = UnityHelper.Find(transform, "Tips_Kuang");
        // Both grids hold the cells in row-major order: the child index is the cell id
        // (row * Size + column).
        Transform cells = UnityHelper.Find(Sudoku_Checkerboard_Dwon, "Sudoku_Num");
        Transform tips = UnityHelper.Find(Black_Panel.transform, "Sudoku_Checkerboard_Up/Sudoku_Num");
        for (int i = 0; i < Cells; i++)
        {
            grid_Button[i] = cells.GetChild(i).GetComponent<Grid_Button>();
            grid_Button[i].id = i;
            grid_Tips[i] = tips.GetChild(i).GetComponent<Grid_Tips>();
            grid_Tips[i].id = i;
        }
        BuildOverlay();
        // Clears the wrong digits onAI listed, as one undo step, and saves.
        yingyong.onClick.AddListener(() =>
        {
            Black_Panel.gameObject.SetActive(false);
            if (wrongCells.Count == 0)
            {
                return;
            }
            Recall_Step r_step = new Recall_Step();
            for (int i = 0; i < wrongCells.Count; i++)
            {
                r_step.Recall_Date_List.Add(GetOneRecallDate(wrongCells[i]));
                grid_Button[wrongCells[i]].Clear();
                SudokuNowList[wrongCells[i]] = 0;
            }
            r_step.time = (int)Global_Data.Instance.GameTimeIndex;
            Global_Data.Instance.Recall_Date_Step.Push(r_step);
            SaveStep();
            onTouchGridButton(wrongCells[0]);
            AutoKeyBoard(false);
        });
        // The hint layer opens only when onAI has wrong digits to show.
        Black_Panel.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Added on enable and removed on disable, so a hidden board takes no taps.
        EventCenter.AddListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);
        onTouchGridButton(now_Select);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);
    }

    /// <summary>
    /// 变型标记: finds the variant's marks on the cells (after the cells are found).
    /// </summary>
    protected abstract void BuildOverlay();

    /// <summary>
    /// 变型规则: whether digit at cell breaks the variant's own rule against the digits on the
    /// board (the row, column and box rule is checked apart).
    /// </summary>
    protected abstract bool BreaksVariantRule(int cell, int digit);

    /// <summary>
    /// 新题: the board is about to show a new puzzle (Initialize_Checkerboard).
    /// </summary>
    protected virtual void OnNewPuzzle()
    {
    }

    /// <summary>
    /// 同区域: whether two cells share a box (the silk road jigsaw uses its own regions).
    /// </summary>
    protected virtual bool SameRegion(int a, int b)
    {
        return a / Size / BoxRows == b / Size / BoxRows && a % Size / BoxCols == b % Size / BoxCols;
    }

    /// <summary>
    /// 同行同列同区域: whether a digit in one cell rules it out in the other.
    /// </summary>
    protected virtual bool SeesCell(int a, int b)
    {
        return a / Size == b / Size || a % Size == b % Size || SameRegion(a, b);
    }

    /// <summary>
    /// 是否违规: the rule check of a digit entered with automatic checking off: another cell that
    /// sees cell holds digit, or the variant's rule is broken.
    /// </summary>
    public bool BreaksRule(int cell, int digit)
    {
        for (int i = 0; i < Cells; i++)
        {
            if (i != cell && SudokuNowList[i] == digit && SeesCell(i, cell))
            {
                return true;
            }
        }
        return BreaksVariantRule(cell, digit);
    }

    #region 标记
    /// <summary>
    /// 围栏: per cell its four cage edges (left, top, right, bottom) and the sum label.
    /// </summary>
    public Grid_Killer_Button[] grid_Button_kill;
    /// <summary>
    /// 不等号: per cell its four signs (0 left, 1 top, 2 right, 3 bottom); a sign on a side means
    /// the cell is greater than its neighbour there.
    /// </summary>
    public Grid_Greaterthan_Button[] grid_Button_Greaterthan;
    /// <summary>
    /// 连续标记: per cell Line[0] on its border with the cell to its right, Line[1] below.
    /// </summary>
    public Grid_Continue_Button[] grid_Button_Continue;
    /// <summary>
    /// 有标记的格子 / 有符号的格子: the cells the panel marked (it fills them).
    /// </summary>
    public List<Grid_Continue_Button> ContinueList = new List<Grid_Continue_Button>();
    public List<Grid_Greaterthan_Button> FuHaoList = new List<Grid_Greaterthan_Button>();

    /// <summary>
    /// 笼: the cells of each cage drawn, its sum, and each cell's cage (-1: none).
    /// </summary>
    readonly List<List<int>> cages = new List<List<int>>();
    readonly List<int> cageSums = new List<int>();
    protected int[] cageOf;
    /// <summary>
    /// Set when a puzzle is laid out: the next Contour starts the cages of a new puzzle.
    /// </summary>
    bool cagesLaidOut = true;

    /// <summary>
    /// What each side's sign reads: the neighbour there is the smaller.
    /// </summary>
    static readonly string[] Signs = { "<", "∧", ">", "∨" };

    /// <summary>
    /// Each cell's child 2 holds the four sign Texts, as Sudoku_Checkerboard_Analyse reads them.
    /// All start hidden.
    /// </summary>
    protected void BuildSigns()
    {
        grid_Button_Greaterthan = new Grid_Greaterthan_Button[Cells];
        for (int i = 0; i < Cells; i++)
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
    /// Each cell's child 3 holds the four edge images, child 4 the sum's image with its Text, as
    /// Sudoku_Checkerboard_Analyse reads them. All start hidden.
    /// </summary>
    protected void BuildCages()
    {
        grid_Button_kill = new Grid_Killer_Button[Cells];
        cageOf = new int[Cells];
        for (int i = 0; i < Cells; i++)
        {
            grid_Button_kill[i] = new Grid_Killer_Button();
            for (int x = 0; x < 4; x++)
            {
                grid_Button_kill[i].Line[x] = grid_Button[i].transform.GetChild(3).GetChild(x).GetComponent<Image>();
                grid_Button_kill[i].LineM[x] = grid_Button_kill[i].Line[x].material;
                grid_Button_kill[i].Line[x].gameObject.SetActive(false);
            }
            grid_Button_kill[i].LeftNumObj = grid_Button[i].transform.GetChild(4).GetComponent<Image>();
            grid_Button_kill[i].LeftNum = grid_Button_kill[i].LeftNumObj.transform.GetChild(0).GetComponent<Text>();
            grid_Button_kill[i].LeftNumObj.gameObject.SetActive(false);
            cageOf[i] = -1;
        }
    }

    /// <summary>
    /// Each cell's given child holds the two consecutive marks; a mark with a Text shows a bar
    /// across its border. All start hidden.
    /// </summary>
    protected void BuildMarks(int child)
    {
        grid_Button_Continue = new Grid_Continue_Button[Cells];
        for (int i = 0; i < Cells; i++)
        {
            grid_Button_Continue[i] = new Grid_Continue_Button();
            grid_Button_Continue[i].id = i;
            for (int j = 0; j < 2; j++)
            {
                GameObject mark = grid_Button[i].transform.GetChild(child).GetChild(j).gameObject;
                Text bar = mark.GetComponent<Text>();
                if (bar != null)
                {
                    bar.text = j == 0 ? "|" : "—";
                    bar.color = Color_Table.GetColor(Color_Table.CONTINUE_LINE);
                }
                mark.SetActive(false);
                grid_Button_Continue[i].Line[j] = mark;
            }
        }
    }

    /// <summary>
    /// The neighbour of cell on side (0 left, 1 top, 2 right, 3 bottom), -1 at the edge.
    /// </summary>
    protected int Neighbour(int cell, int side)
    {
        switch (side)
        {
            case 0: return cell % Size == 0 ? -1 : cell - 1;
            case 1: return cell < Size ? -1 : cell - Size;
            case 2: return cell % Size == Size - 1 ? -1 : cell + 1;
            default: return cell >= Cells - Size ? -1 : cell + Size;
        }
    }

    /// <summary>
    /// 笼规则: the digit repeats in its cage, or the cage's digits pass its sum, or the full cage
    /// misses it.
    /// </summary>
    protected bool BreaksCage(int cell, int digit)
    {
        int cage = cageOf[cell];
        if (cage < 0)
        {
            return false;
        }
        int sum = digit;
        bool full = true;
        foreach (int other in cages[cage])
        {
            if (other == cell)
            {
                continue;
            }
            if (SudokuNowList[other] == digit)
            {
                return true;
            }
            if (SudokuNowList[other] == 0)
            {
                full = false;
            }
            sum += SudokuNowList[other];
        }
        return sum > cageSums[cage] || (full && sum != cageSums[cage]);
    }

    /// <summary>
    /// 不等号规则: a sign between digit and a filled neighbour that the two digits don't keep.
    /// </summary>
    protected bool BreaksSigns(int cell, int digit)
    {
        for (int side = 0; side < 4; side++)
        {
            int other = Neighbour(cell, side);
            if (other < 0 || SudokuNowList[other] == 0)
            {
                continue;
            }
            if (grid_Button_Greaterthan[cell].Greaterthan[side].gameObject.activeSelf && digit <= SudokuNowList[other])
            {
                return true;
            }
            if (grid_Button_Greaterthan[other].Greaterthan[(side + 2) % 4].gameObject.activeSelf && SudokuNowList[other] <= digit)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 连续规则: a marked border between digit and a filled neighbour whose digits don't differ by
    /// one.
    /// </summary>
    protected bool BreaksMarks(int cell, int digit)
    {
        int right = Neighbour(cell, 2), below = Neighbour(cell, 3), left = Neighbour(cell, 0), above = Neighbour(cell, 1);
        return (right >= 0 && NotConsecutive(grid_Button_Continue[cell].Line[0], digit, right))
            || (below >= 0 && NotConsecutive(grid_Button_Continue[cell].Line[1], digit, below))
            || (left >= 0 && NotConsecutive(grid_Button_Continue[left].Line[0], digit, left))
            || (above >= 0 && NotConsecutive(grid_Button_Continue[above].Line[1], digit, above));
    }

    bool NotConsecutive(GameObject mark, int digit, int other)
    {
        return mark.activeSelf && SudokuNowList[other] != 0 && Mathf.Abs(SudokuNowList[other] - digit) != 1;
    }

    /// <summary>
    /// 画笼: draws one cage (t: row * Size + column cells, sorted in place) and shows LNum on its
    /// first cell that has a left and a top edge, the way Sudoku_Checkerboard_Analyse draws them;
    /// the cage is kept for the rule.
    /// </summary>
    public void Contour(List<int> t, int LNum)
    {
        if (cagesLaidOut)
        {
            cagesLaidOut = false;
            cages.Clear();
            cageSums.Clear();
            for (int i = 0; i < Cells; i++)
            {
                cageOf[i] = -1;
            }
        }
        t.Sort();
        Color color = Color_Table.GetColor(Color_Table.KILLER);
        bool isF = false;
        int f_myid = 0;
        for (int i = 0; i < t.Count; i++)
        {
            int LinCount = 0;
            if (t.IndexOf(t[i] - 1) == -1 || t[i] % Size == 0)
            {
                ShowEdge(t[i], 0, color);
                LinCount++;
            }
            if (t.IndexOf(t[i] - Size) == -1)
            {
                ShowEdge(t[i], 1, color);
                LinCount++;
            }
            if (t.IndexOf(t[i] + 1) == -1 || t[i] % Size == Size - 1)
            {
                ShowEdge(t[i], 2, color);
            }
            if (t.IndexOf(t[i] + Size) == -1)
            {
                ShowEdge(t[i], 3, color);
            }
            // The sum goes on the first cell with both a left and a top edge; a later such cell in
            // the same or a lower column takes it over.
            if (LinCount >= 2 && (!isF || t[i] % Size <= f_myid % Size))
            {
                if (isF)
                {
                    grid_Button_kill[f_myid].LeftNumObj.gameObject.SetActive(false);
                }
                isF = true;
                f_myid = t[i];
                grid_Button_kill[t[i]].LeftNumObj.gameObject.SetActive(true);
                grid_Button_kill[t[i]].LeftNum.text = LNum.ToString();
                grid_Button_kill[t[i]].LeftNum.color = color;
            }
        }
        for (int i = 0; i < t.Count; i++)
        {
            cageOf[t[i]] = cages.Count;
        }
        cages.Add(new List<int>(t));
        cageSums.Add(LNum);
    }

    void ShowEdge(int cell, int side, Color color)
    {
        grid_Button_kill[cell].Line[side].gameObject.SetActive(true);
        grid_Button_kill[cell].Line[side].color = color;
    }
    #endregion

    /// <summary>
    /// 点击数独小格子: selects the cell and draws its highlights (row, column and box, the same
    /// digit, clashes), as the siblings do.
    /// </summary>
    public new void onTouchGridButton(int wharButton)
    {
        now_Select = wharButton;
        for (int i = 0; i < Cells; i++)
        {
            grid_Button[i].MyImage.color = Tint(i, Color_Table.DEFAULT);
            if (Global_Data.Instance.isCandidateColor && !grid_Button[i].isAnswer && grid_Button[i].isCandidate)
            {
                for (int k = 0; k < Size; k++)
                {
                    if (grid_Button[i].Candidate_Num[k].color.a != 0)
                    {
                        grid_Button[i].Candidate_Num[k].color = Color_Table.GetColor(grid_Button[i].CandidateColor[k] == 0 ? Color_Table.CANDIDATE_NORMAL : Color_Table.CANDIDATE_CONFLICT);
                    }
                }
                if (now_Select >= 0 && SudokuNowList[now_Select] > 0 && grid_Button[i].Candidate_Num[SudokuNowList[now_Select] - 1].color.a != 0)
                {
                    grid_Button[i].Candidate_Num[SudokuNowList[now_Select] - 1].color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);
                }
            }
        }
        if (now_Select < 0 || isFullAndWin)
        {
            return;
        }

        // Row, column and box start of the selected cell, kept as the base keeps them.
        Last_green_A = wharButton / Size;
        Last_green_B = wharButton % Size;
        xStart = Last_green_A / BoxRows * BoxRows;
        yStart = Last_green_B / BoxCols * BoxCols;
        if (Global_Data.Instance.user_model || Global_Data.Instance.isShowColor)
        {
            for (int i = 0; i < Cells; i++)
            {
                if (i / Size == Last_green_A || i % Size == Last_green_B || SameRegion(i, wharButton))
                {
                    Paint(i, Color_Table.PITCH_ON_NEXT);
                }
            }
        }
        if (Global_Data.Instance.user_model || Global_Data.Instance.isIdenticalNum)
        {
            for (int i = 0; i < Cells; i++)
            {
                if (i == wharButton || grid_Button[i].Num.text == "" || grid_Button[i].Num.text != grid_Button[wharButton].Num.text)
                {
                    continue;
                }
                if (!grid_Button[i].isError)
                {
                    Paint(i, Color_Table.PITCH_ALIKE);
                }
                // The same digit where the selected cell sees it is a clash.
                if (SeesCell(i, wharButton))
                {
                    Paint(i, Color_Table.PITCH_ERROR);
                }
            }
        }
        Paint(wharButton, Color_Table.PITCH_ON);

        //数字键盘点显示
        EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
    }

    /// <summary>
    /// A cell's colour (the parity boards darken their shaded cells).
    /// </summary>
    protected virtual Color Tint(int cell, string color)
    {
        return Color_Table.GetColor(color);
    }

    /// <summary>
    /// A flashing cell takes the colour when its flash ends (Finalcolor); the others at once.
    /// </summary>
    void Paint(int cell, string color)
    {
        if (grid_Button[cell].colorAniLock)
        {
            grid_Button[cell].Finalcolor = Tint(cell, color);
        }
        else
        {
            grid_Button[cell].MyImage.color = Tint(cell, color);
        }
    }

    /// <summary>
    /// 保存: the moves and the board into record_Answer and the saved game.
    /// </summary>
    protected void SaveStep()
    {
        if (nowAswer == null)
        {
            return;
        }
        nowAswer.data = GetRecall_Data();
        nowAswer.final_data = GetFinal_Data();
        Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
        Global_Data.Instance.SaveAnswerDB(nowAswer);
    }

    /// <summary>
    /// 数独写数字
    /// </summary>
    /// <param name="what">0 擦除, 1-Size 数字</param>
    /// <param name="isCandidate">是否为候选数</param>
    public new void WriteGrid(int what, bool isCandidate = false)
    {
        if (now_Select < 0 || grid_Button[now_Select].isAnswer || what > Size)
        {
            return;
        }
        Recall_Step r_step = new Recall_Step();
        if (what == 0)
        {
            // Nothing to erase pushes no empty undo step.
            if (string.IsNullOrEmpty(grid_Button[now_Select].Num.text) && !grid_Button[now_Select].isCandidate)
            {
                return;
            }
            r_step.Recall_Date_List.Add(GetOneRecallDate(now_Select));
            r_step.time = (int)Global_Data.Instance.GameTimeIndex;
            Global_Data.Instance.Recall_Date_Step.Push(r_step);
            grid_Button[now_Select].Clear();
            SudokuNowList[now_Select] = 0;
            SaveStep();
            AutoKeyBoard(false);
            onTouchGridButton(now_Select);
            return;
        }

        if (isCandidate)
        {
            // A note that clashes is refused while automatic note checking is on; taking a shown
            // note away never is.
            if (!grid_Button[now_Select].CandidateShow[what - 1] && Global_Data.Instance.isAutoCandidateError && isInputCandidateError(what))
            {
                EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
                return;
            }
            r_step.Recall_Date_List.Add(GetOneRecallDate(now_Select));
            if (!grid_Button[now_Select].isCandidate)
            {
                grid_Button[now_Select].Clear();
                grid_Button[now_Select].isCandidate = true;
                SudokuNowList[now_Select] = 0;
            }
            grid_Button[now_Select].touchCandidate(what - 1);
            EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
        }
        else
        {
            r_step.Recall_Date_List.Add(GetOneRecallDate(now_Select));
            string str = grid_Button[now_Select].Num.text;
            if (grid_Button[now_Select].isCandidate)
            {
                grid_Button[now_Select].Clear();
            }
            // Entering the digit the cell holds takes it away.
            if (str.Equals(what.ToString()))
            {
                grid_Button[now_Select].Num.text = "";
                SudokuNowList[now_Select] = 0;
                grid_Button[now_Select].isError = false;
            }
            else
            {
                grid_Button[now_Select].Num.text = what.ToString();
                SudokuNowList[now_Select] = what;
            }

            // With no error limit (and in the hourly challenge and the war modes) an entry is not
            // judged: only a full, valid board ends the game.
            if ((!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict) || AnswerType.HOUR_CHALLENGE == nowAswer.AnswerType || Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
            {
                grid_Button[now_Select].isError = false;
                grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                if (!CheckWin())
                {
                    if (System.Array.IndexOf(SudokuNowList, 0, 0, Cells) < 0)
                    {
                        UIManager.instance.ShowTips("系统检测某单元存在相同数字，无法提交", 0, 0, 0, true);
                    }
                    FinishColorAni();
                }
                MusicManager.instance.playEffect("yes");
            }
            else
            {
                isInputError();
            }

            // Only a digit that is not wrong wipes the notes it rules out; their states go into
            // the same undo step.
            if (SudokuNowList[now_Select] > 0 && !grid_Button[now_Select].isError)
            {
                AutoWipeCandidateLogic(what, ref r_step.Recall_Date_List);
            }
            onTouchGridButton(now_Select);
            AutoKeyBoard(false);
        }
        r_step.time = (int)Global_Data.Instance.GameTimeIndex;
        Global_Data.Instance.Recall_Date_Step.Push(r_step);
        SaveStep();
    }

    /// <summary>
    /// 是否胜利: every cell holds its answer.
    /// </summary>
    public new bool WhetherVictory()
    {
        for (int i = 0; i < Cells; i++)
        {
            if (SudokuNowList[i] == 0 || SudokuNowList[i] != SudokuAnswerList[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 是否通关: when the board is full and right, the win sweep starts; each row flashes 0.1 s
    /// after the one above, and the last cell's flash ends it (isFullAndWinAniFinish).
    /// </summary>
    bool CheckWin()
    {
        isFullAndWin = WhetherVictory();
        if (!isFullAndWin)
        {
            return false;
        }
        MusicManager.instance.playEffect("finish");
        for (int i = 0; i < Cells; i++)
        {
            int ii = i;
            grid_Button[ii].colorAniLock = true;
            grid_Button[ii].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i / Size * 0.1f).OnComplete(() =>
            {
                grid_Button[ii].colorAniLock = false;
                if (ii == Cells - 1)
                {
                    isFullAndWinAniFinish = true;
                }
            });
        }
        return true;
    }

    /// <summary>
    /// 获取最终答案数据: "id:digit:error:notes:mask0!mask1-colours" of every filled cell that is
    /// not a given, comma-joined; Analysis_History reads it back.
    /// </summary>
    public new string GetFinal_Data()
    {
        string r_str = "";
        for (int i = 0; i < Cells; i++)
        {
            if (grid_Button[i].isAnswer || (string.IsNullOrEmpty(grid_Button[i].Num.text) && !grid_Button[i].isCandidate))
            {
                continue;
            }
            if (r_str.Length > 0)
            {
                r_str += ",";
            }
            Recall_Date marks = GetOneRecallDate(i);
            string colors = "";
            for (int k = 0; k < 9; k++)
            {
                colors += grid_Button[i].CandidateColor[k].ToString();
            }
            r_str += grid_Button[i].id + ":" + grid_Button[i].Num.text + ":" + (grid_Button[i].isError ? 1 : 0) + ":" + (grid_Button[i].isCandidate ? 1 : 0) + ":"
                + marks.Candidate[0] + "!" + marks.Candidate[1] + "-" + colors;
        }
        return r_str;
    }

    #region 输入错误
    /// <summary>
    /// 输入错误: with automatic checking the digit is compared with the answer, else with the
    /// rules (row, column, box and the variant's); a wrong one turns red and counts
    /// (ERROR_NUM), a right one may end the game.
    /// </summary>
    public new void isInputError()
    {
        if (SudokuNowList[now_Select] == 0)
        {
            return;
        }
        bool wrong = Global_Data.Instance.isAutoInputError
            ? SudokuNowList[now_Select] != SudokuAnswerList[now_Select]
            : BreaksRule(now_Select, SudokuNowList[now_Select]);
        grid_Button[now_Select].isError = wrong;
        if (wrong)
        {
            grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
            EventCenter.Broadcast(eEventType.ERROR_NUM);
            return;
        }
        grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
        MusicManager.instance.playEffect("yes");
        if (!CheckWin())
        {
            FinishColorAni();
        }
    }

    /// <summary>
    /// 回合动画: the selected cell's box, row and column flash once each is full and right.
    /// </summary>
    public new void FinishColorAni()
    {
        if (!Global_Data.Instance.ShowAnimation)
        {
            return;
        }
        List<int> box = new List<int>();
        List<int> row = new List<int>();
        List<int> column = new List<int>();
        for (int i = 0; i < Cells; i++)
        {
            if (SameRegion(i, now_Select))
            {
                box.Add(i);
            }
        }
        for (int i = 0; i < Size; i++)
        {
            row.Add(now_Select / Size * Size + i);
            column.Add(now_Select % Size + i * Size);
        }
        FlashIfComplete(box);
        FlashIfComplete(row);
        FlashIfComplete(column);
    }

    /// <summary>
    /// A unit with every cell filled and none wrong ripples (0.05 s a cell); a cell that already
    /// flashes is left to its flash.
    /// </summary>
    void FlashIfComplete(List<int> unit)
    {
        for (int i = 0; i < unit.Count; i++)
        {
            if (grid_Button[unit[i]].isError || string.IsNullOrEmpty(grid_Button[unit[i]].Num.text))
            {
                return;
            }
        }
        for (int i = 0; i < unit.Count; i++)
        {
            int pos = unit[i];
            if (grid_Button[pos].colorAniLock)
            {
                continue;
            }
            grid_Button[pos].colorAniLock = true;
            grid_Button[pos].Finalcolor = grid_Button[pos].MyImage.color;
            grid_Button[pos].AniTween = grid_Button[pos].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(() =>
            {
                grid_Button[pos].colorAniLock = false;
                grid_Button[pos].MyImage.color = grid_Button[pos].Finalcolor;
            });
        }
    }

    /// <summary>
    /// 候选数输入错误: a note clashes when its digit stands where the cell sees it (those cells
    /// shake) or breaks the variant's rule.
    /// </summary>
    public bool isInputCandidateError(int num)
    {
        bool flag = false;
        for (int i = 0; i < Cells; i++)
        {
            if (i != now_Select && SudokuNowList[i] == num && SeesCell(i, now_Select))
            {
                flag = true;
                grid_Button[i].Shake_Effect();
            }
        }
        return flag || BreaksVariantRule(now_Select, num);
    }

    /// <summary>
    /// 自动擦除候选数: the placed digit's note goes from the cells that see it, each touched cell's
    /// state first joining the undo step; with automatic wiping off the note stays, in the clash
    /// colour.
    /// </summary>
    public void AutoWipeCandidateLogic(int what, ref List<Recall_Date> rd_List)
    {
        for (int pos = 0; pos < Cells; pos++)
        {
            if (pos == now_Select || !grid_Button[pos].CandidateShow[what - 1] || !SeesCell(pos, now_Select))
            {
                continue;
            }
            rd_List.Add(GetOneRecallDate(pos));
            if (Global_Data.Instance.isAutoWipeCandidate)
            {
                grid_Button[pos].Candidate_Num[what - 1].color = Color.clear;
            }
            else
            {
                grid_Button[pos].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                grid_Button[pos].CandidateColor[what - 1] = 1;
            }
            grid_Button[pos].CandidateShow[what - 1] = false;
        }
    }
    #endregion

    /// <summary>
    /// 初始化数独棋盘: the givens of SudokuNumerList locked in, the rest empty; the first empty cell
    /// is selected.
    /// </summary>
    public new void Initialize_Checkerboard()
    {
        isFullAndWin = false;
        isFullAndWinAniFinish = false;
        cagesLaidOut = true;
        wrongCells.Clear();
        Black_Panel.gameObject.SetActive(false);
        OnNewPuzzle();
        for (int i = 0; i < Cells; i++)
        {
            DOTween.Kill(grid_Button[i].MyImage);
            grid_Button[i].colorAniLock = false;
            grid_Button[i].Clear();
            if (SudokuNumerList[i] == 0)
            {
                grid_Button[i].isAnswer = false;
            }
            else
            {
                grid_Button[i].Num.text = SudokuNumerList[i].ToString();
                grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                grid_Button[i].isAnswer = true;
            }
            SudokuNowList[i] = SudokuNumerList[i];
        }
        int now = System.Array.IndexOf(SudokuNowList, 0, 0, Cells);
        onTouchGridButton(now < 0 ? 0 : now);
        AutoKeyBoard(false);
    }

    #region 继续数独
    /// <summary>
    /// 解析历史数据: puts a saved game back over the givens: the board (GetFinal_Data's layout)
    /// and the undo steps (GetRecall_Data's).
    /// </summary>
    /// <param name="data">撤回数据</param>
    /// <param name="final_data">最终答案数据</param>
    public new void Analysis_History(string data, string final_data, string association_data = "")
    {
        if (!string.IsNullOrEmpty(final_data))
        {
            string[] list = final_data.Split(',');
            for (int i = 0; i < list.Length; i++)
            {
                string[] item = list[i].Split(':');
                int pos = int.Parse(item[0]);
                Grid_Button cell = grid_Button[pos];
                cell.Clear();
                cell.Num.text = item[1];
                SudokuNowList[pos] = string.IsNullOrEmpty(item[1]) ? 0 : int.Parse(item[1]);
                cell.isError = int.Parse(item[2]) != 0;
                cell.Num.color = Color_Table.GetColor(cell.isError ? Color_Table.TEXT_ERROR : Color_Table.TEXT_CORRECT);
                cell.isCandidate = int.Parse(item[3]) != 0;
                string[] candidate = item[4].Split('-');
                string[] masks = candidate[0].Split('!');
                Recall_Date marks = new Recall_Date();
                marks.Candidate[0] = byte.Parse(masks[0]);
                marks.Candidate[1] = byte.Parse(masks[1]);
                for (int j = 0; j < 9; j++)
                {
                    cell.CandidateColor[j] = int.Parse(candidate[1][j].ToString());
                }
                ShowMarks(cell, marks);
            }
        }
        if (!string.IsNullOrEmpty(data))
        {
            // GetRecall_Data writes the stack from its top down, so the steps are pushed back
            // from the last one.
            string[] recall_steps = data.Split(',');
            for (int i = recall_steps.Length - 1; i >= 0; i--)
            {
                Recall_Step r_step = new Recall_Step();
                string[] recall_date = recall_steps[i].Split('#');
                r_step.time = int.Parse(recall_date[0]);
                for (int j = 1; j < recall_date.Length; j++)
                {
                    // The only piece without '-' is the "#1" of a step with isChange.
                    if (!recall_date[j].Contains("-"))
                    {
                        r_step.isChange = true;
                        continue;
                    }
                    string[] date = recall_date[j].Split('-');
                    Recall_Date r_date = new Recall_Date();
                    r_date.where = byte.Parse(date[0]);
                    r_date.Num = byte.Parse(date[1]);
                    r_date.isError = byte.Parse(date[2]);
                    r_date.Candidate[0] = byte.Parse(date[3].Split('!')[0]);
                    r_date.Candidate[1] = byte.Parse(date[3].Split('!')[1]);
                    r_step.Recall_Date_List.Add(r_date);
                }
                Global_Data.Instance.Recall_Date_Step.Push(r_step);
            }
        }
        AutoKeyBoard(false);
        onTouchGridButton(now_Select);
    }

    /// <summary>
    /// Shows the notes of a packed mask (digits 1-8 in Candidate[0], 9 in Candidate[1]) in their
    /// colours.
    /// </summary>
    void ShowMarks(Grid_Button cell, Recall_Date marks)
    {
        byte n = 1;
        for (int k = 0; k < 9; k++)
        {
            bool show = k < 8 ? (marks.Candidate[0] & n) != 0 : (marks.Candidate[1] & 1) != 0;
            if (show)
            {
                cell.CandidateShow[k] = true;
                cell.Candidate_Num[k].color = Color_Table.GetColor(cell.CandidateColor[k] == 0 ? Color_Table.CANDIDATE_NORMAL : Color_Table.CANDIDATE_CONFLICT);
            }
            n = (byte)(n * 2);
        }
    }

    /// <summary>
    /// 根据撤回点绘制网格: each cell of the step back as it was; the selection goes to the step's
    /// first cell, the one the move started from. The panel saves afterwards.
    /// </summary>
    public new void Draw_Revocation_Grid(Recall_Step r_stpep)
    {
        if (r_stpep == null || r_stpep.Recall_Date_List.Count == 0)
        {
            return;
        }
        for (int i = 0; i < r_stpep.Recall_Date_List.Count; i++)
        {
            Recall_Date date = r_stpep.Recall_Date_List[i];
            Grid_Button cell = grid_Button[date.where];
            if (cell.isAnswer)
            {
                continue;
            }
            int[] colors = (int[])cell.CandidateColor.Clone();
            cell.Clear();
            SudokuNowList[date.where] = date.Num;
            if (date.Num > 0)
            {
                cell.Num.text = date.Num.ToString();
                cell.isError = date.isError != 0;
                cell.Num.color = Color_Table.GetColor(cell.isError ? Color_Table.TEXT_ERROR : Color_Table.TEXT_CORRECT);
            }
            else
            {
                cell.isCandidate = (date.Candidate[0] | date.Candidate[1]) != 0;
                System.Array.Copy(colors, cell.CandidateColor, 9);
                ShowMarks(cell, date);
            }
        }
        now_Select = r_stpep.Recall_Date_List[0].where;
        AutoKeyBoard(false);
        onTouchGridButton(now_Select);
    }
    #endregion

    /// <summary>
    /// 智能提示: with no error limit, wrong digits are shown first on the hint layer (its button
    /// clears them) and no hint is given; else the selected empty cell, or the first empty or
    /// wrong one, gets its answer through WriteGrid (undo and save included).
    /// </summary>
    public void onAI()
    {
        if (isFullAndWin)
        {
            return;
        }
        if (!Global_Data.Instance.isErrorRestrict)
        {
            wrongCells.Clear();
            for (int i = 0; i < Cells; i++)
            {
                if (SudokuNowList[i] != 0 && SudokuNowList[i] != SudokuAnswerList[i])
                {
                    wrongCells.Add(i);
                }
            }
            if (wrongCells.Count > 0)
            {
                Black_Panel.gameObject.SetActive(true);
                for (int i = 0; i < Cells; i++)
                {
                    grid_Tips[i].Clear();
                }
                for (int k = 0; k < wrongCells.Count; k++)
                {
                    int e = wrongCells[k];
                    grid_Tips[e].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                    grid_Tips[e].Num.text = grid_Button[e].Num.text;
                    grid_Tips[e].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                }
                return;
            }
        }
        int pos = -1;
        if (now_Select >= 0 && SudokuNowList[now_Select] == 0)
        {
            pos = now_Select;
        }
        else
        {
            for (int i = 0; i < Cells; i++)
            {
                if (SudokuNowList[i] == 0 || grid_Button[i].isError)
                {
                    pos = i;
                    break;
                }
            }
        }
        if (pos >= 0)
        {
            // Selecting first sets the row, column and box the checks in WriteGrid read; a wrong
            // digit is written over.
            onTouchGridButton(pos);
            WriteGrid(SudokuAnswerList[pos], false);
        }
    }
}
