using System;
using System.Collections.Generic;
using UIFrameWork;
using DG.Tweening;
using UIManager = UIFrameWork.UIManager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Diagonal variant of the 81-cell board: cell index is row * 9 + column, and the nine cells on
/// each diagonal count as a unit besides rows, columns and 3x3 boxes. Main-diagonal cells are the
/// multiples of 10 (0, 10, … 80). Anti-diagonal cells are (r + 1) * 8 for r = 0..8, that is 8, 16,
/// … 72. That is why the code tests "% 8 == 0" together with "&gt; 0 &amp;&amp; &lt; 80".
/// </summary>
public class Sudoku_Checkerboard_Diagonal : Sudoku_Checkerboard
{
    /// <summary>
    /// Button on the error overlay; its listener clears the cells that onAI collected in errorlist.
    /// </summary>
    private Button yingyong = null;
    /// <summary>
    /// Public, but Awake replaces it with the material of the DiagonalLine1 image, so an Inspector
    /// value does not survive.
    /// </summary>
    public Material XLine_m1;
    public Material XLine_m2;
    /// <summary>
    /// Binds cached scene children by path. Child order under each "Sudoku_Num" node must follow
    /// the board index, because child i becomes cell i and gets id i.
    /// </summary>
    void Awake()
    {
        this.Tips_Kuang = UnityHelper.Find(base.transform, "Tips_Kuang");
        Sudoku_Checkerboard_Dwon = UnityHelper.Find(base.transform, "Sudoku_Checkerboard_Down");
        Sudoku_Checkerboard_Pause = UnityHelper.Find(base.transform, "Sudoku_Checkerboard_Pause");
        Black_Panel = UnityHelper.Find(base.transform, "Black_Panel").GetComponent<Image>();
        for (int i = 0; i < 81; i++)
        {
            // The same child index is used for the playing cells and for the overlay cells, so
            // grid_Tips[i] mirrors grid_Button[i].
            grid_Button[i] = UnityHelper.Find(Sudoku_Checkerboard_Dwon, "Sudoku_Num").GetChild(i).GetComponent<Grid_Button>();
            grid_Button[i].id = i;
            grid_Tips[i] = UnityHelper.Find(Black_Panel.transform, "Sudoku_Checkerboard_Up/Sudoku_Num").GetChild(i).GetComponent<Grid_Tips>();
            grid_Tips[i].id = i;
        }
        this.XLine_m1 = UnityHelper.Find(base.transform, "DiagonalLine1").GetComponent<Image>().material;
        this.XLine_m2 = UnityHelper.Find(base.transform, "DiagonalLine2").GetComponent<Image>().material;
        yingyong = UnityHelper.Find(Black_Panel.transform, "Tips_Kuang/Tips_ButtonDown").GetComponent<Button>();
        // Runs when the overlay's confirm button is pressed. It relies on errorlist being
        // non-empty, as onAI leaves it when it opens the panel; errorlist[0] is read at the end.
        yingyong.onClick.AddListener(() =>
        {
            Black_Panel.gameObject.SetActive(false);
            //记录撤销动作
            Recall_Step a = new Recall_Step();
            // Every wrong cell is snapshotted before it is emptied, so a single undo step restores
            // all of them together. Clearing first would record empty cells and make the undo a
            // no-op.
            for (int i = 0; i < errorlist.Count; i++)
            {
                Recall_Date rd = GetOneRecallDate(errorlist[i]);
                a.Recall_Date_List.Add(rd);

                grid_Button[errorlist[i]].Num.text = "";
                SudokuNowList[errorlist[i]] = 0;
            }
            // The step is pushed even though its cells were already changed; the snapshots hold
            // the earlier values, which is what undo needs.
            a.time = (int)Global_Data.Instance.GameTimeIndex;
            Global_Data.Instance.Recall_Date_Step.Push(a);

            // The save is skipped when no answer record is loaded, while the board change itself
            // still stands.
            if (nowAswer != null)
            {
                nowAswer.data = GetRecall_Data();
                nowAswer.final_data = GetFinal_Data();
                // association_data is refreshed only when isVisual is false; otherwise the stored
                // value keeps whatever it held before.
                if (!isVisual)
                {
                    nowAswer.association_data = GetAssociation_Data();
                }
                Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
                Global_Data.Instance.SaveAnswerDB(nowAswer);
            }
            // Moves the selection to the first cleared cell, which also sets the row, column and
            // box fields that later writes depend on.
            onTouchGridButton(errorlist[0]);
            AutoKeyBoard(false);

        });
    }
    /// <summary>
    /// Re-subscribes to cell taps each time the board is shown and repaints the current selection,
    /// so highlights match state changed while it was hidden.
    /// </summary>
    void OnEnable()
    {
        EventCenter.AddListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);
        onTouchGridButton(now_Select);

    }
    /// <summary>
    /// Unsubscribes so a hidden or destroyed board no longer reacts to GIRD_BUTTON events.
    /// </summary>
    void OnDisable()
    {
        EventCenter.RemoveListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);
    }
    /// <summary>
    /// Shared between onAI, which fills it with indices of wrong entries, and the overlay button
    /// listener, which clears those cells.
    /// </summary>
    List<int> errorlist = new List<int>();
    /// <summary>
    /// Selects a cell and repaints all 81 cells: the selection, its row, column, box and any
    /// diagonal it is on, plus cells holding the same digit. It also stores the row (Last_green_A),
    /// column (Last_green_B) and box origin (xStart, yStart). WriteGrid, isInputError,
    /// FinishColorAni and AutoWipeCandidateLogic read these stored values, so this must run for a
    /// cell before those calls act on it.
    /// </summary>
    public void onTouchGridButton(int wharButton)
    {
        now_Select = wharButton;
        // The first pass resets every cell to the default tint. Locked cells are multiplied by
        // (0.5, 0.5, 0.5, 1), which halves RGB and keeps alpha.
        for (int i = 0; i < 81; i++)
        {
            if (grid_Button[i].colorAniLock)
            {
                grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.DEFAULT) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
            }
            else
            {
                grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.DEFAULT) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
            }


            // Pencil-mark tinting: all visible marks go back to the normal color. Then, if the
            // selected cell holds digit d, the visible mark d in other cells is recolored.
            // Example: the selection holds 5, so Candidate_Num[4] is the mark that changes.
            if (Global_Data.Instance.isCandidateColor)
            {
                if (!grid_Button[i].isAnswer && grid_Button[i].isCandidate)
                {
                    for (int yy = 0; yy < 9; yy++)
                    {
                        if (grid_Button[i].Candidate_Num[yy].color.a != 0)
                        {
                            grid_Button[i].Candidate_Num[yy].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }

                // The now_Select >= 0 test must come first, because SudokuNowList[-1] would throw
                // when nothing is selected.
                if (now_Select >= 0 && SudokuNowList[now_Select] > 0 && !grid_Button[i].isAnswer && grid_Button[i].isCandidate &&
                 grid_Button[i].Candidate_Num[SudokuNowList[now_Select] - 1].color.a != 0 && grid_Button[i].Candidate_Num[SudokuNowList[now_Select] - 1].color.a != 0)
                    grid_Button[i].Candidate_Num[SudokuNowList[now_Select] - 1].color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);

            }
        }
        // With no selection, or once the puzzle is solved, only the reset above is applied and no
        // unit highlighting follows.
        if (now_Select == -1 || isFullAndWin)
        {
            return;
        }
        // Example: cell 23 gives row 2 and column 5, so the box starts at row 0, column 3. Cell 40
        // gives row 4, column 4 and box origin (3, 3).
        Last_green_A = wharButton / 9;
        Last_green_B = wharButton % 9;
        xStart = Last_green_A / 3 * 3;
        yStart = Last_green_B / 3 * 3;

        // Unit highlighting always applies in user_model; otherwise it depends on the isShowColor
        // setting.
        if (Global_Data.Instance.user_model || (!Global_Data.Instance.user_model && Global_Data.Instance.isShowColor))
        {//九宫格明亮
            for (int i = xStart; i < xStart + 3; i++)
            {
                for (int j = yStart; j < yStart + 3; j++)
                {
                    // The selected cell is skipped here because it is painted PITCH_ON at the end.
                    if (i != Last_green_A || j != Last_green_B)
                    {
                        // While a flash tween runs (colorAniLock), the new color goes to
                        // Finalcolor, which the tween's completion callback writes back. Writing
                        // MyImage.color directly would be overwritten by the running tween.
                        if (grid_Button[i * 9 + j].colorAniLock)
                        {
                            grid_Button[i * 9 + j].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[i * 9 + j].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                        }
                        else
                        {
                            grid_Button[i * 9 + j].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[i * 9 + j].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                        }
                    }
                }
            }
            //行列明亮
            for (int i = 0; i < 9; i++)
            {
                // The row cells are Last_green_A * 9 + i and the column cells are i * 9 +
                // Last_green_B. This pass also repaints the selected cell, which the final
                // PITCH_ON write then covers.
                if (grid_Button[Last_green_A * 9 + i].colorAniLock)
                {
                    grid_Button[Last_green_A * 9 + i].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[Last_green_A * 9 + i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                }
                else
                {
                    grid_Button[Last_green_A * 9 + i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[Last_green_A * 9 + i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                }
                if (grid_Button[i * 9 + Last_green_B].colorAniLock)
                {
                    grid_Button[i * 9 + Last_green_B].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[i * 9 + Last_green_B].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                }
                else
                {
                    grid_Button[i * 9 + Last_green_B].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[i * 9 + Last_green_B].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                }
            }
            // The selection lies on the main diagonal, so cells 0, 10, … 80 other than itself are
            // highlighted too.
            if (now_Select % 10 == 0)
            {
                for (int i = 0; i < 9; i++)
                {
                    if (i * 10 != now_Select)
                    {
                        if (grid_Button[i * 10].colorAniLock)
                        {
                            grid_Button[i * 10].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[Last_green_A * 9 + i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                        }
                        else
                        {
                            grid_Button[i * 10].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[Last_green_A * 9 + i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                        }
                    }
                }
            }

            // Anti-diagonal selections (8, 16, … 72) highlight cells (i + 1) * 8. Cell 40 passes
            // both this test and the main-diagonal test, so it lights both diagonals.
            if (now_Select % 8 == 0 && now_Select > 0 && now_Select < 80)
            {
                for (int i = 0; i < 9; i++)
                {
                    if ((i + 1) * 8 != now_Select)
                    {
                        if (grid_Button[(i + 1) * 8].colorAniLock)
                        {
                            grid_Button[(i + 1) * 8].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[Last_green_A * 9 + i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                        }
                        else
                        {
                            grid_Button[(i + 1) * 8].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[Last_green_A * 9 + i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                        }
                    }
                }
            }
        }


        // Same-digit display always applies in user_model; otherwise it depends on isIdenticalNum.
        // When the selected cell is empty its text is "", so the non-empty test excludes every
        // cell.
        if (Global_Data.Instance.user_model || (!Global_Data.Instance.user_model && Global_Data.Instance.isIdenticalNum))
        {
            //显示相同数字
            for (int i = 0; i < 81; i++)
            {
                if (i != wharButton && grid_Button[i].Num.text != "" && grid_Button[i].Num.text == grid_Button[wharButton].Num.text)
                {
                    // Cells already flagged as errors keep their color here. A running flash is
                    // killed first, so its yoyo does not paint over the new tint.
                    if (!grid_Button[i].isError)
                    {
                        if (grid_Button[i].colorAniLock)
                        {
                            grid_Button[i].colorAniLock = false;
                            grid_Button[i].AniTween.Kill();
                        }
                        grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ALIKE) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                    }

                    // A same digit in the selection's box, row or column is a conflict and is
                    // painted PITCH_ERROR, which overrides the PITCH_ALIKE tint set just before.
                    // Diagonal matches are not tested here and keep PITCH_ALIKE.
                    if (i / 9 / 3 * 3 == xStart && i % 9 / 3 * 3 == yStart)
                    {
                        if (grid_Button[i].colorAniLock)
                        {
                            grid_Button[i].colorAniLock = false;
                            grid_Button[i].AniTween.Kill();
                        }
                        grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ERROR) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));

                    }
                    if (grid_Button[i].id / 9 == grid_Button[wharButton].id / 9 || grid_Button[i].id % 9 == grid_Button[wharButton].id % 9)
                    {
                        if (grid_Button[i].colorAniLock)
                        {
                            grid_Button[i].colorAniLock = false;
                            grid_Button[i].AniTween.Kill();
                        }
                        grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ERROR) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                    }
                }
            }

        }

        // The selected cell gets PITCH_ON without the lock dimming, again through Finalcolor if a
        // tween owns the image.
        if (grid_Button[wharButton].colorAniLock)
        {
            grid_Button[wharButton].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ON);
        }
        else
        {
            grid_Button[wharButton].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON);
        }
        // Lets the keyboard refresh its indicators for the new selection.
        EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
    }
    /// <summary>
    /// 获取单个格子数据
    /// </summary>
    /// <param name="where"></param>
    /// <returns></returns>
    public Recall_Date GetOneRecallDate(int where)
    {
        // Builds an undo snapshot of one cell from its current state: index, value in
        // SudokuNowList, error flag and pencil marks.
        Recall_Date rd = new Recall_Date();
        rd.where = (byte)grid_Button[where].id;
        rd.Num = (byte)SudokuNowList[where];
        rd.isError = (byte)(grid_Button[where].isError ? 1 : 0);

        // Pencil marks are packed into two bytes: digits 1 to 8 become bits 0 to 7 of the first
        // byte, and digit 9 becomes bit 0 of the second byte. Example: marks 1, 3 and 9 give first
        // byte 1 + 4 = 5 and second byte 1.
        byte[] _candidate = new byte[2];
        byte b = 1;
        for (int i = 0; i < 8; i++)
        {
            if (grid_Button[where].CandidateShow[i])
            {
                _candidate[0] |= b;
            }
            b *= 2;
        }
        if (grid_Button[where].CandidateShow[8])
        {
            _candidate[1] |= (byte)(1);
        }
        // CandidateColor conflict flags are not stored in the snapshot; only visibility is.
        rd.Candidate = _candidate;
        return rd;
    }
    /// <summary>
    /// 记录多个格子的撤销数据并保存
    /// </summary>
    /// <param name="data">格子数据</param>
    /// <param name="isChange">是否为变更</param>
    public void WriteGrids(Dictionary<int, List<Vector2Int>> data, bool isChange)
    {
        // Pushes one undo step holding a snapshot of every dictionary key, then saves. Only the
        // keys are read; the Vector2Int lists are not used here. Snapshots reflect the cells as
        // they are when this is called.
        Recall_Step a = new Recall_Step();
        // An empty dictionary still pushes a step, with no snapshots.
        foreach (var item in data)
        {
            int where = item.Key;
            Recall_Date rd = GetOneRecallDate(where);
            a.Recall_Date_List.Add(rd);
        }
        a.time = (int)Global_Data.Instance.GameTimeIndex;
        a.isChange = isChange;
        Global_Data.Instance.Recall_Date_Step.Push(a);
        // nowAswer is used without a null check, so an answer record must be loaded before
        // calling.
        nowAswer.data = GetRecall_Data();
        nowAswer.final_data = GetFinal_Data();
        Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
        Global_Data.Instance.SaveAnswerDB(nowAswer);
        EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
    }
    /// <summary>
    /// 写入数独
    /// </summary>
    /// <param name="what">写入的内容</param>
    /// <param name="isCandidate">是否候选数模式</param>
    public void WriteGrid(int what, bool isCandidate)
    {
        // Given puzzle cells (isAnswer) cannot be edited, and no undo step is created for them.
        if (grid_Button[now_Select].isAnswer)
            return;
        // One undo step collects snapshots of the edited cell and, through AutoWipeCandidateLogic,
        // of every peer whose mark is removed. Undo then reverts all of them together.
        Recall_Step a = new Recall_Step();

        // A value of 0 means erase; 1 to 9 are digits, used as what - 1 for the pencil-mark
        // arrays.
        if (what == 0)
        {//清空格子
            // Erasing a cell with no digit and not in pencil mode changes nothing, so the method
            // returns without pushing an undo step.
            if (string.IsNullOrEmpty(grid_Button[now_Select].Num.text) && !grid_Button[now_Select].isCandidate)
                return;
            // The snapshot is taken before Clear so the erased digit or marks can be restored.
            Recall_Date rd = GetOneRecallDate(now_Select);
            a.Recall_Date_List.Add(rd);
            a.time = (int)Global_Data.Instance.GameTimeIndex;
            Global_Data.Instance.Recall_Date_Step.Push(a);
            // This branch saves and returns on its own, so the common save at the end is not
            // reached from here.
            grid_Button[now_Select].Clear();
            SudokuNowList[now_Select] = 0;
            nowAswer.data = GetRecall_Data();
            nowAswer.final_data = GetFinal_Data();
            Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
            Global_Data.Instance.SaveAnswerDB(nowAswer);
            AutoKeyBoard(false);
            onTouchGridButton(now_Select);
            return;
        }
        // Pencil-mark mode toggles one mark in the selected cell.
        if (isCandidate)
        {//候选数模式
            // A new mark is refused when the digit is already placed in a box, row, column or
            // diagonal peer. isInputCandidateError shakes the peers that hold it. Removing an
            // existing mark is never blocked, because the first test requires the mark to be
            // absent.
            if (!grid_Button[now_Select].CandidateShow[what - 1] && isInputCandidateError(what.ToString()) && Global_Data.Instance.isAutoCandidateError)
            {
                EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
                return;
            }
            // A snapshot is added only when this digit is not flagged as conflicting. Toggling a
            // flagged mark adds none, so the step may stay empty and is then not pushed.
            if (grid_Button[now_Select].CandidateColor[what - 1] == 0)
            {
                Recall_Date rd = GetOneRecallDate(now_Select);
                a.Recall_Date_List.Add(rd);
            }


            // Entering pencil mode drops any placed digit, both the text and the value in
            // SudokuNowList.
            if (!grid_Button[now_Select].isCandidate)
            {
                grid_Button[now_Select].isCandidate = true;
                grid_Button[now_Select].Num.text = "";
                SudokuNowList[now_Select] = 0;
            }
            // touchCandidate is given the zero-based digit index.
            grid_Button[now_Select].touchCandidate((int)(what - 1));
            EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
        }
        else
        {//正常模式
            // Normal mode places or removes a digit. The snapshot comes first so undo restores the
            // previous content, including marks that are about to be overwritten.
            Recall_Date rd = GetOneRecallDate(now_Select);
            a.Recall_Date_List.Add(rd);

            // The old text is read before Clear runs, since Clear may reset it. It decides below
            // whether this press removes the digit.
            string _beFour = grid_Button[now_Select].Num.text;
            if (grid_Button[now_Select].isCandidate)
            {//有候选数，覆盖
                grid_Button[now_Select].isCandidate = false;
                grid_Button[now_Select].Clear();
                Debuger.Log("覆盖候选数");
            }
            // Pressing the digit the cell already shows removes it. Example: the cell shows "7"
            // and 7 is pressed, so the cell becomes empty, its value becomes 0 and its error flag
            // is reset.
            if (_beFour.Equals(what.ToString()))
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

            // Because && binds tighter than ||, this branch runs when user_model and
            // isErrorRestrict are both off, or in the hour challenge, or in either war-game mode.
            // In these modes an entry is never marked wrong; it is painted as correct and only a
            // full solve is checked.
            if (!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict || AnswerType.HOUR_CHALLENGE == nowAswer.AnswerType || Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
            {
                //操作自动结果错误
                grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                // WhetherVictory's result is stored in isFullAndWin, which also stops
                // onTouchGridButton from highlighting units afterwards.
                isFullAndWin = WhetherVictory();
                if (isFullAndWin)
                {//完成并且胜利
                    //means happy finish the Sudoku
                    MusicManager.instance.playEffect("finish");
                    // Win flash runs row by row: the delay is (i / 9) * 0.1 s, so row 0 starts at
                    // once and row 8 at 0.8 s. Each cell goes to FINISH_COLOR in 0.2 s and back in
                    // 0.2 s because of the two Yoyo loops.
                    for (int i = 0; i < 81; i++)
                    {
                        int ii = i;
                        grid_Button[ii].colorAniLock = true;
                        // ii is a per-iteration copy so each callback refers to its own cell. Cell
                        // 80 is in the last row to start and sets isFullAndWinAniFinish when it
                        // completes.
                        grid_Button[ii].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay((i / 9) * 0.1f).OnComplete(new TweenCallback(() =>
                        {
                            grid_Button[ii].colorAniLock = false;
                            if (ii == 80) isFullAndWinAniFinish = true;
                        }));
                    }
                }
                else
                {
                    // A full board that WhetherVictory rejects means some unit holds a repeated
                    // digit, and the tip tells the player it cannot be submitted.
                    bool isHave = true;
                    for (int i = 0; i < 81; i++)
                    {
                        if (SudokuNowList[i] == 0)
                        {
                            isHave = false;
                            break;
                        }
                    }
                    // The tip is shown only when no cell is empty; a partly filled board just gets
                    // the unit flash check below.
                    if (isHave)
                    {
                        UIManager.instance.ShowTips("系统检测某单元存在相同数字，无法提交");
                    }
                    //check finish or victory
                    FinishColorAni();
                }
                // The confirmation sound plays in this branch for both wins and non-wins.
                MusicManager.instance.playEffect("yes");
            }
            else
            {
                //为错误画上标记
                isInputError();
            }

            // Peer pencil marks are removed only for a digit that was actually placed and not
            // judged wrong, so an error does not erase valid marks.
            if (SudokuNowList[now_Select] > 0 && !grid_Button[now_Select].isError)
            {
                // The list is passed by ref into the current step, so peer snapshots are undone
                // together with this entry.
                AutoWipeCandidateLogic(what, ref a.Recall_Date_List);
            }

            // Repaints with the new digit, so same-digit and conflict highlights update
            // immediately.
            onTouchGridButton(now_Select);
            AutoKeyBoard(false);
        }
        // Every path that reaches here saves the board, including the pencil-mark path, and
        // pushes the step when it holds at least one snapshot.
        a.time = (int)Global_Data.Instance.GameTimeIndex;
        if (a.Recall_Date_List.Count > 0)
        {
            Global_Data.Instance.Recall_Date_Step.Push(a);
        }
        nowAswer.data = GetRecall_Data();
        nowAswer.final_data = GetFinal_Data();
        Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
        Global_Data.Instance.SaveAnswerDB(nowAswer);
    }
    /// <summary>
    /// 生成DB中final_data字段，用格式化后的字符串
    /// </summary>
    /// <returns>The final_ data.</returns>
    public string GetFinal_Data()
    {
        // Serialises every non-given cell that holds a digit or is in pencil mode as
        // "id:text:error:pencil:byte0!byte1-flags", joined by commas. Example: cell 12 holding 5
        // gives "12:5:0:0:0!0-000000000"; cell 3 in pencil mode with marks 2 and 9 gives
        // "3::0:1:2!1-000000000".
        string _final = "";
        // Counts written entries, only to decide whether a comma separator is needed.
        int noAnswerCount = 0;
        for (int i = 0; i < 81; i++)
        {
            // Given cells are left out; Analysis_History rewrites only the cells listed here and
            // leaves the rest as they are.
            if (!grid_Button[i].isAnswer)
            {
                if (!string.IsNullOrEmpty(grid_Button[i].Num.text) || grid_Button[i].isCandidate)
                {
                    if (noAnswerCount > 0)
                    {
                        _final += ",";
                    }
                    _final += grid_Button[i].id + ":";
                    _final += grid_Button[i].Num.text + ":";
                    _final += (grid_Button[i].isError ? 1 : 0) + ":";
                    _final += (grid_Button[i].isCandidate ? 1 : 0) + ":";
                    // Same two-byte packing as GetOneRecallDate: marks 1 to 8 in bits of the first
                    // byte, mark 9 in bit 0 of the second.
                    byte[] candidate = new byte[2];
                    byte b = 1;
                    for (int ii = 0; ii < 8; ii++)
                    {
                        if (grid_Button[i].CandidateShow[ii])
                        {
                            candidate[0] |= b;
                        }
                        b *= 2;
                    }
                    if (grid_Button[i].CandidateShow[8])
                    {
                        candidate[1] |= (byte)(1);
                    }

                    // Nine CandidateColor flags, one character each. Analysis_History reads
                    // exactly one character per flag, so each flag must stay a single digit.
                    string c = "";
                    for (int ii = 0; ii < 9; ii++)
                    {
                        c += grid_Button[i].CandidateColor[ii];
                    }

                    _final += candidate[0] + "!" + candidate[1] + "-" + c;

                    noAnswerCount++;
                }
            }
        }
        return _final;
    }
    /// <summary>
    /// 获取撤销信息字符串
    /// </summary>
    /// <returns>The recall_ data.</returns>
    public string GetRecall_Data()
    {
        // Serialises the whole undo history. Each step is "time#where-num-error-byte0!byte1…",
        // with "#1" appended when isChange is set; steps are joined by commas.
        string titleData = "";
        int jj = 0;
        // Analysis_History pushes the entries back from last to first, so the first entry written
        // here ends on top. The enumeration order must therefore be newest first for undo order to
        // survive a reload.
        foreach (Recall_Step rs in Global_Data.Instance.Recall_Date_Step)
        {
            // The first step differs only in having no leading comma.
            if (jj == 0)
            {
                titleData += rs.time;
                for (int i = 0; i < rs.Recall_Date_List.Count; i++)
                {
                    titleData += "#" + rs.Recall_Date_List[i].where + "-" + rs.Recall_Date_List[i].Num + "-" + rs.Recall_Date_List[i].isError + "-" + rs.Recall_Date_List[i].Candidate[0] + "!" + rs.Recall_Date_List[i].Candidate[1];
                }
                // The "#1" marker has no '-', which is how Analysis_History tells it apart from a
                // cell snapshot.
                if (rs.isChange)
                    titleData += "#1";
            }
            else
            {
                titleData += "," + rs.time;
                for (int i = 0; i < rs.Recall_Date_List.Count; i++)
                {
                    titleData += "#" + rs.Recall_Date_List[i].where + "-" + rs.Recall_Date_List[i].Num + "-" + rs.Recall_Date_List[i].isError + "-" + rs.Recall_Date_List[i].Candidate[0] + "!" + rs.Recall_Date_List[i].Candidate[1];
                }
                if (rs.isChange)
                    titleData += "#1";
            }
            jj++;
        }
        return titleData;
    }
    /// <summary>
    /// 格式化写入错误以及判断胜利
    /// </summary>
    public void isInputError()
    {
        // Empty cells are not judged and keep their current error flag.
        if (SudokuNowList[now_Select] == 0)
            return;

        // The flag is recomputed from scratch on every call, so clearing a conflict elsewhere and
        // re-entering can turn an entry back to correct.
        grid_Button[now_Select].isError = false;
        // With isAutoInputError off, an entry is wrong only when it repeats a digit in its box,
        // row, column or diagonal. With it on, the entry is compared against the solution below.
        if (!Global_Data.Instance.isAutoInputError)
        {
            //判断行列对角线
            grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
            // xStart and yStart describe the selected cell's box only if onTouchGridButton ran for
            // now_Select before this call.
            for (int i = 0; i < 81; i++)
            {
                // Cell texts are single digits or empty, so Contains acts as equality here; an
                // empty text never contains a digit.
                if (grid_Button[i].Num.text.Contains(grid_Button[now_Select].Num.text) && i != now_Select)
                {
                    // The box test comes before the row/column test, and the first conflict found
                    // ends the loop.
                    if (i / 9 / 3 * 3 == xStart && i % 9 / 3 * 3 == yStart)
                    {
                        grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                        grid_Button[now_Select].isError = true;
                        EventCenter.Broadcast(eEventType.ERROR_NUM);

                        Debuger.Log(i);
                        break;
                    }
                    if (grid_Button[i].id / 9 == grid_Button[now_Select].id / 9 || grid_Button[i].id % 9 == grid_Button[now_Select].id % 9)
                    {
                        grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                        grid_Button[now_Select].isError = true;
                        EventCenter.Broadcast(eEventType.ERROR_NUM);
                        Debuger.Log(i);
                        break;
                    }
                }
            }
            //主斜线
            if (now_Select % 10 == 0)
            {
                // Main-diagonal check, run only when the selected cell is on it; it can flag the
                // entry even when the box, row and column passed.
                for (int i = 0; i < 9; i++)
                {
                    if (grid_Button[i * 10].Num.text.Contains(grid_Button[now_Select].Num.text) && i * 10 != now_Select)
                    {
                        grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                        grid_Button[now_Select].isError = true;
                        EventCenter.Broadcast(eEventType.ERROR_NUM);
                        Debuger.Log(i);
                        break;
                    }
                }
            }
            //副斜线
            if (now_Select % 8 == 0 && now_Select > 0 && now_Select < 80)
            {
                // Anti-diagonal check over cells (i + 1) * 8, run only for selections 8 to 72
                // divisible by 8.
                for (int i = 0; i < 9; i++)
                {
                    if (grid_Button[(i + 1) * 8].Num.text.Contains(grid_Button[now_Select].Num.text) && (i + 1) * 8 != now_Select)
                    {
                        grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                        grid_Button[now_Select].isError = true;
                        EventCenter.Broadcast(eEventType.ERROR_NUM);
                        Debuger.Log(i);
                        break;
                    }
                }
            }
        }
        // An entry that survived the rule checks still counts as wrong in auto-error mode if it
        // differs from SudokuAnswerList.
        if (!grid_Button[now_Select].isError)
        {
            if (Global_Data.Instance.isAutoInputError && grid_Button[now_Select].Num.text != SudokuAnswerList[now_Select].ToString())
            {
                grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                grid_Button[now_Select].isError = true;
                EventCenter.Broadcast(eEventType.ERROR_NUM);
            }
            else
            {
                // A correct entry plays the confirmation sound and then checks for a full solve.
                grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                grid_Button[now_Select].isError = false;
                MusicManager.instance.playEffect("yes");
                isFullAndWin = WhetherVictory();
                if (isFullAndWin)
                {//完成并且胜利
                    //means happy finish the Sudoku
                    MusicManager.instance.playEffect("finish");
                    // Same row-staggered win flash as in WriteGrid. The early return skips
                    // FinishColorAni, because the whole board is already flashing.
                    for (int i = 0; i < 81; i++)
                    {
                        int ii = i;
                        grid_Button[ii].colorAniLock = true;
                        // Delay is (i / 9) * 0.1 s; each cell's callback releases its own
                        // colorAniLock.
                        grid_Button[ii].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay((i / 9) * 0.1f).OnComplete(new TweenCallback(() =>
                        {
                            grid_Button[ii].colorAniLock = false;
                            if (ii == 80) isFullAndWinAniFinish = true;
                        }));
                    }
                    return;
                }
                //check finish or victory
                FinishColorAni();
            }
        }
    }
    public void FinishColorAni()
    {
        // Flashes each unit through the selected cell that is completely filled with no flagged
        // errors. This checks emptiness and error flags only, not the solution. When ShowAnimation
        // is off it does nothing.
        if (!Global_Data.Instance.ShowAnimation)
            return;

        //0 xStart*9+yStart
        //1 xStart * 9+yStart +1
        //2 xStart * 9+yStart +2
        //3 (xStart + 1) * 9+yStart
        //4 (xStart + 1) * 9+yStart +1
        //5 (xStart + 1) * 9 +yStart+2
        //6 (xStart + 2) * 9+yStart 
        //7 (xStart + 2) * 9 +yStart+1
        //8 (xStart + 2) * 9 +yStart+2

        int index = xStart * 9 + yStart;

        // Box check. A single empty or flagged cell cancels the box flash.
        bool isNotError = true;
        for (int i = 0; i < 9; i++)
        {
            // Maps i = 0..8 to the box cells row by row. Example: box origin (3, 6) gives index
            // 33, and i = 4 gives 33 + 9 + 1 = 43, which is row 4, column 7.
            int n = index + i / 3 * 9 + (i % 3);
            if (grid_Button[n].isError || string.IsNullOrEmpty(grid_Button[n].Num.text))
            {
                isNotError = false;
                break;
            }
        }
        if (isNotError)
        {
            for (int i = 0; i < 9; i++)
            {
                int ii = index + i / 3 * 9 + (i % 3);
                // Cells already flashing are skipped. Restarting them would save the mid-flash
                // color as Finalcolor and restore that instead of the real tint.
                if (!grid_Button[ii].colorAniLock)
                {
                    grid_Button[ii].colorAniLock = true;
                    // The current tint is saved so the completion callback can restore it.
                    // onTouchGridButton writes to Finalcolor while the lock is held, so a
                    // re-selection during the flash still takes effect.
                    grid_Button[ii].Finalcolor = grid_Button[ii].MyImage.color;
                    // Delays of i * 0.05 s stagger the nine cells, so the last one starts at 0.4
                    // s. The tween is kept in AniTween so onTouchGridButton can kill it.
                    grid_Button[ii].AniTween = grid_Button[ii].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(new TweenCallback(() =>
                        {
                            grid_Button[ii].colorAniLock = false;
                            grid_Button[ii].MyImage.color = grid_Button[ii].Finalcolor;
                        }));
                }
            }
        }
        // Row check, over now_Select / 9 * 9 + i. Example: selection 23 gives cells 18 to 26.
        bool isNotError_1 = true;
        for (int i = 0; i < 9; i++)
        {
            int n = (now_Select) / 9 * 9 + i;
            if (grid_Button[n].isError || string.IsNullOrEmpty(grid_Button[n].Num.text))
            {
                isNotError_1 = false;
                break;
            }
        }
        if (isNotError_1)
        {
            for (int i = 0; i < 9; i++)
            {
                int ii = (now_Select) / 9 * 9 + i;
                if (!grid_Button[ii].colorAniLock)
                {
                    grid_Button[ii].colorAniLock = true;
                    grid_Button[ii].Finalcolor = grid_Button[ii].MyImage.color;
                    grid_Button[ii].AniTween = grid_Button[ii].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(new TweenCallback(() =>
                    {
                        grid_Button[ii].colorAniLock = false;
                        grid_Button[ii].MyImage.color = grid_Button[ii].Finalcolor;
                    }));
                }
            }
        }

        // Column check, over now_Select % 9 + i * 9. Example: selection 23 gives cells 5, 14, …
        // 77.
        bool isNotError_2 = true;
        for (int i = 0; i < 9; i++)
        {
            int n = (now_Select) % 9 + i * 9;
            if (grid_Button[n].isError || string.IsNullOrEmpty(grid_Button[n].Num.text))
            {
                isNotError_2 = false;
                break;
            }
        }
        if (isNotError_2)
        {
            for (int i = 0; i < 9; i++)
            {
                int ii = (now_Select) % 9 + i * 9;
                if (!grid_Button[ii].colorAniLock)
                {
                    grid_Button[ii].colorAniLock = true;
                    grid_Button[ii].Finalcolor = grid_Button[ii].MyImage.color;
                    grid_Button[ii].AniTween = grid_Button[ii].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(new TweenCallback(() =>
                    {
                        grid_Button[ii].colorAniLock = false;
                        grid_Button[ii].MyImage.color = grid_Button[ii].Finalcolor;
                    }));
                }
            }
        }
        //主斜线
        if (now_Select % 10 == 0)
        {
            bool isNotError_3 = true;
            for (int i = 0; i < 9; i++)
            {
                // Main-diagonal check over cells 0, 10, … 80, run only when the selected cell is
                // on that diagonal.
                int n = i * 10;
                if (grid_Button[n].isError || string.IsNullOrEmpty(grid_Button[n].Num.text))
                {
                    isNotError_3 = false;
                    break;
                }
            }
            if (isNotError_3)
            {
                for (int i = 0; i < 9; i++)
                {
                    int ii = i * 10;
                    if (!grid_Button[ii].colorAniLock)
                    {
                        grid_Button[ii].colorAniLock = true;
                        grid_Button[ii].Finalcolor = grid_Button[ii].MyImage.color;
                        grid_Button[ii].AniTween = grid_Button[ii].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(new TweenCallback(() =>
                        {
                            grid_Button[ii].colorAniLock = false;
                            grid_Button[ii].MyImage.color = grid_Button[ii].Finalcolor;
                        }));
                    }
                }
            }
        }

        //副斜线
        if (now_Select % 8 == 0 && now_Select > 0 && now_Select < 80)
        {
            bool isNotError_4 = true;
            for (int i = 0; i < 9; i++)
            {
                // Anti-diagonal check over cells 8, 16, … 72, run only for selections on that
                // diagonal.
                int n = (i + 1) * 8;
                if (grid_Button[n].isError || string.IsNullOrEmpty(grid_Button[n].Num.text))
                {
                    isNotError_4 = false;
                    break;
                }
            }
            if (isNotError_4)
            {
                for (int i = 0; i < 9; i++)
                {
                    int ii = (i + 1) * 8;
                    if (!grid_Button[ii].colorAniLock)
                    {
                        grid_Button[ii].colorAniLock = true;
                        grid_Button[ii].Finalcolor = grid_Button[ii].MyImage.color;
                        grid_Button[ii].AniTween = grid_Button[ii].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(new TweenCallback(() =>
                        {
                            grid_Button[ii].colorAniLock = false;
                            grid_Button[ii].MyImage.color = grid_Button[ii].Finalcolor;
                        }));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns true when Num is already placed in any box, row, column or diagonal peer of the
    /// selected cell. Each matching peer shakes as feedback. With isAutoCandidateError off it
    /// always returns false and shakes nothing.
    /// </summary>
    public bool isInputCandidateError(string Num)
    {
        bool isError = false;
        // Box and row/column tests read xStart and yStart, so the selection must have been set
        // through onTouchGridButton first.
        if (Global_Data.Instance.isAutoCandidateError)
        {
            for (int i = 0; i < 81; i++)
            {
                // Equals is an exact comparison, so empty cells and the selected cell itself never
                // match.
                if (grid_Button[i].Num.text.Equals(Num) && i != now_Select)
                {
                    // Every match is checked rather than stopping at the first, so all conflicting
                    // peers shake.
                    if (i / 9 / 3 * 3 == xStart && i % 9 / 3 * 3 == yStart)
                    {
                        isError = true;
                        grid_Button[i].Shake_Effect();
                    }
                    if (grid_Button[i].id / 9 == grid_Button[now_Select].id / 9 || grid_Button[i].id % 9 == grid_Button[now_Select].id % 9)
                    {
                        isError = true;
                        grid_Button[i].Shake_Effect();
                    }
                }
            }
            // Main-diagonal peers are checked only when the selected cell is a multiple of 10.
            if (now_Select % 10 == 0)
            {
                for (int i = 0; i < 9; i++)
                {
                    if (grid_Button[i * 10].Num.text.Equals(Num) && i * 10 != now_Select)
                    {
                        isError = true;
                        grid_Button[i * 10].Shake_Effect();
                    }
                }
            }
            // Anti-diagonal peers are checked only for selections 8 to 72 divisible by 8.
            if (now_Select % 8 == 0 && now_Select > 0 && now_Select < 80)
            {
                for (int i = 0; i < 9; i++)
                {
                    if (grid_Button[(i + 1) * 8].Num.text.Equals(Num) && (i + 1) * 8 != now_Select)
                    {
                        isError = true;
                        grid_Button[(i + 1) * 8].Shake_Effect();
                    }
                }
            }
        }
        // Callers use this result to refuse a new pencil mark.
        return isError;
    }
    /// <summary>
    /// After a digit is placed in the selected cell, removes that digit's pencil mark from peers.
    /// In isAutoWipeCandidate mode the mark is hidden with alpha 0; otherwise it is tinted
    /// CANDIDATE_CONFLICT and flagged in CandidateColor. Each touched peer is snapshotted into
    /// rd_List before the change, so undo brings the mark back.
    /// </summary>
    public void AutoWipeCandidateLogic(int what, ref List<Recall_Date> rd_List)
    {//自动减除候选数逻辑
        // The box pass runs first and sets CandidateShow to false. The row and column passes then
        // skip those cells, so no peer is snapshotted twice in one step.
        for (int i = xStart; i < xStart + 3; i++)
        {
            for (int j = yStart; j < yStart + 3; j++)
            {
                // The selected cell is excluded; its own marks were already cleared when the digit
                // was written.
                if (i != Last_green_A || j != Last_green_B)
                {
                    int index = i * 9 + j;
                    if (grid_Button[index].CandidateShow[what - 1])
                    {
                        Recall_Date rd = GetOneRecallDate(index);
                        rd_List.Add(rd);

                        if (Global_Data.Instance.isAutoWipeCandidate)
                        {
                            // Black with alpha 0 hides the mark while its slot keeps its layout.
                            Color col = Color.black;
                            col.a = 0;
                            grid_Button[index].Candidate_Num[what - 1].color = col;
                        }
                        else
                        {
                            grid_Button[index].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                            grid_Button[index].CandidateColor[what - 1] = 1;
                        }
                        grid_Button[index].CandidateShow[what - 1] = false;
                    }
                }
            }
        }

        // One loop covers both the row (Last_green_A * 9 + i) and the column (i * 9 +
        // Last_green_B). These two cross only at the selected cell, which is skipped.
        for (int i = 0; i < 9; i++)
        {
            int index = Last_green_A * 9 + i;
            if (index != now_Select && grid_Button[index].CandidateShow[what - 1])
            {
                Recall_Date rd = GetOneRecallDate(index);
                rd_List.Add(rd);

                if (Global_Data.Instance.isAutoWipeCandidate)
                {
                    Color col = Color.black;
                    col.a = 0;
                    grid_Button[index].Candidate_Num[what - 1].color = col;
                }
                else
                {
                    grid_Button[index].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                    grid_Button[index].CandidateColor[what - 1] = 1;
                }
                grid_Button[index].CandidateShow[what - 1] = false;
            }
            index = i * 9 + Last_green_B;
            if (index != now_Select && grid_Button[index].CandidateShow[what - 1])
            {
                Recall_Date rd = GetOneRecallDate(index);
                rd_List.Add(rd);

                if (Global_Data.Instance.isAutoWipeCandidate)
                {
                    Color col = Color.black;
                    col.a = 0;
                    grid_Button[index].Candidate_Num[what - 1].color = col;
                }
                else
                {
                    grid_Button[index].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                    grid_Button[index].CandidateColor[what - 1] = 1;
                }
                grid_Button[index].CandidateShow[what - 1] = false;
            }
        }
        // Main-diagonal peers are handled only when the selection is on that diagonal.
        if (now_Select % 10 == 0)
        {
            for (int i = 0; i < 9; i++)
            {
                if (grid_Button[i * 10].CandidateShow[what - 1] && i * 10 != now_Select && i * 10 != xStart * 9 && i * 10 != (xStart + 1) * 9 + (1) && i * 10 != (xStart + 2) * 9 + (2))
                {
                    Recall_Date rd = GetOneRecallDate(i * 10);
                    rd_List.Add(rd);

                    if (Global_Data.Instance.isAutoWipeCandidate)
                    {
                        Color col = Color.black;
                        col.a = 0;
                        grid_Button[i * 10].Candidate_Num[what - 1].color = col;
                        grid_Button[i * 10].CandidateShow[what - 1] = false;
                    }
                    else
                    {
                        grid_Button[i * 10].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                        grid_Button[i * 10].CandidateColor[what - 1] = 1;
                    }

                }
            }
        }
        // Anti-diagonal peers are handled only for selections 8 to 72 divisible by 8.
        if (now_Select % 8 == 0 && now_Select > 0 && now_Select < 80)
        {
            for (int i = 0; i < 9; i++)
            {
                if (grid_Button[(i + 1) * 8].CandidateShow[what - 1] && i * 10 != now_Select && (i + 1) * 8 != xStart * 9 + (2) && (i + 1) * 8 != (xStart + 1) * 9 + (1) && (i + 1) * 8 != (xStart + 2) * 9 + (0))
                {
                    Recall_Date rd = GetOneRecallDate((i + 1) * 8);
                    rd_List.Add(rd);

                    if (Global_Data.Instance.isAutoWipeCandidate)
                    {
                        Color col = Color.black;
                        col.a = 0;
                        grid_Button[(i + 1) * 8].Candidate_Num[what - 1].color = col;
                        grid_Button[(i + 1) * 8].CandidateShow[what - 1] = false;
                    }
                    else
                    {
                        grid_Button[(i + 1) * 8].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                        grid_Button[(i + 1) * 8].CandidateColor[what - 1] = 1;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialize_Checkerboard()
    {
        // Resets the board to the puzzle in SudokuNumerList: the win flags, every cell's marks and
        // text, and SudokuNowList. The undo history is not touched here.
        isFullAndWin = false;
        isFullAndWinAniFinish = false;
        for (int i = 0; i < 81; i++)
        {
            grid_Button[i].Clear();
            // A 0 in the puzzle is an editable empty cell; any other value becomes a given, shown
            // in TEXT_ANSWER color and locked against edits by isAnswer.
            if (SudokuNumerList[i] == 0)
            {
                grid_Button[i].Num.text = "";
                grid_Button[i].isAnswer = false;
            }
            else
            {
                grid_Button[i].Num.text = SudokuNumerList[i].ToString();
                grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                grid_Button[i].isAnswer = true;
            }
            // SudokuNowList starts as a copy of the puzzle, so givens count as filled for victory
            // and hint checks.
            SudokuNowList[i] = SudokuNumerList[i];
        }

        // Selects the first empty cell. On a puzzle with no empty cell the index stays 0.
        int index = 0;
        for (int i = 0; i < 81; i++)
        {
            if (SudokuNowList[i] == 0)
            {
                index = i;
                break;
            }
        }
        // Selecting through onTouchGridButton also sets the box and row fields that later writes
        // need.
        onTouchGridButton(index);
        AutoKeyBoard(false);
    }
    /// <summary>
    /// 解析解题记录，写入
    /// </summary>
    /// <param name="data">撤销数据</param>
    /// <param name="final_data">最终数据</param>
    public void Analysis_History(string data, string final_data, string association_data)
    {
        // Rebuilds a saved game from the strings written by GetFinal_Data and GetRecall_Data: cell
        // contents first, then the undo history. Only listed cells are rewritten, so any earlier
        // state on the other cells stays.
        Debuger.Log(data);
        Debuger.Log(final_data);
        // An empty final_data means no player entries and leaves the board unchanged.
        if (!string.IsNullOrEmpty(final_data))
        {
            string[] arr1 = final_data.Split(',');
            for (int i = 0; i < arr1.Length; i++)
            {
                // Fields are id, text, error flag, pencil flag and "byte0!byte1-flags", as in
                // GetFinal_Data.
                string[] arr2 = arr1[i].Split(':');
                int where = int.Parse(arr2[0]);
                grid_Button[where].Num.text = arr2[1];
                // SudokuNowList is updated only for a non-empty text. A pencil-mode cell keeps its
                // current value there.
                if (!string.IsNullOrEmpty(grid_Button[where].Num.text))
                {
                    SudokuNowList[where] = int.Parse(arr2[1]);
                }
                // Any non-zero field counts as true.
                grid_Button[where].isError = (int.Parse(arr2[2])) == 0 ? false : true;
                if (grid_Button[where].isError)
                {
                    grid_Button[where].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                }
                else
                {
                    grid_Button[where].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }
                grid_Button[where].isCandidate = (int.Parse(arr2[3])) == 0 ? false : true;

                // Example: "5!1-001000000" gives first byte 5, so marks 1 and 3 show, and second
                // byte 1, so mark 9 shows. Mark 3 is drawn in the conflict color because flag
                // index 2 is 1.
                string[] arr3 = arr2[4].Split('-');
                byte[] data1 = new byte[2];
                data1[0] = byte.Parse((arr3[0].Split('!')[0]).ToString());
                data1[1] = byte.Parse((arr3[0].Split('!')[1]).ToString());

                // Reads exactly nine single-character flags; a shorter flag string would throw.
                byte[] data3 = new byte[9];
                for (int yy = 0; yy < 9; yy++)
                {
                    data3[yy] = byte.Parse((arr3[1][yy]).ToString());
                    grid_Button[where].CandidateColor[yy] = data3[yy];
                }

                // Unpacks the same bit layout as GetOneRecallDate and chooses each visible mark's
                // color from its flag.
                byte b = 1;
                for (int ii = 0; ii < 8; ii++)
                {
                    if ((data1[0] & b) != 0)
                    {
                        grid_Button[where].CandidateShow[ii] = true;
                        if (grid_Button[where].CandidateColor[ii] == 0)
                            grid_Button[where].Candidate_Num[ii].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        else
                            grid_Button[where].Candidate_Num[ii].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                    }
                    b *= 2;
                }
                if ((data1[1] & 1) != 0)
                {
                    grid_Button[where].CandidateShow[8] = true;
                    if (grid_Button[where].CandidateColor[8] == 0)
                        grid_Button[where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                    else
                        grid_Button[where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                }
            }
        }
        // Undo history is rebuilt after the board, from the serialised steps.
        if (!string.IsNullOrEmpty(data))
        {
            string[] arr1 = data.Split(',');
            // Walks the steps from last to first so that the first serialised step is pushed last
            // and ends on top of the undo stack.
            for (int j = arr1.Length - 1; j >= 0; j--)
            {
                Recall_Step rp = new Recall_Step();
                // The first '#' token is the time; the others are snapshots or the "#1" change
                // marker.
                string[] arr2 = arr1[j].Split('#');
                for (int i = 0; i < arr2.Length; i++)
                {
                    if (i == 0)
                    {
                        rp.time = int.Parse(arr2[0]);
                    }
                    else
                    {
                        // A token without '-' is the "#1" marker written for isChange steps.
                        if (!arr2[i].Contains("-"))
                        {
                            rp.isChange = true;
                        }
                        else
                        {
                            Recall_Date rd = new Recall_Date();
                            string[] dataarr3 = arr2[i].Split('-');
                            rd.where = byte.Parse(dataarr3[0]);
                            rd.Num = byte.Parse(dataarr3[1]);
                            rd.isError = byte.Parse(dataarr3[2]);
                            rd.Candidate[0] = byte.Parse(dataarr3[3].Split('!')[0]);
                            rd.Candidate[1] = byte.Parse(dataarr3[3].Split('!')[1]);
                            rp.Recall_Date_List.Add(rd);
                        }
                    }
                }
                // Steps are pushed onto whatever history is already there; this method does not
                // empty it first.
                Global_Data.Instance.Recall_Date_Step.Push(rp);
            }
        }

        AutoKeyBoard(false);
    }
    //绘制撤销的格子
    public void Draw_Revocation_Grid(Recall_Step r_stpep)
    {
        // Applies one undo step by writing each snapshot back. The selection moves to the first
        // snapshot's cell, which in WriteGrid is the edited cell, since peer snapshots are added
        // after it. The step needs at least one snapshot.
        now_Select = r_stpep.Recall_Date_List[0].where;
        for (int i = 0; i < r_stpep.Recall_Date_List.Count; i++)
        {
            // Clear runs before the snapshot is written, so stale marks or text do not mix with
            // the restored state.
            grid_Button[r_stpep.Recall_Date_List[i].where].Clear();
            // SudokuNowList is restored from the snapshot, so victory and hint checks see the
            // reverted value.
            SudokuNowList[r_stpep.Recall_Date_List[i].where] = r_stpep.Recall_Date_List[i].Num;
            // A snapshot with a digit restores it with its error color; the pencil state is
            // dropped.
            if (r_stpep.Recall_Date_List[i].Num > 0)
            {
                grid_Button[r_stpep.Recall_Date_List[i].where].isCandidate = false;
                grid_Button[r_stpep.Recall_Date_List[i].where].Num.text = r_stpep.Recall_Date_List[i].Num + "";
                if (r_stpep.Recall_Date_List[i].isError == 0)
                {
                    grid_Button[r_stpep.Recall_Date_List[i].where].isError = false;
                    grid_Button[r_stpep.Recall_Date_List[i].where].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }
                else
                {
                    grid_Button[r_stpep.Recall_Date_List[i].where].isError = true;
                    grid_Button[r_stpep.Recall_Date_List[i].where].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                }
            }
            else
            {
                // A snapshot with value 0 always restores as pencil mode, even when no mark bits
                // are set, which leaves an empty cell.
                grid_Button[r_stpep.Recall_Date_List[i].where].isCandidate = true;
                byte b = 1;
                for (int ii = 0; ii < 8; ii++)
                {
                    if ((r_stpep.Recall_Date_List[i].Candidate[0] & b) != 0)
                    {
                        grid_Button[r_stpep.Recall_Date_List[i].where].CandidateShow[ii] = true;
                        if (grid_Button[r_stpep.Recall_Date_List[i].where].CandidateColor[ii] == 0)
                            grid_Button[r_stpep.Recall_Date_List[i].where].Candidate_Num[ii].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        else
                            grid_Button[r_stpep.Recall_Date_List[i].where].Candidate_Num[ii].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                    }
                    b *= 2;
                }
                // CandidateColor is not part of a snapshot, so each restored mark's color comes
                // from the flag the cell holds after Clear.
                if ((r_stpep.Recall_Date_List[i].Candidate[1] & 1) != 0)
                {
                    grid_Button[r_stpep.Recall_Date_List[i].where].CandidateShow[8] = true;
                    if (grid_Button[r_stpep.Recall_Date_List[i].where].CandidateColor[8] == 0)
                        grid_Button[r_stpep.Recall_Date_List[i].where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                    else
                        grid_Button[r_stpep.Recall_Date_List[i].where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                }
            }
        }

        // The keyboard and the highlights are refreshed for the restored board.
        AutoKeyBoard(false);
        onTouchGridButton(now_Select);
    }
    /// <summary>
    /// Hint action. When error restriction is off and any entry disagrees with the solution, it
    /// shows the overlay listing those cells instead of filling anything. Otherwise it fills one
    /// cell with its solution digit through WriteGrid, so the hint is undoable and saved like a
    /// normal entry.
    /// </summary>
    public void onAI()
    {
        if (!Global_Data.Instance.isErrorRestrict)
        {
            // errorlist is rebuilt on each hint and then read by the overlay's confirm button.
            errorlist.Clear();
            for (int i = 0; i < 81; i++)
            {
                // Only filled cells can be wrong; empty cells (value 0) are skipped.
                if (SudokuNowList[i] != 0 && SudokuNowList[i] != SudokuAnswerList[i])
                {
                    errorlist.Add(i);
                }
            }
            // With wrong entries present, the overlay shows them and the method returns before any
            // hint is written.
            if (errorlist.Count > 0)
            {
                Black_Panel.gameObject.SetActive(true);
                // Each overlay cell is cleared and, if its index is in errorlist, shows the
                // player's digit in the error color on a KEY_WRITE background.
                for (int x = 0; x < 9; x++)
                {
                    for (int y = 0; y < 9; y++)
                    {
                        grid_Tips[x * 9 + y].Clear();
                        for (int e = 0; e < errorlist.Count; e++)
                        {
                            if (x * 9 + y == errorlist[e])
                            {
                                grid_Tips[x * 9 + y].MyImage.color = (Color_Table.GetColor(Color_Table.KEY_WRITE));
                                grid_Tips[x * 9 + y].Num.text = grid_Button[x * 9 + y].Num.text;
                                grid_Tips[x * 9 + y].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                                break;
                            }
                        }
                    }
                }
                // The player must dismiss the overlay with its button, which clears the listed
                // cells, before a hint can be given.
                return;
            }
        }
        // -1 means no target was found; the board is full and has no flagged error, so nothing is
        // filled.
        int ag = -1;

        // An empty selected cell is preferred; otherwise the first cell in board order that is
        // empty or flagged as an error is used.
        if (SudokuNowList[now_Select] == 0)
        {
            ag = now_Select;
        }
        else
        {
            for (int i = 0; i < 81; i++)
            {
                if (SudokuNowList[i] == 0 || grid_Button[i].isError)
                {
                    ag = i;
                    break;
                }
            }
        }
        if (ag >= 0)
        {
            // Selecting first sets now_Select and the box and row fields that WriteGrid and its
            // checks read.
            onTouchGridButton(ag);
            WriteGrid(SudokuAnswerList[ag], false);
        }
    }
}
