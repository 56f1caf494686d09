using System.Collections.Generic;
using System.Collections.ObjectModel;
using DG.Tweening;
using Kermalis.SudokuSolver.Core;
using SudokuSolver.Core;
using UnityEngine;
using UnityEngine.UI;

public partial class Sudoku_Checkerboard : MonoBehaviour
{
    /// <summary>
    /// 智能提示: the hint. A wrong digit on the board is pointed at first (isMustERROR; the next
    /// page button then clears it). Otherwise the solver looks for the next deduction on the board
    /// as the player sees it; the working candidates the player lacks are written in (one undo
    /// step, recorded in 新增候选数记录_List for the fill page) and the hint panel shows its first
    /// page. With no technique left, the answer of the selected (or first) empty cell is filled in.
    /// </summary>
    /// <param name="x">练功房指定的神功 (a SolverWay value), -1 for none. The solver takes the
    /// simplest technique that applies, so a different one is only logged.</param>
    public void onAI(int x = -1)
    {
        if (isFullAndWin)
        {
            return;
        }

        //1.收起上一次提示：页面缓存、连线、记录、提示层全部清空
        MusicManager.instance.StopVoice();
        MusicManager.instance.unlock();
        for (int i = 0; i < PageList.Count; i++)
        {
            Destroy(PageList[i].sp.texture);
            Destroy(PageList[i].sp);
        }
        PageList.Clear();
        for (int i = 0; i < lineImageList.Count; i++)
        {
            if (lineImageList[i] != null)
            {
                Destroy(lineImageList[i].gameObject);
            }
        }
        lineImageList.Clear();
        LineDictionary.Clear();
        // WriteGrids adds to this dictionary with Add, so each hint starts it empty.
        新增候选数记录_List.Clear();
        DeleteCandidateList.Clear();
        HeightLight_List.Clear();
        NowRemindNodes.Clear();
        errorlist.Clear();
        区域排除法排除数候选数 = 0;
        for (int i = 0; i < 81; i++)
        {
            DOTween.Kill(grid_Tips[i].Num);
            grid_Tips[i].Clear();
            grid_Tips[i].Num.transform.localScale = Vector3.one;
            // The hint layer copies the board's digits in the board's own colours.
            Color c = grid_Button[i].Num.color;
            c.a = 1;
            grid_Tips[i].Num.color = c;
            for (int k = 0; k < 4; k++)
            {
                height_Line[i].GetChild(0).GetChild(k).gameObject.SetActive(false);
            }
        }
        isMustERROR = false;
        isAIing = false;
        NowTipsIndex = 0;
        bufferIndex = -1;
        photograph.gameObject.SetActive(false);
        voice_loading.gameObject.SetActive(false);
        voiceAni.gameObject.SetActive(false);
        voice_button.gameObject.SetActive(false);

        //答案：一般来自题目；缺答案时由题面解出
        int[] answer = SudokuAnswerList;
        if (System.Array.IndexOf(answer, 0) >= 0)
        {
            int[] solution = new Puzzle(SudokuNumerList, null).Solution;
            if (solution != null)
            {
                answer = solution;
            }
        }

        //2.先查错：与答案不符的数字
        string errorCells = "";
        for (int i = 0; i < 81; i++)
        {
            if (SudokuNowList[i] != 0 && !grid_Button[i].isAnswer && answer[i] != 0 && SudokuNowList[i] != answer[i])
            {
                errorlist.Add(i);
                errorCells += (errorCells.Length == 0 ? "" : "、") + "R" + (i / 9 + 1) + "C" + (i % 9 + 1);
            }
        }
        if (errorlist.Count > 0)
        {
            isMustERROR = true;
            isAIing = true;
            Black_Panel.gameObject.SetActive(true);
            Sudoku_Checkerboard_Up.gameObject.SetActive(true);
            Sudoku_Checkerboard_HeightLine.gameObject.SetActive(true);
            Tips_Kuang.gameObject.SetActive(true);
            for (int i = 0; i < errorlist.Count; i++)
            {
                int e = errorlist[i];
                grid_Tips[e].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                grid_Tips[e].Num.text = grid_Button[e].Num.text;
                grid_Tips[e].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
                HeightLight_List.Add(e);
            }
            Contour(HeightLight_List);
            // One page only. The indices match bufferIndex so that the voice plays.
            NowTipsIndex = isVisual ? -1 : 0;
            bufferIndex = 0;
            Tips_Title.text = "错误提示";
            SetTipsTips("单元格<color=#00B0F0>" + errorCells + "</color>中的数字<color=#FF0000>填写错误</color>，要继续求解，需先把错误的数字删除");
            MusicManager.instance.PlayTencentVoiceTips("单元格" + errorCells + "中的数字填写错误，要继续求解，需先把错误的数字删除", this);
            Tips_ButtonUp.gameObject.SetActive(false);
            Tips_ButtonDown.gameObject.SetActive(true);
            Tips_ButtonDown.transform.GetChild(0).GetComponent<Text>().text = "删除";
            page.text = "1/1";
            onTouchGridButton(errorlist[0]);
            return;
        }

        //3.求解：盘面数字 + 玩家显示的笔记
        int[,] marks = new int[81, 9];
        for (int i = 0; i < 81; i++)
        {
            for (int d = 0; d < 9; d++)
            {
                if (SudokuNowList[i] == 0 && grid_Button[i].CandidateShow[d])
                {
                    marks[i, d] = 1;
                }
            }
        }
        puzzle = new Puzzle((int[])SudokuNowList.Clone(), marks);
        Solver = new Solver(puzzle);
        if (!Solver.FindHint())
        {
            if (puzzle.IsFull)
            {
                return;
            }
            //没有可用的技巧：直接填入选中的（或第一个）空格的答案
            int pos = -1;
            if (now_Select >= 0 && SudokuNowList[now_Select] == 0)
            {
                pos = now_Select;
            }
            else
            {
                for (int i = 0; i < 81; i++)
                {
                    if (SudokuNowList[i] == 0)
                    {
                        pos = i;
                        break;
                    }
                }
            }
            if (pos >= 0 && answer[pos] != 0)
            {
                onTouchGridButton(pos);
                WriteGrid(answer[pos], false);
                UIFrameWork.UIManager.instance.ShowTips("没有找到可用的解题技巧，已填入单元格R" + (pos / 9 + 1) + "C" + (pos % 9 + 1));
            }
            return;
        }
        if (x >= 0 && x != puzzle.solverType)
        {
            Debuger.Log("指定神功" + x + "，找到的是" + puzzle.solverWay);
        }

        //4.补候选数：解题用的候选数中玩家没有写的，作为一步写进盘面
        Collection<RemindNode> nodes = puzzle.getRemindNodes();
        if (nodes.Count > 0 && !string.IsNullOrEmpty(nodes[0].getType())
            && (nodes[0].getType().Contains("initCandidates") || nodes[0].getType().Contains("mustAmend")))
        {
            int[,] candidates = puzzle.Candidates;
            Dictionary<int, List<Vector2Int>> data = new Dictionary<int, List<Vector2Int>>();
            for (int i = 0; i < 81; i++)
            {
                if (SudokuNowList[i] != 0)
                {
                    continue;
                }
                List<Vector2Int> list = new List<Vector2Int>();
                for (int d = 0; d < 9; d++)
                {
                    if (candidates[i, d] == 1 && !grid_Button[i].CandidateShow[d])
                    {
                        list.Add(new Vector2Int(d + 1, 1));
                    }
                }
                if (list.Count > 0)
                {
                    data.Add(i, list);
                }
            }
            if (data.Count > 0)
            {
                // From here the game is played with candidates: the step carries the switch
                // (#1 in the saved moves), and undoing it makes the game visual again.
                if (isVisual)
                {
                    isChangeHxs = true;
                    isVisual = false;
                }
                WriteGrids(data, true);
            }
        }

        //5.打开提示框，画第一页
        isAIing = true;
        Black_Panel.gameObject.SetActive(true);
        Sudoku_Checkerboard_Up.gameObject.SetActive(true);
        Sudoku_Checkerboard_HeightLine.gameObject.SetActive(true);
        Tips_Kuang.gameObject.SetActive(true);
        Tips_ButtonUp.gameObject.SetActive(false);
        Tips_ButtonDown.gameObject.SetActive(true);
        DrawTips(puzzle.solverType, true);
        Tips_ButtonDown.transform.GetChild(0).GetComponent<Text>().text = NowTipsIndex == NowRemindNodes.Count ? "应用" : "下一页";
        if (isVisual)
        {
            page.text = (NowTipsIndex + 2).ToString() + "/" + (NowRemindNodes.Count + 2).ToString();
        }
        else
        {
            page.text = (NowTipsIndex + 1).ToString() + "/" + (NowRemindNodes.Count + 1).ToString();
        }
    }

    /// <summary>
    /// Draws the page NowTipsIndex of the hint with its technique's drawer, then keeps a
    /// photograph of it in PageList[bufferIndex] (bufferIndex = NowTipsIndex, one more in visual
    /// mode). dispose starts the hint: the drawer reloads the steps from index 0; in visual mode the
    /// steps are loaded here and the first page (index -1) is an overview that outlines where to
    /// look, cleared again when step 0 is drawn.
    /// </summary>
    void DrawTips(int solverType, bool dispose)
    {
        if (dispose)
        {
            NowTipsIndex = isVisual ? -1 : 0;
        }
        else if (isVisual && NowTipsIndex == 0)
        {
            HeightLight_List.Clear();
            for (int i = 0; i < 81; i++)
            {
                grid_Tips[i].Clear();
                for (int k = 0; k < 4; k++)
                {
                    height_Line[i].GetChild(0).GetChild(k).gameObject.SetActive(false);
                }
            }
        }
        // The voice file of the page is named after bufferIndex, so it is set before drawing.
        bufferIndex = isVisual ? NowTipsIndex + 1 : NowTipsIndex;
        photograph.gameObject.SetActive(false);
        Tips_Title.text = puzzle.solverWay;

        bool isChain = solverType == (int)SolverWay.异数环 || solverType == (int)SolverWay.XY链
            || solverType == (int)SolverWay.x_Chain || solverType == (int)SolverWay.XY_Wing;
        if (dispose && isVisual)
        {
            //直观模式：载入步骤（同各画法的 dispose），第一页是总览
            NowRemindNodes.Clear();
            foreach (RemindNode item in puzzle.getRemindNodes())
            {
                NowRemindNodes.Add(item);
            }
            RemindNode result = puzzle.getResultRemind();
            Collection<RemindNode> results = puzzle.getResultReminds();
            if (result == null && results != null && results.Count > 0)
            {
                result = results[0];
            }
            if (isChain && result != null)
            {
                NowRemindNodes.Add(result);
            }

            List<int> area = new List<int>();
            string areaName = "";
            bool isPlace = solverType == (int)SolverWay.矩阵排除法 || solverType == (int)SolverWay.隐性唯一法
                || solverType == (int)SolverWay.显性唯一法;
            if (isPlace && result != null && result.getCells().Length > 0)
            {
                int block = result.getCells()[0].BlockIndex;
                for (int j = 0; j < 9; j++)
                {
                    area.Add(Global_Data.Instance.BlickIndex[block, j]);
                }
                areaName = "B" + (block + 1) + "宫";
            }
            else if (results != null)
            {
                foreach (RemindNode item in results)
                {
                    foreach (Cell cell in item.getCells())
                    {
                        if (!area.Contains(cell.Point.Where()))
                        {
                            area.Add(cell.Point.Where());
                            areaName += (areaName.Length == 0 ? "" : "、") + cell.ToString();
                        }
                    }
                }
            }
            for (int i = 0; i < area.Count; i++)
            {
                int id = area[i];
                grid_Tips[id].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
                grid_Tips[id].Num.text = grid_Button[id].Num.text;
                if (string.IsNullOrEmpty(grid_Tips[id].Num.text))
                {
                    DrawNormalCandidate(id);
                }
                HeightLight_List.Add(id);
            }
            Contour(HeightLight_List);
            string what = isPlace ? "可以确定一个单元格的数字" : "可以删除一些候选数";
            SetTipsTips("留意<color=#00B0F0>" + areaName + "</color>，用<color=#00B050>" + puzzle.solverWay + "</color>" + what);
            MusicManager.instance.PlayTencentVoiceTips("留意" + areaName + "，用" + puzzle.solverWay + what, this);
        }
        else
        {
            // The 矩阵排除法 steps but 区块原因 write no text; such a page says where to look.
            SetTipsTips("");
            switch (solverType)
            {
                case (int)SolverWay.矩阵排除法: 矩阵排除法(dispose); break;
                case (int)SolverWay.显性唯一法: 显性唯一法(dispose); break;
                case (int)SolverWay.隐性唯一法: 隐性唯一法(dispose); break;
                case (int)SolverWay.显性数对法: 显性数对法(dispose); break;
                case (int)SolverWay.隐性数对法: 隐性数对法(dispose); break;
                case (int)SolverWay.锁定候选数法_排除法: 锁定候选数法_排除法(dispose); break;
                case (int)SolverWay.锁定候选数法_限定发: 锁定候选数法_限定发(dispose); break;
                case (int)SolverWay.显性数组法: 显性数组法(dispose); break;
                case (int)SolverWay.隐性数组法: 隐性数组法(dispose); break;
                case (int)SolverWay.XWing: XWing(dispose); break;
                case (int)SolverWay.XYWing: XYWing(dispose); break;
                case (int)SolverWay.XYZWing: XYZWing(dispose); break;
                case (int)SolverWay.YWing: YWing(dispose); break;
                case (int)SolverWay.双强链: 双强链(dispose); break;
                default:
                    if (isChain)
                    {
                        异数(dispose);
                    }
                    else
                    {
                        Debuger.Log("没有对应的提示画法：" + solverType);
                    }
                    break;
            }
            if (string.IsNullOrEmpty(Tips_Tips.text))
            {
                SetTipsTips("留意<color=#00B0F0>冒白范围</color>");
            }
        }

        //拍照：这一页的画面和文字存进页面缓存
        // The engine stand-in reads no pixels back, so the picture is a blank texture of the
        // screen's size; the page text is kept as shown.
        Texture2D texture = new Texture2D(Screen.width, Screen.height);
        texture.name = "tips" + bufferIndex;
        Page p = new Page();
        p.tips = Tips_Tips.text;
        p.sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        p.sp.name = texture.name;
        if (bufferIndex < PageList.Count)
        {
            Destroy(PageList[bufferIndex].sp.texture);
            Destroy(PageList[bufferIndex].sp);
            PageList[bufferIndex] = p;
        }
        else
        {
            PageList.Add(p);
        }
    }

    /// <summary>
    /// Shows cached page pageIndex of PageList again with its text, title and recorded voice. The
    /// newest page is still drawn on the hint layer; an older one is shown by its photograph over
    /// the layer.
    /// </summary>
    void DrawTipsFromphotograph(int pageIndex)
    {
        if (pageIndex < 0 || pageIndex >= PageList.Count)
        {
            return;
        }
        Page p = PageList[pageIndex];
        photograph.sprite = p.sp;
        photograph.gameObject.SetActive(pageIndex < PageList.Count - 1);
        SetTipsTips(p.tips);

        // Page k shows step k, one less in visual mode, where page 0 is the overview.
        int step = isVisual ? pageIndex - 1 : pageIndex;
        if (step == 0 && NowRemindNodes.Count > 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType())
            && (NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend")))
        {
            Tips_Title.text = "自动填充候选数";
        }
        else if (puzzle != null)
        {
            Tips_Title.text = puzzle.solverWay;
        }
        MusicManager.instance.PlayTencentVoiceTipsUp(this);
    }

    /// <summary>
    /// Draws the player's marks of cell id on the hint layer in the normal candidate colour;
    /// marks the drawer already highlighted keep their colour. moveDown: the cell shows a digit on
    /// the hint layer, so the marks go under it, dimmed, and the digit's own mark is left out.
    /// </summary>
    void DrawNormalCandidate(int id, bool moveDown = false)
    {
        Grid_Tips tips = grid_Tips[id];
        Transform candidateRoot = tips.Candidate_Num[0].transform.parent;
        int numIndex = tips.Num.transform.GetSiblingIndex();
        if (moveDown && candidateRoot.GetSiblingIndex() > numIndex)
        {
            candidateRoot.SetSiblingIndex(numIndex);
        }
        else if (!moveDown && candidateRoot.GetSiblingIndex() < numIndex)
        {
            candidateRoot.SetSiblingIndex(numIndex);
        }

        for (int i = 0; i < 9; i++)
        {
            if (!grid_Button[id].CandidateShow[i])
            {
                continue;
            }
            tips.CandidateShow[i] = true;
            if (tips.Candidate_Num_BG[i].color.a != 0)
            {
                continue;
            }
            Color c = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
            if (moveDown)
            {
                if (tips.Num.text == (i + 1).ToString())
                {
                    tips.Candidate_Num[i].color = Color.clear;
                    continue;
                }
                c.a = 0.3f;
            }
            tips.Candidate_Num[i].color = c;
        }
    }

    /// <summary>
    /// 是否胜利: every cell holds its answer.
    /// </summary>
    public bool WhetherVictory()
    {
        for (int i = 0; i < 81; i++)
        {
            if (SudokuNowList[i] == 0 || SudokuNowList[i] != SudokuAnswerList[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 收起提示: a hint or error page on show is closed, its lines destroyed.
    /// </summary>
    private void CloseShownTips()
    {
        if (isAIing || isMustERROR)
        {
            MusicManager.instance.StopVoice();
            HideTips();
        }
    }

    /// <summary>
    /// The hint layer, panel and lines go, whatever was on show.
    /// </summary>
    private void HideTips()
    {
        isAIing = false;
        isMustERROR = false;
        Black_Panel.gameObject.SetActive(false);
        Sudoku_Checkerboard_Up.gameObject.SetActive(false);
        Tips_Kuang.gameObject.SetActive(false);
        Sudoku_Checkerboard_HeightLine.gameObject.SetActive(false);
        photograph.gameObject.SetActive(false);
        for (int i = 0; i < lineImageList.Count; i++)
        {
            if (lineImageList[i] != null)
            {
                Destroy(lineImageList[i].gameObject);
            }
        }
        lineImageList.Clear();
        LineDictionary.Clear();
    }

    /// <summary>
    /// 一键笔记: every empty cell's marks become its basic candidates (the digits absent from its
    /// row, column and box), written by WriteGrids as one undo step and saved. An open hint is
    /// closed first.
    /// </summary>
    public void OneKey()
    {
        if (isFullAndWin)
        {
            return;
        }
        //收起正在显示的提示
        CloseShownTips();

        //盘面上每格的同行、同列、同宫已有的数字
        bool[,] used = new bool[81, 9];
        for (int i = 0; i < 81; i++)
        {
            if (SudokuNowList[i] == 0)
            {
                continue;
            }
            for (int j = 0; j < 81; j++)
            {
                if (j / 9 == i / 9 || j % 9 == i % 9 || (j / 27 == i / 27 && j % 9 / 3 == i % 9 / 3))
                {
                    used[j, SudokuNowList[i] - 1] = true;
                }
            }
        }

        Dictionary<int, List<Vector2Int>> data = new Dictionary<int, List<Vector2Int>>();
        for (int i = 0; i < 81; i++)
        {
            if (grid_Button[i].isAnswer || SudokuNowList[i] != 0)
            {
                continue;
            }
            List<Vector2Int> list = new List<Vector2Int>();
            for (int d = 0; d < 9; d++)
            {
                if (!used[i, d] && !grid_Button[i].CandidateShow[d])
                {
                    list.Add(new Vector2Int(d + 1, 1));
                }
                else if (used[i, d] && (grid_Button[i].CandidateShow[d] || grid_Button[i].Candidate_Num[d].color.a != 0))
                {
                    // A mark shown, or left in the conflict colour, that is no candidate.
                    list.Add(new Vector2Int(d + 1, 0));
                }
            }
            if (list.Count > 0)
            {
                for (int k = 0; k < list.Count; k++)
                {
                    grid_Button[i].CandidateColor[list[k].x - 1] = 0;
                }
                data.Add(i, list);
            }
        }
        if (data.Count == 0)
        {
            return;
        }

        新增候选数记录_List.Clear();
        if (isVisual)
        {
            isChangeHxs = true;
            isVisual = false;
        }
        WriteGrids(data, true);
        AutoKeyBoard(false);
        if (now_Select >= 0)
        {
            onTouchGridButton(now_Select);
        }
    }

    /// <summary>
    /// 新局初始化: a new game starts with no hint open, and the AI candidate tracker
    /// (SudokuNowAICandidate, saved as association data) holds the basic candidates of every
    /// empty cell.
    /// </summary>
    public void OneKeyInit()
    {
        //收起上一局留下的提示
        HideTips();
        新增候选数记录_List.Clear();
        DeleteCandidateList.Clear();
        NowRemindNodes.Clear();

        //AI候选数记录：空格的基本候选数
        for (int i = 0; i < 81; i++)
        {
            for (int d = 0; d < 9; d++)
            {
                SudokuNowAICandidate[i, d] = SudokuNowList[i] == 0 ? 1 : 0;
            }
        }
        for (int i = 0; i < 81; i++)
        {
            if (SudokuNowList[i] == 0)
            {
                continue;
            }
            for (int j = 0; j < 81; j++)
            {
                if (j / 9 == i / 9 || j % 9 == i % 9 || (j / 27 == i / 27 && j % 9 / 3 == i % 9 / 3))
                {
                    SudokuNowAICandidate[j, SudokuNowList[i] - 1] = 0;
                }
            }
        }
    }

    /// <summary>
    /// 撤销: puts each cell of the step back as its Recall_Date holds it (digit with its error
    /// state, else the marks of Candidate[0] bits 0-7 and Candidate[1] bit 0), selects the step's
    /// first cell and saves as WriteGrid does. Undoing the step that switched the game to
    /// candidates makes it visual again, unless an earlier step did too.
    /// </summary>
    public void Draw_Revocation_Grid(Recall_Step step)
    {
        if (step == null)
        {
            return;
        }
        //收起正在显示的提示
        CloseShownTips();

        for (int i = 0; i < step.Recall_Date_List.Count; i++)
        {
            Recall_Date date = step.Recall_Date_List[i];
            Grid_Button cell = grid_Button[date.where];
            if (cell.isAnswer)
            {
                continue;
            }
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
                byte n = 1;
                for (int k = 0; k < 9; k++)
                {
                    bool show = k < 8 ? (date.Candidate[0] & n) != 0 : (date.Candidate[1] & 1) != 0;
                    if (show)
                    {
                        cell.isCandidate = true;
                        cell.CandidateShow[k] = true;
                        cell.Candidate_Num[k].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                    }
                    n = (byte)(n * 2);
                }
            }
        }

        if (step.isChange)
        {
            isVisual = true;
            foreach (Recall_Step item in Global_Data.Instance.Recall_Date_Step)
            {
                if (item.isChange)
                {
                    isVisual = false;
                }
            }
        }

        if (step.Recall_Date_List.Count > 0)
        {
            now_Select = step.Recall_Date_List[0].where;
        }
        AutoKeyBoard(false);
        onTouchGridButton(now_Select);

        if (nowAswer != null)
        {
            nowAswer.data = GetRecall_Data();
            nowAswer.final_data = GetFinal_Data();
            nowAswer.association_data = GetAssociation_Data();
            Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
            Global_Data.Instance.SaveAnswerDB(nowAswer);
        }
    }
}
