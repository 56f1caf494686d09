/*
 * Shows step-by-step hints for four chain techniques on the board's hint overlay: XY-Wing,
 * XYZ-Wing, Y-Wing and the double strong link chain. The four methods follow one pattern. A call
 * with dispose true copies puzzle's hint nodes into NowRemindNodes and rewinds NowTipsIndex to 0.
 * Each call then draws the node at NowTipsIndex on grid_Tips, using grid_Button to tell which
 * candidates are visible, or draws puzzle's result node once the index has passed the last node,
 * which queues removals in DeleteCandidateList and cells in HeightLight_List. Every call ends by
 * outlining HeightLight_List with Contour, after sending an untagged copy of the tip text to the
 * voice player.
 */
using Kermalis.SudokuSolver.Core;
using SudokuSolver.Core;
using SudokuSolver.Core.Solvers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class Sudoku_Checkerboard : MonoBehaviour
{
    #region 方块候选数
    /// <summary>
    /// Draws one XY-Wing hint step. Which branch runs depends only on dispose, NowTipsIndex and the
    /// node count, so the caller moves NowTipsIndex between calls and passes true only to start a
    /// fresh hint.
    /// </summary>
    private void XYWing(bool dispose)
    {
        // Reloading replaces the previous hint's nodes completely, so stale nodes from another
        // technique cannot be indexed after a reset.
        if (dispose)
        {
            NowRemindNodes.Clear();
            Collection<RemindNode> getRemindNodes = puzzle.getRemindNodes();
            // The result node returned here is discarded. The final branch calls getResultRemind
            // again when it needs it.
            puzzle.getResultRemind();
            foreach (RemindNode _remindNode in getRemindNodes)
            {
                NowRemindNodes.Add(_remindNode);
            }
            // Rewinding to 0 makes the next branch draw the first node, which may be a
            // candidate-fill notice instead of a chain step.
            NowTipsIndex = 0;
        }

        // While the index is inside the node list a chain step is drawn; any index at or past
        // Count falls through to the result display in the else branch.
        if (NowTipsIndex < NowRemindNodes.Count)
        {
            // The IsNullOrEmpty check runs before Contains, so a node with a null type skips both
            // fill branches instead of throwing, and is drawn as an ordinary chain step.
            if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("initCandidates"))//执行第一步的时候说明是需要补充候选数达到的方法
            {
                //提示文本策划
                Tips_Title.text = "自动填充候选数";
                // 根据所有存储的方格数据，去使用
                foreach (KeyValuePair<int, List<int>> a in 新增候选数记录_List)
                {
                    // 新增候选数记录_List maps an overlay cell index to the candidates that were filled
                    // in automatically for that cell.
                    int key = a.Key;
                    // Slots run 0 to 8, and the stored values are compared with the slot index
                    // itself. A stored 3 lights slot 3, which the result branch below treats as
                    // digit 4 (k + 1).
                    for (int k = 0; k < 9; k++)
                    {
                        if (a.Value.Contains(k))
                        {
                            // A filled-in candidate gets both its cell background and its
                            // candidate background changed, so the user can see which notes were
                            // added.
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[k].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[k])
                        {
                            // Candidates the user already had stay visible in the normal colour,
                            // so added and existing notes can be told apart.
                            grid_Tips[key].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }

                SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                // The spoken copy matches the on-screen text. It is kept as a separate string
                // because the other tips add rich-text colour tags that must not be read aloud.
                string v = ("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
            else if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("mustAmend"))//使用无法继续使用直观法中文奇再提示用户将其缺失的候选数补充完整的方式
            {
                //提示文本策划
                Tips_Title.text = "自动填充候选数";
                // 根据所有存储的方格数据，去使用
                foreach (KeyValuePair<int, List<int>> a in 新增候选数记录_List)
                {
                    int key = a.Key;
                    for (int k = 0; k < 9; k++)
                    {
                        if (a.Value.Contains(k))
                        {
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[k].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[k])
                        {
                            grid_Tips[key].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string v = ("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
            else
            {
                Tips_Title.text = puzzle.solverWay;
                // At step 1, the fill overlay from step 0 is still on screen when node 0 was a
                // fill notice. All 81 overlay cells are cleared before the first real chain node
                // is drawn.
                if (NowTipsIndex == 1 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()))
                {
                    if (NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))
                    {
                        // 81 is the full 9 by 9 board, so every overlay cell is reset, not only
                        // the ones listed in 新增候选数记录_List.
                        for (int i = 0; i < 81; i++)
                        {
                            grid_Tips[i].Clear();
                        }
                    }
                }
                /*
                 * 24.XY-wing链式逻辑 有一个单元格，有三个候选数，另外两个单元格，分别有两个候选数，这两个单元格内所包含的候选数，其中一个候选数是相同的  同时可以被左侧或者上方的三个单元格影响到  结果可以把两侧单元格共同影响的部分候选数删除
                 * */
                Cell[] cells = NowRemindNodes[NowTipsIndex].getCells();
                // Cell names are joined with the Chinese enumeration comma. The separator is only
                // added once the string is non-empty, so {A, B, C} becomes "A、B、C".
                string boxs = "";
                for (int i = 0; i < cells.Length; i++)
                {
                    if (string.IsNullOrEmpty(boxs))
                    {
                        boxs = boxs + cells[i].ToString();
                    }
                    else
                    {
                        boxs = boxs + "、" + cells[i].ToString();
                    }
                    // Point.Where() gives the board index used for both grid_Tips and grid_Button,
                    // so the same number addresses the overlay cell and the player's cell.
                    int u = cells[i].Point.Where();
                    grid_Tips[u].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);
                    for (int p = 0; p < 9; p++)
                    {

                        // Only candidates the player is showing are recoloured, so the overlay
                        // never reveals a note the player has not written.
                        if (grid_Button[u].CandidateShow[p])
                        {
                            grid_Tips[u].Candidate_Num[p].color = Color.white;
                        }
                    }
                }
                // Needs at least three cells, or indexing throws. Union keeps first-seen order and
                // removes repeats: cells {1,2}, {2,5}, {1,5} give [1,2,5], which the tip lists as
                // the digits shared among the wing.
                int[] no = cells[0].Candidates.Union(cells[1].Candidates).Union(cells[2].Candidates).ToArray();
                SetTipsTips("单元格<color=#00B0F0>" + boxs + "</color>都包含候选数<color=#00B050>" + Global_Data.Instance.Connect(no, "、") + "</color>中的其中两个，满足XY-wing结构");
                string v = ("单元格" + boxs + "都包含候选数" + Global_Data.Instance.Connect(no, "、") + "中的其中两个，满足XY-wing结构");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
        }
        else
        {
            // The result node's cells are where the deduction applies, and getCandidates()[0] is
            // the single digit to remove from them.
            RemindNode _remindNode = puzzle.getResultRemind();
            foreach (Cell c in _remindNode.getCells())
            {
                int index = c.Point.Where();
                grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                // The player's placed digit is copied onto the overlay, so a solved cell inside
                // the affected area still shows its value.
                grid_Tips[index].Num.text = grid_Button[index].Num.text;
                // Candidate marking only happens for cells without a placed digit. Filled cells
                // keep only the copied number.
                if (string.IsNullOrEmpty(grid_Tips[index].Num.text))
                {
                    for (int k = 0; k < 9; k++)
                    {
                        if (grid_Button[index].CandidateShow[k])
                        {
                            // Candidates are 1-based digits while slots are 0-based. Removing
                            // digit 6 matches slot k = 5.
                            if (k == _remindNode.getCandidates()[0] - 1)
                            {
                                grid_Tips[index].Candidate_Num[k].color = Color.white;
                                grid_Tips[index].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[2];
                                // The removal is recorded as (board index, digit). k + 1 turns
                                // slot 5 back into digit 6, so later code receives the digit, not
                                // the slot.
                                DeleteCandidateList.Add(new Vector2Int(index, k + 1));
                            }
                            else
                            {
                                grid_Tips[index].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }
                }
                // Every result cell is outlined, including filled ones. Cells are appended, never
                // removed, in this method.
                HeightLight_List.Add(index);
            }
            SetTipsTips("因此可把两侧单元格共同影响区域的候选数" + "<color=#FF0000>" + _remindNode.getCandidates()[0] + "</color>" + "删除");
            string v = ("因此可把两侧单元格共同影响区域的候选数" + _remindNode.getCandidates()[0] + "删除");
            MusicManager.instance.PlayTencentVoiceTips(v, this);
        }
        // Contour runs on every call, whatever the branch, so the outline follows whatever
        // HeightLight_List holds at that moment.
        Contour(HeightLight_List);
    }

    /// <summary>
    /// Draws one XYZ-Wing hint step. It follows XYWing's flow, with a different tip text and a
    /// different result-branch filter.
    /// </summary>
    private void XYZWing(bool dispose)
    {
        if (dispose)
        {
            NowRemindNodes.Clear();
            Collection<RemindNode> getRemindNodes = puzzle.getRemindNodes();
            puzzle.getResultRemind();
            foreach (RemindNode _remindNode in getRemindNodes)
            {
                NowRemindNodes.Add(_remindNode);
            }
            NowTipsIndex = 0;
        }
        // As in XYWing, an index past the last node switches to the result display.
        if (NowTipsIndex < NowRemindNodes.Count)
        {
            if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("initCandidates"))//执行第一步的时候说明是需要补充候选数达到的方法
            {
                //提示文本策划
                Tips_Title.text = "自动填充候选数";
                // 根据所有存储的方格数据，去使用
                foreach (KeyValuePair<int, List<int>> a in 新增候选数记录_List)
                {
                    int key = a.Key;
                    for (int k = 0; k < 9; k++)
                    {
                        if (a.Value.Contains(k))
                        {
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[k].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[k])
                        {
                            grid_Tips[key].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                string v = ("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
            else if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("mustAmend"))//使用无法继续使用直观法中文奇再提示用户将其缺失的候选数补充完整的方式
            {
                //提示文本策划
                Tips_Title.text = "自动填充候选数";
                // 根据所有存储的方格数据，去使用
                foreach (KeyValuePair<int, List<int>> a in 新增候选数记录_List)
                {
                    int key = a.Key;
                    for (int k = 0; k < 9; k++)
                    {
                        if (a.Value.Contains(k))
                        {
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[k].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[k])
                        {
                            grid_Tips[key].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string v = ("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
            else
            {
                // The title shows the technique name reported by puzzle for every real chain step.
                Tips_Title.text = puzzle.solverWay;
                // This is the same step-1 cleanup as in XYWing. It only fires when node 0 was a
                // candidate-fill notice.
                if (NowTipsIndex == 1 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()))
                {
                    if (NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))
                    {
                        for (int i = 0; i < 81; i++)
                        {
                            grid_Tips[i].Clear();
                        }
                    }
                }
                /*
                 * 27.XYZWing链式逻辑 有一个单元格，有两个候选数，另外两个单元格，分别有三个候选数，这两个单元格内所包含的候选数，其中一个候选数是相同的  同时可以被左侧或者上方的三个单元格影响到  结果可以把两侧单元格共同影响的部分候选数删除
                 * */
                Cell[] cells = NowRemindNodes[NowTipsIndex].getCells();
                // Every cell of the node gets the highlight background. Unlike XYWing, no name
                // string is built here, because the tip names cells by position.
                for (int i = 0; i < cells.Length; i++)
                {
                    int u = cells[i].Point.Where();
                    grid_Tips[u].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);
                    for (int p = 0; p < 9; p++)
                    {
                        if (grid_Button[u].CandidateShow[p])
                        {
                            grid_Tips[u].Candidate_Num[p].color = Color.white;
                        }
                    }
                }
                // Also needs at least three cells. The union collects the wing's digits, for
                // example {2,4,7}, {2,7}, {4,7} give [2,4,7].
                int[] no = cells[0].Candidates.Union(cells[1].Candidates).Union(cells[2].Candidates).ToArray();
                // The text gives cells[1] all of the listed digits and cells[0] and cells[2] two
                // of them each, so the node's cell order sets each cell's role in the message.
                SetTipsTips("单元格<color=#00B0F0>" + cells[1].ToString() + "</color>都包含候选数<color=#00B050>" + Global_Data.Instance.Connect(no, "、") + "</color>，单元格<color=#00B0F0>" + cells[0].ToString() + "、" + cells[2].ToString() + "</color>都包含候选数<color=#00B050>" + Global_Data.Instance.Connect(no, "、") + "</color>中的其中两个，满足XYZ-wing结构");
                string v = ("单元格" + cells[1].ToString() + "都包含候选数" + Global_Data.Instance.Connect(no, "、") + "，单元格" + cells[0].ToString() + "、" + cells[2].ToString() + "都包含候选数" + Global_Data.Instance.Connect(no, "、") + "中的其中两个，满足XYZ-wing结构");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
        }
        else
        {
            RemindNode _remindNode = puzzle.getResultRemind();
            foreach (Cell c in _remindNode.getCells())
            {
                int index = c.Point.Where();
                // Unlike XYWing, only cells without a placed digit are outlined and recoloured
                // here. Filled cells in the result node are skipped entirely.
                if (string.IsNullOrEmpty(grid_Button[index].Num.text))
                {
                    HeightLight_List.Add(index);
                    grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                    for (int k = 0; k < 9; k++)
                    {
                        if (grid_Button[index].CandidateShow[k])
                        {
                            // Same digit-to-slot match as in XYWing: digit 9 matches slot 8.
                            if (k == _remindNode.getCandidates()[0] - 1)
                            {
                                grid_Tips[index].Candidate_Num[k].color = Color.white;
                                grid_Tips[index].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[2];
                                // The recorded pair holds the board index and the 1-based digit.
                                DeleteCandidateList.Add(new Vector2Int(index, k + 1));
                            }
                            else
                            {
                                grid_Tips[index].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }
                }
            }
            SetTipsTips("因此可把三个单元格共同影响区域的候选数" + "<color=#FF0000>" + _remindNode.getCandidates()[0] + "</color>" + "删除");
            string v = ("因此可把三个单元格共同影响区域的候选数" + _remindNode.getCandidates()[0] + "删除");
            MusicManager.instance.PlayTencentVoiceTips(v, this);
        }
        Contour(HeightLight_List);
    }

    /// <summary>
    /// Draws one Y-Wing hint step. Node cells 2 and 3 form a strong link on one digit, and cells 0
    /// and 1 hold the shared digit.
    /// </summary>
    private void YWing(bool dispose)
    {
        if (dispose)
        {
            NowRemindNodes.Clear();
            Collection<RemindNode> getRemindNodes = puzzle.getRemindNodes();
            puzzle.getResultRemind();
            foreach (RemindNode _remindNode in getRemindNodes)
            {
                NowRemindNodes.Add(_remindNode);
            }
            NowTipsIndex = 0;
        }
        // The fill-notice branches below match the other methods. Only the chain drawing differs.
        if (NowTipsIndex < NowRemindNodes.Count)
        {
            if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("initCandidates"))//执行第一步的时候说明是需要补充候选数达到的方法
            {
                //提示文本策划
                Tips_Title.text = "自动填充候选数";
                // 根据所有存储的方格数据，去使用
                foreach (KeyValuePair<int, List<int>> a in 新增候选数记录_List)
                {
                    int key = a.Key;
                    for (int k = 0; k < 9; k++)
                    {
                        if (a.Value.Contains(k))
                        {
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[k].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[k])
                        {
                            grid_Tips[key].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("已无法使用直观法解题；要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                string v = ("已无法使用直观法解题；要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
            else if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("mustAmend"))//使用无法继续使用直观法中文奇再提示用户将其缺失的候选数补充完整的方式
            {
                //提示文本策划
                Tips_Title.text = "自动填充候选数";
                // 根据所有存储的方格数据，去使用
                foreach (KeyValuePair<int, List<int>> a in 新增候选数记录_List)
                {
                    int key = a.Key;
                    for (int k = 0; k < 9; k++)
                    {
                        if (a.Value.Contains(k))
                        {
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[k].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[k])
                        {
                            grid_Tips[key].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string v = ("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
            else
            {
                Tips_Title.text = puzzle.solverWay;
                if (NowTipsIndex == 1 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()))
                {
                    if (NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))
                    {
                        for (int i = 0; i < 81; i++)
                        {
                            grid_Tips[i].Clear();
                        }
                    }
                }
                // The node must hold at least four cells, because cells[3] is read below.
                RemindNode remindNode = NowRemindNodes[NowTipsIndex];
                Cell[] cells = remindNode.getCells();
                // The linking digit is what cells[2] and cells[0] share, minus the digit being
                // eliminated. With cells[2] {3,5}, cells[0] {3,8} and removal digit 8, the
                // intersection is {3}, the set difference leaves [3], and centnumber is 3. An
                // empty result makes [0] throw.
                int centnumber = cells[2].Candidates.Intersect(cells[0].Candidates).Except(remindNode.getCandidates()).ToArray()[0];
                int centIndex = cells[2].Point.Where();
                // Digit 3 lives in slot 2. The same slot is used in both linked cells because the
                // strong link is on one digit.
                int centnumberIndex = centnumber - 1;
                // cells[3] is not checked against centnumber. The code assumes the node lists the
                // second linked cell there.
                int centIndex_b = cells[3].Point.Where();
                int centnumberIndex_b = centnumber - 1;
                // The two ends use different colour entries (index 4 and index 3), so the two
                // sides of the strong link look different. CandidateHeight turns on the slot's
                // emphasis object.
                grid_Tips[centIndex].Candidate_Num_BG[centnumberIndex].color = Global_Data.Instance.color_houxuianshu[4];
                grid_Tips[centIndex].Candidate_Num[centnumberIndex].color = Color.white;
                grid_Tips[centIndex].CandidateHeight[centnumberIndex].SetActive(true);

                grid_Tips[centIndex_b].Candidate_Num_BG[centnumberIndex_b].color = Global_Data.Instance.color_houxuianshu[3];
                grid_Tips[centIndex_b].Candidate_Num[centnumberIndex_b].color = Color.white;
                grid_Tips[centIndex_b].CandidateHeight[centnumberIndex_b].SetActive(true);
                // The last argument marks the line as a strong link. 双强链 passes false for its weak
                // links.
                DrawLine(centIndex, centnumberIndex, centIndex_b, centnumberIndex_b, true);
                // Only the first two cells get the full-cell highlight. The linked pair is shown
                // through its candidate colouring and the line.
                for (int i = 0; i < 2; i++)
                {
                    int u = cells[i].Point.Where();
                    grid_Tips[u].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);

                    for (int p = 0; p < 9; p++)
                    {

                        if (grid_Button[u].CandidateShow[p])
                        {
                            grid_Tips[u].Candidate_Num[p].color = Color.white;
                        }
                    }
                }


                /*
                 * 29.Y-Wing链式逻辑 有一个单元格只有两个候选数且这两个候选数属于强链关系。另外两个单元格都只有两个候选数包含一个相同的候选数。被三者影响到的位置，可以把共同候选数删除
                 * */
                SetTipsTips("单元格<color=#00B0F0>" + cells[2].ToString() + "、" + cells[3].ToString() + "</color>的候选数<color=#00B050>" + centnumber + "</color>属于强链关系，单元格<color=#00B050>" + cells[0].ToString() + "、" + cells[1].ToString() + "</color>都只含2个相同的候选数，其中一个为" + centnumber + "，且这两个候选数" + centnumber + "分别与" + cells[2].ToString() + "(" + centnumber + ")、" + cells[3].ToString() + "(" + centnumber + ")形成链的关系，整体结构满足Y-wing要求");
                string v = ("单元格" + cells[2].ToString() + "、" + cells[3].ToString() + "的候选数" + centnumber + "属于强链关系，单元格" + cells[0].ToString() + "、" + cells[1].ToString() + "都只含2个相同的候选数，其中一个为" + centnumber + "，且这两个候选数" + centnumber + "分别与" + cells[2].ToString() + "(" + centnumber + ")、" + cells[3].ToString() + "(" + centnumber + ")形成链的关系，整体结构满足Y-wing要求");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
        }
        else
        {
            // This result display colours every result cell's background, filled or not, unlike
            // XYZWing.
            RemindNode _remindNode = puzzle.getResultRemind();
            foreach (Cell c in _remindNode.getCells())
            {
                int index = c.Point.Where();
                grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                // Empty cells get candidate marking. Filled cells get their digit copied instead,
                // so each affected cell shows something.
                if (string.IsNullOrEmpty(grid_Button[index].Num.text))
                {
                    for (int k = 0; k < 9; k++)
                    {
                        if (grid_Button[index].CandidateShow[k])
                        {
                            if (k == _remindNode.getCandidates()[0] - 1)
                            {
                                grid_Tips[index].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[2];
                                grid_Tips[index].Candidate_Num[k].color = Color.white;
                                // The removal is recorded with k + 1, which equals the node's
                                // digit because of the match just above.
                                DeleteCandidateList.Add(new Vector2Int(index, k + 1));
                            }
                            else
                            {
                                grid_Tips[index].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }
                }
                else
                {
                    grid_Tips[index].Num.text = grid_Button[index].Num.text;
                }
                // All result cells are outlined, whether or not they hold a digit.
                HeightLight_List.Add(index);
            }
            SetTipsTips("因此可把两侧单元格共同影响区域的候选数" + "<color=#FF0000>" + _remindNode.getCandidates()[0] + "</color>" + "删除");
            string v = ("因此可把两侧单元格共同影响区域的候选数" + _remindNode.getCandidates()[0] + "删除");
            MusicManager.instance.PlayTencentVoiceTips(v, this);
        }
        Contour(HeightLight_List);
    }

    /// <summary>
    /// Draws one double strong link hint step. The node's cells form a four-cell chain on a single
    /// digit, with strong and weak links alternating.
    /// </summary>
    private void 双强链(bool dispose)
    {
        if (dispose)
        {
            NowRemindNodes.Clear();
            Collection<RemindNode> getRemindNodes = puzzle.getRemindNodes();
            puzzle.getResultRemind();
            foreach (RemindNode _remindNode in getRemindNodes)
            {
                NowRemindNodes.Add(_remindNode);
            }
            NowTipsIndex = 0;
        }
        // Fill-notice handling and step-1 clearing match the other chain methods.
        if (NowTipsIndex < NowRemindNodes.Count)
        {
            if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("initCandidates"))//执行第一步的时候说明是需要补充候选数达到的方法
            {
                //提示文本策划
                Tips_Title.text = "自动填充候选数";
                // 根据所有存储的方格数据，去使用
                foreach (KeyValuePair<int, List<int>> a in 新增候选数记录_List)
                {
                    int key = a.Key;
                    for (int k = 0; k < 9; k++)
                    {
                        if (a.Value.Contains(k))
                        {
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[k].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[k])
                        {
                            grid_Tips[key].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                string v = ("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
            else if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("mustAmend"))//使用无法继续使用直观法中文奇再提示用户将其缺失的候选数补充完整的方式
            {
                //提示文本策划
                Tips_Title.text = "自动填充候选数";
                // 根据所有存储的方格数据，去使用
                foreach (KeyValuePair<int, List<int>> a in 新增候选数记录_List)
                {
                    int key = a.Key;
                    for (int k = 0; k < 9; k++)
                    {
                        if (a.Value.Contains(k))
                        {
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[k].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[k])
                        {
                            grid_Tips[key].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string v = ("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
            else
            {
                Tips_Title.text = puzzle.solverWay;
                if (NowTipsIndex == 1 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()))
                {
                    if (NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))
                    {
                        for (int i = 0; i < 81; i++)
                        {
                            grid_Tips[i].Clear();
                        }
                    }
                }
                /*
                 * 30.双强链 使用四个单元格作为链条，链条中的候选数都相同就可成立，被链条两端影响到的部分，可以把 这四个单元格共同候选数删除
                 * */
                RemindNode remindNode = NowRemindNodes[NowTipsIndex];
                // The chain is drawn in the order the node lists its cells, so that order decides
                // which pairs count as strong and which as weak.
                Cell[] cells = remindNode.getCells();
                string text = "";
                for (int i = 0; i < cells.Length; i++)
                {
                    int index1 = cells[i].Point.Where();
                    // The modulus pairs each cell with the next, wrapping after four. Cells A, B,
                    // C, D give pairs A-B, B-C, C-D, D-A.
                    int index2 = cells[(i + 1) % 4].Point.Where();
                    // Both ends use the same slot because the whole chain is on one digit: digit 5
                    // gives slot 4 in every cell.
                    int candidateNumIndex1 = remindNode.getCandidates()[0] - 1;
                    int candidateNumIndex2 = remindNode.getCandidates()[0] - 1;
                    // Even positions start a strong link and odd positions a weak one. With A, B,
                    // C, D, A-B and C-D are strong and B-C is weak.
                    bool IsStrongLink = (i % 2 == 0 ? true : false);
                    if (string.IsNullOrEmpty(text))
                    {
                        // Each cell is appended through its string conversion, so the tip lists
                        // cells in chain order joined with "、".
                        text += cells[i];
                    }
                    else
                    {
                        text = text + "、" + cells[i];
                    }
                    // The colour follows the link starting at this cell. A and C take colour index
                    // 4, B and D take index 3.
                    if (IsStrongLink)
                    {
                        grid_Tips[index1].Candidate_Num_BG[remindNode.getCandidates()[0] - 1].color = Global_Data.Instance.color_houxuianshu[4];
                    }
                    else
                    {
                        grid_Tips[index1].Candidate_Num_BG[remindNode.getCandidates()[0] - 1].color = Global_Data.Instance.color_houxuianshu[3];
                    }
                    grid_Tips[index1].Candidate_Num[remindNode.getCandidates()[0] - 1].color = Color.white;
                    // No line is drawn from the last cell. With four cells, the wrap-around pair
                    // D-A is never connected, leaving three links.
                    if (i != cells.Length - 1)
                    {
                        DrawLine(index1, candidateNumIndex1, index2, candidateNumIndex2, IsStrongLink);
                    }
                }


                // The text always says four candidates. The loop itself uses cells.Length, while
                // the wrap uses a fixed 4.
                SetTipsTips("单元格<color=#00B0F0>" + text + "</color>都包含候选数<color=#00B050>" + remindNode.getCandidates()[0] + "</color>，且这四个候选数<color=#00B050>" + remindNode.getCandidates()[0] + "</color>满足双强链结构");
                string v = ("单元格" + text + "都包含候选数" + remindNode.getCandidates()[0] + "，且这四个候选数" + remindNode.getCandidates()[0] + "满足双强链结构");
                MusicManager.instance.PlayTencentVoiceTips(v, this);
            }
        }
        else
        {
            RemindNode _remindNode = puzzle.getResultRemind();
            foreach (Cell c in _remindNode.getCells())
            {
                int index = c.Point.Where();
                // Every result cell gets the background and is outlined, including cells that
                // already hold a digit.
                grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                HeightLight_List.Add(index);
                if (string.IsNullOrEmpty(grid_Button[index].Num.text))
                {
                    for (int k = 0; k < 9; k++)
                    {
                        if (grid_Button[index].CandidateShow[k])
                        {
                            // Matches the chain digit's slot. Digit 5 matches k = 4.
                            if (k == _remindNode.getCandidates()[0] - 1)
                            {
                                grid_Tips[index].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[2];
                                grid_Tips[index].Candidate_Num[k].color = Color.white;
                                // The digit is taken straight from the node instead of k + 1. Both
                                // give the same value because of the match above.
                                DeleteCandidateList.Add(new Vector2Int(index, _remindNode.getCandidates()[0]));
                            }
                            else
                            {
                                grid_Tips[index].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }
                }
                else
                {
                    // Filled cells show the player's digit on the overlay instead of candidate
                    // marks.
                    grid_Tips[index].Num.text = grid_Button[index].Num.text;
                }
            }
            SetTipsTips("因此可把链的两端所在单元格共同影响区域的候选数" + "<color=#FF0000>" + _remindNode.getCandidates()[0] + "</color>" + "删除");
            string v = ("因此可把链的两端所在单元格共同影响区域的候选数" + _remindNode.getCandidates()[0] + "删除");
            MusicManager.instance.PlayTencentVoiceTips(v, this);
        }
        // As in the other methods, the outline is refreshed at the end of every call, whatever
        // branch ran.
        Contour(HeightLight_List);
    }
    #endregion
}
