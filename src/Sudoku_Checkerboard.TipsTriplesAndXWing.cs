/*
 * Shows step-by-step hints for three candidate-removal techniques on the grid_Tips overlay,
 * reading the current board from grid_Button. Each method is first called with dispose set, which
 * reloads NowRemindNodes from puzzle and resets NowTipsIndex to 0. While NowTipsIndex is below the
 * node count, a call draws the step at that index; once it reaches the count, a call draws
 * puzzle.getResultRemind() and appends the removable candidates to DeleteCandidateList as (cell
 * index, digit). These methods reset NowTipsIndex but never advance it. A first node whose type
 * contains "initCandidates" or "mustAmend" becomes an extra step 0 that shows the entries of
 * 新增候选数记录_List, and its colouring is wiped at step 1. Every step sends a colour-tagged message to
 * SetTipsTips and the same text without tags to MusicManager to be spoken.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class Sudoku_Checkerboard : MonoBehaviour
{
    /// <summary>
    /// Draws one step of a three-cell group hint, in which three cells of one house together hold
    /// only three candidate digits. On the final call it marks those digits for removal in the
    /// other cells the steps coloured.
    /// </summary>
    private void 显性数组法(bool dispose)
    {
        // Reloading copies the node list into NowRemindNodes, so later calls walk a fixed snapshot
        // even if puzzle produces new nodes. Restarting at index 0 means the fill step, if there
        // is one, is shown first.
        if (dispose)
        {
            NowRemindNodes.Clear();
            var collection = puzzle.getRemindNodes();
            puzzle.getResultRemind();
            foreach (var cell in collection)
            {
                NowRemindNodes.Add(cell);
            }
            NowTipsIndex = 0;
        }


        // If NowRemindNodes is empty, or every step has been shown, control skips to the result
        // phase below.
        if (NowTipsIndex < NowRemindNodes.Count)//还能下一个提示
        {

            // The type is tested with Contains, not equality, so any type string that includes
            // "initCandidates" takes this branch. The branch returns early, so the technique
            // itself is not drawn during this call.
            if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType())
                && NowRemindNodes[0].getType().Contains("initCandidates"))//自动填充候选数
            {
                Tips_Title.text = "自动填充候选数";
                // Keys of 新增候选数记录_List are grid indexes. Each value is tested against the
                // zero-based slots 0..8. Newly added candidates are shown white on
                // color_houxuianshu[1], and any other candidate the cell already shows keeps the
                // normal candidate colour.
                foreach (var item in 新增候选数记录_List)
                {
                    int index = item.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (item.Value.Contains(i))
                        {
                            grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[index].Candidate_Num[i].color = Color.white;
                            grid_Tips[index].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[index].CandidateShow[i])
                        {
                            grid_Tips[index].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                string s1 = "已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写";
                MusicManager.instance.PlayTencentVoiceTips(s1, this);
                return;
            }
            else if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType())
                && NowRemindNodes[0].getType().Contains("mustAmend"))//重大修改:检查出缺失的候选数
            {
                Tips_Title.text = "自动填充候选数";
                foreach (var item in 新增候选数记录_List)
                {
                    int index = item.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (item.Value.Contains(i))
                        {
                            grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[index].Candidate_Num[i].color = Color.white;
                            grid_Tips[index].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[index].CandidateShow[i])
                        {
                            grid_Tips[index].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string s1 = "系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上";
                MusicManager.instance.PlayTencentVoiceTips(s1, this);
                return;
            }

            Tips_Title.text = puzzle.solverWay;

            // When step 0 was a fill step, that node sits at index 0, so the technique's own nodes
            // begin at index 1. This wipe of all 81 overlay cells stops the fill colouring from
            // mixing with the first real step.
            if (NowTipsIndex == 1 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()))//清空之前自动填充候选数
            {
                if (NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))
                {
                    for (int j = 0; j < 81; j++)
                    {
                        grid_Tips[j].Clear();
                    }
                }
            }


            // The code below reads cs[0], cs[1] and cs[2] and the first three entries of
            // getCandidates(). A node therefore needs at least three cells and three digits, and
            // the digits are 1-based, which is why every lookup subtracts 1.
            var node1 = NowRemindNodes[NowTipsIndex];
            var cs = node1.getCells();
            int Region = 0;
            string RegionName = "";

            // A house is chosen only if it shares the three cells and also contains another cell
            // that shows one of the three digits, meaning something can be removed there. The
            // checks run row, then column, then block, and isFindCell stops any later check once
            // one house has qualified.
            bool isFindCell = false;
            if (cs[0].Point.Y == cs[1].Point.Y && cs[0].Point.Y == cs[2].Point.Y && cs[1].Point.Y == cs[2].Point.Y && !isFindCell)//行
            {
                for (int i = 0; i < 9; i++)
                {
                    if (cs[0].Point.X == i || cs[1].Point.X == i || cs[2].Point.X == i)
                    {
                        continue;
                    }
                    else
                    {
                        // Row cell index is Y*9+i. For cells at Y=4 and X=0, 3 and 7, the scan
                        // visits X=1, 2, 4, 5, 6 and 8, giving k=37, 38, 40, 41, 42 and 44. The
                        // first of these that shows any of the three digits sets Region to 1 and
                        // the name to "R5行".
                        int k = cs[0].Point.Y * 9 + i;
                        if (grid_Button[k].CandidateShow[node1.getCandidates()[0] - 1] ||
                            grid_Button[k].CandidateShow[node1.getCandidates()[1] - 1] ||
                            grid_Button[k].CandidateShow[node1.getCandidates()[2] - 1])
                        {
                            isFindCell = true;
                            Region = 1;
                            RegionName = "R" + (cs[0].Point.Y + 1) + "行";
                            break;
                        }
                    }
                }
            }
            if (cs[0].Point.X == cs[1].Point.X && cs[0].Point.X == cs[2].Point.X && cs[1].Point.X == cs[2].Point.X && !isFindCell)//列
            {
                for (int i = 0; i < 9; i++)
                {
                    if (cs[0].Point.Y == i || cs[1].Point.Y == i || cs[2].Point.Y == i)
                    {
                        continue;
                    }
                    else
                    {
                        // Column cell index is i*9+X, so column X=2 scans 2, 11, 20 and so on,
                        // skipping the rows of the three cells.
                        int k = i * 9 + cs[0].Point.X;
                        if (grid_Button[k].CandidateShow[node1.getCandidates()[0] - 1] ||
                            grid_Button[k].CandidateShow[node1.getCandidates()[1] - 1] ||
                            grid_Button[k].CandidateShow[node1.getCandidates()[2] - 1])
                        {
                            isFindCell = true;
                            Region = 2;
                            RegionName = "C" + (cs[0].Point.X + 1) + "列";
                            break;
                        }
                    }
                }
            }
            if (cs[0].BlockIndex == cs[1].BlockIndex && cs[0].BlockIndex == cs[2].BlockIndex && !isFindCell)//宫
            {
                for (int i = 0; i < 9; i++)
                {
                    if (cs[0].Point.Where() == Global_Data.Instance.BlickIndex[cs[0].BlockIndex, i] || cs[1].Point.Where() == Global_Data.Instance.BlickIndex[cs[0].BlockIndex, i])
                    {
                        continue;
                    }
                    else
                    {
                        // BlickIndex[block, i] gives the grid index of the i-th cell of that
                        // block, and the same table drives the block painting in the loop below.
                        int k = Global_Data.Instance.BlickIndex[cs[0].BlockIndex, i];
                        if (grid_Button[k].CandidateShow[node1.getCandidates()[0] - 1] ||
                            grid_Button[k].CandidateShow[node1.getCandidates()[1] - 1] ||
                            grid_Button[k].CandidateShow[node1.getCandidates()[2] - 1])
                        {
                            isFindCell = true;
                            Region = 3;
                            RegionName = "B" + (cs[0].BlockIndex + 1) + "宫";
                            break;
                        }
                    }
                }
            }

            // Paints all nine cells of the chosen house with the KEY_WRITE background. A cell with
            // a placed number copies its text. An empty cell shows its candidates in the normal
            // colour, so the viewer sees the whole house before the three cells are picked out.
            for (int i = 0; i < 9; i++)
            {
                int index = 0;
                switch (Region)
                {
                    case 3:
                        index = Global_Data.Instance.BlickIndex[cs[0].BlockIndex, i];
                        break;
                    case 1:
                        index = cs[0].Point.Y * 9 + i;
                        break;
                    case 2:
                        index = i * 9 + cs[0].Point.X;
                        break;
                }
                grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                if (!string.IsNullOrEmpty(grid_Button[index].Num.text))
                {
                    grid_Tips[index].Num.text = grid_Button[index].Num.text;
                }
                else
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (grid_Button[index].CandidateShow[j])
                        {
                            grid_Tips[index].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
            }

            //根据每个格子返回的Candidates进行提示
            var tClaimExpelInfo1 = node1.getCandidates();
            // Painted after the house so that these three cells end up with the highlight
            // background. Only digits of the group that a cell actually shows get the
            // color_houxuianshu[4] background, because a cell may hold just two of the three.
            for (int i = 0; i < cs.Length; i++)
            {
                int index = cs[i].Point.Where();
                grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);
                for (int j = 0; j < tClaimExpelInfo1.Length; j++)
                {
                    if (grid_Button[index].CandidateShow[tClaimExpelInfo1[j] - 1])
                    {
                        grid_Tips[index].Candidate_Num[tClaimExpelInfo1[j] - 1].color = Color.white;
                        grid_Tips[index].Candidate_Num_BG[tClaimExpelInfo1[j] - 1].color = Global_Data.Instance.color_houxuianshu[4];
                    }
                }
            }

            // Spells out all three cells and all three digits. The spoken string below repeats the
            // same sentence without the colour tags.
            SetTipsTips("<color=#00B0F0>" + RegionName + "</color>中单元格<color=#00B0F0>" + cs[0].ToString() + "</color>、<color=#00B0F0>" + cs[1].ToString() + "</color>、<color=#00B0F0>" + cs[2].ToString() + "</color>都只含有候选数<color=#00B050>" + tClaimExpelInfo1[0] + "</color>、<color=#00B050>" + tClaimExpelInfo1[1] + "</color>、<color=#00B050>" + tClaimExpelInfo1[2] + "</color>中的2个或3个，即候选数<color=#00B050>" + tClaimExpelInfo1[0] + "</color>、<color=#00B050>" + tClaimExpelInfo1[1] + "</color>、<color=#00B050>" + tClaimExpelInfo1[2] + "</color>只能出现在这3个单元格");

            string s = RegionName + "中单元格" + cs[0].ToString() + "、" + cs[1].ToString() + "、" + cs[2].ToString() + "都只含有候选数" + tClaimExpelInfo1[0] + "、" + tClaimExpelInfo1[1] + "、" + tClaimExpelInfo1[2] + "中的2个或3个，即候选数" + tClaimExpelInfo1[0] + "、" + tClaimExpelInfo1[1] + "、" + tClaimExpelInfo1[2] + "只能出现在这3个单元格";
            MusicManager.instance.PlayTencentVoiceTips(s, this);


            return;

        }

        // Result phase, reached once NowTipsIndex is at or past the node count.
        var node2 = puzzle.getResultRemind();
        var cells = node2.getCells();
        var tClaimExpelCandidates1 = node2.getCandidates();

        for (int i = 0; i < cells.Length; i++)
        {
            int index = cells[i].Point.Where();
            // Only cells whose overlay background has non-zero alpha are touched, which ties the
            // removals to cells the steps above gave a colour.
            if (grid_Tips[index].MyImage.color.a > 0)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (grid_Button[index].CandidateShow[j])
                    {
                        // Group digits the cell shows are marked with color_houxuianshu[2] and
                        // queued for deletion as (index, digit). For example, index 40 and slot
                        // j=4 give (40, 5). Other shown candidates return to the normal colour.
                        if (tClaimExpelCandidates1[0] - 1 == j || tClaimExpelCandidates1[1] - 1 == j || tClaimExpelCandidates1[2] - 1 == j)
                        {
                            grid_Tips[index].Candidate_Num[j].color = Color.white;
                            grid_Tips[index].Candidate_Num_BG[j].color = Global_Data.Instance.color_houxuianshu[2];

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

        SetTipsTips("因此可以删除其他单元格数字为<color=#FF0000>" + node2.getCandidates()[0] + "</color>、<color=#FF0000>" + node2.getCandidates()[1] + "</color>、<color=#FF0000>" + node2.getCandidates()[2] + "</color>的候选数");

        string c = "因此可以删除其他单元格数字为" + node2.getCandidates()[0] + "、" + node2.getCandidates()[1] + "、" + node2.getCandidates()[2] + "的候选数";
        MusicManager.instance.PlayTencentVoiceTips(c, this);

    }

    /// <summary>
    /// Draws one step of a hidden three-digit group, in which three digits of one house appear only
    /// in the same three cells. The final call marks every other candidate in those cells for
    /// removal.
    /// </summary>
    private void 隐性数组法(bool dispose)
    {
        if (dispose)
        {
            NowRemindNodes.Clear();
            var collection = puzzle.getRemindNodes();
            puzzle.getResultRemind();
            foreach (var cell in collection)
            {
                NowRemindNodes.Add(cell);
            }
            NowTipsIndex = 0;
        }


        // Same step gating as the other techniques: an empty node list goes straight to the result
        // phase.
        if (NowTipsIndex < NowRemindNodes.Count)//还能下一个提示
        {

            // Same fill-step display as in 显性数组法; the early return keeps the technique step for
            // the next index.
            if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType())
                && NowRemindNodes[0].getType().Contains("initCandidates"))//自动填充候选数
            {
                Tips_Title.text = "自动填充候选数";
                foreach (var item in 新增候选数记录_List)
                {
                    int index = item.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (item.Value.Contains(i))
                        {
                            grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[index].Candidate_Num[i].color = Color.white;
                            grid_Tips[index].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[index].CandidateShow[i])
                        {
                            grid_Tips[index].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                string s1 = "已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写";
                MusicManager.instance.PlayTencentVoiceTips(s1, this);
                return;
            }
            else if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType())
                && NowRemindNodes[0].getType().Contains("mustAmend"))//重大修改:检查出缺失的候选数
            {
                Tips_Title.text = "自动填充候选数";
                foreach (var item in 新增候选数记录_List)
                {
                    int index = item.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (item.Value.Contains(i))
                        {
                            grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[index].Candidate_Num[i].color = Color.white;
                            grid_Tips[index].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[index].CandidateShow[i])
                        {
                            grid_Tips[index].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string s1 = "系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上";
                MusicManager.instance.PlayTencentVoiceTips(s1, this);
                return;
            }

            // From here on the title shows the technique name reported by puzzle rather than the
            // fill title.
            Tips_Title.text = puzzle.solverWay;

            if (NowTipsIndex == 1 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()))//清空之前自动填充候选数
            {
                if (NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))
                {
                    for (int j = 0; j < 81; j++)
                    {
                        grid_Tips[j].Clear();
                    }
                }
            }


            var node1 = NowRemindNodes[NowTipsIndex];
            var cs = node1.getCells();
            int Region = 0;
            string RegionName = "";
            // Here the house comes from the node type, compared exactly against "R" and "C",
            // instead of being inferred from cell positions. Any other type, including an empty
            // one, is treated as a block.
            if (node1.getType() == "R")//行清空
            {
                Region = 1;
                RegionName = "R" + (cs[0].Point.Y + 1) + "行";
            }
            else if (node1.getType() == "C")//列清空
            {
                Region = 2;
                RegionName = "C" + (cs[0].Point.X + 1) + "列";
            }
            else
            {
                // In this method Region 0 means block, whereas 显性数组法 uses 3 for block. The switch
                // below must keep using the matching values.
                Region = 0;
                RegionName = "B" + (cs[0].BlockIndex + 1) + "宫";
            }
            // Same house painting as in 显性数组法, using row index Y*9+i, column index i*9+X, or the
            // BlickIndex entry for a block.
            for (int i = 0; i < 9; i++)
            {
                int index = 0;
                switch (Region)
                {
                    case 0:
                        index = Global_Data.Instance.BlickIndex[cs[0].BlockIndex, i];
                        break;
                    case 1:
                        index = cs[0].Point.Y * 9 + i;
                        break;
                    case 2:
                        index = i * 9 + cs[0].Point.X;
                        break;
                }
                grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                if (!string.IsNullOrEmpty(grid_Button[index].Num.text))
                {
                    grid_Tips[index].Num.text = grid_Button[index].Num.text;
                }
                else
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (grid_Button[index].CandidateShow[j])
                        {
                            grid_Tips[index].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
            }

            //根据每个格子返回的Candidates进行提示
            var tClaimExpelInfo1 = node1.getCandidates();
            // First turns every shown candidate of the triple cells white, then gives the triple
            // digits the cell shows a background.
            for (int i = 0; i < cs.Length; i++)
            {
                int index = cs[i].Point.Where();
                grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);
                for (int j = 0; j < 9; j++)
                {
                    if (grid_Button[index].CandidateShow[j])
                    {
                        grid_Tips[index].Candidate_Num[j].color = Color.white;
                    }
                }
                for (int j = 0; j < tClaimExpelInfo1.Length; j++)
                {
                    if (grid_Button[index].CandidateShow[tClaimExpelInfo1[j] - 1])
                    {
                        grid_Tips[index].Candidate_Num[tClaimExpelInfo1[j] - 1].color = Color.white;
                        grid_Tips[index].Candidate_Num_BG[tClaimExpelInfo1[j] - 1].color = Global_Data.Instance.color_houxuianshu[4];
                    }
                }
            }

            // The sentence states that the three digits occur in this house only within the three
            // cells. The spoken copy below drops the colour tags.
            SetTipsTips("<color=#00B0F0>" + RegionName + "</color>中候选数<color=#00B050>" + tClaimExpelInfo1[0] + "</color>、<color=#00B050>" + tClaimExpelInfo1[1] + "</color>、<color=#00B050>" + tClaimExpelInfo1[2] + "</color>只同时出现在单元格<color=#00B0F0>" + cs[0].ToString() + "</color>、<color=#00B0F0>" + cs[1].ToString() + "</color>、<color=#00B0F0>" + cs[2].ToString() + "</color>，即候选数<color=#00B050>" + tClaimExpelInfo1[0] + "</color>、<color=#00B050>" + tClaimExpelInfo1[1] + "</color>、<color=#00B050>" + tClaimExpelInfo1[2] + "</color>只能填在这3个单元格中");

            string s = RegionName + "中候选数" + tClaimExpelInfo1[0] + "、" + tClaimExpelInfo1[1] + "、" + tClaimExpelInfo1[2] + "只同时出现在单元格" + cs[0].ToString() + "、" + cs[1].ToString() + "、" + cs[2].ToString() + "，即候选数" + tClaimExpelInfo1[0] + "、" + tClaimExpelInfo1[1] + "、" + tClaimExpelInfo1[2] + "只能填在这3个单元格中";
            MusicManager.instance.PlayTencentVoiceTips(s, this);
            return;

        }

        // Result phase: removals are limited to the group's own cells, unlike 显性数组法, which removes
        // from the other cells.
        var node2 = puzzle.getResultRemind();
        var cells = node2.getCells();
        string tClaimExpelCandidates1 = "";
        var tClaimExpelInfo3 = node2.getCandidates();
        for (int i = 0; i < cells.Length; i++)
        {
            // Only cells whose Value is 0 are processed, so cells with a number already placed are
            // skipped.
            if (cells[i].Value == 0)
            {
                int index = cells[i].Point.Where();
                for (int j = 0; j < 9; j++)
                {
                    // Every shown candidate that is not one of the three group digits is queued
                    // for deletion with a 1-based digit. For digits 2, 5 and 7, a cell showing 1,
                    // 2, 5 and 9 queues 1 and 9.
                    if (grid_Button[index].CandidateShow[j] && tClaimExpelInfo3[0] - 1 != j && tClaimExpelInfo3[1] - 1 != j && tClaimExpelInfo3[2] - 1 != j)
                    {
                        grid_Tips[index].Candidate_Num[j].color = Color.white;
                        grid_Tips[index].Candidate_Num_BG[j].color = Global_Data.Instance.color_houxuianshu[2];

                        DeleteCandidateList.Add(new Vector2Int(index, j + 1));

                    }
                }

                if (string.IsNullOrEmpty(tClaimExpelCandidates1))
                {
                    tClaimExpelCandidates1 += cells[i].ToString();
                }
                else
                {
                    tClaimExpelCandidates1 += "、" + cells[i].ToString();
                }
            }
        }
        // The message is fixed text, so it does not depend on how many cells or candidates were
        // queued above.
        SetTipsTips("因此可以把这3个单元格的其他候选数删除");
        string c = "因此可以把这3个单元格的其他候选数删除";
        MusicManager.instance.PlayTencentVoiceTips(c, this);
    }

    /// <summary>
    /// Draws an X-Wing step for one digit across four corner cells, joining them with lines. The
    /// final call marks that digit in the listed cells for removal.
    /// </summary>
    private void XWing(bool dispose)
    {
        if (dispose)
        {
            NowRemindNodes.Clear();
            var collection = puzzle.getRemindNodes();
            puzzle.getResultRemind();
            foreach (var cell in collection)
            {
                NowRemindNodes.Add(cell);
            }
            NowTipsIndex = 0;
        }


        if (NowTipsIndex < NowRemindNodes.Count)//还能下一个提示
        {

            if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType())
                && NowRemindNodes[0].getType().Contains("initCandidates"))//自动填充候选数
            {
                Tips_Title.text = "自动填充候选数";
                foreach (var item in 新增候选数记录_List)
                {
                    int index = item.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (item.Value.Contains(i))
                        {
                            grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[index].Candidate_Num[i].color = Color.white;
                            grid_Tips[index].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[index].CandidateShow[i])
                        {
                            grid_Tips[index].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                string s1 = "已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写";
                MusicManager.instance.PlayTencentVoiceTips(s1, this);
                return;
            }
            else if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType())
                && NowRemindNodes[0].getType().Contains("mustAmend"))//重大修改:检查出缺失的候选数
            {
                Tips_Title.text = "自动填充候选数";
                foreach (var item in 新增候选数记录_List)
                {
                    int index = item.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (item.Value.Contains(i))
                        {
                            grid_Tips[index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[index].Candidate_Num[i].color = Color.white;
                            grid_Tips[index].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[index].CandidateShow[i])
                        {
                            grid_Tips[index].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string s1 = "系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上";
                MusicManager.instance.PlayTencentVoiceTips(s1, this);
                return;
            }

            Tips_Title.text = puzzle.solverWay;

            if (NowTipsIndex == 1 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()))//清空之前自动填充候选数
            {
                if (NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))
                {
                    for (int j = 0; j < 81; j++)
                    {
                        grid_Tips[j].Clear();
                    }
                }
            }


            // The node must supply four cells, and getCandidates()[0] is the single digit the
            // pattern is about.
            var node = NowRemindNodes[NowTipsIndex];
            var cells = node.getCells();



            // Reorders the corners as 0, 1, 3, 2 so that walking the array goes around the
            // rectangle instead of across its diagonal.
            int[] tCellIndex = new int[] { cells[0].Point.Where(), cells[1].Point.Where(), cells[3].Point.Where(), cells[2].Point.Where() };//根据X-wing点的编号来安排索引
            // Each entry is the corner that follows the same slot of tCellIndex: 0→1, 1→3, 3→2 and
            // 2→0. Drawing from tCellIndex[i] to tCellIndex2[i] therefore closes the loop with
            // four edges.
            int[] tCellIndex2 = new int[] { cells[1].Point.Where(), cells[3].Point.Where(), cells[2].Point.Where(), cells[0].Point.Where() };//获取下一点索引
            string s = "";
            for (int i = 0; i < cells.Length; i++)
            {
                // Edges alternate: i=0 and i=2 (0→1 and 3→2) are highlighted, and i=1 and i=3 (1→3
                // and 2→0) are not.
                bool isHL = (bool)((i % 2 != 0) ? false : true);

                // The message lists the cells in the node's own order 0, 1, 2, 3, while painting
                // follows the loop order in tCellIndex.
                if (string.IsNullOrEmpty(s))
                {
                    s += cells[i].ToString();
                }
                else
                {
                    s += "、" + cells[i].ToString();
                }

                if (isHL)
                {

                    // The isHL choice picks the digit background: color_houxuianshu[4] for
                    // highlighted edges and [3] for the others. The start corner of each edge
                    // takes the colour.
                    grid_Tips[tCellIndex[i]].Candidate_Num_BG[node.getCandidates()[0] - 1].color = Global_Data.Instance.color_houxuianshu[4];
                }
                else
                {
                    grid_Tips[tCellIndex[i]].Candidate_Num_BG[node.getCandidates()[0] - 1].color = Global_Data.Instance.color_houxuianshu[3];
                }
                grid_Tips[tCellIndex[i]].Candidate_Num[node.getCandidates()[0] - 1].color = Color.white;
                // The same digit slot is passed for both ends, so each line joins the digit's
                // position in one corner to its position in the next.
                this.DrawLine(tCellIndex[i], node.getCandidates()[0] - 1, tCellIndex2[i], node.getCandidates()[0] - 1, isHL);
            }
            SetTipsTips("单元格<color=#00B0F0>" + s + "</color>都包含候选数<color=#00B050>" + node.getCandidates()[0] + "</color>，且这四个候选数<color=#00B050>" + node.getCandidates()[0] + "</color>满足X-wing结构");


            string c2 = "单元格" + s + "都包含候选数" + node.getCandidates()[0] + "，且这四个候选数" + node.getCandidates()[0] + "满足X-wing结构";
            MusicManager.instance.PlayTencentVoiceTips(c2, this);
            return;

        }

        // Result phase: the result node's cells are the candidates for removal, and its first
        // candidate is the digit.
        var node2 = puzzle.getResultRemind();
        var exceptionCells = node2.getCells();

        foreach (var item in exceptionCells)
        {
            int k = item.Point.Where();
            // Only cells that still show the digit are marked, so cells without it are left as
            // they are.
            if (grid_Button[k].CandidateShow[node2.getCandidates()[0] - 1])
            {
                grid_Tips[k].Candidate_Num_BG[node2.getCandidates()[0] - 1].color = Global_Data.Instance.color_houxuianshu[2];
                grid_Tips[k].Candidate_Num[node2.getCandidates()[0] - 1].color = Color.white;

                // Unlike the j+1 in the other methods, the digit from getCandidates() is already
                // 1-based, so it is queued as is.
                DeleteCandidateList.Add(new Vector2Int(k, node2.getCandidates()[0]));
            }
        }
        // Refers to the weak-link houses; the cells affected are exactly those marked in the loop
        // above.
        SetTipsTips("因此可把弱链所在区域的其他候选数<color=#FF0000>" + node2.getCandidates()[0] + "</color>删除");

        string d = "因此可把弱链所在区域的其他候选数" + node2.getCandidates()[0] + "删除";
        MusicManager.instance.PlayTencentVoiceTips(d, this);
    }
}
