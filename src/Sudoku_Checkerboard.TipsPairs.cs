/*
 * Draws step-by-step hints for the naked pair and hidden pair techniques on the grid_Tips overlay,
 * reading solver steps from puzzle and the player's pencil marks from grid_Button. The first call
 * passes dispose true to load the remind nodes into NowRemindNodes and reset NowTipsIndex; later
 * calls draw whatever step NowTipsIndex points to, since neither method advances it. Once
 * NowTipsIndex reaches the node count, the result node is drawn and each removed candidate is
 * appended to DeleteCandidateList. Every screen sets a rich-text tip and sends the same sentence,
 * untagged, to voice playback.
 */
using DG.Tweening;
using Kermalis.SudokuSolver.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;
using Random = System.Random;
using RemindNode = SudokuSolver.Core.RemindNode;

/// <summary>
/// 数独棋盘类，包含相关的操作方法
/// </summary>
public partial class Sudoku_Checkerboard : MonoBehaviour
{
    /// <summary>
    /// Shows the naked pair hint: two cells in one house that hold only the same two candidates.
    /// The house named on screen is worked out from the pencil marks, not read from the node's type
    /// string.
    /// </summary>
    private void 显性数对法(bool dispose = false)
    {
        // Reloading copies the solver's remind nodes so later calls can index them by
        // NowTipsIndex; resetting the index to 0 makes the next draw the first node.
        if (dispose == true)
        {
            NowRemindNodes.Clear();

            Collection<RemindNode> remindNodeList = puzzle.getRemindNodes();

            RemindNode resultRemindNode = puzzle.getResultRemind();

            foreach (RemindNode node in remindNodeList)
            {
                NowRemindNodes.Add(node);
            }
            NowTipsIndex = 0;
        }


        // An index below the count draws one step; at or past the count, the else branch draws the
        // elimination result instead.
        if (NowTipsIndex < NowRemindNodes.Count)
        {
            // Only the first node can be a candidate-fill notice. The type string is checked for
            // null or empty before Contains, so a node without a type falls through to the pair
            // display.
            if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("initCandidates"))
            {
                Tips_Title.text = "自动填充候选数";
                // Each entry maps a cell index from 0 to 80 to zero-based candidate slots that
                // were filled in automatically. Those slots get white text on background color 1,
                // while other candidates the player has shown keep the normal color. For example,
                // an entry (10, [2, 6]) marks digits 3 and 7 in cell 10 as newly added.
                foreach (KeyValuePair<int, List<int>> mG in 新增候选数记录_List)
                {
                    int index = mG.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (mG.Value.Contains(i))
                        {
                            grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE); ;
                            grid_Tips[index].Candidate_Num[i].color = Color.white;
                            grid_Tips[index].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1]; ;
                        }
                        else
                        {
                            if (grid_Button[index].CandidateShow[i] == true)
                            {
                                grid_Tips[index].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }
                }
                // The tip panel and the voice call get the same sentence.
                SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                string text = "已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写";
                MusicManager.instance.PlayTencentVoiceTips(text, this);




            }
            else
                if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("mustAmend"))
            {
                // Painted the same way as the initCandidates branch, but with a message that some
                // candidates were missing and had to be added.
                Tips_Title.text = "自动填充候选数";
                foreach (KeyValuePair<int, List<int>> mG in 新增候选数记录_List)
                {
                    int index = mG.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (mG.Value.Contains(i))
                        {
                            grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE); ;
                            grid_Tips[index].Candidate_Num[i].color = Color.white;
                            grid_Tips[index].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1]; ;
                        }
                        else
                        {
                            if (grid_Button[index].CandidateShow[i] == true)
                            {
                                grid_Tips[index].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }
                }
                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string text = "系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上";
                MusicManager.instance.PlayTencentVoiceTips(text, this);
            }
            else
            {
                // The title comes from the solver's current technique name.
                Tips_Title.text = puzzle.solverWay;

                // If step 0 was a candidate-fill notice, its highlights are still on the overlay,
                // so step 1 clears all 81 tip cells before drawing the pair.
                if (NowTipsIndex == 1 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()))
                {
                    if (NowRemindNodes[0].getType().Contains("initCandidates") == true ||
                         NowRemindNodes[0].getType().Contains("mustAmend") == true)
                    {
                        for (int i2 = 0; i2 < 81; i2++)
                        {
                            grid_Tips[i2].Clear();
                        }
                    }
                }

                RemindNode node = NowRemindNodes[NowTipsIndex];

                // The code below reads cells[0], cells[1] and the first two entries of
                // getCandidates(), so each pair node must carry at least two cells and two digits.
                Cell[] cells = node.getCells();


                // NodeType picks the house to draw: 1 for a row, 2 for a column, 3 for a block.
                // The type variable holds its label, for example R4行.
                int NodeType = 0;

                string type = "";
                bool isFind = false;

                // Houses are tried in the order row, column, block, and isFind stops later tests
                // once one is chosen. A house is chosen only if some other cell in it still shows
                // one of the pair digits. Example: pair cells at X=1,Y=3 and X=5,Y=3 with digits 2
                // and 8; if the cell at X=7,Y=3 shows 8, index 3*9+7=34 matches and row R4 is
                // chosen.
                if(cells[0].Point.Y == cells[1].Point.Y)
                {
                    if(!isFind)
                    {
                        for (int j1 = 0; j1 < 9; j1++)
                        {
                            if (cells[0].Point.X != j1 && cells[1].Point.X != j1)
                            {
                                // Grid cells are numbered row by row, so index = Y * 9 + X.
                                int index = cells[0].Point.Y * 9 + j1;
                                // Digits run from 1 to 9, so subtracting 1 gives the zero-based
                                // CandidateShow slot.
                                if (grid_Button[index].CandidateShow[node.getCandidates()[0] - 1] == true ||
                                grid_Button[index].CandidateShow[node.getCandidates()[1] - 1] == true)
                                {
                                    isFind = true;
                                    NodeType = 1;
                                    type = "R" + (cells[0].Point.Y + 1) + "行";
                                    break;
                                }
                            }

                        }
                    }
                }
                // Column walk: j1 is the row here, so index = j1 * 9 + X. The two pair cells' own
                // rows are skipped.
                if (cells[0].Point.X == cells[1].Point.X)
                {
                    if (!isFind)
                    {
                        for (int j1 = 0; j1 < 9; j1++)
                        {
                            if (cells[0].Point.Y != j1 && cells[1].Point.Y != j1)
                            {
                                int index = j1 * 9 + cells[0].Point.X;
                                if (grid_Button[index].CandidateShow[node.getCandidates()[0] - 1] == true ||
                                grid_Button[index].CandidateShow[node.getCandidates()[1] - 1] == true)
                                {
                                    isFind = true;
                                    NodeType = 2;
                                    type = "C" + (cells[0].Point.X + 1) + "列";
                                    break;
                                }
                            }
                        }
                    }

                }
                if(cells[0].BlockIndex == cells[1].BlockIndex)
                {
                    if (!isFind)
                    {
                        for (int j1 = 0; j1 < 9; j1++)
                        {
                            // BlickIndex[block, j1] gives the grid index of the j1-th cell of a
                            // block. Point.Where() is compared against it, so both use the same 0
                            // to 80 index space, and the two pair cells are excluded.
                            if (cells[0].Point.Where() != Global_Data.Instance.BlickIndex[cells[0].BlockIndex, j1]
                                && cells[1].Point.Where() != Global_Data.Instance.BlickIndex[cells[0].BlockIndex, j1])
                            {
                                int index = Global_Data.Instance.BlickIndex[cells[0].BlockIndex, j1];
                                if (grid_Button[index].CandidateShow[node.getCandidates()[0]-1] == true ||
                                grid_Button[index].CandidateShow[node.getCandidates()[1] - 1] == true)
                                {
                                    isFind = true;
                                    NodeType = 3;
                                    type = "B" + (cells[0].BlockIndex + 1) + "宫";
                                    break;
                                }
                            }
                            
                        }
                    }
                }


                // Paints all nine cells of the chosen house as context. Filled cells copy their
                // number; empty cells show the player's visible candidates in the normal color.
                for (int j = 0; j < 9; j++)
                {
                    int index = 0;
                    switch (NodeType)
                    {
                        case 3:
                            index = Global_Data.Instance.BlickIndex[cells[0].BlockIndex, j];
                            break;
                        case 1:
                            index = cells[0].Point.Y * 9 + j;
                            break;
                        case 2:
                            index = j * 9 + cells[0].Point.X;
                            break;
                    }




                    grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);


                    // A non-empty Num text means the cell already has a number, so that number is
                    // copied instead of the candidates.
                    if (!string.IsNullOrEmpty(grid_Button[index].Num.text))
                    {
                        grid_Tips[index].Num.text = grid_Button[index].Num.text;
                    }
                    else
                    {

                        for (int i1 = 0; i1 < 9; i1++)
                        {
                            if (grid_Button[index].CandidateShow[i1] == true)
                            {
                                grid_Tips[index].Candidate_Num[i1].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }

                }

                // The pair cells are painted after the house, so their highlight color and the
                // background color 4 on the pair digits override the house painting.
                int[] candidates = node.getCandidates();

                for(int j2 = 0; j2 < cells.Length; j2++)
                {
                    int index = cells[j2].Point.Where();

                    grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);

                    for (int j3 = 0; j3 < candidates.Length; j3++)
                    {
                        grid_Tips[index].Candidate_Num[candidates[j3] - 1].color = Color.white;
                        grid_Tips[index].Candidate_Num_BG[candidates[j3] - 1].color = Global_Data.Instance.color_houxuianshu[4];
                    }
                }



                // House and cell names share one color tag and the digits another. Cell.ToString
                // supplies the cell names.
                SetTipsTips("<color=#00B0F0>"+ type + "</color>" +
                    "中单元格<color=#00B0F0>" + cells[0].ToString() + "</color>、" +
                    "<color=#00B0F0>" + cells[1].ToString() + "</color>只含候选数" +
                    "<color=#00B050>" + candidates[0] + "</color>和" +
                    "<color=#00B050>" + candidates[1] + "</color>，即这两个单元格一个是"+
                    "<color=#00B050>" + candidates[0] + "</color>，另外一个是"+
                    "<color=#00B050>" + candidates[1] + "</color>"
                    );

                // The same sentence without markup is passed to the voice call.
                string text = type + "中单元格" + cells[0].ToString() + "、" +
                    cells[1].ToString() + "只含候选数" +
                    candidates[0] + "和" +
                    candidates[1] + "，即这两个单元格一个是" +
                    candidates[0] + "，另外一个是" +
                    candidates[1];
                MusicManager.instance.PlayTencentVoiceTips(text, this);
            }
        }
        else
        {
            // Past the last step, the result node lists the cells whose candidates are to be
            // removed.
            RemindNode node = puzzle.getResultRemind();
            Cell[] cells = node.getCells();
            Debuger.Log(cells.Length);

            int[] candidates = node.getCandidates();

            for(int i = 0; i < cells.Length; i++)
            {
                Debuger.Log(cells[i].ToString());
                int index = cells[i].Point.Where();

                
                // Only cells whose tip background is visible are handled, which limits the result
                // to cells painted in the house drawing. Cells with a transparent background are
                // left unchanged.
                if (grid_Tips[index].MyImage.color.a > 0.0f)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (grid_Button[index].CandidateShow[j] == true)
                        {
                            // A shown candidate that equals one of the pair digits is marked for
                            // removal with background color 2. It is recorded as (cell index,
                            // digit), with j + 1 turning the slot back into a 1-based digit. Other
                            // shown candidates stay in the normal color.
                            if (candidates[0] - 1 ==j ||
                            candidates[1] - 1 ==j)
                            {
                                grid_Tips[index].Candidate_Num[j].color = Color.white;
                                grid_Tips[index].Candidate_Num_BG[j].color = Global_Data.Instance.color_houxuianshu[2]; ;
                                DeleteCandidateList.Add(new Vector2Int(index, j + 1));
                            }
                            else
                            {
                                grid_Tips[index].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }
                }

                
            }

            // The digits in the tip are read from the node and shown in red.
            SetTipsTips("因此可以删除其他单元格数字为" +
                    "<color=#FF0000>" + node.getCandidates()[0] + "</color>和" +
                    "<color=#FF0000>" + node.getCandidates()[1] + "</color>的候选数"
                    );

            string text = "因此可以删除其他单元格数字为"+ node.getCandidates()[0] + "和"+ node.getCandidates()[1] + "的候选数";
            MusicManager.instance.PlayTencentVoiceTips(text, this);
        }



    }




    /// <summary>
    /// Shows the hidden pair hint: two digits that appear in only two cells of one house. Unlike
    /// the naked pair, the house is taken directly from the node's type string.
    /// </summary>
    private void 隐性数对法(bool dispose = false)
    {
        // Same loading as the naked pair method: copy the remind nodes and restart at index 0.
        if (dispose == true)
        {
            NowRemindNodes.Clear();

            Collection<RemindNode> remindNodeList = puzzle.getRemindNodes();

            RemindNode resultRemindNode = puzzle.getResultRemind();

            foreach (RemindNode node in remindNodeList)
            {
                NowRemindNodes.Add(node);
            }
            NowTipsIndex = 0;
        }


        if (NowTipsIndex < NowRemindNodes.Count)
        {
            // Candidate-fill notice for the first node, painted the same way as in the naked pair
            // method.
            if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("initCandidates"))
            {
                Tips_Title.text = "自动填充候选数";
                foreach (KeyValuePair<int, List<int>> mG in 新增候选数记录_List)
                {
                    int index = mG.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (mG.Value.Contains(i))
                        {
                            grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE); ;
                            grid_Tips[index].Candidate_Num[i].color = Color.white;
                            grid_Tips[index].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1]; ;
                        }
                        else
                        {
                            if (grid_Button[index].CandidateShow[i] == true)
                            {
                                grid_Tips[index].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }
                }
                SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                string text = "已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写";
                MusicManager.instance.PlayTencentVoiceTips(text, this);




            }
            else
                if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("mustAmend"))
            {
                // Missing-candidate notice, painted the same way, with its own message.
                Tips_Title.text = "自动填充候选数";
                foreach (KeyValuePair<int, List<int>> mG in 新增候选数记录_List)
                {
                    int index = mG.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (mG.Value.Contains(i))
                        {
                            grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE); ;
                            grid_Tips[index].Candidate_Num[i].color = Color.white;
                            grid_Tips[index].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1]; ;
                        }
                        else
                        {
                            if (grid_Button[index].CandidateShow[i] == true)
                            {
                                grid_Tips[index].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }
                }
                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string text = "系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上";
                MusicManager.instance.PlayTencentVoiceTips(text, this);
            }
            else
            {
                Tips_Title.text = puzzle.solverWay;

                // Clears the fill highlights left by step 0 before the first pair step is drawn.
                if (NowTipsIndex == 1 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()))
                {
                    if (NowRemindNodes[0].getType().Contains("initCandidates") == true ||
                         NowRemindNodes[0].getType().Contains("mustAmend") == true)
                    {
                        for (int i2 = 0; i2 < 81; i2++)
                        {
                            grid_Tips[i2].Clear();
                        }
                    }
                }

                RemindNode node = NowRemindNodes[NowTipsIndex];

                // Only cells[0] is used to place the house, and cells[0] and cells[1] are named in
                // the tip.
                Cell[] cells = node.getCells();


                int NodeType = 0;

                string type = "";

                // Type R means a row and C a column. Any other value, including null, is treated
                // as a block. A block uses NodeType 0 here, not 3 as in the naked pair method, and
                // the switch below uses the same numbering.
                if (node.getType() == "R")
                {
                    NodeType = 1;
                    type = "R" + (cells[0].Point.Y + 1) + "行";
                }
                else if (node.getType() == "C")
                {
                    NodeType = 2;
                    type = "C" + (cells[0].Point.X + 1) + "列";
                }
                else
                {
                    NodeType = 0;
                    type = "B" + (cells[0].BlockIndex + 1) + "宫";
                }


                // Draws the house as context, the same way as in the naked pair method.
                for (int j = 0; j < 9; j++)
                {
                    int index = 0;
                    switch (NodeType)
                    {
                        case 0:
                            index = Global_Data.Instance.BlickIndex[cells[0].BlockIndex, j];
                            break;
                        case 1:
                            index = cells[0].Point.Y * 9 + j;
                            break;
                        case 2:
                            index = j * 9 + cells[0].Point.X;
                            break;
                    }




                    grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);

                    if(!string.IsNullOrEmpty(grid_Button[index].Num.text))
                    {
                        grid_Tips[index].Num.text = grid_Button[index].Num.text;
                    }
                    else
                    {
                        
                        for (int i1 = 0; i1 < 9; i1++)
                        {
                            if (grid_Button[index].CandidateShow[i1] == true)
                            {
                                grid_Tips[index].Candidate_Num[i1].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }
                    
                }

                int[] candidates = node.getCandidates();

                // In each pair cell, every shown candidate gets white text, but only the two pair
                // digits get background color 4. This makes the pair stand out from the other
                // candidates in the same cell.
                for (int j2 = 0; j2 < cells.Length; j2++)
                {
                    int index = cells[j2].Point.Where();

                    grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);
                    for (int i1 = 0; i1 < 9; i1++)
                    {
                        if (grid_Button[index].CandidateShow[i1] == true)
                        {
                            grid_Tips[index].Candidate_Num[i1].color = Color.white;
                        }
                    }

                    for (int j3 = 0; j3 < candidates.Length; j3++)
                    {
                        grid_Tips[index].Candidate_Num_BG[candidates[j3] - 1].color = Global_Data.Instance.color_houxuianshu[4];
                    }
                }



                // The tip names the house, the two digits, and the two cells they are confined to.
                SetTipsTips("<color=#00B0F0>" + type + "</color>" +
                    "中候选数" + "<color=#00B050>" + candidates[0] + "</color>和" +
                    "<color=#00B050>" + candidates[1] + "</color>只同时出现在" +
                    "单元格<color=#00B0F0>" + cells[0].ToString() + "</color>、" +
                    "<color=#00B0F0>" + cells[1].ToString() + "</color>，即这两个单元格一个是" +
                    "<color=#00B050>" + candidates[0] + "</color>，另外一个是" +
                    "<color=#00B050>" + candidates[1] + "</color>"
                    );

                string text = type + "中候选数" + candidates[0] + "和" +candidates[1] +
                    "只同时出现在单元格" + cells[0].ToString() + "、" +
                    cells[1].ToString() + "，即这两个单元格一个是" +
                    candidates[0] + "，另外一个是" +
                    candidates[1];
                MusicManager.instance.PlayTencentVoiceTips(text, this);
            }
        }
        else
        {
            // In each unsolved cell of the result node, every shown candidate other than the two
            // kept digits is marked for removal.
            RemindNode node = puzzle.getResultRemind();
            Cell[] cells = node.getCells();

            string cellstr = "";

            for (int i = 0; i < cells.Length; i++)
            {
                // Cells with a non-zero Value are solved, so they are skipped and left out of the
                // cell list in the tip.
                if (cells[i].Value == 0)
                {
                    int index = cells[i].Point.Where();
                    // The two digits to keep are the first two entries of this cell's own
                    // Candidates, in their enumeration order, not the node's getCandidates.
                    int[] candidates = cells[i].Candidates.ToArray();
                    grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);

                    for (int j = 0; j < 9; j++)
                    {
                        if (grid_Button[index].CandidateShow[j] == true)
                        {
                            // A kept digit is reset to the normal color only if its background is
                            // transparent. A slot that already has a background keeps its current
                            // text color.
                            if (candidates[0] - 1 == j ||
                            candidates[1] - 1 == j)
                            {
                                if(grid_Tips[index].Candidate_Num_BG[j].color.a == 0.0f)
                                {
                                    grid_Tips[index].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                                }
                                
                            }
                            else
                            {
                                // Any other shown candidate gets background color 2 and is
                                // recorded as (cell index, 1-based digit). The cell switches to
                                // the highlight color, so only cells that lose a candidate end up
                                // highlighted, and the rest keep KEY_WRITE from above.
                                grid_Tips[index].Candidate_Num[j].color = Color.white;
                                grid_Tips[index].Candidate_Num_BG[j].color = Global_Data.Instance.color_houxuianshu[2]; ;
                                DeleteCandidateList.Add(new Vector2Int(index, j + 1));

                                grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);
                            }
                        }

                        

                    }


                    // cellstr joins the names of the unsolved cells with 、, with no separator
                    // before the first name.
                    if(string.IsNullOrEmpty(cellstr))
                    {
                        cellstr += cells[i].ToString();
                    }
                    else
                    {
                        cellstr += "、" + cells[i].ToString();
                    }

                }
            }

            // The tip names those cells and the two digits from the node. Every other candidate in
            // those cells is to be removed.
            SetTipsTips("因此可以删除单元格" +
                    "<color=#00B0F0>" + cellstr + "</color>" + "除数字" +
                    "<color=#00B050>" + node.getCandidates()[0] + "</color>和" +
                    "<color=#00B050>" + node.getCandidates()[1] + "</color>" + "<color=#FF0000>以外的其他候选数</color>"
                    );
            string text = "因此可以删除单元格" + cellstr + "除数字" + node.getCandidates()[0] + "和" + node.getCandidates()[1] + "以外的其他候选数";
            MusicManager.instance.PlayTencentVoiceTips(text, this);
        }



    }

}
