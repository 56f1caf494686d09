/*
 * Walks a player through a solver's hint for chain techniques on the 81-cell board. When asked to
 * reset, 异数 fills NowRemindNodes with the puzzle's step nodes plus at most one result node. For
 * the current NowTipsIndex it then does one of two things: it marks newly added candidates, or it
 * colours the candidates and draws the links named in that step's info string. Once the index runs
 * past the last step, it instead marks the candidates to delete and records them in
 * DeleteCandidateList. DrawLine creates one line per link and spreads apart lines that lie on the
 * same straight-line equation, Contour outlines the highlighted cells, and SetTipsTips shows the
 * text. Pressing the space key calls onTipsPageButton(1) while isAIing is set, and onAI(-1)
 * otherwise.
 */
using DG.Tweening;
using Kermalis.SudokuSolver.Core;
using SudokuSolver.Core;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using System.Collections.ObjectModel;

public partial class Sudoku_Checkerboard : MonoBehaviour
{
    public int[] SudokuNumerList = new int[9 * 9];
    public int[] SudokuAnswerList = new int[9 * 9];
    public int[] SudokuNowList = new int[9 * 9];
    public int[,] SudokuNowAICandidate = new int[9 * 9, 9];


    /// <summary>
    /// Indexed by cell 0–80 in row-major order, so cell index = row*9 + column; the R/C labels
    /// built below decode index 12 as R2C4. CandidateShow[d] tells whether 0-based candidate d is
    /// shown in that cell.
    /// </summary>
    public Grid_Button[] grid_Button = new Grid_Button[9 * 9];
    /// <summary>
    /// Per-cell hint overlay. Candidate_Num, Candidate_Num_BG and CandidateHeight are indexed by
    /// 0-based candidate, and MyImage is the cell background.
    /// </summary>
    public Grid_Tips[] grid_Tips = new Grid_Tips[9 * 9];

    /// <summary>
    /// Per cell. Child 0 holds four edge objects in the order left, top, right, bottom, which
    /// Contour switches on.
    /// </summary>
    public Transform[] height_Line = new Transform[9 * 9];

    public float SceenC = 1;
    public int bufferIndex = -1;

    public bool isVisual = true;
    public bool exercises_isVisual = true;

    /// <summary>
    /// Steps of the current hint: the puzzle's step nodes followed by at most one result node.
    /// Rebuilt only when 异数 is called with dispose true.
    /// </summary>
    public Collection<RemindNode> NowRemindNodes = new Collection<RemindNode>();
    /// <summary>
    /// Each entry is (cell index, 1-based candidate digit) marked for deletion by 异数. Entries are
    /// appended here but never removed in this file.
    /// </summary>
    public List<Vector2Int> DeleteCandidateList = new List<Vector2Int>();
    List<int> errorlist = new List<int>();
    /// <summary>
    /// Cells whose hint background 异数 switched on. Contour sorts this list in place.
    /// </summary>
    List<int> HeightLight_List = new List<int>();
    public List<Page> PageList = new List<Page>();
    /// <summary>
    /// 新增候选数记录
    /// </summary>
    public Dictionary<int, List<int>> 新增候选数记录_List = new Dictionary<int, List<int>>();

    /// <summary>
    /// Every LineImage made by DrawLine, in creation order.
    /// </summary>
    public List<LineImage> lineImageList = new List<LineImage>();
    /// <summary>
    /// Groups lines by a text key built from their line equation, so links lying on the same
    /// straight line can be spread apart. The key is slope-intercept text, or "r"/"c" plus one
    /// coordinate for vertical/horizontal lines.
    /// </summary>
    private Dictionary<string, List<LineImage>> LineDictionary = new Dictionary<string, List<LineImage>>();

    /// <summary>
    /// Pairs a tip text with a sprite.
    /// </summary>
    public class Page
    {
        public string tips;
        public Sprite sp;
    }
    /// <summary>
    /// Shows one hint page. With dispose true it rebuilds the step list and restarts at page 0.
    /// Otherwise it shows the page at NowTipsIndex, which must already be set. Any index at or past
    /// the step count shows the final elimination.
    /// </summary>
    private void 异数(bool dispose)
    {
        if (dispose)
        {
            // Cleared first so a rebuilt hint never mixes with nodes from the previous one.
            NowRemindNodes.Clear();
            Collection<RemindNode> c = puzzle.getRemindNodes();
            RemindNode _nr = puzzle.getResultRemind();
            foreach (RemindNode item in c)
            {
                NowRemindNodes.Add(item);
            }
            _nr = puzzle.getResultRemind();
            // A unique result node is appended as is. Otherwise only the first of several result
            // nodes is used, and nothing is appended when there is none.
            if (_nr != null)
            {
                Debuger.Log("一个解");
                NowRemindNodes.Add(_nr);
            }
            else
            {
                Collection<RemindNode> x = puzzle.getResultReminds();
                if (x != null)
                {
                    Debuger.Log("多个解");
                    NowRemindNodes.Add(x[0]);
                }
                else
                {
                    Debuger.Log("无解！");
                }
            }
            // Restarting at 0 routes the call into the step-0 branches below.
            NowTipsIndex = 0;
        }

        if (NowTipsIndex < NowRemindNodes.Count)
        {
            // Step 0 of type initCandidates marks the candidates from 新增候选数记录_List, a dictionary
            // keyed by cell whose values are 0-based candidates. Those candidates turn white on
            // background colour 1, with the cell background set; the cell's other shown candidates
            // go back to the normal colour.
            if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("initCandidates"))
            {
                Tips_Title.text = "自动填充候选数";
                foreach (var item in 新增候选数记录_List)
                {
                    int jhj = item.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (item.Value.Contains(i))
                        {
                            grid_Tips[jhj].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[jhj].Candidate_Num[i].color = Color.white;
                            grid_Tips[jhj].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else
                        {
                            if (grid_Button[jhj].CandidateShow[i])
                            {
                                grid_Tips[jhj].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }

                    }

                }
                SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");
                string vadd = "已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写";

                MusicManager.instance.PlayTencentVoiceTips(vadd, this);
                //提示还无法使用直观法解题。要继续求解，必须用笔记正确填写每格的所有可能性
            }
            else if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("mustAmend"))
            {
                Tips_Title.text = "自动填充候选数";
                foreach (var item in 新增候选数记录_List)
                {
                    int jhj = item.Key;
                    for (int i = 0; i < 9; i++)
                    {
                        if (item.Value.Contains(i))
                        {
                            grid_Tips[jhj].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                            grid_Tips[jhj].Candidate_Num[i].color = Color.white;
                            grid_Tips[jhj].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
                        }
                        else
                        {
                            if (grid_Button[jhj].CandidateShow[i])
                            {
                                grid_Tips[jhj].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                            }
                        }

                    }

                }


                SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
                string vadd = "系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上";
                MusicManager.instance.PlayTencentVoiceTips(vadd, this);
            }
            else
            {
                Tips_Title.text = puzzle.solverWay;
                // On step 1 after a candidate-filling step 0, all 81 overlays are cleared so the
                // step-0 marks don't remain under the chain view.
                if (NowTipsIndex == 1)
                {
                    if (!string.IsNullOrEmpty(NowRemindNodes[0].getType()))
                    {
                        if (NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))
                        {
                            for (int i = 0; i < 81; i++)
                            {
                                grid_Tips[i].Clear();
                            }
                        }
                    }

                }

                string infostr = NowRemindNodes[NowTipsIndex].getInfo();
                Debuger.Log(infostr);
                // The info string is comma-separated links of the form
                // "cell:candidate:sign:cell:candidate". Cells are 0–80 and candidates are 1-based,
                // which is why 1 is subtracted.
                string[] strs = infostr.Split(',');
                string 红色seqstr = "";
                string 蓝色seqstr = "";
                for (int i = 0; i < strs.Length; i++)
                {
                    // Empty segments, such as the one after a trailing comma, are skipped.
                    if (!string.IsNullOrEmpty(strs[i]))
                    {
                        string[] strs2 = strs[i].Split(':');
                        int r1 = int.Parse(strs2[0]);
                        int c1 = int.Parse(strs2[1]) - 1;
                        // A "-" in the third field marks a dashed link (background colour 3); any
                        // other value marks a full link (colour 4).
                        int r2 = strs2[2] == "-" ? 0 : 1;
                        int r3 = int.Parse(strs2[3]);
                        int c2 = int.Parse(strs2[4]) - 1;
                        if (r2 == 1)
                        {
                            grid_Tips[r3].Candidate_Num_BG[c2].color = Global_Data.Instance.color_houxuianshu[4];
                            grid_Tips[r1].Candidate_Num_BG[c1].color = Global_Data.Instance.color_houxuianshu[4];
                        }
                        else
                        {
                            grid_Tips[r3].Candidate_Num_BG[c2].color = Global_Data.Instance.color_houxuianshu[3];
                            grid_Tips[r1].Candidate_Num_BG[c1].color = Global_Data.Instance.color_houxuianshu[3];
                        }
                        grid_Tips[r1].Candidate_Num[c1].color = Color.white;
                        grid_Tips[r3].Candidate_Num[c2].color = Color.white;
                        //绘制连线

                        if (puzzle.solverType == (int)SolverWay.异数环)
                        {
                            // The first segment gives the chain's start. Its candidate is raised
                            // and its label built, e.g. r1 = 3, c1 = 1 gives R1C4(2).
                            if (i == 0)
                            {

                                grid_Tips[r1].CandidateHeight[c1].SetActive(true);
                                红色seqstr = $"R{r1 / 9 + 1}C{r1 % 9 + 1}({c1 + 1})";
                            }
                            // The end comes from segment Length-2, which is the last link when the
                            // info ends in a comma. For example, "3:2:-:12:2," splits into two
                            // parts, so segment 0 is both the start R1C4(2) and the end R2C4(2).
                            if (i == strs.Length - 2)
                            {
                                grid_Tips[r3].CandidateHeight[c2].SetActive(true);
                                grid_Tips[r3].Candidate_Num_BG[c2].color = Global_Data.Instance.color_houxuianshu[3];

                                蓝色seqstr = $"R{r3 / 9 + 1}C{r3 % 9 + 1}({c2 + 1})";


                            }
                        }

                        // Every link gets a line. A full link is drawn solid; a dashed link keeps
                        // the texture.
                        DrawLine(r1, c1, r3, c2, r2 == 1);





                    }
                }
                // Drops the last two characters of the step type, so the type needs at least 2
                // characters.
                string str2 = puzzle.solverWay + "结构式:" + NowRemindNodes[NowTipsIndex].getType().Substring(0, NowRemindNodes[NowTipsIndex].getType().Length - 2);
                if (puzzle.solverType == (int)SolverWay.异数环)
                {
                    str2 += "==" + 蓝色seqstr + "，链的两端分别是" + "<color=#00B0F0>" + 红色seqstr + "</color>和" + "<color=#00B0F0>" + 蓝色seqstr + "</color>";
                    SetTipsTips(str2);
                    string vadd = "留意异数链，链的两端分别是" + 红色seqstr + "和" + 蓝色seqstr;
                    MusicManager.instance.PlayTencentVoiceTips(vadd, this);
                }
                else
                {
                    if (puzzle.solverType == (int)SolverWay.XY链)
                    {
                        // Takes the first 7 characters of the trimmed type, so here the type needs
                        // at least 9 characters or Substring throws.
                        str2 += "==" + NowRemindNodes[NowTipsIndex].getType().Substring(0, NowRemindNodes[NowTipsIndex].getType().Length - 2).Substring(0, 7);
                    }
                    else
                    {
                        str2 += "--" + NowRemindNodes[NowTipsIndex].getType().Substring(0, NowRemindNodes[NowTipsIndex].getType().Length - 2).Substring(0, 7);
                    }
                    SetTipsTips(str2);
                    string vadd = "观察异数环中各候选数";
                    MusicManager.instance.PlayTencentVoiceTips(vadd, this);
                }

            }



        }
        else
        {
            // Past the last step: marks the result node's candidates to delete.
            RemindNode _nr = puzzle.getResultRemind();
            if (_nr != null)
            {
                Cell[] cs = _nr.getCells();
                int[] candis = _nr.getCandidates();
                for (int i = 0; i < cs.Length; i++)
                {
                    // Point.Where() yields the cell index used for both grids.
                    int wz = cs[i].Point.Where();
                    for (int j = 0; j < candis.Length; j++)
                    {
                        // Only candidates still shown in the cell are acted on.
                        if (grid_Button[wz].CandidateShow[candis[j] - 1] == true)
                        {
                            for (int k = 0; k < 9; k++)
                            {
                                // For XY链, every other shown candidate in the cell is marked for
                                // deletion, and the listed candidate itself stays.
                                if (puzzle.solverType == (int)SolverWay.XY链)
                                {
                                    if (grid_Button[wz].CandidateShow[k] && k != candis[j] - 1)
                                    {
                                        grid_Tips[wz].Candidate_Num[k].color = Color.white;
                                        grid_Tips[wz].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[2];
                                        DeleteCandidateList.Add(new Vector2Int(wz, (k) + 1));
                                    }
                                }
                                else
                                {
                                    if (k == candis[j] - 1)
                                    {

                                        //数字高亮

                                        if (grid_Tips[wz].MyImage.color.a == 0)
                                        {
                                            grid_Tips[wz].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                                            HeightLight_List.Add(wz);

                                        }
                                        grid_Tips[wz].Candidate_Num[k].color = Color.white;
                                        grid_Tips[wz].Candidate_Num_BG[k].color = Global_Data.Instance.color_houxuianshu[2];
                                        DeleteCandidateList.Add(new Vector2Int(wz, candis[j]));
                                    }
                                    else
                                    {
                                        if (grid_Button[wz].CandidateShow[k])
                                        {
                                            // Non-target candidates whose background is already
                                            // tinted, e.g. by a link, keep their colour; only
                                            // untinted ones are reset to normal.
                                            if (grid_Tips[wz].Candidate_Num_BG[k].color.a == 0)
                                            {
                                                grid_Tips[wz].Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                                            }
                                        }
                                    }
                                }

                            }

                        }


                    }

                }
                // DeleteCandidateList[0].y needs at least one entry. The list isn't cleared in
                // this method, so index 0 is its oldest entry.
                if (puzzle.solverType == (int)SolverWay.异数环)
                {
                    SetTipsTips("根据异数链的特性可把链的两端所在单元格共同影响区域的候选数" + "<color=#FF0000>" + DeleteCandidateList[0].y + "</color>" + "删除");
                    string vadd = "根据异数链的特性可把链的两端所在单元格共同影响区域的候选数" + DeleteCandidateList[0].y + "删除";
                    MusicManager.instance.PlayTencentVoiceTips(vadd, this);
                }
                else if (puzzle.solverType == (int)SolverWay.x_Chain)
                {
                    SetTipsTips("可把异数环中每条弱链影响区域格内" + "<color=#FF0000>被共同影响的候选数</color>" + "删除");
                    MusicManager.instance.PlayTencentVoiceTips("可把异数环中每条弱链影响区域格内被共同影响的候选数删除", this);
                }
                else if (puzzle.solverType == (int)SolverWay.XY链)
                {
                    SetTipsTips("可把两条强链相交的单元格中" + "<color=#FF0000>除交点外的其他候选数</color>" + "删除");
                    MusicManager.instance.PlayTencentVoiceTips("可把两条强链相交的单元格中除交点外的其他候选数删除", this);
                }
                else if (puzzle.solverType == (int)SolverWay.XY_Wing)
                {
                    SetTipsTips("可把两条弱链相交的单元格中交点对应的候选数删除");
                    MusicManager.instance.PlayTencentVoiceTips("可把两条弱链相交的单元格中交点对应的候选数删除", this);
                }
                else
                {
                    // Written directly rather than through SetTipsTips, so the scroll content
                    // height isn't updated.
                    Tips_Tips.text = "还没有";
                }






            }
            else
            {
                // Several result nodes: the same marking as the single-result branch, applied to
                // every node.
                Collection<RemindNode> _nrs = puzzle.getResultReminds();
                if (_nrs != null)
                {
                    for (int i = 0; i < _nrs.Count; i++)
                    {
                        Cell[] cs = _nrs[i].getCells();
                        int[] candis = _nrs[i].getCandidates();
                        for (int j = 0; j < cs.Length; j++)
                        {
                            int wz = cs[j].Point.Where();
                            for (int k = 0; k < candis.Length; k++)
                            {
                                if (grid_Button[wz].CandidateShow[candis[k] - 1])
                                {
                                    for (int a = 0; a < 9; a++)
                                    {
                                        if (puzzle.solverType == (int)SolverWay.XY链)
                                        {
                                            if (grid_Button[wz].CandidateShow[a] && a != candis[k] - 1)
                                            {
                                                grid_Tips[wz].Candidate_Num[a].color = Color.white;
                                                grid_Tips[wz].Candidate_Num_BG[a].color = Global_Data.Instance.color_houxuianshu[2];
                                                DeleteCandidateList.Add(new Vector2Int(wz, (a) + 1));
                                            }
                                        }
                                        else
                                        {
                                            if (a == candis[k] - 1)
                                            {

                                                //数字高亮

                                                if (grid_Tips[wz].MyImage.color.a == 0)
                                                {
                                                    grid_Tips[wz].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                                                    HeightLight_List.Add(wz);
                                                }
                                                grid_Tips[wz].Candidate_Num[a].color = Color.white;
                                                grid_Tips[wz].Candidate_Num_BG[a].color = Global_Data.Instance.color_houxuianshu[2];
                                                DeleteCandidateList.Add(new Vector2Int(wz, candis[k]));
                                            }
                                            else
                                            {
                                                if (grid_Button[wz].CandidateShow[a])
                                                {
                                                    if (grid_Tips[wz].Candidate_Num_BG[a].color.a == 0)
                                                    {
                                                        grid_Tips[wz].Candidate_Num[a].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Message selection runs even when _nrs is null and nothing was marked above.
                if (puzzle.solverType == (int)SolverWay.异数环)
                {
                    SetTipsTips("根据异数链的特性可把链的两端所在单元格共同影响区域的候选数" + "<color=#FF0000>" + DeleteCandidateList[0].y + "</color>" + "删除");
                    string vadd = "根据异数链的特性可把链的两端所在单元格共同影响区域的候选数" + DeleteCandidateList[0].y + "删除";
                    MusicManager.instance.PlayTencentVoiceTips(vadd, this);
                }
                else if (puzzle.solverType == (int)SolverWay.x_Chain)
                {
                    SetTipsTips("可把异数环中每条弱链影响区域格内" + "<color=#FF0000>被共同影响的候选数</color>" + "删除");
                    MusicManager.instance.PlayTencentVoiceTips("可把异数环中每条弱链影响区域格内被共同影响的候选数删除", this);
                }
                else if (puzzle.solverType == (int)SolverWay.XY链)
                {
                    SetTipsTips("可把两条强链相交的单元格中" + "<color=#FF0000>除交点外的其他候选数</color>" + "删除");
                    MusicManager.instance.PlayTencentVoiceTips("可把两条强链相交的单元格中除交点外的其他候选数删除", this);
                }
                else if (puzzle.solverType == (int)SolverWay.XY_Wing)
                {
                    SetTipsTips("可把两条弱链相交的单元格中" + "<color=#FF0000>交点对应的候选数</color>" + "删除");
                    MusicManager.instance.PlayTencentVoiceTips("可把两条弱链相交的单元格中交点对应的候选数删除", this);
                }
                else
                {
                    Tips_Tips.text = "还没有";
                }
            }
        }

        // Runs after every branch on whatever cells HeightLight_List holds, including cells from
        // earlier calls, since the list isn't cleared here.
        Contour(HeightLight_List);
    }

    /// <summary>
    /// 绘制连线
    /// </summary>
    private void DrawLine(int beginWhere, int beginPos, int endWhere, int endPos, bool isFullLine)
    {

        // Creates one link line under LineAll from the start candidate toward the end candidate,
        // then records it by line equation so that overlapping lines get shifted apart.
        LineImage l = Instantiate(lineImage, LineAll);

        // Both candidate backgrounds are mapped into the canvas's local space (null camera) only
        // to measure the length.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(CanvasManager.Cavas as RectTransform, grid_Tips[beginWhere].Candidate_Num_BG[beginPos].transform.position, null, out Vector2 pp1);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(CanvasManager.Cavas as RectTransform, grid_Tips[endWhere].Candidate_Num_BG[endPos].transform.position, null, out Vector2 pp2);
        // The length is the distance minus 23.5 (18.5 + 5), so the line stops short of the
        // candidates. It is clamped at 0 when the points are that close or identical.
        float b = Vector3.Distance(pp1, pp2) - 18.5f - 5;
        if (b < 0)
        {
            b = 0;
        }


        //设置线的角度
        Vector3 dir = grid_Tips[beginWhere].Candidate_Num_BG[beginPos].transform.position - grid_Tips[endWhere].Candidate_Num_BG[endPos].transform.position;
        //只考虑二维
        float a = Vector3.Angle(dir, Vector3.right);
        // dir runs from the end to the start. Vector3.Angle gives only 0–180, so a downward dir is
        // mapped to 360 - a. For example, dir straight down gives 90, which becomes 270.
        if (Vector3.Dot(Vector3.Normalize(dir), Vector3.up) < 0)
        {
            a = 360 - a;
        }
        l.transform.Rotate(0f, 0f, a);

        // The rotation points local +x along dir, away from the end, so the end lies along local
        // -x from this position.
        l.transform.position = grid_Tips[beginWhere].Candidate_Num_BG[beginPos].transform.position;



        // The texture repeats (int)(b/20) times: b = 100 gives 5 repeats, and any b under 20 gives
        // 0.
        l.mat.SetTextureScale("_MainTex", new Vector2((int)(b / 200 * 10), 1));
        // Puts the first child b units along local -x, at the end-candidate side.
        l.transform.GetChild(0).localPosition = new Vector3(-b, 0f, 0f);

        //设置线长
        l.rectTrans.sizeDelta = new Vector2(b, 2);

        if (isFullLine)
        {
            // Removing the texture leaves a plain solid line for full links.
            l.mat.SetTexture("_MainTex", null);
        }

        // A text label of both ends, with 0-based candidate indices, used only in the logs below.
        l.POS = $"R{beginWhere / 9 + 1}C{beginWhere % 9 + 1}：{beginPos}" + $"---R{endWhere / 9 + 1}C{endWhere % 9 + 1}：{endPos}";
        // Base position that every later offset for this line is added to.
        l.beginPos = grid_Tips[beginWhere].Candidate_Num_BG[beginPos].transform.position;
        lineImageList.Add(l);
        //如果线段的直线方程已经存在，就规整线的位置
        #region 已经存在
        float yish = grid_Tips[beginWhere].Candidate_Num_BG[beginPos].transform.position.x - grid_Tips[endWhere].Candidate_Num_BG[endPos].transform.position.x;
        float yish2 = grid_Tips[beginWhere].Candidate_Num_BG[beginPos].transform.position.y - grid_Tips[endWhere].Candidate_Num_BG[endPos].transform.position.y;
        //k值
        string k = "";
        //b值
        float b2 = 0;
        //斜率k不存在
        if (yish == 0)
        {
            // Vertical line (dx exactly 0): keyed by its x coordinate.
            k = "r";
            b2 = grid_Tips[beginWhere].Candidate_Num_BG[beginPos].transform.position.x;
        }
        else if (yish2 == 0)
        {
            // Horizontal line (dy exactly 0): keyed by its y coordinate.
            k = "c";
            b2 = grid_Tips[beginWhere].Candidate_Num_BG[beginPos].transform.position.y;

        }
        else
        {
            // Other lines are keyed by slope and y-intercept as text, so only exactly equal float
            // values match.
            k = (yish2 / yish) + "";
            b2 = grid_Tips[beginWhere].Candidate_Num_BG[beginPos].transform.position.y - (yish2 / yish) * grid_Tips[beginWhere].Candidate_Num_BG[beginPos].transform.position.x;
        }
        string ss = k + "-" + b2;

        // Another line already has this key, so all lines on it, including the new one, are spread
        // evenly over a 37-unit band centred on their start points.
        if (LineDictionary.ContainsKey(ss))
        {
            LineDictionary.TryGetValue(ss, out List<LineImage> t);
            //计算线的位置
            t.Add(l);
            if (k == "c")
            {
                //X轴的坐标没有变化，Y轴坐标发生变化
                int count = t.Count;
                // Offsets are -18.5 + (i+1)*37/(count+1). With two lines this gives about -6.17
                // and +6.17, moving them apart in y.
                float qudu = 37f / (count + 1);
                for (int i = 0; i < t.Count; i++)
                {
                    t[i].transform.position = t[i].beginPos + new Vector3(0, -18.5f + (i + 1) * qudu, 0);
                    Debuger.Log(t[i].POS);


                }
            }
            else if (k == "r")
            {
                // Vertical lines use the same spacing, applied along x.
                int count = t.Count;
                float qudu = 37f / (count + 1);
                for (int i = 0; i < t.Count; i++)
                {
                    t[i].transform.position = t[i].beginPos + new Vector3(-18.5f + (i + 1) * qudu, 0, 0);
                    Debuger.Log(t[i].POS);
                }
            }
            else
            {
                // Oblique lines scale each offset by cos(a) of the newest line and apply it along
                // x.
                int count = t.Count;
                float qudu = 37f / (count + 1);
                for (int i = 0; i < t.Count; i++)
                {
                    float jiaodu = -18.5f + (i + 1) * qudu;
                    float x = Mathf.Cos(a * Mathf.Deg2Rad) * jiaodu;
                    float y = Mathf.Sin(a * Mathf.Deg2Rad) * jiaodu;
                    t[i].transform.position = t[i].beginPos + new Vector3(x, 0, 0);
                    Debuger.Log(t[i].POS);
                }
            }


        }
        else
        {
            // First line on this key: stored without any shift. Only a second line triggers the
            // spreading.
            List<LineImage> tlist = new List<LineImage>();
            tlist.Add(l);
            LineDictionary.Add(ss, tlist);
        }
        #endregion

    }




    /// <summary>
    /// Outlines the union of the given cells by switching on, for each cell, the edges that border
    /// no other listed cell. It only turns edges on, never off.
    /// </summary>
    private void Contour(List<int> t)
    {
        //列表冒泡排序
        for (int i = 0; i < t.Count; i++)
        {
            // Exchange sort that leaves t in ascending order, changing the caller's list.
            for (int j = 0; j < t.Count; j++)
            {
                if (t[i] < t[j])
                {
                    int temp = t[i];
                    t[i] = t[j];
                    t[j] = temp;
                }

            }

        }

        for (int i = 0; i < t.Count; i++)
        {
            // Left edge when the cell to the left isn't listed, or when the cell is in column 0,
            // because index-1 would then be the previous row's last cell. For example, with cells
            // 9 and 10 listed, 9 shows its left edge and 10 doesn't.
            if (t.IndexOf(t[i] - 1) == -1)
            {
                height_Line[t[i]].GetChild(0).GetChild(0).gameObject.SetActive(true);
            }
            else if (t[i] % 9 == 0)
            {
                height_Line[t[i]].GetChild(0).GetChild(0).gameObject.SetActive(true);
            }


            // Top edge when the cell one row up isn't listed.
            if (t.IndexOf(t[i] - 9) == -1)
            {
                height_Line[t[i]].transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
            }


            // Right edge when index+1 isn't listed, or when the cell is in column 8, where index+1
            // starts the next row.
            if (t.IndexOf(t[i] + 1) == -1)
            {
                height_Line[t[i]].transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
            }
            else if (t[i] % 9 == 8)
            {
                height_Line[t[i]].transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
            }



            // Bottom edge when the cell one row down isn't listed.
            if (t.IndexOf(t[i] + 9) == -1)
            {
                height_Line[t[i]].transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Sets the tip text and resizes the scroll content to the text's preferred height, keeping its
    /// width, so long tips can scroll.
    /// </summary>
    public void SetTipsTips(string str)
    {
        Tips_Tips.text = str;
        Tips_Tips_View.content.sizeDelta = new Vector2(Tips_Tips_View.content.sizeDelta.x, Tips_Tips.preferredHeight);
    }




    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // On the space key, calls onTipsPageButton(1) while isAIing is set, and onAI(-1)
        // otherwise.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (isAIing)
            {
                onTipsPageButton(1);
            }
            else
            {
                onAI(-1);
            }

        }
    }
}
