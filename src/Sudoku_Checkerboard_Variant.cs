using System.Collections.Generic;
using DG.Tweening;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 变型数独棋盘 (9×9): what the killer, greater-than and consecutive boards share, written after
/// Sudoku_Checkerboard_Parity and _Diagonal: cell taps and their highlights, digits and notes with
/// undo and the save after every step, the mistake check, the hint and the win sweep. Each variant
/// builds its marks over the cells (BuildOverlay) and adds its own rule (BreaksVariantRule) to the
/// row, column and box rule.
/// </summary>
public abstract class Sudoku_Checkerboard_Variant : Sudoku_Checkerboard
{
    private Button yingyong;

    /// <summary>
    /// 错误格子: the wrong digits onAI shows on the hint layer, cleared by its button.
    /// </summary>
    protected List<int> wrongCells = new List<int>();

    void Awake()
    {
        Sudoku_Checkerboard_Dwon = UnityHelper.Find(transform, "Sudoku_Checkerboard_Down");
        Sudoku_Checkerboard_Pause = UnityHelper.Find(transform, "Sudoku_Checkerboard_Pause");
        Black_Panel = UnityHelper.Find(transform, "Black_Panel").GetComponent<Image>();
        yingyong = UnityHelper.Find(Black_Panel.transform, "Tips_Kuang/Tips_ButtonDown").GetComponent<Button>();
        Tips_Kuang = UnityHelper.Find(transform, "Tips_Kuang");
        // Both grids hold 81 cells in row-major order: the child index is the cell id (row * 9 +
        // column).
        Transform cells = UnityHelper.Find(Sudoku_Checkerboard_Dwon, "Sudoku_Num");
        Transform tips = UnityHelper.Find(Black_Panel.transform, "Sudoku_Checkerboard_Up/Sudoku_Num");
        for (int i = 0; i < 81; i++)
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
    /// 同行同列同宫: whether another cell of cell's row, column or box holds digit.
    /// </summary>
    protected bool ClashesInUnits(int cell, int digit)
    {
        for (int i = 0; i < 81; i++)
        {
            if (i == cell || SudokuNowList[i] != digit)
            {
                continue;
            }
            if (i / 9 == cell / 9 || i % 9 == cell % 9 || (i / 27 == cell / 27 && i % 9 / 3 == cell % 9 / 3))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否违规: the rule check of a digit entered with automatic checking off.
    /// </summary>
    public bool BreaksRule(int cell, int digit)
    {
        return ClashesInUnits(cell, digit) || BreaksVariantRule(cell, digit);
    }

    /// <summary>
    /// 点击数独小格子: selects the cell and draws its highlights (row, column and box, the same
    /// digit, clashes), as the siblings do.
    /// </summary>
    public new void onTouchGridButton(int wharButton)
    {
        now_Select = wharButton;
        for (int i = 0; i < 81; i++)
        {
            grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.DEFAULT);
            if (Global_Data.Instance.isCandidateColor && !grid_Button[i].isAnswer && grid_Button[i].isCandidate)
            {
                for (int k = 0; k < 9; k++)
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

        // Row, column and box start of the selected cell; the mistake check, the candidate wipe
        // and the unit flash read them.
        Last_green_A = wharButton / 9;
        Last_green_B = wharButton % 9;
        xStart = Last_green_A / 3 * 3;
        yStart = Last_green_B / 3 * 3;
        if (Global_Data.Instance.user_model || Global_Data.Instance.isShowColor)
        {
            for (int i = 0; i < 81; i++)
            {
                if (i / 9 == Last_green_A || i % 9 == Last_green_B || (i / 9 / 3 * 3 == xStart && i % 9 / 3 * 3 == yStart))
                {
                    Paint(i, Color_Table.PITCH_ON_NEXT);
                }
            }
        }
        if (Global_Data.Instance.user_model || Global_Data.Instance.isIdenticalNum)
        {
            for (int i = 0; i < 81; i++)
            {
                if (i == wharButton || grid_Button[i].Num.text == "" || grid_Button[i].Num.text != grid_Button[wharButton].Num.text)
                {
                    continue;
                }
                if (!grid_Button[i].isError)
                {
                    Paint(i, Color_Table.PITCH_ALIKE);
                }
                // The same digit in the selected cell's row, column or box is a clash.
                if (i / 9 == Last_green_A || i % 9 == Last_green_B || (i / 9 / 3 * 3 == xStart && i % 9 / 3 * 3 == yStart))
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
    /// A flashing cell takes the colour when its flash ends (Finalcolor); the others at once.
    /// </summary>
    void Paint(int cell, string color)
    {
        if (grid_Button[cell].colorAniLock)
        {
            grid_Button[cell].Finalcolor = Color_Table.GetColor(color);
        }
        else
        {
            grid_Button[cell].MyImage.color = Color_Table.GetColor(color);
        }
    }

    /// <summary>
    /// 保存: the moves and the board into record_Answer and the saved game.
    /// </summary>
    void SaveStep()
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
    /// <param name="what">0 擦除, 1-9 数字</param>
    /// <param name="isCandidate">是否为候选数</param>
    public new void WriteGrid(int what, bool isCandidate = false)
    {
        if (now_Select < 0 || grid_Button[now_Select].isAnswer)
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
            if (!grid_Button[now_Select].CandidateShow[what - 1] && Global_Data.Instance.isAutoCandidateError && isInputCandidateError(what.ToString()))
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
                    if (System.Array.IndexOf(SudokuNowList, 0) < 0)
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
        for (int i = 0; i < 81; i++)
        {
            int ii = i;
            grid_Button[ii].colorAniLock = true;
            grid_Button[ii].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i / 9 * 0.1f).OnComplete(() =>
            {
                grid_Button[ii].colorAniLock = false;
                if (ii == 80)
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
        for (int i = 0; i < 81; i++)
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
        for (int i = 0; i < 9; i++)
        {
            box.Add((xStart + i / 3) * 9 + yStart + i % 3);
            row.Add(now_Select / 9 * 9 + i);
            column.Add(now_Select % 9 + i * 9);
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
    /// 候选数输入错误: a note clashes when its digit stands in the cell's row, column or box (those
    /// cells shake) or breaks the variant's rule.
    /// </summary>
    public bool isInputCandidateError(string Num)
    {
        bool flag = false;
        int num = int.Parse(Num);
        for (int i = 0; i < 81; i++)
        {
            if (i == now_Select || SudokuNowList[i] != num)
            {
                continue;
            }
            if (i / 9 == now_Select / 9 || i % 9 == now_Select % 9 || (i / 9 / 3 * 3 == xStart && i % 9 / 3 * 3 == yStart))
            {
                flag = true;
                grid_Button[i].Shake_Effect();
            }
        }
        return flag || BreaksVariantRule(now_Select, num);
    }

    /// <summary>
    /// 自动擦除候选数: the placed digit's note goes from the other cells of its box, row and column,
    /// each touched cell's state first joining the undo step; with automatic wiping off the note
    /// stays, in the clash colour.
    /// </summary>
    public void AutoWipeCandidateLogic(int what, ref List<Recall_Date> rd_List)
    {
        for (int pos = 0; pos < 81; pos++)
        {
            if (pos == now_Select || !grid_Button[pos].CandidateShow[what - 1])
            {
                continue;
            }
            if (pos / 9 != Last_green_A && pos % 9 != Last_green_B && !(pos / 9 / 3 * 3 == xStart && pos % 9 / 3 * 3 == yStart))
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
        wrongCells.Clear();
        Black_Panel.gameObject.SetActive(false);
        OnNewPuzzle();
        for (int i = 0; i < 81; i++)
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
        int now = System.Array.IndexOf(SudokuNowList, 0);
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
            for (int i = 0; i < 81; i++)
            {
                if (SudokuNowList[i] != 0 && SudokuNowList[i] != SudokuAnswerList[i])
                {
                    wrongCells.Add(i);
                }
            }
            if (wrongCells.Count > 0)
            {
                Black_Panel.gameObject.SetActive(true);
                for (int i = 0; i < 81; i++)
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
            for (int i = 0; i < 81; i++)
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
