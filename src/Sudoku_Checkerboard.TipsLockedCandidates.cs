/*
 * Drives the step-by-step hint display for two locked-candidate solving methods by painting an
 * overlay grid (grid_Tips) from the player's board (grid_Button) and speaking each hint aloud.
 * Each method is called repeatedly. A call with dispose true reloads NowRemindNodes from puzzle
 * and resets NowTipsIndex to 0. A call while NowTipsIndex is below the node count shows one solver
 * step, and a call once it reaches the count shows the final elimination taken from
 * puzzle.getResultRemind(). Nothing here advances NowTipsIndex, and the candidate chosen during a
 * step is kept in the field 区域排除法排除数候选数 for the final call, which also fills HeightLight_List and
 * DeleteCandidateList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;
using Kermalis.SudokuSolver.Core;
using SudokuSolver.Core;
using System.Drawing;
using Debug = Debuger;
using DG.Tweening;
using Color = UnityEngine.Color;

public partial class Sudoku_Checkerboard : MonoBehaviour {
    /// <summary>
    /// 锁定候选数法（区域排除法）
    /// </summary>
    void 锁定候选数法_排除法(bool dispose) {
        // A true flag starts a fresh hint sequence by copying the solver's nodes into
        // NowRemindNodes, so that later calls can index them by NowTipsIndex.
        if (dispose) {
            NowRemindNodes.Clear();
            Collection<RemindNode> 目标单元格 = puzzle.getRemindNodes();

            RemindNode mmm = puzzle.getResultRemind();

            foreach (RemindNode item in 目标单元格) {
                NowRemindNodes.Add(item);
            }
            NowTipsIndex = 0;
        }
        if (NowTipsIndex < NowRemindNodes.Count)//没执行到最后一条指令 还在执行提示
        {
            // Step 0 can be a setup node instead of a deduction. When its type contains
            // initCandidates, the overlay shows the automatically added candidates and no
            // technique step.
            if ((NowTipsIndex == 0 && !String.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("initCandidates"))) {
                Tips_Title.text = ("自动填充候选数");
                // 新增候选数记录_List maps a cell index to 0-based candidate slots, so Contains(i) uses
                // the same 0..8 range as Candidate_Num. Added slots get a white digit on
                // color_houxuianshu[1], and the other candidates shown on the board get the normal
                // colour.
                foreach (KeyValuePair<int, List<int>> item in 新增候选数记录_List) {
                    int key = item.Key;
                    for (int i = 0; i < 9; i++) {
                        if (item.Value.Contains(i)) {
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[i].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[i]) {
                            grid_Tips[key].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                // SetTipsTips shows the panel text, and the same sentence is then handed to
                // MusicManager to be spoken.
                SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                string strText = "已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写";
                MusicManager.instance.PlayTencentVoiceTips(strText, this);
            }
            else if ((NowTipsIndex == 0 && !String.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("mustAmend"))) {
                Tips_Title.text = ("自动填充候选数");
                foreach (KeyValuePair<int, List<int>> item in 新增候选数记录_List) {
                    int key = item.Key;
                    for (int i = 0; i < 9; i++) {
                        if (item.Value.Contains(i)) {
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[i].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[i]) {
                            grid_Tips[key].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string strText = "系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上";
                MusicManager.instance.PlayTencentVoiceTips(strText, this);
            }
            else {
                // Regular step: the title comes from puzzle.solverWay, the node at NowTipsIndex
                // supplies the cells, and the result cells help decide which candidate is the
                // subject.
                Tips_Title.text = (puzzle.solverWay);
                RemindNode NowRemindNode = NowRemindNodes[NowTipsIndex];
                Cell[] 目标单元格 = NowRemindNode.getCells();
                Cell[] 最终提示单元格 = puzzle.getResultRemind().getCells();
                // When step 0 was a setup node, the first technique step wipes all 81 overlay
                // cells so that the auto-fill colouring does not mix with this step.
                if (NowTipsIndex == 1 && !String.IsNullOrEmpty(NowRemindNodes[0].getType())) {
                    if ((NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))) {
                        for (int i = 0; i < 81; i++) {
                            grid_Tips[i].Clear();
                        }
                    }
                }

                string loaction = "";
                int counts = 0;
                // ss turns a matched-cell count of 1..4 into the Chinese numeral used in the
                // message. It is indexed with counts - 1, so the wording expects one to four
                // matched cells.
                string[] ss = new string[4] { "一", "两", "三", "四" };
                {
                    // The direction comes from the first two node cells: the same Y means they
                    // share a row, and otherwise the code treats them as a column. The node
                    // therefore needs at least two cells.
                    bool RowOrcloum = false;
                    if (目标单元格[0].Point.Y == 目标单元格[1].Point.Y) {
                        RowOrcloum = true;
                    }
                    for (int i = 0; i < 9; i++) {
                        int NOW_Index = 0;
                        // Row-major index of the i-th cell on the line. For row Y=2 this yields
                        // 18..26, and for column X=4 it yields 4, 13, 22, …, 76.
                        if (RowOrcloum) {
                            NOW_Index = 目标单元格[0].Point.Y * 9 + i;
                        }
                        else {
                            NOW_Index = i * 9 + 目标单元格[0].Point.X;
                        }


                        // A node candidate is accepted when a node cell sits at this line index,
                        // that candidate is shown on the board there, and some result cell lies at
                        // a different index. Later matches overwrite earlier ones, so the last
                        // passing candidate is kept, and the break only leaves the result-cell
                        // loop.
                        for (int j = 0; j < NowRemindNode.getCandidates().Length; j++) {
                            for (int k = 0; k < 目标单元格.Length; k++) {
                                if (目标单元格[k].Point.Where() == NOW_Index && grid_Button[NOW_Index].CandidateShow[NowRemindNode.getCandidates()[j] - 1]) {
                                    for (int l = 0; l < 最终提示单元格.Length; l++) {
                                        if (最终提示单元格[l].Point.Where() != NOW_Index && grid_Button[NOW_Index].CandidateShow[NowRemindNode.getCandidates()[j] - 1]) {
                                            // Stored in a field rather than a local because the
                                            // final call needs it to know which candidate to list
                                            // and delete.
                                            区域排除法排除数候选数 = NowRemindNode.getCandidates()[j];
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                    }
                    //高亮显示所有的索引对应的单元格
                    for (int i = 0; i < 9; i++) {
                        // Second pass over the same line. A cell counts as matched if it is a node
                        // cell that still shows the chosen candidate, and each match is appended
                        // to loaction with 、 separators and counted.
                        bool m_BOOl = false;
                        int NOW_Index = 0;
                        if (RowOrcloum) {
                            NOW_Index = 目标单元格[0].Point.Y * 9 + i;
                        }
                        else {
                            NOW_Index = i * 9 + 目标单元格[0].Point.X;
                        }
                        for (int k = 0; k < 目标单元格.Length; k++) {
                            if (目标单元格[k].Point.Where() == NOW_Index && grid_Button[NOW_Index].CandidateShow[区域排除法排除数候选数 - 1]) {
                                m_BOOl = true;
                                if (string.IsNullOrEmpty(loaction)) {
                                    loaction += 目标单元格[k].ToString();
                                }
                                else {
                                    loaction += "、" + 目标单元格[k].ToString();
                                }
                                counts++;
                                break;
                            }
                        }

                        // Matched cells get the highlight background, all their shown candidates
                        // in white, and color_houxuianshu[4] behind the chosen candidate. Other
                        // cells on the line get the plain background plus either the placed digit
                        // copied from grid_Button or their candidates in the normal colour.
                        if (m_BOOl) {
                            grid_Tips[NOW_Index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);
                            for (int l = 0; l < 9; l++) {
                                if (grid_Button[NOW_Index].CandidateShow[l]) {
                                    grid_Tips[NOW_Index].Candidate_Num[l].color = Color.white;
                                    if (l == 区域排除法排除数候选数 - 1) {
                                        grid_Tips[NOW_Index].Candidate_Num_BG[l].color = Global_Data.Instance.color_houxuianshu[4];
                                    }
                                }
                            }
                        }
                        else {
                            grid_Tips[NOW_Index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            if (!string.IsNullOrEmpty(grid_Button[NOW_Index].Num.text)) grid_Tips[NOW_Index].Num.text = grid_Button[NOW_Index].Num.text;
                            else {
                                for (int l = 0; l < 9; l++) {
                                    if (grid_Button[NOW_Index].CandidateShow[l]) {
                                        grid_Tips[NOW_Index].Candidate_Num[l].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                                    }
                                }
                            }
                        }
                    }
                    // Rows and columns are printed 1-based inside Unity rich-text colour tags,
                    // e.g. R3行 for Y=2 or C5列 for X=4. The spoken string below carries the same
                    // words without tags.
                    SetTipsTips("<color=#00B0F0>" + ((RowOrcloum) ? ("R" + (目标单元格[0].Point.Y + 1) + "行") : ("C" + (目标单元格[0].Point.X + 1) + "列")) + "</color>中候选数<color=#00B050>" + 区域排除法排除数候选数 + "</color>" +
                        "只同时出现在单元格<color=#00B0F0>" + loaction + "</color>，" +
                        $"即这{ss[counts - 1]}个单元格其中一个是<color=#00B050>" + 区域排除法排除数候选数 + "</color>");
                    string strText = ((RowOrcloum) ? ("R" + (目标单元格[0].Point.Y + 1) + "行") : ("C" + (目标单元格[0].Point.X + 1) + "列")) + "中候选数" + 区域排除法排除数候选数 + "只同时出现在单元格" + loaction + "，" +
                        $"即这{ss[counts - 1]}个单元格其中一个是" + 区域排除法排除数候选数;
                    MusicManager.instance.PlayTencentVoiceTips(strText, this);
                }
            }
        }
        else                    //执行完了最后一条指令 开始显示最终结果
        {
            // Final call: NowTipsIndex equals the node count here, so NowTipsIndex - 1 is the last
            // step node, and its cells that still show the chosen candidate are listed. This
            // requires at least one node.
            Cell[] CTtarget = puzzle.getResultRemind().getCells();
            string 目标单元格索引位置 = "";
            for (int i = 0; i < NowRemindNodes[NowTipsIndex - 1].getCells().Length; i++) {
                int Index = NowRemindNodes[NowTipsIndex - 1].getCells()[i].Point.Where();
                if (grid_Button[Index].CandidateShow[区域排除法排除数候选数 - 1]) {
                    if (string.IsNullOrEmpty(目标单元格索引位置)) {
                        目标单元格索引位置 += NowRemindNodes[NowTipsIndex - 1].getCells()[i].ToString();
                    }
                    else {
                        目标单元格索引位置 += "、" + NowRemindNodes[NowTipsIndex - 1].getCells()[i].ToString();
                    }
                }
            }
            // BlickIndex[block, i] gives the i-th cell index of the first result cell's block.
            // Only cells whose overlay image is still fully transparent get the plain background
            // and board contents, so colours painted earlier stay, and all nine indices go into
            // HeightLight_List.
            for (int i = 0; i < 9; i++) {
                int grid_tips_Index = Global_Data.Instance.BlickIndex[CTtarget[0].BlockIndex, i];
                if (grid_Tips[grid_tips_Index].MyImage.color.a == 0) {
                    grid_Tips[grid_tips_Index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                    if (!string.IsNullOrEmpty(grid_Button[grid_tips_Index].Num.text)) grid_Tips[grid_tips_Index].Num.text = grid_Button[grid_tips_Index].Num.text;
                    else {
                        for (int k = 0; k < 9; k++) {
                            if (grid_Button[grid_tips_Index].CandidateShow[k]) {
                                grid_Tips[grid_tips_Index].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }
                    }
                }
                HeightLight_List.Add(grid_tips_Index);
            }


            // Result cells still showing the candidate get color_houxuianshu[2] behind a white
            // digit and are queued in DeleteCandidateList as (cell index, 1-based candidate).
            // Result cells without that candidate are skipped.
            for (int i = 0; i < CTtarget.Length; i++) {
                int Index = CTtarget[i].Point.Where();
                if (grid_Button[Index].CandidateShow[区域排除法排除数候选数 - 1]) {
                    grid_Tips[Index].Candidate_Num_BG[区域排除法排除数候选数 - 1].color = Global_Data.Instance.color_houxuianshu[2];
                    grid_Tips[Index].Candidate_Num[区域排除法排除数候选数 - 1].color = Color.white;
                    DeleteCandidateList.Add(new Vector2Int(Index, 区域排除法排除数候选数));
                }
            }
            // The block is named B1..B9 from the 0-based BlockIndex, so block index 0 prints as
            // B1宫.
            SetTipsTips("单元格<color=#00B0F0>" + 目标单元格索引位置 + "</color>" +
                "属于<color=#00B0F0>B" + (CTtarget[0].BlockIndex + 1) + "宫</color>"
                + "，因此可以删除<color=#00B0F0>B" + (CTtarget[0].BlockIndex + 1) + "宫</color>" +
                "中除单元格<color=#00B0F0>" + 目标单元格索引位置 + "</color>以外其他单元格数字为<color=#FF0000>" + 区域排除法排除数候选数 + "</color>的候选数");
            string strText = "单元格" + 目标单元格索引位置 + "属于B" + (CTtarget[0].BlockIndex + 1) + "宫"
                + "，因此可以删除B" + (CTtarget[0].BlockIndex + 1) + "宫" +
                "中除单元格" + 目标单元格索引位置 + "以外其他单元格数字为" + 区域排除法排除数候选数 + "的候选数";
            MusicManager.instance.PlayTencentVoiceTips(strText, this);
        }


        // Passes HeightLight_List to Contour on every call, whichever branch ran. Only the final
        // branch adds to the list, and nothing in this method clears it, so entries accumulate.
        Contour(HeightLight_List);

    }
    /// <summary>
    /// 锁定候选数法（限定法）
    /// </summary>
    void 锁定候选数法_限定发(bool dispose) {
        if (dispose) {
            NowRemindNodes.Clear();
            Collection<RemindNode> 目标单元格 = puzzle.getRemindNodes();

            RemindNode mmm = puzzle.getResultRemind();

            foreach (RemindNode item in 目标单元格) {
                NowRemindNodes.Add(item);
            }
            NowTipsIndex = 0;
        }
        if (NowTipsIndex < NowRemindNodes.Count)//没执行到最后一条指令 还在执行提示
        {
            if ((NowTipsIndex == 0 && !String.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("initCandidates"))) {
                Tips_Title.text = ("自动填充候选数");
                foreach (KeyValuePair<int, List<int>> item in 新增候选数记录_List) {
                    int key = item.Key;
                    for (int i = 0; i < 9; i++) {
                        if (item.Value.Contains(i)) {
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[i].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[i]) {
                            grid_Tips[key].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                string strText = "已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写";
                MusicManager.instance.PlayTencentVoiceTips(strText, this);
            }
            else if ((NowTipsIndex == 0 && !String.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("mustAmend"))) {
                Tips_Title.text = ("自动填充候选数");
                foreach (KeyValuePair<int, List<int>> item in 新增候选数记录_List) {
                    int key = item.Key;
                    for (int i = 0; i < 9; i++) {
                        if (item.Value.Contains(i)) {
                            grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[key].Candidate_Num[i].color = Color.white;
                            grid_Tips[key].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else if (grid_Button[key].CandidateShow[i]) {
                            grid_Tips[key].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string strText = "系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上";
                MusicManager.instance.PlayTencentVoiceTips(strText, this);
            }
            else {
                Tips_Title.text = (puzzle.solverWay);
                RemindNode NowRemindNode = NowRemindNodes[NowTipsIndex];
                Cell[] 目标单元格 = NowRemindNode.getCells();
                Cell[] 最终提示单元格 = puzzle.getResultRemind().getCells();
                // Same 81-cell wipe on the first technique step after an initCandidates or
                // mustAmend setup node.
                if (NowTipsIndex == 1 && !String.IsNullOrEmpty(NowRemindNodes[0].getType())) {
                    if ((NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))) {
                        for (int i = 0; i < 81; i++) {
                            grid_Tips[i].Clear();
                        }
                    }
                }

                string loaction = "";
                int counts = 0;
                string[] ss = new string[4] { "一", "两", "三", "四" };
                {
                    for (int i = 0; i < 9; i++) {
                        // Cells are visited through BlickIndex for the first node cell's block, so
                        // the node cells are expected to share that block. The candidate is chosen
                        // as in the line method, with the last passing candidate winning.
                        int NOW_Index = Global_Data.Instance.BlickIndex[目标单元格[0].BlockIndex, i];
                        for (int j = 0; j < NowRemindNode.getCandidates().Length; j++) {
                            for (int k = 0; k < 目标单元格.Length; k++) {
                                if (目标单元格[k].Point.Where() == NOW_Index && grid_Button[NOW_Index].CandidateShow[NowRemindNode.getCandidates()[j] - 1]) {
                                    for (int l = 0; l < 最终提示单元格.Length; l++) {
                                        if (最终提示单元格[l].Point.Where() != NOW_Index && grid_Button[NOW_Index].CandidateShow[NowRemindNode.getCandidates()[j] - 1]) {
                                            区域排除法排除数候选数 = NowRemindNode.getCandidates()[j];
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //高亮显示所有的索引对应的单元格
                    for (int i = 0; i < 9; i++) {
                        // Highlight pass over the same block, using the same matching, counting
                        // and colouring rules as the line method.
                        int NOW_Index = Global_Data.Instance.BlickIndex[目标单元格[0].BlockIndex, i];
                        bool m_BOOl = false;
                        for (int k = 0; k < 目标单元格.Length; k++) {
                            if (目标单元格[k].Point.Where() == NOW_Index && grid_Button[NOW_Index].CandidateShow[区域排除法排除数候选数 - 1]) {
                                m_BOOl = true;
                                if (string.IsNullOrEmpty(loaction)) {
                                    loaction += 目标单元格[k].ToString();
                                }
                                else {
                                    loaction += "、" + 目标单元格[k].ToString();
                                }
                                counts++;
                                break;
                            }
                        }

                        if (m_BOOl) {
                            grid_Tips[NOW_Index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);
                            for (int l = 0; l < 9; l++) {
                                if (grid_Button[NOW_Index].CandidateShow[l]) {
                                    grid_Tips[NOW_Index].Candidate_Num[l].color = Color.white;
                                    if (l == 区域排除法排除数候选数 - 1) {
                                        grid_Tips[NOW_Index].Candidate_Num_BG[l].color = Global_Data.Instance.color_houxuianshu[4];
                                    }
                                }
                            }
                        }
                        else {
                            grid_Tips[NOW_Index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            if (!string.IsNullOrEmpty(grid_Button[NOW_Index].Num.text)) grid_Tips[NOW_Index].Num.text = grid_Button[NOW_Index].Num.text;
                            else {
                                for (int l = 0; l < 9; l++) {
                                    if (grid_Button[NOW_Index].CandidateShow[l]) {
                                        grid_Tips[NOW_Index].Candidate_Num[l].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                                    }
                                }
                            }
                        }
                    }
                    // The block is printed as B1..B9, and counts again indexes ss, so one to four
                    // matched cells are expected.
                    SetTipsTips("<color=#00B0F0>" + "B" + (目标单元格[0].BlockIndex + 1) + "宫</color>中候选数<color=#00B050>" + 区域排除法排除数候选数 + "</color>" +
                        "只同时出现在单元格<color=#00B0F0>" + loaction + "</color>，" +
                        $"意味着这{ss[counts - 1]}个单元格其中一个是<color=#00B050>" + 区域排除法排除数候选数 + "</color>");
                    string strText = "B" + (目标单元格[0].BlockIndex + 1) + "宫中候选数" + 区域排除法排除数候选数 + "只同时出现在单元格" + loaction + "，" +
                        $"意味着这{ss[counts - 1]}个单元格其中一个是" + 区域排除法排除数候选数;
                    MusicManager.instance.PlayTencentVoiceTips(strText, this);
                }
            }
        }
        else                    //执行完了最后一条指令 开始显示最终结果
        {
            // Final call: works from the result node, and the logged value is only the number of
            // result candidates.
            RemindNode kv = puzzle.getResultRemind();
            Cell[] CTtarget = kv.getCells();
            Debug.Log(kv.getCandidates().Length);
            {
                string 目标单元格索引位置 = "";
                // Lists the last step node's cells that still show the chosen candidate, which
                // requires NowTipsIndex to be at least 1.
                for (int i = 0; i < NowRemindNodes[NowTipsIndex - 1].getCells().Length; i++) {
                    int Index = NowRemindNodes[NowTipsIndex - 1].getCells()[i].Point.Where();
                    if (grid_Button[Index].CandidateShow[区域排除法排除数候选数 - 1]) {
                        if (string.IsNullOrEmpty(目标单元格索引位置)) {
                            目标单元格索引位置 += NowRemindNodes[NowTipsIndex - 1].getCells()[i].ToString();
                        }
                        else {
                            目标单元格索引位置 += "、" + NowRemindNodes[NowTipsIndex - 1].getCells()[i].ToString();
                        }
                    }
                }
                // The line direction now comes from the first two result cells, so the result
                // needs at least two cells; the same Y means a shared row.
                bool RowOrcloum = false;
                if (CTtarget[0].Point.Y == CTtarget[1].Point.Y) {
                    RowOrcloum = true;
                }
                for (int i = 0; i < 9; i++) {
                    int grid_tips_Index = 0;
                    if (RowOrcloum) {
                        grid_tips_Index = CTtarget[0].Point.Y * 9 + i;
                    }
                    else {
                        grid_tips_Index = i * 9 + CTtarget[0].Point.X;
                    }

                    // Only cells on that line whose overlay is still transparent get plain
                    // painting. All nine indices go into HeightLight_List, although this method
                    // never passes the list to Contour.
                    if (grid_Tips[grid_tips_Index].MyImage.color.a == 0) {
                        grid_Tips[grid_tips_Index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                        if (!string.IsNullOrEmpty(grid_Button[grid_tips_Index].Num.text)) grid_Tips[grid_tips_Index].Num.text = grid_Button[grid_tips_Index].Num.text;
                        else {
                            for (int k = 0; k < 9; k++) {
                                if (grid_Button[grid_tips_Index].CandidateShow[k]) {
                                    grid_Tips[grid_tips_Index].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                                }
                            }
                        }
                    }
                    HeightLight_List.Add(grid_tips_Index);
                }


                // Same deletion marking as the line method: result cells still showing the
                // candidate are queued as (index, 1-based value) and coloured with
                // color_houxuianshu[2].
                for (int i = 0; i < CTtarget.Length; i++) {
                    int Index = CTtarget[i].Point.Where();
                    if (grid_Button[Index].CandidateShow[区域排除法排除数候选数 - 1]) {
                        grid_Tips[Index].Candidate_Num_BG[区域排除法排除数候选数 - 1].color = Global_Data.Instance.color_houxuianshu[2];
                        grid_Tips[Index].Candidate_Num[区域排除法排除数候选数 - 1].color = Color.white;
                        DeleteCandidateList.Add(new Vector2Int(Index, 区域排除法排除数候选数));
                    }
                }

                // The row or column is printed 1-based, e.g. R3行 when the shared Y is 2 or C5列
                // when the shared X is 4, both in the panel text and in the spoken text.
                SetTipsTips("单元格<color=#00B0F0>" + 目标单元格索引位置 + "</color>" +
                    "属于<color=#00B0F0>" + ((RowOrcloum) ? ("R" + (CTtarget[0].Point.Y + 1) + "行") : ("C" + (CTtarget[0].Point.X + 1) + "列")) + "</color>"
                    + "，因此可以删除<color=#00B0F0>" + ((RowOrcloum) ? ("R" + (CTtarget[0].Point.Y + 1) + "行") : ("C" + (CTtarget[0].Point.X + 1) + "列")) + "</color>" +
                    "中除单元格<color=#00B0F0>" + 目标单元格索引位置 + "</color>以外其他单元格数字为<color=#FF0000>" + 区域排除法排除数候选数 + "</color>的候选数");
                string strText = "单元格" + 目标单元格索引位置 + "属于" + ((RowOrcloum) ? ("R" + (CTtarget[0].Point.Y + 1) + "行") : ("C" + (CTtarget[0].Point.X + 1) + "列")) + "，因此可以删除" + ((RowOrcloum) ? ("R" + (CTtarget[0].Point.Y + 1) + "行") : ("C" + (CTtarget[0].Point.X + 1) + "列")) +
                    "中除单元格" + 目标单元格索引位置 + "以外其他单元格数字为" + 区域排除法排除数候选数 + "的候选数";
                MusicManager.instance.PlayTencentVoiceTips(strText, this);
            }
        }

    }

}
