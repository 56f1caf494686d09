/*
 * Runs the 9x9 board view of a Sudoku game and the hint panel that sits over it. Awake finds the
 * UI parts, binds the 81 cells by child order and works out a screen-shape factor. A grid-button
 * event, or a call to OnEnable, repaints every cell around the selection. The page buttons move
 * through hint pages. Stepping past the last page applies the hint: it either writes one value or
 * removes candidates through WriteGrids, and then it hides the overlay. Each write pushes a
 * Recall_Step holding the earlier cell states onto the global undo stack and, when nowAswer is
 * set, saves the refreshed answer record.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Kermalis.SudokuSolver.Core;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using UIFrameWork;
using System.Threading;
using CSharpThread = System.Threading.Thread;
using DG.Tweening;

public partial class Sudoku_Checkerboard : MonoBehaviour
{
    /// <summary>
    /// When true, onTouchGridButton still resets every cell's colour but returns before it paints
    /// any selection highlight.
    /// </summary>
    [HideInInspector] public bool isFullAndWin = false;
    [HideInInspector] public bool isFullAndWinAniFinish = false;
    /// <summary>
    /// When not null, WriteGrids and the error-clearing branch of onTipsPageButton copy the current
    /// board data into this record and save it.
    /// </summary>
    [HideInInspector] public Answer nowAswer=null;
    public Transform Sudoku_Checkerboard_Dwon;

    /// <summary>
    /// All four values come from a cell index. For example, index 40 gives row 40/9 = 4 and column
    /// 40%9 = 4, and the box corner is row 4/3*3 = 3, column 3.
    /// </summary>
    [BoxGroup("基本属性")] public int Last_green_A;//上一次绿色选中区域行
    [BoxGroup("基本属性")] public int Last_green_B;//上一次绿色选中区域列
    [BoxGroup("基本属性")] public int xStart;//上一次绿色选中区域宫排
    [BoxGroup("基本属性")] public int yStart;//上一次绿色选中区域宫列

    /// <summary>
    /// A value of -1 means no cell is selected. onTouchGridButton then resets colours and returns
    /// early, and the -1 is never used to index SudokuNowList.
    /// </summary>
    [BoxGroup("基本属性")] public int now_Select; //当前选中的区域

    #region 上下层变量布局

    public Transform Sudoku_Checkerboard_Pause;
    public Image Black_Panel;
    public Transform Sudoku_Checkerboard_Up;
    public Transform Tips_Kuang;
            public Text Tips_Title;
            public Text Tips_Tips;
            public ScrollRect Tips_Tips_View;
            public Button Tips_ButtonUp;
            public Button Tips_ButtonDown;
            /// <summary>
            /// Ranges from -1 upward. At -1 the Up button is hidden and photograph page 0 is drawn.
            /// Each page-button press adds its direction to this value.
            /// </summary>
            public int NowTipsIndex;
            public Image voice_loading;
            public Image voiceAni;
            public Button voice_button;

    //高亮线布局
    public Transform Sudoku_Checkerboard_HeightLine;
    /// <summary>
    /// Set in Awake: true when the screen is 9:16 or wider, false when it is narrower.
    /// </summary>
    public bool isPad;//设置样式决定白边长短
    public Image photograph;

    #endregion

    public Text page;

    /// <summary>
    /// When this is 1 at the moment a hint is applied, it becomes 2.
    /// </summary>
    public int guideOverTups;
     /// <summary>
     /// A one-shot flag: the next WriteGrids call marks its undo step with isChange and clears the
     /// flag.
     /// </summary>
     public bool isChangeHxs;
    /*---------------------------------------------------------------------
     * 求解器文件声明
     * ---------------------------------------------
    ----------------------------------------------*/
    [BoxGroup("求解器文件声明")]
    public Puzzle puzzle;
    
    [BoxGroup("求解器文件声明")]
    public Solver Solver;
    /// <summary>
    /// Cleared every time the hint overlay is closed, either by applying a hint or by clearing
    /// errors.
    /// </summary>
    public bool isAIing;
    /// <summary>
    /// While set, the next page-button press clears the cells in errorlist instead of turning the
    /// page, and then resets the flag.
    /// </summary>
    public bool isMustERROR;
    public bool isUp;
    private int 区域排除法排除数候选数;
    public LineImage lineImage;
    public Transform LineAll;

    void Awake()
    {
        //获取全局变量
        Sudoku_Checkerboard_Dwon = UnityHelper.Find(transform, "Sudoku_Checkerboard_Down");
        Sudoku_Checkerboard_Pause = UnityHelper.Find(transform, "Sudoku_Checkerboard_Pause");
        Sudoku_Checkerboard_Up = UnityHelper.Find(transform, "Sudoku_Checkerboard_Up");
        Black_Panel = UnityHelper.Find(transform, "Black_Panel").GetComponent<Image>();

        Tips_Kuang = UnityHelper.Find(transform, "Tips_Kuang");
        Tips_Tips_View = UnityHelper.Find(Tips_Kuang, "Tips_Tips_View").GetComponent<ScrollRect>();
        Tips_Title = UnityHelper.Find(Tips_Kuang, "Tips_Title").GetComponent<Text>();
        Tips_Tips = UnityHelper.Find(Tips_Tips_View.content, "Tips_Tips").GetComponent<Text>();
        Tips_ButtonUp = UnityHelper.Find(Tips_Kuang, "Tips_ButtonUp").GetComponent<Button>();
        Tips_ButtonUp.onClick.AddListener(()=>{onTipsPageButton(-1);});
        Tips_ButtonDown = UnityHelper.Find(Tips_Kuang, "Tips_ButtonDown").GetComponent<Button>();
        Tips_ButtonDown.onClick.AddListener(()=>{onTipsPageButton(1);});
        voice_loading = UnityHelper.Find(Tips_Kuang, "voice_loading").GetComponent<Image>();
        // Spins the loading icon a full turn every 2 seconds at constant speed. A loop count of -1
        // makes it repeat until the tween is killed.
        voice_loading.transform.DORotate(new Vector3(0,0,-360),2,RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
        voiceAni = UnityHelper.Find(Tips_Kuang, "voiceAni").GetComponent<Image>();
        // The two child images fade to opaque and back every 0.2 s. The second one starts 0.2 s
        // later, so the two pulse out of step.
        voiceAni.transform.GetChild(0).GetComponent<Image>().DOFade(1,0.2f).SetLoops(-1,LoopType.Yoyo);
        voiceAni.transform.GetChild(1).GetComponent<Image>().DOFade(1,0.2f).SetLoops(-1,LoopType.Yoyo).SetDelay(0.2f);
        voice_button = UnityHelper.Find(Tips_Kuang, "voice_button").GetComponent<Button>();
        // Sets the playing type to TIPS before asking the music manager to replay the hint voice.
        voice_button.onClick.AddListener(()=>{
            MusicManager.instance.playingType = MusicManager.PlayingType.TIPS;
            MusicManager.instance.rePlayTips();});

        Sudoku_Checkerboard_HeightLine = UnityHelper.Find(transform, "Sudoku_Checkerboard_HeightLine");

        // Each cell, overlay cell and highlight line is taken by child position i, and the cell's
        // id is set to i. The children must therefore be in row-major order, because the rest of
        // the code reads row = id/9 and column = id%9.
        for (int i = 0; i < 81; i++)
        {
            grid_Button[i] = UnityHelper.Find(Sudoku_Checkerboard_Dwon, "Sudoku_Num").GetChild(i).GetComponent<Grid_Button>();
            grid_Button[i].id = i;
            grid_Tips[i] = UnityHelper.Find(Sudoku_Checkerboard_Up, "Sudoku_Num").GetChild(i).GetComponent<Grid_Tips>();
            grid_Tips[i].id = i;
            height_Line[i] = UnityHelper.Find(transform, "Sudoku_Checkerboard_HeightLine/Sudoku_HeightLine").GetChild(i);
        }
        // Resources.Load returns null when no LineImage asset exists at "Line/Line".
        lineImage=Resources.Load<LineImage>("Line/Line");
        LineAll = UnityHelper.Find(transform, "LineAll");
        page = UnityHelper.Find(transform, "Tips_Kuang/page").GetComponent<Text>();
        photograph = UnityHelper.Find(transform, "photograph").GetComponent<Image>();

        // 0.5625 is the 1080/1920 reference shape. safeBottom is used here only as a flag to pick
        // one of the two branches below.
        float safeBottom = 0;
        float cur = 0.5625f;
        float shibi = (float)Screen.width / Screen.height;

        // Only screens narrower than 9:16 enter this branch. For example, 1080x2400 gives 0.45 <
        // 0.5625, so isPad is false and SceenC = (2400/1920)/(1080/1080) = 1.25.
        if (shibi < cur)
        {
            safeBottom = cur / shibi;
        }
        // An exact 9:16 screen, or a wider one, lands here. For example, 1536x2048 gives 0.75, so
        // SceenC = (1536/1080)/(2048/1920) ≈ 1.333 and isPad is true.
        if (safeBottom == 0)
        {
            float x = Screen.width / 1080f;
            float y = Screen.height / 1920f;
            SceenC = x / y;
            isPad = true;
        }
        else
        {
            float x = Screen.width / 1080f;
            float y = Screen.height / 1920f;
            SceenC = y / x;
            isPad = false;
        }
    }

    /// <summary>
    /// Subscribes first and then repaints straight away, so the board shows the stored selection
    /// without waiting for a tap.
    /// </summary>
    void OnEnable()
    {
        EventCenter.AddListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);
        //初始设置
        onTouchGridButton(now_Select);
    }
    /// <summary>
    /// Removes the same handler that OnEnable added, so disabling and enabling again does not leave
    /// two subscriptions.
    /// </summary>
    void OnDisable()
    {
        EventCenter.RemoveListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);
    }
    /// <summary>
    /// The Up button passes -1 and the Down button passes +1. The same call also applies the hint
    /// once the last page is passed, and it clears errors while isMustERROR is set.
    /// </summary>
    public void onTipsPageButton(int direction)
    {
        if (isMustERROR)
        {
            isMustERROR=false;
            Black_Panel.gameObject.SetActive(false);
            Sudoku_Checkerboard_Up.gameObject.SetActive(false);
            Tips_Kuang.gameObject.SetActive(false);
            Sudoku_Checkerboard_HeightLine.gameObject.SetActive(false);
                    isAIing = false;
                    photograph.gameObject.SetActive(false);
                    // Each cell's state is captured by GetOneRecallDate before its text and
                    // SudokuNowList entry are cleared. Undo can then restore the wrong values, and
                    // all of them come back as one step.
                    Recall_Step step=new Recall_Step();
                    for(int i=0;i<errorlist.Count;i++)
                    {
                     Recall_Date date=GetOneRecallDate(errorlist[i]);
                    step.Recall_Date_List.Add(date); 
                     grid_Button[errorlist[i]].Num.text = "";
                     SudokuNowList[errorlist[i]] = 0;
                    }
                    step.time=(int)Global_Data.Instance.GameTimeIndex;
                    Global_Data.Instance.Recall_Date_Step.Push(step);
                    if(nowAswer!=null)
                    {
                                    nowAswer.data = GetRecall_Data(); 
                                     nowAswer.final_data=GetFinal_Data();
                                     nowAswer.association_data=GetAssociation_Data();
                                    Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer; 
                                    Global_Data.Instance.SaveAnswerDB(nowAswer);
                    }
                     // Selects the first cleared cell again, so the board highlight follows the
                     // removed error.
                     onTouchGridButton(errorlist[0]);
                     AutoKeyBoard(false);
                     return;
           
        }
        // Stops any hint voice that is playing before another page is shown.
        MusicManager.instance.StopVoice();
        NowTipsIndex += direction;
        // The index is clamped at -1, which is the first page, and that page is always drawn from
        // photograph index 0.
        if (NowTipsIndex <= -1)
        {
            NowTipsIndex = -1;
            Tips_ButtonUp.gameObject.SetActive(false);
            DrawTipsFromphotograph(0);
        }
        else
        {
            Tips_ButtonUp.gameObject.SetActive(true);
            if (direction < 0)
            {
                //向左滑动显示内容
                Debuger.Log(1111111);
                Tips_ButtonDown.transform.GetChild(0).GetComponent<Text>().text = "下一页";
                // In visual mode the stored photographs are offset by one, so page NowTipsIndex is
                // drawn from photograph NowTipsIndex+1.
                if (isVisual)
                {
                    DrawTipsFromphotograph(NowTipsIndex+1);
                }
                else
                {
                    Debuger.Log(NowTipsIndex+"-----------"+bufferIndex);
                    DrawTipsFromphotograph(NowTipsIndex);
                    if (NowTipsIndex <= 0)
                    {
                        Tips_ButtonUp.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // Checks whether the new index is past the cached pages, counted by bufferIndex.
                // Visual mode compares NowTipsIndex itself, and other modes compare
                // NowTipsIndex-1. For example, with bufferIndex 2, a visual index of 2 passes, and
                // a non-visual index needs to be 3.
                if (((NowTipsIndex >= bufferIndex && isVisual) || ((NowTipsIndex-1) >= bufferIndex && !isVisual)))
                {
                    // Reaching exactly NowRemindNodes.Count renames the button to "应用" (apply),
                    // and one more page is still drawn. The next forward press goes past Count and
                    // applies the hint.
                    if(NowTipsIndex == NowRemindNodes.Count)
                        {
                            Tips_ButtonDown.transform.GetChild(0).GetComponent<Text>().text = "应用";
                        }
                    //超出缓存范围（保存的上一次的图片数量）
                    else if (NowTipsIndex >= NowRemindNodes.Count)
                    {
                        //超出节点数量
                        MusicManager.instance.StopLock();
                        for(int i=0;i<PageList.Count;i++)
                        {
                        UnityEngine.Object.Destroy(PageList[i].sp.texture);
                        UnityEngine.Object.Destroy(PageList[i].sp);
                        }
                        PageList.Clear();
                        if(guideOverTups==1)
                        {
                        guideOverTups=2;
                        }
                         Debuger.Log("应用");
                            //消除线条
                            for(int i=0;i <lineImageList.Count;i++)
                            {
                            Destroy( lineImageList[i].gameObject);
                            }
                            lineImageList.Clear();
                            // With no candidates to delete, the hint is a placed value. The
                            // selection and the row, column and box fields are set to the first
                            // result cell before WriteGrid is called with only that value.
                            if(DeleteCandidateList.Count<=0)
                            {
                            now_Select = puzzle.getResultRemind().getCells()[0].Point.Where();
                    Last_green_A = now_Select / 9;
                    Last_green_B = now_Select % 9;
                    xStart = Last_green_A / 3 * 3;
                    yStart = Last_green_B / 3 * 3;
                     WriteGrid(puzzle.getResultRemind().getCells()[0].Value,false);
                            }
                            else
                            {
                                // Groups the deletions by cell. x is the cell index and y is the
                                // digit. Each digit is stored as (digit, 0), because a y of 0
                                // tells WriteGrids to remove that candidate. For example, (10,3),
                                // (10,7) and (20,3) become {10:[(3,0),(7,0)], 20:[(3,0)]}.
                                Dictionary<int,List<Vector2Int>> dic=new Dictionary<int, List<Vector2Int>>();
                                 for(int i=0;i<DeleteCandidateList.Count;i++)
                                {
                                  
                                     if(dic.ContainsKey(DeleteCandidateList[i].x))
                                     {
                                     dic[DeleteCandidateList[i].x].Add(new Vector2Int(DeleteCandidateList[i].y,0));
                                     }
                                     else
                                     {
                                        List<Vector2Int> listVector=new List<Vector2Int>();
                                        listVector.Add(new Vector2Int(DeleteCandidateList[i].y,0));
                                        dic.Add(DeleteCandidateList[i].x,listVector);
                                     }
                                 }
                                 if(dic.Count>0)
                                 {
                                 WriteGrids(dic,false);
                                // After the grouped write, the first key in the dictionary becomes
                                // the selected cell.
                                onTouchGridButton(dic.FirstOrDefault().Key);
                                 }
                            }
                            // Hides the whole overlay and returns early, so the page label below
                            // is not updated for a page that no longer exists.
                            Black_Panel.gameObject.SetActive(false);
                    Sudoku_Checkerboard_Up.gameObject.SetActive(false);
                    Tips_Kuang.gameObject.SetActive(false);
            Sudoku_Checkerboard_HeightLine.gameObject.SetActive(false);
                    isAIing = false;
                    photograph.gameObject.SetActive(false);
                        return;
                    }
                    else
                    {
                        Tips_ButtonDown.transform.GetChild(0).GetComponent<Text>().text = "下一页";
                    }
                    //显示新的页面
                    DrawTips(puzzle.solverType,false);
                     
                }
                else
                {
                    // The page is already cached, so it is drawn again from the stored photographs
                    // and not rebuilt with DrawTips.
                    if(NowTipsIndex == NowRemindNodes.Count)
                        {
                            Tips_ButtonDown.transform.GetChild(0).GetComponent<Text>().text = "应用";
                        }
                    //没有超出范围直接显示
                     Debuger.Log(NowTipsIndex+"----"+bufferIndex);
                    if (isVisual)
                    {
                         DrawTipsFromphotograph(NowTipsIndex + 1);
                    }
                    else
                    {
                        DrawTipsFromphotograph(NowTipsIndex);
                    }
                }
            }
        }
        // Visual mode has one more page than other modes. For example, with 3 nodes and index -1,
        // visual mode shows "1/5" and the other modes show "0/4".
        if (isVisual)
        {
             page.text = (NowTipsIndex + 2).ToString() + "/" + (NowRemindNodes.Count+2).ToString(); 
        }
        else
        {
            page.text = (NowTipsIndex+1).ToString() + "/" + (NowRemindNodes.Count+1).ToString();
        }
        

        
    }

    /// <summary>
    /// Repaints all 81 cells for the chosen cell in fixed layers: defaults first, then box, row and
    /// column, then same-value and conflict colours, and finally the selected cell. Each later
    /// layer overwrites the earlier ones. A cell with colorAniLock set gets the colour in
    /// Finalcolor and not in MyImage.color.
    /// </summary>
    public void onTouchGridButton(int wharButton)
    {
        //记录选择的按钮
        now_Select = wharButton;

        //颜色重置
        for (int i = 0; i < 81; i++)
        {
            //颜色出动化停止
            if(grid_Button[i].colorAniLock)
            {
            // Locked cells are darkened by multiplying by (0.5, 0.5, 0.5, 1), which halves the RGB
            // values and keeps alpha.
            grid_Button[i].Finalcolor = Color_Table.GetColor(Color_Table.DEFAULT) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));;
           }
           else
           {
            grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.DEFAULT) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
           }
            //没有用户必填数据,自动提示(需要判断提示高亮候选数)
            if (Global_Data.Instance.isCandidateColor)
            {
                if(!grid_Button[i].isAnswer && grid_Button[i].isCandidate)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        if (grid_Button[i].Candidate_Num[j].color.a != 0)
                        {
                            grid_Button[i].Candidate_Num[j].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                        }
                    }
                }
            
                if (now_Select >= 0 && SudokuNowList[now_Select] > 0)
                {
                    if (!grid_Button[i].isAnswer && grid_Button[i].isCandidate)
                    {
                        if (grid_Button[i].Candidate_Num[SudokuNowList[now_Select] - 1].color.a != 0)
                        {
                            grid_Button[i].Candidate_Num[SudokuNowList[now_Select] - 1].color = Color_Table.GetColor(Color_Table.TEXT_CCCCC);
                        }
                    }
                }
            }



        }
        //没有选中任何按钮直接返回
        if (now_Select == -1||isFullAndWin)
        {
            EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
            return;
        }

        //判断所在下标

        Last_green_A = wharButton / 9;
        Last_green_B = wharButton % 9;
        xStart = Last_green_A / 3 * 3;
        yStart = Last_green_B / 3 * 3;

        //同九宫，同行列改变颜色
        //用户同行列同宫变色标准
        if (Global_Data.Instance.user_model || (!Global_Data.Instance.user_model && Global_Data.Instance.isShowColor))
        {
            for (int i = xStart; i < xStart + 3; i++)
            {
                //i行
                for (int j = yStart; j < yStart + 3; j++)
                {
                    //j列
                    if (i != Last_green_A || j != Last_green_B)
                    {
                       // Unlike the default layer, locked cells in the box, row or column get a
                       // flat grey here and not a tinted colour.
                       if(grid_Button[i * 9 + j].colorAniLock)
                    {
                       grid_Button[i * 9 + j].Finalcolor = grid_Button[i * 9 + j].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : Color_Table.GetColor(Color_Table.PITCH_ON_NEXT);
                        }else
                        {
                           grid_Button[i * 9 + j].MyImage.color = grid_Button[i * 9 + j].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : Color_Table.GetColor(Color_Table.PITCH_ON_NEXT);
                        }
                    }
                }
            }
            //行列变成Color_PITCH_ON_NEXT s
            for (int i = 0; i < 9; i++)
            {
                if (grid_Button[Last_green_A * 9 + i].colorAniLock)
                {
                 grid_Button[Last_green_A * 9 + i].Finalcolor = grid_Button[Last_green_A * 9 + i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : Color_Table.GetColor(Color_Table.PITCH_ON_NEXT);
                }
                else
                {
                    grid_Button[Last_green_A * 9 + i].MyImage.color = grid_Button[Last_green_A * 9 + i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : Color_Table.GetColor(Color_Table.PITCH_ON_NEXT); 
                }
                if (grid_Button[i * 9 + Last_green_B].colorAniLock)
                {
                  grid_Button[i * 9 + Last_green_B].Finalcolor = grid_Button[i * 9 + Last_green_B].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : Color_Table.GetColor(Color_Table.PITCH_ON_NEXT);
                }else
                {
                     grid_Button[i * 9 + Last_green_B].MyImage.color = grid_Button[i * 9 + Last_green_B].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : Color_Table.GetColor(Color_Table.PITCH_ON_NEXT);
                }
            }
            
        }



        //同值和不同值变色淡色标准
        if (Global_Data.Instance.user_model || (!Global_Data.Instance.user_model && Global_Data.Instance.isIdenticalNum))
        {
            for (int i = 0; i < 81; i++)
            {
                if (i != wharButton)
                {
                    //等于同值或者不同值判断Color_PITCH_ALIKE和Color_PITCH_ERROR
                    if (grid_Button[i].Num.text != "" && grid_Button[i].Num.text == grid_Button[wharButton].Num.text)
                    {
                        if(!grid_Button[i].isError)
                        {
                          if(grid_Button[i].colorAniLock)
                    {
                      grid_Button[i].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ALIKE) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                     }
                     else
                     {
                          grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ALIKE) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                     }
                        }
                      

                        //错误数提示
                        if (i / 9 / 3 * 3 == xStart && i % 9 / 3 * 3 == yStart)//同宫
                        {
                            //提示说明错误数
                          if(grid_Button[i].colorAniLock)
                            {
                             grid_Button[i].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ERROR) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                        }else
                        {
                            grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ERROR) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                        }
                        }
                        // This relies on id equalling the array index, as assigned in Awake. A
                        // matching cell in the same row or column is also marked as a conflict.
                        if (grid_Button[i].id / 9 == grid_Button[wharButton].id / 9 || grid_Button[i].id % 9 == grid_Button[wharButton].id % 9)
                        {
                            //同一直线上错误提示变色
                              if(grid_Button[i].colorAniLock)
                            {
                              grid_Button[i].Finalcolor = Color_Table.GetColor(Color_Table.PITCH_ERROR) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                        }else
                        {
                             grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ERROR) * (grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
                        }

                        }
                    }
                }
            }
        }

        //自己颜色判断Color_PITCH_ON
        if(grid_Button[wharButton].colorAniLock)
                            {
                                grid_Button[wharButton].Finalcolor=Color_Table.GetColor(Color_Table.PITCH_ON);
                 }else
                 {
                     grid_Button[wharButton].MyImage.color=Color_Table.GetColor(Color_Table.PITCH_ON);
                 }

        // Every path out of this method broadcasts the keyboard update.
        EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
    }

    /// <summary>
    /// Packs one cell into a Recall_Date: its id, its value (0 when empty), an error flag of 0 or
    /// 1, and its candidates as bits. Candidates 1 to 8 are bits 0 to 7 of Candidate[0], and
    /// candidate 9 is bit 0 of Candidate[1]. For example, showing 1, 3 and 9 gives [5, 1].
    /// </summary>
    public Recall_Date GetOneRecallDate(int where)
    {
        Recall_Date date = new Recall_Date();
        date.where = (byte)grid_Button[where].id;
        date.Num = (byte)SudokuNowList[where];
        date.isError = (byte)(grid_Button[where].isError ? 1 : 0);
        byte[] c = new byte[2];
        //前八个格子存普通候选数
        byte n = 1;
        for (int i = 0; i < 8; i++)
        {
            if (grid_Button[where].CandidateShow[i])
            {
                c[0]=(byte)(c[0]| n);
            }
            // n doubles through 1, 2, 4 … 128, so after eight steps it has filled every bit of the
            // byte.
            n*=2;
        }
        //第九个单独存放高级候选数
        if (grid_Button[where].CandidateShow[8])
        {
            c[1]= (byte)(c[1]|1);
        }
        date.Candidate = c;
        return date;
    }

    /********记忆功能调用区域********/
    //自动填写完 记得改一下填写的候选数状态
    public void WriteGrids(Dictionary<int,List<Vector2Int>> data,bool isChange)
    {
        Recall_Step step=new Recall_Step();
        foreach (var val in data)
        {
            int where=val.Key;
            // The state is captured before any change, so that undo can restore the cell as it
            // was.
            Recall_Date date=GetOneRecallDate(where);
            step.Recall_Date_List.Add(date); 
            // A cell flagged isError loses its value before its candidates are changed.
            if(grid_Button[where].isError)
            {
                grid_Button[where].isError=false;
                grid_Button[where].Num.text = "";
                SudokuNowList[where] = 0;
            }
            // Holds the zero-based indices of the candidates added to this cell. It is stored only
            // when the cell actually gained something.
            List<int> list=new List<int>();
            foreach (var item in val.Value)
            {
                 if (item.y==1)
                            {
                                //保留候选数（可能ai有增加）
                                grid_Button[where].isCandidate = true;
                                grid_Button[where].CandidateShow[item.x-1] = true;
                                grid_Button[where].Candidate_Num[item.x-1].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
                                //这里为了撤销操作保存
                                list.Add(item.x-1);
                                // SudokuNowAICandidate mirrors every added or removed candidate,
                                // using 1 for shown and 0 for hidden.
                                SudokuNowAICandidate[where,item.x-1]=1;
                            }
                            else
                            {
                                //AI提示说不是候选数了
                                grid_Button[where].CandidateShow[item.x-1] = false;
                                grid_Button[where].Candidate_Num[item.x-1].color = Color.clear;
                                SudokuNowAICandidate[where,item.x-1]=0;
                            }
            }
             if (list.Count>0)
                            {
                                新增候选数记录_List.Add(where,list);
                            }

        }
        // One step covers every cell in data, and it is stamped with the current game time as a
        // whole number.
        step.time=(int)Global_Data.Instance.GameTimeIndex;
        if(isChangeHxs)
        {
            isChangeHxs=false;
            step.isChange=true;
        }
        Global_Data.Instance.Recall_Date_Step.Push(step); 
         if(nowAswer!=null)
        {
                        nowAswer.data = GetRecall_Data();
                        nowAswer.final_data=GetFinal_Data();
                        // In visual mode the association data is left as it was, and only data and
                        // final_data are refreshed.
                        if(!isVisual)
                        {
                         nowAswer.association_data=GetAssociation_Data();
                        }
                        Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer; 
                        Global_Data.Instance.SaveAnswerDB(nowAswer);
         }
        // Tells the keyboard to update after the write, as onTouchGridButton does.
        EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
    }
}
