/*
 * Handles the player's edits on the 81-cell Sudoku board, with cell ids computed as row*9+column.
 * WriteGrid erases the selected cell now_Select, toggles a pencil-mark candidate, or writes a
 * digit. It first snapshots every cell it changes into one Recall_Step and pushes that onto
 * Global_Data.Instance.Recall_Date_Step for undo. After each edit the board is serialized into
 * three strings and saved through nowAswer: GetRecall_Data holds the undo stack, GetFinal_Data the
 * player-entered cells, and GetAssociation_Data the SudokuNowAICandidate grid; Analysis_History
 * parses the same three formats back. The checks and wipes read xStart/yStart as the top-left row
 * and column of the selected cell's box and Last_green_A/B as its row and column, so those fields
 * have to match now_Select whenever these methods run.
 */
using UnityEngine;

using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class Sudoku_Checkerboard : MonoBehaviour
{
    /// <summary>
    /// 填数字逻辑
    /// </summary>
    /// <param name="what"></param>
    public void WriteGrid(int what,bool isCandidate = false)
    {
        // Cells marked isAnswer hold the puzzle's clues (set in Initialize_Checkerboard) and are
        // never edited; returning here pushes no undo step and saves nothing.
        if (grid_Button[now_Select].isAnswer)
        {
            return;
        }
        // One step gathers snapshots of every cell this call touches, so a single undo reverts a
        // placement together with any candidates it wiped in neighbouring cells.
        Recall_Step Ste_Temp = new Recall_Step();
        // isChangeHxs is consumed by the next edit that gets this far; the step's isChange becomes
        // an extra "#1" token in GetRecall_Data.
        if (isChangeHxs)
        { 
            isChangeHxs=false;
            Ste_Temp.isChange = true;
        }
        // what is 0 for erase and 1 to 9 for a digit or candidate; the digit branches index arrays
        // with what - 1.
        if (what == 0)//点击删除按钮操作
        {
            // Erasing a cell that has neither text nor candidate mode does nothing and records no
            // step.
            if (string.IsNullOrEmpty(grid_Button[now_Select].Num.text) && !grid_Button[now_Select].isCandidate)
            {
                return;
            }
            //先记录操作内容
            Recall_Date RD_Temp = GetOneRecallDate(now_Select);
            // The snapshot is taken before the cell is cleared so that undo can restore it, and the
            // board is saved once it is cleared. This branch pushes and saves on its own and
            // returns, skipping the archive at the end.
            Ste_Temp.Recall_Date_List.Add(RD_Temp);
            Ste_Temp.time = (int)Global_Data.Instance.GameTimeIndex;
            Global_Data.Instance.Recall_Date_Step.Push(Ste_Temp);
            //先判断是否是填进去过数字，如果有，则要自动填进候选数
            if(SudokuNowList[now_Select] > 0&&!grid_Button[now_Select].isError)
            {
                // A valid digit being removed re-enables this cell's AI candidate for each digit
                // 1-9 that has no placed copy in its box, row or column (checked silently, without
                // shaking). Entries are only set to 1 here, never cleared; for example, with 3 and
                // 7 elsewhere in the row, the entries for 3 and 7 keep their old values. When
                // isAutoCandidateError is off the check reports no conflict, so all nine become 1.
                for (int i = 0; i < 9; i++)
                {
                    if (!isInputCandidateError((i + 1).ToString(),false))
                    {
                        SudokuNowAICandidate[now_Select, i]= 1;
                    }
                }
            }
            // The button is cleared for display, and SudokuNowList is zeroed separately because it
            // is the model read by the keyboard counts and the fill checks.
            grid_Button[now_Select].Clear();
            SudokuNowList[now_Select] = 0;
            // With nowAswer null nothing is persisted; otherwise all three strings are rebuilt
            // from the current state, including the step pushed above, before SaveAnswerDB.
            if (nowAswer != null)
            {
                nowAswer.data = GetRecall_Data();
                nowAswer.final_data = GetFinal_Data();
                nowAswer.association_data = GetAssociation_Data();
                Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
                Global_Data.Instance.SaveAnswerDB(nowAswer);
            }
            AutoKeyBoard(false);
            onTouchGridButton(now_Select);
            return;
        }
        else//点击填入数字操作
        {
            //已有某个数的时候点击候选数按钮时，清除原有的
            //点击候选数等于当前数字的时候，要考虑数独规范
            if (isCandidate)
            {
                // A candidate that is not yet shown is refused when the digit is already placed in
                // the box, row or column and the setting is on; isInputCandidateError shakes the
                // conflicting cells here. Removing a shown candidate skips the check because the
                // first test short-circuits.
                if (!grid_Button[now_Select].CandidateShow[what-1]&& isInputCandidateError(what.ToString()) && Global_Data.Instance.isAutoCandidateError)
                {
                    EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
                    return;
                }

                // A snapshot is taken only when this candidate's CandidateColor is 0. Toggling a
                // mark coloured as a conflict (1) adds no cell snapshot, though the step is still
                // pushed at the end.
                if (grid_Button[now_Select].CandidateColor[what - 1]==0)
                {
                    Recall_Date RD_Temp = GetOneRecallDate(now_Select);
                    Ste_Temp.Recall_Date_List.Add(RD_Temp);                
                }
                //首先记录历史
                if (!grid_Button[now_Select].isCandidate)
                {
                    // The first candidate entered into a cell that held a digit switches it to
                    // candidate mode, discarding the digit in both the display and the model, and
                    // reseeds the AI candidates like the erase path.
                    grid_Button[now_Select].isCandidate = true;
                    grid_Button[now_Select].Num.text = "";
                    SudokuNowList[now_Select] = 0;
                    for (int i = 0; i < 9; i++)
                    {
                        if (!isInputCandidateError((i + 1).ToString(), false))
                        {
                            SudokuNowAICandidate[now_Select, i] = 1;
                        }
                    }
                }
                // touchCandidate toggles the mark on the button, and the AI grid entry for this
                // digit then mirrors whether it is shown.
                grid_Button[now_Select].touchCandidate(what - 1);
                SudokuNowAICandidate[now_Select, what - 1] = grid_Button[now_Select].CandidateShow[what - 1] ? 1 : 0;
                
                // This second reseeding happens only when the cell is out of candidate mode after
                // touchCandidate has run.
                if (!grid_Button[now_Select].isCandidate)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        if (!isInputCandidateError((i + 1).ToString(), false))
                        {
                            SudokuNowAICandidate[now_Select, i] = 1;
                        }
                    }
                }
                // If the toggled digit is this cell's solution, its AI entry is forced back to 1.
                // Turning off the mark for the correct digit therefore never clears it from
                // SudokuNowAICandidate.
                if(what == SudokuAnswerList[now_Select] && SudokuNowAICandidate[now_Select, what - 1]==0)
                {
                    SudokuNowAICandidate[now_Select, what - 1]= 1;
                }

                EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
            }
            else//操作填入数字按钮
            {
                //首先一样记录历史
                Recall_Date RD_Temp = GetOneRecallDate(now_Select);
                // The cell's state is captured before the candidate clear and the digit change
                // below, so undo restores it as it was.
                Ste_Temp.Recall_Date_List.Add(RD_Temp);

                // The text is read before Clear runs, so the same-digit test below compares
                // against what the cell showed beforehand.
                string x = grid_Button[now_Select].Num.text;
              
                if (grid_Button[now_Select].isCandidate)
                {
                    grid_Button[now_Select].isCandidate = false;
                    grid_Button[now_Select].Clear();
                    Debuger.Log("覆盖候选数");
                }

                // Pressing the digit already in the cell removes it. For example, a cell showing
                // "5" becomes empty when 5 is pressed, its error flag is reset, and the AI
                // candidates are reseeded; any other digit overwrites the cell.
                if (x.Equals(what.ToString()))
                {
                    grid_Button[now_Select].Num.text = "";
                    SudokuNowList[now_Select] = 0;
                    grid_Button[now_Select].isError = false;
                    //鉴于删除，则所有的候选数模式的候选数都要强行打开
                    for (int i = 0; i < 9; i++)
                    {
                        if (!isInputCandidateError((i + 1).ToString(), false))
                        {
                            SudokuNowAICandidate[now_Select, i]= 1;
                        }
                    }
                }
                else
                {
                    grid_Button[now_Select].Num.text = what.ToString();
                    SudokuNowList[now_Select] = what;
                }

                
                //加一个按钮开关，关闭的时候，按照限制模式不进行判断
                //根据局内显示标记判断当前格子是否显示判断
                if ((!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict)
                    || (nowAswer!=null&& AnswerType.HOUR_CHALLENGE== nowAswer.AnswerType) || Global_Data.Instance.isWarGame|| Global_Data.Instance.isWarGame_Puzzle)
                {
                    //首先判断是不是错的数字，并进行对应的表现层响应
                    //判断异常情况
                    bool isConflict = false;
                    // This relaxed branch runs when neither user_model nor isErrorRestrict is set,
                    // in the hour challenge, or in either war-game mode. The digit is always drawn
                    // in the correct colour and no cell is flagged as wrong. isConflict is true
                    // when the text differs from the solution (answer 4, typed "7") and is passed
                    // to AutoWipeCandidateLogic, which then hides neighbours' marks but keeps
                    // their AI entries.
                    if (grid_Button[now_Select].Num.text != SudokuAnswerList[now_Select].ToString())
                    {
                        isConflict = true;
                    }

                    grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);

                    // On victory every cell pulses to FINISH_COLOR and back (two 0.2 s yoyo
                    // loops), delayed by row as i/9*0.1 s, so row 0 starts at 0 s and row 8 at 0.8
                    // s. colorAniLock stops FinishColorAni from starting a competing tween on
                    // these cells. Cell 80, in the last row, sets isFullAndWinAniFinish when its
                    // pulse completes.
                    isFullAndWin = WhetherVictory();
                    if (isFullAndWin)
                    {
                        MusicManager.instance.playEffect("finish");

                        for (int i = 0; i < 81; i++)
                        {
                            // v copies the loop variable so each completion closure captures its
                            // own index rather than the shared i.
                            var v = i;
                            grid_Button[v].colorAniLock = true;
                            grid_Button[v].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i / 9 * 0.1f).OnComplete(() =>
                            {
                                grid_Button[v].colorAniLock = false;
                                if (v == 80)
                                {
                                    isFullAndWinAniFinish = true;
                                }
                            });
                        }  
                    }
                    else
                    {
                        // A board with no zero left in SudokuNowList that WhetherVictory did not
                        // accept shows the tip about a repeated digit in a unit.
                        bool isFullKey = true;//是否全部填摸

                        //首先判断是否全部已经填满
                        //填满则判断当前数独是否异常，异常则弹出错误提示

                        for (int i = 0; i < 81; i++)
                        {
                            if (SudokuNowList[i] == 0)
                            {
                                isFullKey = false;
                                break;
                            }
                        }

                        if (isFullKey)
                        {
                            UIFrameWork.UIManager.instance.ShowTips("系统检测某单元存在相同数字，无法提交", 0f, 0f, 0f, true);
                        }

                        // If not victorious, the box, row and column of the selected cell get
                        // their completion pulse when all their cells are filled and unflagged.
                        FinishColorAni();
                    }

                    //开关音效
                    MusicManager.instance.playEffect("yes");
                    //开关自动擦除候选数空时
                    AutoWipeCandidateLogic(what,ref Ste_Temp.Recall_Date_List, isConflict);

                }
                else
                {
                    // In the other modes isInputError colours and flags the cell, plays sounds,
                    // and can itself start the victory or completion animations.
                    isInputError();
                    //根据限制隐藏
                    if (SudokuNowList[now_Select] > 0 && !grid_Button[now_Select].isError)
                    {
                        // Only a non-empty, error-free digit wipes matching candidates from its
                        // neighbours. The cell's own AI candidate row is then cleared completely,
                        // since it now holds a placed digit.
                        AutoWipeCandidateLogic(what, ref Ste_Temp.Recall_Date_List);
                        //自动擦除候选数影响登记表，统一清空当前候选数
                        for (int i = 0; i < 9; i++)
                        {
                            SudokuNowAICandidate[now_Select, i] = 0;
                        }
                        
                    }
                }
                //每次操作都刷新当前操作格子的状态
                 onTouchGridButton(now_Select);
                
                 // Digit counts are refreshed after every write or removal so the keyboard
                 // reflects the new SudokuNowList.
                 AutoKeyBoard(false);
            }
        }

        //操作完毕后归档
        Ste_Temp.time = (int)Global_Data.Instance.GameTimeIndex;
        // Steps are pushed even when they carry no snapshots, as with a conflict-coloured
        // candidate toggle. time is the game clock truncated to an int.
        Global_Data.Instance.Recall_Date_Step.Push(Ste_Temp);

        if (nowAswer != null)
        {
            nowAswer.data = GetRecall_Data();
            nowAswer.final_data = GetFinal_Data();
            nowAswer.association_data = GetAssociation_Data();
            Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
            Global_Data.Instance.SaveAnswerDB(nowAswer);
        }
        
    }
    /// <summary>
    /// 获得关联数据
    /// </summary>
    public string GetAssociation_Data()
    {
        // Flattens SudokuNowAICandidate into 81 comma-separated groups of nine characters, cells 0
        // to 80 and digits 1 to 9. For example, a cell allowing only 1 and 9 gives "100000001".
        // The separator test works because every group is non-empty, and Analysis_History reads
        // the groups back by character position, so each value must be a single digit.
        string data = "";

        for (int i = 0; i < 81; i++)
        {
            if (!string.IsNullOrEmpty(data))
            {
                data += ",";
            }
            for (int n = 0; n < 9; n++)
            {
                data += SudokuNowAICandidate[i, n].ToString();
            }
        }
        

        return data;
    }

    /// <summary>
    /// 获得终局数据
    /// </summary>
    public string GetFinal_Data()
    {
        // Only player cells are written: clues are skipped, and so are empty cells not in
        // candidate mode. Entries are comma-separated as "id:text:error:candidateMode:low!high";
        // an empty candidate-mode cell 12 with no error gives "12::0:1:" followed by its mask.
        string data = "";
        int index = 0;

        for (int i = 0; i < 81; i++)
        {
            if (grid_Button[i].isAnswer)
            {
                continue;
            }
            if (string.IsNullOrEmpty(grid_Button[i].Num.text)&& !grid_Button[i].isCandidate)
            {
                continue;
            }
            if(index>0)
            {
                data += ",";
            }
            data += grid_Button[i].id + ":";
            data += grid_Button[i].Num.text + ":";
            data += (grid_Button[i].isError ? "1" : "0") + ":";
            data += (grid_Button[i].isCandidate ? "1" : "0") + ":";

            // Candidates 1-8 are packed into bits 0-7 of A[0] and candidate 9 into bit 0 of A[1].
            // Marks 1, 3 and 9 give A[0] = 1 + 4 = 5 and A[1] = 1, written "5!1". The eighth
            // doubling wraps the byte A_temp to 0 after its last use.
            byte[] A = new byte[2];
            byte A_temp = 0x01;
            for (int n = 0; n < 8; n++)
            {
                if (grid_Button[i].CandidateShow[n])
                {
                    A[0] |= A_temp;
                }
                A_temp*= 2;
            }
            if (grid_Button[i].CandidateShow[8])
            {
                A[1] |= 0x01;
            }

            string candidateColor = "";
            for (int n = 0; n < 9; n++)
            {
                candidateColor += grid_Button[i].CandidateColor[n].ToString();
            }

            // Both bytes are appended as decimal numbers, which Analysis_History reads back with
            // byte.Parse.
            data += A[0] + "!" + A[1];
            index++;
        }
        return data;
    }

    /// <summary>
    /// 获得撤回数据
    /// </summary>
    public string GetRecall_Data()
    {
        // Enumerating a Stack yields items from the top down, so the string lists the newest step
        // first. Steps are comma-separated, each as "time#where-Num-isError-c0!c1..." with "#1"
        // appended when isChange is set. For example, time 35 with a snapshot of cell 12 holding
        // 4, no error and no candidates gives "35#12-4-0-0!0".
        string data = "";
        int index = 0;

        //最先归档新数据
        foreach (Recall_Step item in Global_Data.Instance.Recall_Date_Step)
        {
            // The two branches differ only in the leading comma before every step after the first.
            if (index == 0)
            {
                data += item.time;

                for (int i = 0; i < item.Recall_Date_List.Count; i++)
                {
                    data += "#" + item.Recall_Date_List[i].where + "-" + item.Recall_Date_List[i].Num + "-"
                        + item.Recall_Date_List[i].isError + "-"
                        + item.Recall_Date_List[i].Candidate[0] + "!" + item.Recall_Date_List[i].Candidate[1];
                }
                if (item.isChange)
                {
                    data += "#" + 1;
                }
            }
            else
            {
                data += "," + item.time;

                for (int i = 0; i < item.Recall_Date_List.Count; i++)
                {
                    data += "#" + item.Recall_Date_List[i].where + "-" + item.Recall_Date_List[i].Num + "-"
                        + item.Recall_Date_List[i].isError + "-"
                        + item.Recall_Date_List[i].Candidate[0] + "!" + item.Recall_Date_List[i].Candidate[1];
                }
                if (item.isChange)
                {
                    data += "#" + 1;
                }
            }
            index++;
        }

        return data;
    }

    /// <summary>
    /// 严查是否正确
    /// </summary>
    public void isInputError()
    {
        // An empty cell is left as it is. With isAutoInputError off, the digit is checked against
        // the other cells for a repeat in the same box, row or column. The first repeat found
        // flags the cell, broadcasts ERROR_NUM and returns; if none is found, control falls
        // through to the else branch below.
        if (SudokuNowList[now_Select] == 0)
        {
            return;
        }
        if (!Global_Data.Instance.isAutoInputError)//根据设置开关
        {
            grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
            grid_Button[now_Select].isError = false;
            //首先判断该单元是否已有相同数独
            for (int i = 0; i < 81; i++)
            {
                // Contains tests substrings, which with one-digit texts acts as equality; an empty
                // cell's "" never contains the digit. The box test takes i/9/3*3 as the top row
                // and (i%9)/3*3 as the left column of cell i's box. Cell 40 (row 4, column 4)
                // gives 3 and 3, matching xStart = yStart = 3 for any cell in the centre box.
                if (grid_Button[i].Num.text.Contains(grid_Button[now_Select].Num.text) && i != now_Select)
                {

                    //宫格判断
                    if (i / 9 / 3 * 3 == xStart && (i % 9) / 3 * 3 == yStart)
                    {
                        grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                        grid_Button[now_Select].isError = true;

                        EventCenter.Broadcast(eEventType.ERROR_NUM);
                        Debuger.Log(i);
                        return;
                    }
                    else if (grid_Button[i].id / 9 == grid_Button[now_Select].id / 9 || (grid_Button[i].id) % 9 == (grid_Button[now_Select].id) % 9)
                    {
                        // Rows compare id/9 and columns compare id%9 between the two buttons.
                        grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                        grid_Button[now_Select].isError = true;

                        EventCenter.Broadcast(eEventType.ERROR_NUM);
                        Debuger.Log(i);
                        return;
                    }
                }


            }
        }

        //先直接比对
        if (Global_Data.Instance.isAutoInputError && grid_Button[now_Select].Num.text != SudokuAnswerList[now_Select].ToString())
        {
            // With isAutoInputError on, repeats are not scanned; only a mismatch with
            // SudokuAnswerList flags the cell. A matching digit, or a repeat-free digit in the
            // other mode, is marked correct and checked for victory.
            grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
            grid_Button[now_Select].isError = true;

            Debuger.Log("直接比对错误" + grid_Button[now_Select].Num.text + "----" + SudokuAnswerList[now_Select].ToString());

            EventCenter.Broadcast(eEventType.ERROR_NUM);

            return;
        }
        else
        {
            grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
            grid_Button[now_Select].isError = false;

            //开关音效
            MusicManager.instance.playEffect("yes");

            isFullAndWin = WhetherVictory();
            if(isFullAndWin)
            {
                MusicManager.instance.playEffect("finish");

                for (int i = 0; i < 81; i++)
                {
                    var v = i;
                    grid_Button[v].colorAniLock = true;
                    grid_Button[v].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2,LoopType.Yoyo).SetDelay(i / 9 * 0.1f).OnComplete(()=>
                    {
                        grid_Button[v].colorAniLock = false;
                        if(v == 80)
                        {
                            isFullAndWinAniFinish = true;
                        }
                    });
                }
            }
            else
            {
                FinishColorAni();
            }

        }
        
    }
    /// <summary>
    /// 是否需要播放聚合动作
    /// </summary>
    public void FinishColorAni()
    {
        //不播放动画则直接退出
        if(!Global_Data.Instance.ShowAnimation)
        {
            return;
        }
        //先找到当前9宫格的点
        int index = xStart * 9 + yStart;
        
        //首先刷新宫格
        bool isFinish = true;
        // index is the box's top-left cell, and i/3*9+i%3 walks the box row by row as offsets
        // 0,1,2,9,10,11,18,19,20. A box, row or column counts as finished when none of its cells
        // is empty or flagged as an error, clues included.
        for (int i = 0; i < 9; i++)
        {
            int findId = index+ i/3*9+i%3;
            if(grid_Button[findId].isError || string.IsNullOrEmpty(grid_Button[findId].Num.text))
            {
                isFinish = false;
                break;
            }
        }
        //满足条件则播放终局动画
        if (isFinish)
        {
            // Each finished unit's cells pulse in turn, 0.05 s apart. Finalcolor saves the colour
            // from before the pulse and is restored on completion. A cell shared by the box and
            // the row or column is still locked from the first unit's tween, so it pulses only
            // once per call.
            for (int i = 0; i < 9; i++)
            {
                int findId = index + i / 3 * 9 + i % 3;
                var v = findId;
                if (!grid_Button[findId].colorAniLock )
                {
                    //这里避免连续上色问题，有的格子还是获得最终胜利颜色
                    grid_Button[v].colorAniLock = true;
                    grid_Button[v].Finalcolor = grid_Button[v].MyImage.color;
                    grid_Button[v].AniTween = grid_Button[v].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(() =>
                    {
                        grid_Button[v].colorAniLock = false;
                        grid_Button[v].MyImage.color = grid_Button[v].Finalcolor;
                    });
                }
            }
                
            
        }

        //然后刷新行
        isFinish = true;
        for (int i = 0; i < 9; i++)
        {
            // The row starts at (now_Select/9)*9; for now_Select 23 that is row 2, cells 18 to 26.
            int findId = (now_Select / 9) * 9 + i;
            if (grid_Button[findId].isError || string.IsNullOrEmpty(grid_Button[findId].Num.text))
            {
                isFinish = false;
                break;
            }
        }
        //满足条件则播放终局动画
        if (isFinish)
        {
            for (int i = 0; i < 9; i++)
            {
                int findId = (now_Select / 9) * 9 + i;
                var v = findId;
                if (!grid_Button[findId].colorAniLock)
                {
                    //这里避免连续上色问题，有的格子还是获得最终胜利颜色
                    grid_Button[v].colorAniLock = true;
                    grid_Button[v].Finalcolor = grid_Button[v].MyImage.color;
                    grid_Button[v].AniTween = grid_Button[v].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(() =>
                    {
                        grid_Button[v].colorAniLock = false;
                        grid_Button[v].MyImage.color = grid_Button[v].Finalcolor;
                    });
                }
            }
                
        }

        //然后刷新列
        isFinish = true;
        for (int i = 0; i < 9; i++)
        {
            // The column is now_Select%9 plus multiples of 9; for now_Select 23 that is column 5,
            // cells 5, 14, ..., 77.
            int findId = now_Select % 9 + i * 9;
            if (grid_Button[findId].isError || string.IsNullOrEmpty(grid_Button[findId].Num.text))
            {
                isFinish = false;
                break;
            }
        }
        //满足条件则播放终局动画
        if (isFinish)
        {
            for (int i = 0; i < 9; i++)
            {
                int findId = now_Select % 9 + i * 9;
                var v = findId;
                if (!grid_Button[findId].colorAniLock)
                {
                    //这里避免连续上色问题，有的格子还是获得最终胜利颜色
                    grid_Button[v].colorAniLock = true;
                    grid_Button[v].Finalcolor = grid_Button[v].MyImage.color;
                    grid_Button[v].AniTween = grid_Button[v].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.05f).OnComplete(() =>
                    {
                        grid_Button[v].colorAniLock = false;
                        grid_Button[v].MyImage.color = grid_Button[v].Finalcolor;
                    });
                }
            }
                
        }
    }
    /// <summary>
    /// 候选数严查
    /// </summary>
    /// <param name="Num"></param>
    /// <returns></returns>
    public bool isInputCandidateError(string Num,bool isShake = true)
    {
        // Reports whether digit Num already appears, by exact text, in another cell of the
        // selected cell's box, row or column; it always returns false when isAutoCandidateError is
        // off. It does not stop at the first hit, so with isShake every conflicting cell shakes,
        // and a cell in both the box and the row or column can shake twice. WriteGrid passes
        // isShake false when it only reseeds candidates.
        bool isError = false;

        if (Global_Data.Instance.isAutoCandidateError)//根据设置开关
        {
            //首先判断该单元是否已有相同数独
            for (int i = 0; i < 81; i++)
            {
                if (grid_Button[i].Num.text.Equals(Num) && i != now_Select)
                {
                    //宫格判断
                    if (i / 9 / 3 * 3 == xStart && (i % 9) / 3 * 3 == yStart)
                    {
                        isError = true;

                        //横竖各需要震地模块
                        if (isShake)
                        {
                            grid_Button[i].Shake_Effect();
                        }
                    }

                    if (grid_Button[i].id / 9 == grid_Button[now_Select].id / 9 || (grid_Button[i].id) % 9 == (grid_Button[now_Select].id) % 9)
                    {
                        isError = true;

                        if (isShake)
                        {
                            grid_Button[i].Shake_Effect();
                        }
                    }
                }
            }
        }

        return isError;
    }

    /// <summary>
    /// 自动操作屏幕列表
    /// </summary>
    /// <param name="isReSetting">是否代表新局开始，在AI关闭的情况下，清空显示</param>
    public void AutoKeyBoard(bool isReSetting = false)
    {
        //首先统计数量
        if (Global_Data.Instance.user_model|| (!Global_Data.Instance.user_model && Global_Data.Instance.isAutoKeyboard))
        {
            // Counts how often each digit is placed across SudokuNowList, clues included, with
            // index d-1 holding digit d. These counts are broadcast when user_model or
            // isAutoKeyboard is set; otherwise nine zeros are sent.
            int[] N_A = new int[9];
            for (int i = 0; i < 81; i++)
            {
                if (SudokuNowList[i] > 0)
                {
                    N_A[SudokuNowList[i] - 1]++;
                }
            }
            EventCenter.Broadcast<int[]>(eEventType.UPDATE_KEYBOARD, N_A);
        }
        else
        {
            int[] T = new int[9];
            EventCenter.Broadcast<int[]>(eEventType.UPDATE_KEYBOARD, T);
        }
    }

    /// <summary>
    /// 填入数字可能会影响的相关候选数擦除逻辑
    /// </summary>
    /// <param name="what"></param>
    /// <param name="rd_List"></param>
    public void AutoWipeCandidateLogic(int what ,ref List<Recall_Date> rd_List,bool isError=false)
    {
        //首先擦除候选数
        //消除9格
        for (int x = this.xStart; x < this.xStart + 3; x++)
        {
            // Sweeps the selected cell's box, skipping the cell itself as given by Last_green_A/B.
            // A neighbour is affected when the digit's mark is shown, or when its AI entry is set
            // and the placed digit is not a conflict.
            for (int y = this.yStart; y < this.yStart + 3; y++)
            {
                if (x != Last_green_A || y != Last_green_B)
                {
                    int id = x * 9 + y;
                    if (grid_Button[id].CandidateShow[what - 1] || (SudokuNowAICandidate[id,what - 1]!=0&& !isError))//错误的优先级大于水平追溯，因此如果出现错误则不追溯
                    {
                        // Each affected neighbour is snapshotted into the caller's step list
                        // before changing, so undo restores its marks.
                        Recall_Date RD_Temp_B = GetOneRecallDate(id);
                        rd_List.Add(RD_Temp_B);

                        // With isAutoWipeCandidate the mark turns transparent; otherwise it is
                        // coloured as a conflict and CandidateColor records 1, which
                        // Analysis_History uses when redrawing. Either way the mark is no longer
                        // shown.
                        if(Global_Data.Instance.isAutoWipeCandidate)
                        {
                            Color c = Color.black; c.a = 0;
                            grid_Button[id].Candidate_Num[what - 1].color = c;
                        }
                        else
                        {                           
                            grid_Button[id].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                            grid_Button[id].CandidateColor[what - 1] = 1;
                        }
                        grid_Button[id].CandidateShow[what - 1] = false;

                        //自动记录取消
                        if (!isError)
                        {
                            // A conflicting placement keeps the neighbours' AI entries, so
                            // removing the wrong digit does not lose them.
                            SudokuNowAICandidate[id, what - 1] = 0;
                        }
                    }

                }
            }
        }

        // The row and column passes skip now_Select. A cell also in the box was already hidden
        // and, without a conflict, had its AI entry cleared, so it no longer matches and is not
        // snapshotted twice.
        for (int i = 0; i < 9; i++)
        {
            //行
            int id = (Last_green_A) * 9 + i;
            if (id != now_Select)
            {
                if (grid_Button[id].CandidateShow[what - 1] || (SudokuNowAICandidate[id, what - 1] != 0 && !isError))
                {
                    Recall_Date RD_Temp_B = GetOneRecallDate(id);
                    rd_List.Add(RD_Temp_B);

                    if (Global_Data.Instance.isAutoWipeCandidate)
                    {
                        Color c = Color.black; c.a = 0;
                        grid_Button[id].Candidate_Num[what - 1].color = c;
                    }
                    else
                    {                        
                        grid_Button[id].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                        grid_Button[id].CandidateColor[what - 1] = 1;
                    }
                    grid_Button[id].CandidateShow[what - 1] = false;
                    //自动记录取消
                    if (!isError)
                    {
                        SudokuNowAICandidate[id, what - 1] = 0;
                    }
                }
            }

            //列
            id = i * 9 + Last_green_B;
            // The column pass uses Last_green_B as the column index and applies the same snapshot,
            // hide and AI-clear rules as the row.
            if (id != now_Select)
            {
                if (grid_Button[id].CandidateShow[what - 1] || (SudokuNowAICandidate[id, what - 1] != 0 && !isError))
                {
                    Recall_Date RD_Temp_B = GetOneRecallDate(id);
                    rd_List.Add(RD_Temp_B);

                    if (Global_Data.Instance.isAutoWipeCandidate)
                    {
                        Color c = Color.black; c.a = 0;
                        grid_Button[id].Candidate_Num[what - 1].color = c;
                    }
                    else
                    {                        
                        grid_Button[id].Candidate_Num[what - 1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                        grid_Button[id].CandidateColor[what - 1] = 1;
                    }
                    grid_Button[id].CandidateShow[what - 1] = false;
                    //自动记录取消
                    if (!isError)
                    {
                        SudokuNowAICandidate[id, what - 1] = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 界面初始化
    /// </summary>
    public void Initialize_Checkerboard()
    {
        //刷新声音配置
        MusicManager.instance.unlock();

        //盘面最先初始化初始化

        isVisual = true;

        // All per-game flags are reset before the board is rebuilt, so a leftover victory or
        // completed-animation state cannot carry into the new game.
        isChangeHxs = false;

        
        isFullAndWin = false;//保证下一次完成操作的时候不直接播放终局动画
        isFullAndWinAniFinish = false;//临时关掉动画

        // Non-zero SudokuNumerList entries become clue cells in the answer colour; SudokuNowList
        // starts as a copy of the clues, and every AI candidate is zeroed.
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
                grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);

                grid_Button[i].isAnswer = true;
            }
            SudokuNowList[i] = SudokuNumerList[i];

            //清空候选数
            for (int n = 0; n < 9; n++)
            {
                SudokuNowAICandidate[i, n] = 0;
            }

        }

        //找到第一个空格
        var findId = 0;
        // Selects the first empty cell, or cell 0 when the board has none.
        for (int i = 0; i < 81; i++)
        {
            if(SudokuNowList[i] == 0)
            {
                findId = i;
                break;
            }
        }

        //刷新当前位置
        onTouchGridButton(findId);

        AutoKeyBoard(false);
    }


    /// <summary>
    /// 解析进度数据
    /// </summary>
    /// <param name="data"></param>
    public void Analysis_History(string data, string final_data,string association_data)
    {
        Debuger.Log(data);
        Debuger.Log(final_data);
        //还原终影数据
        if (!string.IsNullOrEmpty(final_data))
        {
            // final_data is applied onto the buttons first. Entries use the format of
            // GetFinal_Data, and a cell holding a digit also gets it in SudokuNowList and has all
            // marks hidden before the mask below redraws any saved marks.
            var datas = final_data.Split(',');
            foreach (var item in datas)
            {
                var temp = item.Split(':');
                int id = int.Parse(temp[0]);
                grid_Button[id].Num.text = temp[1];
                if (!string.IsNullOrEmpty(grid_Button[id].Num.text))
                {
                    SudokuNowList[id] = int.Parse(temp[1]);

                    //如果当前位置是数字，则清除候选数
                    for (int i = 0; i < 9; i++)
                    {
                        grid_Button[id].CandidateShow[i] = false;
                        grid_Button[id].Candidate_Num[i].color = Color.clear;
                    }
                }
                grid_Button[id].isError = int.Parse(temp[2]) == 0 ? false : true;
                if (grid_Button[id].isError)
                {
                    grid_Button[id].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                }
                else
                {
                    grid_Button[id].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                }
                grid_Button[id].isCandidate = int.Parse(temp[3]) == 0 ? false : true;
                //候选数显示通过4表示 首先以0表示没有冲突，以1表示有冲突
                var temp_A = temp[4].Split('-');


                // The last field has no '-', so temp_A[0] is the whole "low!high" pair. Bit i of
                // A[0] restores candidate i+1, and bit 0 of A[1] restores candidate 9.
                byte[] A = new byte[2];
                A[0] = byte.Parse((temp_A[0].Split('!')[0]).ToString());
                A[1] = byte.Parse((temp_A[0].Split('!')[1]).ToString());
                byte A_temp = 0x01;

                for (int i = 0; i < 8; i++)
                {
                    if ((A[0] & A_temp) != 0)
                    {
                        grid_Button[id].CandidateShow[i] = true;
                        if (grid_Button[id].CandidateColor[i] == 0)
                        {
                            // CandidateColor is not part of the saved string, so a restored mark's
                            // colour follows whatever value the button already holds.
                            grid_Button[id].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                        else
                        {
                            //不一致
                            grid_Button[id].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                        }
                    }
                    else
                    {
                        grid_Button[id].CandidateShow[i] = false;
                        grid_Button[id].Candidate_Num[i].color = Color.clear;
                    }
                    A_temp *= 2;
                }


                if ((A[1] & 0x01) != 0)
                {
                    grid_Button[id].CandidateShow[8] = true;
                    if (grid_Button[id].CandidateColor[8] == 0)
                    {
                        grid_Button[id].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                    }
                    else
                    {
                        //不一致
                        grid_Button[id].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
                    }

                }
                else
                {
                    grid_Button[id].CandidateShow[8] = false;
                    grid_Button[id].Candidate_Num[8].color = Color.clear;
                }
            }
        }

        //先解析栈数据
        if (!string.IsNullOrEmpty(data))
        {
            // The string lists the newest step first, so walking it backwards pushes the oldest
            // first and leaves the newest on top, as before saving. A token without '-' is the
            // "#1" marker, which sets isChange and clears isVisual. Every snapshot field is parsed
            // as a byte, so a value outside 0-255 or a missing '!' makes parsing throw.
            var datas = data.Split(',');
            for (int i = datas.Length - 1; i >= 0; i--)
            {
                Recall_Step Ste = new Recall_Step();
                var recallDatas = datas[i].Split('#');
                for (int p = 0; p < recallDatas.Length; p++)
                {
                    if (p == 0)
                    {
                        Ste.time = int.Parse(recallDatas[0]);
                    }
                    else
                    {
                        if (!recallDatas[p].Contains("-"))
                        {
                            Ste.isChange = true;//检查这一部的操作是否包含切换横竖操作
                                                //不可视
                            isVisual = false;
                            continue;
                        }

                        Recall_Date RD = new Recall_Date();

                        var RD_temp = recallDatas[p].Split('-');

                        RD.where = byte.Parse(RD_temp[0]);
                        RD.Num = byte.Parse(RD_temp[1]);
                        RD.isError = byte.Parse(RD_temp[2]);
                        RD.Candidate[0] = byte.Parse((RD_temp[3].Split('!')[0]));
                        RD.Candidate[1] = byte.Parse((RD_temp[3].Split('!')[1]));

                        Ste.Recall_Date_List.Add(RD);
                    }
                }
                Global_Data.Instance.Recall_Date_Step.Push(Ste);
            }
        }
        //最后程序本身还是拉取最新的数据
        AutoKeyBoard(false);

        //还原关联数据
        if (!string.IsNullOrEmpty(association_data))
        {
            // Group i restores cell i's nine AI entries character by character.
            var datas = association_data.Split(',');
            for (int i = 0; i < datas.Length; i++)
            {
                for (int n = 0; n < 9; n++)
                {
                    SudokuNowAICandidate[i, n] = int.Parse(datas[i][n].ToString());
                }
            }
        }

        
    }

    /// <summary>
    /// Fades in each non-empty cell's digit: alpha is set to 0 and then tweened to 1 over 0.8 s,
    /// delayed 0.1 s per row, so row 0 starts at once and row 8 starts after 0.8 s.
    /// </summary>
    public void initAni()
    {
        for (int i = 0; i < 81; i++)
        {
            if (!string.IsNullOrEmpty(grid_Button[i].Num.text))
            {
                grid_Button[i].Num.color = new Color(grid_Button[i].Num.color.r, grid_Button[i].Num.color.g, grid_Button[i].Num.color.b, 0);

                grid_Button[i].Num.DOFade(1, 0.8f).SetDelay(0.1f*(i/9));
            }
        }
    }
}
