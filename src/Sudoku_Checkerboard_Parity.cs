/*
 * Runs a 9×9 sudoku board variant in which cells whose solution digit is even are drawn darker,
 * and candidates whose parity differs from the solution can be refused. onTouchGridButton repaints
 * all 81 cells from the current selection. WriteGrid and WriteGrids snapshot cells before changing
 * them and push the snapshots as a Recall_Step onto Global_Data's undo collection. They then
 * serialize the board (GetFinal_Data) and the undo history (GetRecall_Data) into nowAswer and save
 * it. now_Select, xStart/yStart and Last_green_A/B are set by onTouchGridButton and read by the
 * input, wipe and animation methods, so a cell must be selected before it is written.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;
using UnityEngine.UI;
using DG.Tweening;
using UIFrameWork;

/// <summary>
/// Uses the base class's cell arrays by index row*9+column: SudokuNowList holds the player's digits
/// with 0 for empty, SudokuAnswerList is compared against as the solution, and SudokuNumerList
/// supplies the given cells.
/// </summary>
public class Sudoku_Checkerboard_Parity : Sudoku_Checkerboard
{
    /// <summary>
    /// Apply button on the error-tips overlay opened by onAI; its listener empties every cell
    /// listed in errorlist.
    /// </summary>
    private Button yingyong;
    /// <summary>
    /// Binds the 81 board cells and the 81 overlay cells by child index, so both parents must hold
    /// their children in row*9+column order; each cell gets that index as id, which the serializers
    /// and the row/column tests rely on.
    /// </summary>
    void Awake()
    {
        Tips_Kuang = UnityHelper.Find(transform, "Tips_Kuang");
        Sudoku_Checkerboard_Dwon = UnityHelper.Find(transform, "Sudoku_Checkerboard_Down");
        Sudoku_Checkerboard_Pause = UnityHelper.Find(transform, "Sudoku_Checkerboard_Pause");
        Black_Panel = UnityHelper.Find(transform, "Black_Panel").GetComponent<Image>();
        for (int i = 0; i < 81; i++)
        {
            grid_Button[i] = UnityHelper.Find(Sudoku_Checkerboard_Dwon, "Sudoku_Num").GetChild(i).GetComponent<Grid_Button>();
            grid_Button[i].id = i;
            grid_Tips[i] = UnityHelper.Find(Black_Panel.transform, "Sudoku_Checkerboard_Up/Sudoku_Num").GetChild(i).GetComponent<Grid_Tips>();
            grid_Tips[i].id = i;
        }
        yingyong = UnityHelper.Find(Black_Panel.transform, "Tips_Kuang/Tips_ButtonDown").GetComponent<Button>();
        // The overlay is only opened by onAI when errorlist is non-empty, so errorlist[0] exists
        // here. Each wrong cell is snapshotted before it is emptied, so one undo puts all the
        // removed digits back.
        yingyong.onClick.AddListener(() =>
        { 
            Black_Panel.gameObject.SetActive(false);
            Recall_Step r_step = new global::Recall_Step();
            for (int i = 0; i < errorlist.Count; i++)
            {
                Recall_Date r_date = GetOneRecallDate(errorlist[i]);
                r_step.Recall_Date_List.Add(r_date);
                grid_Button[errorlist[i]].Num.text = "";
                SudokuNowList[errorlist[i]] = 0;
            }
            r_step.time = (int)Global_Data.Instance.GameTimeIndex;
            if (r_step.Recall_Date_List.Count > 0)
            {
                Global_Data.Instance.Recall_Date_Step.Push(r_step);
            }
            // When nowAswer is null nothing is saved; association data is refreshed only when
            // isVisual is false.
            if (nowAswer != null)
            {
                nowAswer.data = GetRecall_Data();
                nowAswer.final_data = GetFinal_Data();
                if (!isVisual)
                {
                    nowAswer.association_data = GetAssociation_Data();
                }
                Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
                Global_Data.Instance.SaveAnswerDB(nowAswer);
            }
            // Reselects the first emptied cell so highlights and keyboard state match the changed
            // board.
            onTouchGridButton(errorlist[0]);
            AutoKeyBoard(false);
        });
    }

    /// <summary>
    /// Multiplier for cells whose solution digit is even: each tint below is multiplied by (0.75,
    /// 0.75, 0.75, 1), so a white (1,1,1,1) cell becomes (0.75,0.75,0.75,1) with alpha kept. Odd or
    /// zero answers multiply by white and stay unchanged.
    /// </summary>
    private float great_color = 0.75f;

    /// <summary>
    /// Indices of filled cells whose digit differs from SudokuAnswerList; rebuilt by onAI and read
    /// by the apply button's listener.
    /// </summary>
    List<int> errorlist = new List<int>();

    /// <summary>
    /// Subscribes to cell touches and repaints the current selection; OnDisable removes the same
    /// handler, so re-enabling does not register it twice.
    /// </summary>
    void OnEnable()
    {
        EventCenter.AddListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);
        onTouchGridButton(now_Select);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);
    }


    /// <summary>
    /// 点击数独小格子
    /// </summary>
    /// <param name="wharButton">点击的小格子索引</param>
    public void onTouchGridButton(int wharButton)
    {
        // now_Select is stored before the -1 check, so passing -1 clears the selection while the
        // base pass still runs.
        now_Select = wharButton;
        for (int i = 0; i < 81; i++)
        {
            if (grid_Button[i].colorAniLock)
            {
                grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.DEFAULT) * ((SudokuAnswerList[i] > 0 && SudokuAnswerList[i] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
            }
            else
            {
                grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.DEFAULT) * ((SudokuAnswerList[i] > 0 && SudokuAnswerList[i] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
            }
            // With candidate colouring on, every visible candidate on non-given candidate cells is
            // reset to the normal colour before the selected digit's candidate is recoloured.
            if (Global_Data.Instance.isCandidateColor)
            {
                if (!grid_Button[i].isAnswer && grid_Button[i].isCandidate)
                {
                    for (int k = 0; k < 9; k++)
                    {
                        if (grid_Button[i].Candidate_Num[k].color.a != 0)
                        {
                            grid_Button[i].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                // Digit d maps to candidate index d-1, so a selected 5 recolours Candidate_Num[4];
                // the now_Select >= 0 test keeps -1 from indexing SudokuNowList.
                if (now_Select >= 0 && SudokuNowList[now_Select] > 0 && !grid_Button[i].isAnswer && grid_Button[i].isCandidate && grid_Button[i].Candidate_Num[SudokuNowList[now_Select] - 1].color.a != 0 && grid_Button[i].Candidate_Num[SudokuNowList[now_Select] - 1].color.a != 0)
                {
                    grid_Button[i].Candidate_Num[SudokuNowList[now_Select] - 1].color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);
                }
            }
        }
        // A cleared selection or a won board gets only the base colours and none of the highlights
        // below.
        if (now_Select == -1 || isFullAndWin)
        {
            return;
        }

        // Last_green_A is the row and Last_green_B the column; xStart/yStart round them down to
        // the box's top-left, e.g. cell 50 is row 5, column 5, box start (3,3). These fields stay
        // set for isInputError, FinishColorAni and AutoWipeCandidateLogic.
        Last_green_A = wharButton / 9;
        Last_green_B = wharButton % 9;
        xStart = ((Last_green_A) / 3) * 3;
        yStart = ((Last_green_B) / 3) * 3;
        // Equivalent to user_model || isShowColor: peer highlighting is always on in user_model
        // and optional otherwise.
        if (Global_Data.Instance.user_model || (!Global_Data.Instance.user_model && Global_Data.Instance.isShowColor))
        {
            for (int x = xStart; x < xStart + 3; x++)
            {
                for (int y = yStart; y < yStart + 3; y++)
                {
                    // The selected cell is skipped here; the row and column loop still paints it,
                    // but the final PITCH_ON step overrides that.
                    if (x == Last_green_A && y == Last_green_B)
                    {
                        continue;
                    }
                    if (grid_Button[x * 9 + y].colorAniLock)
                    {
                        grid_Button[x * 9 + y].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * ((SudokuAnswerList[x * 9 + y] > 0 && SudokuAnswerList[x * 9 + y] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
                    }
                    else
                    {
                        grid_Button[x * 9 + y].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * ((SudokuAnswerList[x * 9 + y] > 0 && SudokuAnswerList[x * 9 + y] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
                    }
                }
            }
            for (int i = 0; i < 9; i++)
            {
                if (grid_Button[Last_green_A * 9 + i].colorAniLock)
                {
                    grid_Button[Last_green_A * 9 + i].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * ((SudokuAnswerList[Last_green_A * 9 + i] > 0 && SudokuAnswerList[Last_green_A * 9 + i] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
                }
                else
                {
                    grid_Button[Last_green_A * 9 + i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * ((SudokuAnswerList[Last_green_A * 9 + i] > 0 && SudokuAnswerList[Last_green_A * 9 + i] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
                }
                if (grid_Button[i * 9 + Last_green_B].colorAniLock)
                {
                    grid_Button[i * 9 + Last_green_B].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * ((SudokuAnswerList[i * 9 + Last_green_B] > 0 && SudokuAnswerList[i * 9 + Last_green_B] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
                }
                else
                {
                    grid_Button[i * 9 + Last_green_B].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * ((SudokuAnswerList[i * 9 + Last_green_B] > 0 && SudokuAnswerList[i * 9 + Last_green_B] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
                }
            }
        }

        // Every other cell showing the selected cell's text is tinted PITCH_ALIKE unless it is in
        // error, and any such cell in the selection's box, row or column is tinted PITCH_ERROR. A
        // running tween on such a cell is killed and its lock cleared first, so the tween's
        // completion cannot restore an older colour over this one.
        if (Global_Data.Instance.user_model || (!Global_Data.Instance.user_model && Global_Data.Instance.isIdenticalNum))
        {
            for (int i = 0; i < 81; i++)
            {
                if (i == wharButton)
                {
                    continue;
                }
                // Empty texts are excluded, so an empty selection matches no cell.
                if (grid_Button[i].Num.text != "" && grid_Button[i].Num.text == grid_Button[wharButton].Num.text)
                {

                    if (!grid_Button[i].isError)
                    {
                        if (grid_Button[i].colorAniLock)
                        {
                            grid_Button[i].colorAniLock = false;
                            grid_Button[i].AniTween.Kill();
                        }
                        grid_Button[i].MyImage.color = Color_Table.GetColor(global::Color_Table.PITCH_ALIKE) * ((SudokuAnswerList[i] > 0 && SudokuAnswerList[i] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
                    }
                    if (i / 9 / 3 * 3 == xStart && i % 9 / 3 * 3 == yStart)
                    {
                        if (grid_Button[i].colorAniLock)
                        {
                            grid_Button[i].colorAniLock = false;
                            grid_Button[i].AniTween.Kill();
                        }
                        grid_Button[i].MyImage.color = global::Color_Table.GetColor(Color_Table.PITCH_ERROR) * ((SudokuAnswerList[i] > 0 && SudokuAnswerList[i] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
                    }
                    if (grid_Button[i].id / 9 == grid_Button[wharButton].id / 9 || grid_Button[i].id % 9 == grid_Button[wharButton].id % 9)
                    {
                        if (grid_Button[i].colorAniLock)
                        {
                            grid_Button[i].colorAniLock = false;
                            grid_Button[i].AniTween.Kill();
                        }
                        grid_Button[i].MyImage.color = global::Color_Table.GetColor(Color_Table.PITCH_ERROR) * ((SudokuAnswerList[i] > 0 && SudokuAnswerList[i] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
                    }
                   

                }
            }
        }


        // The selected cell is painted last so its colour wins over every earlier pass.
        if (grid_Button[wharButton].colorAniLock)
        {
            grid_Button[wharButton].Finalcolor = global::Color_Table.GetColor (Color_Table.PITCH_ON) * ((SudokuAnswerList[wharButton] > 0 && SudokuAnswerList[wharButton] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
        }
        else
        {
            grid_Button[wharButton].MyImage.color = global::Color_Table.GetColor(Color_Table.PITCH_ON) * ((SudokuAnswerList[wharButton] > 0 && SudokuAnswerList[wharButton] % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
        }

        //数字键盘点显示
        EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
    }




    /// <summary>
    /// 获取单格数据储存
    /// </summary>
    public Recall_Date GetOneRecallDate(int where)
    {
        global::Recall_Date r_data = new global::Recall_Date();
        r_data.where = (byte)grid_Button[where].id;
        r_data.Num = (byte)(SudokuNowList[where]);
        r_data.isError = (byte)(grid_Button[where].isError ? 1 : 0);
        byte[] candidate = new byte[2];
        // n doubles each pass, taking the values 1, 2, 4 … 128 for candidates 1–8.
        byte n = 1;
        for (int i = 0; i < 8; i++)
        {
            if (grid_Button[where].CandidateShow[i])
            {
                candidate[0] = (byte)(candidate[0] | n);
            }
            n *= 2;
        }
        if (grid_Button[where].CandidateShow[8])
        {
            candidate[1] = (byte)(candidate[1] | 1);
        }
        r_data.Candidate = candidate;
        return r_data;
    }

    /// <summary>
    /// Snapshots each cell named by a key of data into one step flagged isChange, which
    /// GetRecall_Data writes as a trailing #1. Each cell's state at the time of the call is what
    /// undo restores. The step is pushed even when data is empty, and nowAswer must not be null.
    /// </summary>
    public void WriteGrids(Dictionary<int, List<Vector2Int>> data, bool isChange)
    {
        global::Recall_Step r_step = new Recall_Step();
        foreach (var one in data)
        {
            int where = one.Key;

            Recall_Date r_date = GetOneRecallDate(where);
            r_step.Recall_Date_List.Add(r_date);

        }

        r_step.time = (int)Global_Data.Instance.GameTimeIndex;
        r_step.isChange = isChange;
        Global_Data.Instance.Recall_Date_Step.Push(r_step);

        nowAswer.data = GetRecall_Data();
        nowAswer.final_data = GetFinal_Data();
        Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
        Global_Data.Instance.SaveAnswerDB(nowAswer);

        EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
    }

    /// <summary>
    /// 数独写数字
    /// </summary>
    /// <param name="what">int[0:擦除,1-9:数字数字</param>
    /// <param name="isCandidate">是否为候选数</param>
    public void WriteGrid(int what, bool isCandidate)
    {

        if(grid_Button[now_Select].isAnswer)
        {
            return;
        }

        global::Recall_Step r_step = new Recall_Step ();
        // Erasing a cell that holds neither a digit nor candidates returns with no undo step and
        // no save. Otherwise the snapshot is pushed before Clear, and this branch saves and
        // returns on its own.
        if (what == 0)
        {
            if (string.IsNullOrEmpty(grid_Button[now_Select].Num.text) && !grid_Button[now_Select].isCandidate)
            {
                return;
            }
            Recall_Date r_date = GetOneRecallDate(now_Select);
            r_step.Recall_Date_List.Add(r_date);

            r_step.time = (int)Global_Data.Instance.GameTimeIndex;
            Global_Data.Instance.Recall_Date_Step.Push(r_step);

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

        if (isCandidate)
        {
            // Adding a candidate that is not yet shown is refused when automatic candidate
            // checking finds a peer conflict or a parity mismatch; removing a shown candidate is
            // never refused.
            if(!grid_Button[now_Select].CandidateShow[what-1]&& isInputCandidateError(what.ToString()) && Global_Data.Instance.isAutoCandidateError)
            {
                EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
                return;
            }

            // A snapshot is taken only when this candidate's colour flag is 0, so toggling a
            // conflict-coloured candidate leaves nothing to undo, though the game is still saved
            // below.
            if (grid_Button[now_Select].CandidateColor[what - 1] == 0)
            {
                Recall_Date r_date = GetOneRecallDate(now_Select);
                r_step.Recall_Date_List.Add(r_date);
            }
            // Switching into candidate mode drops the cell's final digit from both the display and
            // SudokuNowList.
            if (!grid_Button[now_Select].isCandidate)
            {
                grid_Button[now_Select].isCandidate = true;
                grid_Button[now_Select].Num.text = "";
                SudokuNowList[now_Select] = 0;
            }
            grid_Button[now_Select].touchCandidate(what - 1);
            EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);

        }
        else
        {
            Recall_Date r_date = GetOneRecallDate(now_Select);
            r_step.Recall_Date_List.Add(r_date);

            string str = grid_Button[now_Select].Num.text;

            // Candidates are cleared before the digit is written so the cell shows only the digit.
            if (grid_Button[now_Select].isCandidate)
            {
                grid_Button[now_Select].isCandidate = false;
                grid_Button[now_Select].Clear();
                Debuger.Log("覆盖候选数");
            }

            // Entering the digit already in the cell toggles it off, e.g. pressing 5 on a cell
            // showing 5 empties it and clears its error flag.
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

            // Checking is skipped when neither user_model nor isErrorRestrict is set, or in an
            // hour challenge or either war-game mode. The digit is shown as correct and only a
            // full-board victory is checked; every other mode goes through isInputError.
            if ((!Global_Data.Instance.user_model && (!Global_Data.Instance.isErrorRestrict)) || AnswerType.HOUR_CHALLENGE ==nowAswer.AnswerType || Global_Data.Instance.isWarGame || Global_Data.Instance.isWarGame_Puzzle)
            {
                grid_Button[now_Select].Num.color = global::Color_Table.GetColor (Color_Table.TEXT_CORRECT);
                isFullAndWin = WhetherVictory();
                if (isFullAndWin)
                {
                    MusicManager.instance.playEffect("finish");
                    for (int ff = 0; ff < 81; ff++)
                    {
                        int fff = ff;
                        grid_Button[fff].colorAniLock = true;
                        // Victory wave: each cell flashes to FINISH_COLOR and back (two 0.2s yoyo
                        // loops) after a delay of its row times 0.1s, so row 8 starts at 0.8s. fff
                        // copies the loop index so each callback sees its own cell, and cell 80's
                        // completion sets isFullAndWinAniFinish.
                        grid_Button[fff].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(ff / 9 * 0.1f).OnComplete(() =>
                        {
                            grid_Button[fff].colorAniLock = false;
                            if (fff == 80)
                            {
                                isFullAndWinAniFinish = true;
                            }
                        });
                    }
                    

                }
                else
                {
                    // When no cell is empty yet WhetherVictory returned false, a notice says a
                    // unit holds repeated digits and the board cannot be submitted.
                    bool isTip = true;
                    for(int i = 0; i < 81; i++)
                    {
                        if (SudokuNowList[i]==0)
                        {
                            isTip = false;
                            break;
                        }
                    }
                    if (isTip)
                    {
                        UIManager.instance.ShowTips("系统检测某单元存在相同数字，无法提交", 0,0,0,true);
                    }
                    FinishColorAni();
                }
                MusicManager.instance.playEffect("yes");
            }
            else
            {
                isInputError();
            }

            // Matching candidates are removed from peers only when the cell now holds a digit not
            // marked as an error. Their snapshots go into r_step, so one undo restores both the
            // digit and the wiped candidates.
            if (SudokuNowList[now_Select] > 0 && !grid_Button[now_Select].isError)
            {
                AutoWipeCandidateLogic(what, ref r_step.Recall_Date_List);
            }

            // Repaints highlights around the changed cell.
            onTouchGridButton(now_Select);
            AutoKeyBoard(false);

        }
        // Every path that reaches here saves the game, including a candidate toggle, and pushes
        // the step when it holds at least one snapshot.
        r_step.time = (int)Global_Data.Instance.GameTimeIndex;
        if (r_step.Recall_Date_List.Count > 0)
        {
            Global_Data.Instance.Recall_Date_Step.Push(r_step);
        }

        nowAswer.data = GetRecall_Data();
        nowAswer.final_data = GetFinal_Data();
        Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
        Global_Data.Instance.SaveAnswerDB(nowAswer);
    }

    /// <summary>
    /// 获取最终答案数据
    /// </summary>
    public string GetFinal_Data()
    {
        string r_str = "";
        int index = 0;
        for (int i = 0; i < 81; i++)
        {
            if (grid_Button[i].isAnswer)
            {
                continue;
            }
            if (!string.IsNullOrEmpty(grid_Button[i].Num.text) || grid_Button[i].isCandidate)
            {
                // index counts written cells, so commas go only between entries.
                if (index > 0)
                {
                    r_str += ",";
                }
                r_str += grid_Button[i].id + ":";
                r_str += grid_Button[i].Num.text+":";
                r_str += (grid_Button[i].isError ? 1 : 0) +":";
                r_str += (grid_Button[i].isCandidate ? 1 : 0) +":";
                byte[] candidate = new byte[2];
                byte n = 1;
                string str;
                for (int j = 0; j < 8; j++)
                {
                    if (grid_Button[i].CandidateShow[j])
                    {
                        candidate[0] = (byte)(candidate[0] | n);
                    }
                    n *= 2;
                }
                if (grid_Button[i].CandidateShow[8])
                {
                    candidate[1] = (byte)(candidate[1] | 1);
                }
                str = "";
                for (int k = 0; k < 9; k++)
                {
                    str += grid_Button[i].CandidateColor[k].ToString();
                }
                r_str += candidate[0] + "!" + candidate[1] + "-" + str;
                index++;
            }
           
        }
        return r_str;

    }

    /// <summary>
    /// 获取撤回数据
    /// </summary>
    public string GetRecall_Data()
    {
        string str = "";
        int index = 0;
        foreach (var j in Global_Data.Instance.Recall_Date_Step)
        {
            // The two branches differ only in the leading comma before every step after the first.
            if (index == 0)
            {
                str += j.time;
                for (int k = 0; k < j.Recall_Date_List.Count; k++)
                {
                    str += "#" + j.Recall_Date_List[k].where
                         + "-" + j.Recall_Date_List[k].Num
                         + "-" + j.Recall_Date_List[k].isError
                         + "-" + j.Recall_Date_List[k].Candidate[0] + "!" + j.Recall_Date_List[k].Candidate[1];
                }
                if (j.isChange)
                {
                    str += "#1";
                }
            }
            else
            {
                str += "," + j.time;
                for (int k = 0; k < j.Recall_Date_List.Count; k++)
                {
                    str += "#" + j.Recall_Date_List[k].where
                         + "-" + j.Recall_Date_List[k].Num
                         + "-" + j.Recall_Date_List[k].isError
                         + "-" + j.Recall_Date_List[k].Candidate[0] + "!" + j.Recall_Date_List[k].Candidate[1];
                }
                if (j.isChange)
                {
                    str += "#1";
                }
            }
            index++;
        }
        return str;
    }


    #region 输入错误--思考影响辅助功能
    /// <summary>
    /// 输入错误 
    /// </summary>
    public void isInputError()
    {
        // An empty cell, e.g. after a digit was toggled off, is not judged.
        if (SudokuNowList[now_Select] == 0)
        {
            return;
        }
        if (!Global_Data.Instance.isAutoInputError)
        {
            grid_Button[now_Select].Num.color = global::Color_Table.GetColor(Color_Table.TEXT_CORRECT);
            for (int i = 0; i < 81; i++)
            {
                //输入错误 俩俩数对比
                if (grid_Button[i].Num.text.Contains(grid_Button[now_Select].Num.text) && i != now_Select)
                {
                    // Box test: integer division maps cell i to its box corner, e.g. i=50 gives
                    // row 5/3*3=3 and column 5/3*3=3, matching xStart/yStart when the selection is
                    // in that box.
                    if (i / 9 / 3 * 3 == xStart && i % 9 / 3 * 3 == yStart)
                    {
                        grid_Button[now_Select].Num.color = global::Color_Table.GetColor(Color_Table.TEXT_ERROR);
                        grid_Button[now_Select].isError = true;
                        EventCenter.Broadcast(eEventType.ERROR_NUM);
                        Debuger.Log(i);
                        return;
                    }
                    if (grid_Button[i].id / 9 == grid_Button[now_Select].id / 9 || grid_Button[i].id % 9 == grid_Button[now_Select].id % 9)
                    {
                        grid_Button[now_Select].Num.color = global::Color_Table.GetColor(Color_Table.TEXT_ERROR);
                        grid_Button[now_Select].isError = true;
                        EventCenter.Broadcast(eEventType.ERROR_NUM);
                        Debuger.Log(i);
                        return;
                    }
                }
               
            }
        }
        {
            // Reached with automatic checking on, or with it off and no peer conflict; in the
            // latter case the condition is false and the digit is accepted as correct.
            if (Global_Data.Instance.isAutoInputError && grid_Button[now_Select].Num.text != SudokuAnswerList[now_Select].ToString())
            {
                grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                grid_Button[now_Select].isError = true;
                EventCenter.Broadcast(eEventType.ERROR_NUM);
            }
            else
            {
                grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                grid_Button[now_Select].isError = false;
                MusicManager.instance.playEffect("yes");
                isFullAndWin = WhetherVictory();
                if (isFullAndWin)
                {
                    MusicManager.instance.playEffect("finish");
                    for(int i = 0; i < 81; i++)
                    {
                        int ii = i;
                        grid_Button[ii].colorAniLock = true;
                        // Same victory wave as in WriteGrid; once the board is won the return
                        // skips FinishColorAni.
                        grid_Button[ii].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i/9*0.1f).OnComplete(()=> 
                        {
                            grid_Button[ii].colorAniLock = false;
                            if(ii==80)
                            {
                                isFullAndWinAniFinish = true;
                            }
                        });
                    }
                    return;
                }
                FinishColorAni();
            }

        }
    }

    /// <summary>
    /// 输入回合，有回合跳动
    /// </summary>
    public void FinishColorAni()
    {
        if (!Global_Data.Instance.ShowAnimation)
        {
            return;
        }
        int staFirst = xStart * 9 + yStart;
        bool isCompleteFirst=true;
        //宫回合检测
        for (int i = 0; i < 9; i++)
        {
            // staFirst is the box's top-left index, and i walks the box row by row, e.g. staFirst
            // 33 (row 3, column 6) with i=4 gives 33+9+1=43.
            int pos= staFirst + i / 3 *9 + i % 3;
            if (grid_Button[pos].isError || string.IsNullOrEmpty(grid_Button[pos].Num.text))
            {
                isCompleteFirst = false;
                break;
            }
        }
        if(isCompleteFirst)
        {
            for (int i = 0; i < 9; i++)
            {
                int pos = staFirst + i / 3 * 9 + i % 3;
                if(!grid_Button[pos].colorAniLock)
                {
                    grid_Button[pos].colorAniLock = true;
                    grid_Button[pos].Finalcolor = grid_Button[pos].MyImage.color;
                    // A delay of i*0.05s staggers the nine flashes; pos is declared inside the
                    // loop body, so each callback keeps its own cell.
                    grid_Button[pos].AniTween = grid_Button[pos].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(() =>
                    {
                        grid_Button[pos].colorAniLock = false;
                        grid_Button[pos].MyImage.color = grid_Button[pos].Finalcolor;
                    });
                }

            }

        }
        bool isCompleteSecond = true;
        //行回合检测
        for (int i = 0; i < 9; i++)
        {
            // now_Select/9*9 is the row's first index, e.g. now_Select 40 covers 36 to 44.
            int now_SelectPos = now_Select / 9 * 9 + i;
            if (grid_Button[now_SelectPos].isError || string.IsNullOrEmpty(grid_Button[now_SelectPos].Num.text))
            {
                isCompleteSecond = false;
                break;
            }
        }
        if (isCompleteSecond)
        {
            for (int i = 0; i < 9; i++)
            {
                int now_SelectPos = now_Select / 9 * 9 + i;
                if (!grid_Button[now_SelectPos].colorAniLock)
                {
                    grid_Button[now_SelectPos].colorAniLock = true;
                    grid_Button[now_SelectPos].Finalcolor = grid_Button[now_SelectPos].MyImage.color;
                    grid_Button[now_SelectPos].AniTween = grid_Button[now_SelectPos].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(() =>
                    {
                        grid_Button[now_SelectPos].colorAniLock = false;
                        grid_Button[now_SelectPos].MyImage.color = grid_Button[now_SelectPos].Finalcolor;
                    });
                }
            }
        }
        bool isCompleteThrid = true;
        //列回合检测
        for (int i = 0; i < 9; i++)
        {
            // Column cells are now_Select%9 plus multiples of 9, e.g. now_Select 40 covers 4, 13,
            // … 76.
            int now_SelectPos = now_Select % 9 + i * 9;
            if (grid_Button[now_SelectPos].isError || string.IsNullOrEmpty(grid_Button[now_SelectPos].Num.text))
            {
                isCompleteThrid = false;
                break;
            }
        }
        if (isCompleteThrid)
        {
            for (int i = 0; i < 9; i++)
            {
                int now_SelectPos = now_Select % 9 + i * 9;
                if (!grid_Button[now_SelectPos].colorAniLock)
                {
                    grid_Button[now_SelectPos].colorAniLock = true;
                    grid_Button[now_SelectPos].Finalcolor = grid_Button[now_SelectPos].MyImage.color;
                    grid_Button[now_SelectPos].AniTween = grid_Button[now_SelectPos].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(() =>
                    {
                        grid_Button[now_SelectPos].colorAniLock = false;
                        grid_Button[now_SelectPos].MyImage.color = grid_Button[now_SelectPos].Finalcolor;
                    });
                }
            }

        }

    }

    /// <summary>
    /// 候选数输入错误 
    /// </summary>
    public bool isInputCandidateError(string Num)
    {
        bool flag = false;
        if (Global_Data.Instance.isAutoCandidateError)
        {
            //候选数输入错误 俩俩数对比
            for (int i = 0; i < 81; i++)
            {
                // Equals matches only cells whose text is exactly Num; cells in candidate mode,
                // whose text WriteGrid empties, never match.
                if (grid_Button[i].Num.text.Equals(Num) && i != now_Select)
                {
                    if (i / 9 / 3 * 3 == xStart && i % 9 / 3 * 3 == yStart)
                    {
                        flag = true;
                        grid_Button[i].Shake_Effect();
                    }
                    if (grid_Button[i].id / 9 == grid_Button[now_Select].id / 9 || grid_Button[i].id % 9 == grid_Button[now_Select].id % 9)
                    {
                        flag = true;
                        grid_Button[i].Shake_Effect();
                    }
                }
            }
            int num = int.Parse(Num);
            if ((SudokuAnswerList[now_Select] % 2 != 0 && num % 2 == 0) || (SudokuAnswerList[now_Select] % 2 == 0 && num % 2 != 0))
            {
                flag = true;
            }
        }

        return flag;
    }

    /// <summary>
    /// 自动擦除候选数
    /// </summary>
    public void AutoWipeCandidateLogic(int what, ref List<Recall_Date> rd_List)
    {
        for (int i = xStart; i < xStart + 3; i++)
        {
            for (int j = yStart; j < yStart + 3; j++)
            {
                if (i == Last_green_A && j == Last_green_B)
                {
                    continue;
                }
                int pos = i * 9 + j;
                if (grid_Button[pos].CandidateShow[what - 1])
                {
                    Recall_Date r_date = GetOneRecallDate(pos);
                    rd_List.Add(r_date);
                    if (Global_Data.Instance.isAutoWipeCandidate)
                    {
                        Color col = Color.black;
                        col.a = 0;
                        grid_Button[pos].Candidate_Num[what - 1].color = col;
                    }
                    else
                    {
                        grid_Button[pos].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                        grid_Button[pos].CandidateColor[what - 1] = 1;
                    }                  
                    grid_Button[pos].CandidateShow[what - 1] = false;

                }
            }
        }

        for (int i = 0; i < 9; i++)
        {
            int pos1 = Last_green_A * 9 + i;
            if (pos1 != now_Select && grid_Button[pos1].CandidateShow[what - 1])
            {
                Recall_Date r_date = GetOneRecallDate(pos1);
                rd_List.Add(r_date);
                if (Global_Data.Instance.isAutoWipeCandidate)
                {
                    Color col = Color.black;
                    col.a = 0;
                    grid_Button[pos1].Candidate_Num[what - 1].color = col;
                }
                else
                {
                    grid_Button[pos1].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                    grid_Button[pos1].CandidateColor[what - 1] = 1;
                }
                grid_Button[pos1].CandidateShow[what - 1] = false;
            }
            int pos2=i*9+ Last_green_B;
            if (pos2 != now_Select && grid_Button[pos2].CandidateShow[what - 1])
            {
                Recall_Date r_date = GetOneRecallDate(pos2);
                rd_List.Add(r_date);
                if (Global_Data.Instance.isAutoWipeCandidate)
                {
                    Color col = Color.black;
                    col.a = 0;
                    grid_Button[pos2].Candidate_Num[what - 1].color = col;
                }
                else
                {
                    grid_Button[pos2].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                    grid_Button[pos2].CandidateColor[what - 1] = 1;
                }
                grid_Button[pos2].CandidateShow[what - 1] = false;
            }
        }
    }
    #endregion

    /// <summary>
    /// 初始化数独棋盘
    /// </summary>
    public void Initialize_Checkerboard()
    {
        isFullAndWin = false;
        isFullAndWinAniFinish = false;
        for (int i = 0; i < 81; i++)
        {

            grid_Button[i].Clear();
            if (SudokuNumerList[i] == 0)
            {
                grid_Button[i].Num.text = "";
                grid_Button[i].isAnswer = false;
            }
            else
            {
                grid_Button[i].Num.text = SudokuNumerList[i].ToString();
                grid_Button[i].Num.color = global::Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                grid_Button[i].isAnswer = true;
            }
            SudokuNowList[i] = SudokuNumerList[i];
        }
        int now = 0;
        for (int i = 0; i < 81; i++)
        {
            if (SudokuNowList[i] == 0)
            {
                now = i;
                break;
            }
        }
        onTouchGridButton(now);
        AutoKeyBoard(false);
    }



    #region 继续数独
    /// <summary>
    /// 解析历史数据
    /// </summary>
    /// <param name="data">撤回数据</param>
    /// <param name="final_data">最终答案数据</param>
    public void Analysis_History(string data, string final_data, string association_data)
    {
        Debuger.Log(data);
        Debuger.Log(final_data);
        //解析最终数据
        if (!string.IsNullOrEmpty(final_data))
        {
            string[] list = final_data.Split(',');
            for (int i = 0; i < list.Length; i++)
            {
                string[] item = list[i].Split(':');
                int pos = int.Parse(item[0]);//小格子位置
                grid_Button[pos].Num.text = item[1];//内容
                // An empty text leaves that cell's SudokuNowList entry at its current value.
                if (!string.IsNullOrEmpty((grid_Button[pos].Num.text)))
                {
                    SudokuNowList[pos] = int.Parse(item[1]);
                }
                grid_Button[pos].isError = (int.Parse(item[2]) == 0 ? 0 : 1) != 0;
                if (grid_Button[pos].isError )
                {
                    grid_Button[pos].Num.color = global::Color_Table.GetColor(Color_Table.TEXT_ERROR);
                }
                else
                {
                    grid_Button[pos].Num.color = global::Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }
                grid_Button[pos].isCandidate = (int.Parse(item[3]) == 0 ? 0 : 1) != 0;
                // item[4] is mask0!mask1-colours; splitting on '-' gives the masks and then one
                // colour digit per candidate, e.g. 2!1-000000000.
                string[] candidate = item[4].Split('-');

                byte[] candidate_num = new byte[2];
                candidate_num[0] = byte.Parse(candidate[0].Split('!')[0]);
                candidate_num[1] = byte.Parse(candidate[0].Split('!')[1]);
                byte[] candidate_co = new byte[9];
                for (int j = 0; j < 9; j++)
                {
                    candidate_co[j] = byte.Parse((candidate[1][j]).ToString());
                    grid_Button[pos].CandidateColor[j] = candidate_co[j];
                }

                byte n = 1;
                for (int j = 0; j < 8; j++)
                {
                    // Bit j of mask0 shows candidate j+1, coloured by the flag restored just
                    // above.
                    if ((candidate_num[0] & n) != 0)
                    {
                        grid_Button[pos].CandidateShow[j] = true;
                        if (grid_Button[pos].CandidateColor[j] == 0)
                        {
                            grid_Button[pos].Candidate_Num[j].color = global::Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                        else
                        {
                            grid_Button[pos].Candidate_Num[j].color = global::Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                        }
                    }
                    n *= 2;
                }
                if ((candidate_num[1] & 1) != 0)
                {
                    grid_Button[pos].CandidateShow[8] = true;
                    if (grid_Button[pos].CandidateColor[8] == 0)
                    {
                        grid_Button[pos].Candidate_Num[8].color = global::Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                    }
                    else
                    {
                        grid_Button[pos].Candidate_Num[8].color = global::Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                    }
                }

            }
        }
        //解析撤销数据
        if (!string.IsNullOrEmpty(data))
        {
            string[] recall_steps = data.Split(',');
            for (int i = recall_steps.Length - 1; i >= 0; i--)
            {
                global::Recall_Step r_step = new global::Recall_Step();
                string[] recall_date = recall_steps[i].Split('#');
                for (int j = 0; j < recall_date.Length; j++)
                {
                    if (j == 0)
                    {
                        r_step.time = int.Parse(recall_date[0]);
                        continue;
                    }
                    // A field without '-' is the #1 marker that GetRecall_Data writes for
                    // isChange.
                    if(!recall_date[j].Contains("-"))
                    {
                        r_step.isChange = true;
                        continue;
                    }
                    Recall_Date r_date = new Recall_Date();
                    string[] date = recall_date[j].Split('-');
                    r_date.where = byte.Parse(date[0]);
                    r_date.Num = byte.Parse(date[1]);
                    r_date.isError = byte.Parse(date[2]);
                    r_date.Candidate[0] = byte.Parse(date[3].Split('!')[0]);
                    r_date.Candidate[1] = byte.Parse(date[3].Split('!')[1]);
                    r_step.Recall_Date_List.Add(r_date);
                }
                global::Global_Data.Instance.Recall_Date_Step.Push(r_step);
            }
        }
        AutoKeyBoard(false);
    }

    //根据撤回点绘制网格
    public void Draw_Revocation_Grid(global::Recall_Step r_stpep)
    {
        now_Select = r_stpep.Recall_Date_List[0].where;
        for (int i = 0; i < r_stpep.Recall_Date_List.Count; i++)
        {

            grid_Button[(int)r_stpep.Recall_Date_List[i].where].Clear();
            SudokuNowList[(int)r_stpep.Recall_Date_List[i].where] = r_stpep.Recall_Date_List[i].Num;
            if (r_stpep.Recall_Date_List[i].Num > 0)
            {
                grid_Button[(int)r_stpep.Recall_Date_List[i].where].isCandidate = false;
                grid_Button[(int)r_stpep.Recall_Date_List[i].where].Num.text = r_stpep.Recall_Date_List[i].Num.ToString();
                if (r_stpep.Recall_Date_List[i].isError == 0)
                {
                    grid_Button[(int)r_stpep.Recall_Date_List[i].where].isError = false;
                    grid_Button[(int)r_stpep.Recall_Date_List[i].where].Num.color = global::Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }
                else
                {
                    grid_Button[(int)r_stpep.Recall_Date_List[i].where].isError = true;
                    grid_Button[(int)r_stpep.Recall_Date_List[i].where].Num.color = global::Color_Table.GetColor(Color_Table.TEXT_ERROR);
                }
                
            }
            else
            {
                grid_Button[(int)r_stpep.Recall_Date_List[i].where].isCandidate = true;
                byte n = 1;
                for (int j = 0; j < 8; j++)
                {
                    if ((r_stpep.Recall_Date_List[i].Candidate[0] & n) != 0)
                    {
                        grid_Button[(int)r_stpep.Recall_Date_List[i].where].CandidateShow[j] = true;
                        if (grid_Button[(int)r_stpep.Recall_Date_List[i].where].CandidateColor[j] == 0)
                        {
                            grid_Button[(int)r_stpep.Recall_Date_List[i].where].Candidate_Num[j].color = global::Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                        else
                        {
                            grid_Button[(int)r_stpep.Recall_Date_List[i].where].Candidate_Num[j].color = global::Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                        }
                    }
                    n *= 2;
                }
                if ((r_stpep.Recall_Date_List[i].Candidate[1] & 1) != 0)
                {
                    grid_Button[(int)r_stpep.Recall_Date_List[i].where].CandidateShow[8] = true;
                    if (grid_Button[(int)r_stpep.Recall_Date_List[i].where].CandidateColor[8] == 0)
                    {
                        grid_Button[(int)r_stpep.Recall_Date_List[i].where].Candidate_Num[8].color = global::Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                    }
                    else
                    {
                        grid_Button[(int)r_stpep.Recall_Date_List[i].where].Candidate_Num[8].color = global::Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                    }
                }

            }
        }
        AutoKeyBoard(false);
        onTouchGridButton(now_Select);
    }
    #endregion

    /// <summary>
    /// 智能点击
    /// </summary>
    public void onAI()
    {
        if (!Global_Data.Instance.isErrorRestrict)
        {
            errorlist.Clear();
            for (int i = 0; i < 81; i++)
            {
                // Zero means empty, so only filled cells with a wrong digit are listed.
                if(SudokuNowList[i]!=0&& SudokuNowList[i]!= SudokuAnswerList[i])
                {
                    errorlist.Add(i);
                }
            }
            if(errorlist.Count>0)
            {
                Black_Panel.gameObject.SetActive(true);
                // Every overlay cell is cleared, and only cells in errorlist get a background and
                // a copy of their wrong digit.
                for (int i = 0; i < 9; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        grid_Tips[i * 9 + j].Clear();
                        for (int k = 0; k < errorlist.Count; k++)
                        {
                            if (i * 9 + j == errorlist[k])
                            {
                                grid_Tips[i * 9 + j].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                                grid_Tips[i * 9 + j].Num.text = grid_Button[i * 9 + j].Num.text;
                                grid_Tips[i * 9 + j].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                                break;
                            }
                        }
                    }
                }
                return;
            }
        }
        int pos = -1;
        if (SudokuNowList[now_Select] == 0)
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

        // When no cell is empty or in error, pos stays -1 and nothing is written.
        if (pos >= 0)
        {
            onTouchGridButton(pos);
            // A cell holding a wrong digit has it replaced, since WriteGrid toggles off only an
            // equal digit.
            WriteGrid(SudokuAnswerList[pos], false);
        }

    }


    


}
