/*
 * Drives an 81-cell exercise board. Awake binds the scene's child objects and computes a
 * screen-ratio factor. One Initialize_Checkerboard overload loads a lesson exercise from a
 * comma-separated cell string, and the other loads a training level from JSON. WriteGrid then
 * applies each digit, candidate or clear input to the shared grid arrays and pushes a snapshot of
 * the changed cells onto the global undo stack. While the component is enabled, grid taps arrive
 * through the GIRD_BUTTON event. Both initializers depend on the arrays and panels that Awake
 * fills, so Awake must run first.
 */
using DG.Tweening;
using LitJson;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class Sudoku_Checkerboard_Exercises : Sudoku_Checkerboard
{
    /// <summary>
    /// Keyboard panels, shown only in write mode and hidden when a lesson contains a
    /// multiple-choice cell.
    /// </summary>
    public Transform AllButton;
    public Transform NumButton;
    /// <summary>
    /// The large background is shown with the write board and the small one with the select board;
    /// the initializers always enable exactly one of the two.
    /// </summary>
    public Image BigBG;
    public Image SmallBG;
    /// <summary>
    /// Set by each initializer: select when any lesson cell is a multiple-choice cell, otherwise
    /// write.
    /// </summary>
    public Exercises_Type exercises_Type = Exercises_Type.write;
    public Transform Sudoku_Checkerboard_write;
    public Transform Sudoku_Checkerboard_select;
    /// <summary>
    /// Explanation panel holding TitleText and the scrollable AnswerText; it is visible only in
    /// select mode.
    /// </summary>
    private Transform Tips_Kuang2;
    public Text TitleText;
    public Text AnswerText;
    public ScrollRect TipsView;
    public Button SureButton;
    public Button TipsButton;
    /// <summary>
    /// Filled in Awake from the select board's children in child order, so entry i is the toggle
    /// for cell i (row i / 9, column i % 9).
    /// </summary>
    public Grid_Toggle[] toggle_Button = new Grid_Toggle[81];

    //是否是练功房关卡
    public bool isTraning = false;
    //记录练功房关卡数据
    public JsonData nowTraningData;
    //记录练功房关卡玩家的解法
    public TraningAnswer nowTraningAnswer;
    //记录练功房关卡的等级
    public int Traninglevel = 1;
    //练功房使用神功
    public int TraningUseFun = -1;

    public enum Exercises_Type
    {
        write,
        select
    }

    private void Awake()
    {
        // Every Find here is by child name or path, so renaming an object in the scene breaks
        // these lookups.
        Sudoku_Checkerboard_write = UnityHelper.Find(this.gameObject.transform, "Sudoku_Checkerboard_write");
        Sudoku_Checkerboard_select = UnityHelper.Find(this.gameObject.transform, "Sudoku_Checkerboard_select");
        Sudoku_Checkerboard_Pause = UnityHelper.Find(this.gameObject.transform, "Sudoku_Checkerboard_Pause");

        Sudoku_Checkerboard_Up = UnityHelper.Find(transform, "Sudoku_Checkerboard_Up");

        Black_Panel = UnityHelper.Find(transform, "Black_Panel").GetComponent<Image>();
        Tips_Kuang = UnityHelper.Find(transform, "Tips_Kuang");
        Tips_Tips_View = UnityHelper.Find(Tips_Kuang, "Tips_Tips_View").GetComponent<ScrollRect>();
        Tips_Title = UnityHelper.Find(Tips_Kuang, "Tips_Title").GetComponent<Text>();
        Tips_Tips = UnityHelper.Find(Tips_Tips_View.content, "Tips_Tips").GetComponent<Text>();
        Tips_ButtonUp = UnityHelper.Find(Tips_Kuang, "Tips_ButtonUp").GetComponent<Button>();
        // Page buttons step the tips pages by -1 or +1 through onTipsPageButton.
        Tips_ButtonUp.onClick.AddListener(() =>
        {
            this.onTipsPageButton(-1);
        });
        Tips_ButtonDown = UnityHelper.Find(Tips_Kuang, "Tips_ButtonDown").GetComponent<Button>();
        Tips_ButtonDown.onClick.AddListener(() =>
        {
            this.onTipsPageButton(1);
        });
        voice_loading = UnityHelper.Find(Tips_Kuang, "voice_loading").GetComponent<Image>();
        // Spins the loading icon a full turn every 2 seconds at constant speed; a loop count of -1
        // makes it repeat forever.
        voice_loading.transform.DORotate(new Vector3(0, 0, -360), 2, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1); ;
        voiceAni = UnityHelper.Find(Tips_Kuang, "voiceAni").GetComponent<Image>();

        voiceAni.transform.GetChild(0).GetComponent<Image>().DOFade(1, 0.2f).SetLoops(-1, LoopType.Yoyo);
        // Both children of the voice animation fade back and forth every 0.2 s; the second one
        // starts 0.2 s later, so the two pulse out of step.
        voiceAni.transform.GetChild(1).GetComponent<Image>().DOFade(1, 0.2f).SetDelay(0.2f).SetLoops(-1, LoopType.Yoyo);
        voice_button = UnityHelper.Find(Tips_Kuang, "voice_button").GetComponent<Button>();
        voice_button.onClick.AddListener(() =>
        {
            // Marks the playback as a tips replay before calling rePlayTips.
            MusicManager.instance.playingType = MusicManager.PlayingType.TIPS;
            MusicManager.instance.rePlayTips();
        });

        //电子高亮初始化
        Sudoku_Checkerboard_HeightLine = UnityHelper.Find(transform, "Sudoku_Checkerboard_HeightLine");

        // Binds all four per-cell arrays from sibling order, so each board's Sudoku_Num container
        // must list exactly 81 children in the same cell order; the id written here is the index
        // that other code uses to address the cell.
        for (int i = 0; i < 81; i++)
        {
            grid_Button[i] = UnityHelper.Find(this.gameObject.transform, "Sudoku_Checkerboard_write/Sudoku_Num").GetChild(i).GetComponent<Grid_Button>();
            grid_Button[i].id = i;

            grid_Tips[i] = UnityHelper.Find(Sudoku_Checkerboard_Up, "Sudoku_Num").GetChild(i).GetComponent<Grid_Tips>();
            grid_Tips[i].id = i;

            height_Line[i] = UnityHelper.Find(transform, "Sudoku_Checkerboard_HeightLine/Sudoku_HeightLine").GetChild(i);
            toggle_Button[i] = UnityHelper.Find(this.gameObject.transform, "Sudoku_Checkerboard_select/Sudoku_Num").GetChild(i).GetComponent<Grid_Toggle>();
            toggle_Button[i].id = i;
        }
        // Loaded from a Resources path, so the asset must sit at Resources/Line/Line.
        lineImage = Resources.Load<LineImage>("Line/Line");
        LineAll = UnityHelper.Find(transform, "LineAll");
        page = UnityHelper.Find(transform, "Tips_Kuang/page").GetComponent<Text>();
        photograph=UnityHelper.Find(transform, "photograph").GetComponent<Image>();

        //手机屏幕适配
        float offsetPercent = 0;
        // Reference portrait layout of 1080x1920, whose aspect ratio is 9/16 = 0.5625.
        float width = 1080;
        float height = 1920;
        float min = 9f / 16f;

        float getWidth = Screen.width;
        float getHeight = Screen.height;
        float mp = getWidth / getHeight;

        // Only screens narrower than 9:16 set offsetPercent. For example, 1080x2340 gives mp =
        // 0.4615 and offsetPercent = 0.5625 / 0.4615 ≈ 1.219.
        if (mp < min)
        {
            offsetPercent = min / mp;
        }

        // For wide screens, SceenC = (w/1080)/(h/1920). A 1536x2048 tablet gives 1.422 / 1.067 ≈
        // 1.333. In both branches SceenC is therefore at least 1.
        if (offsetPercent == 0)
        {
            float mPc = getWidth / width;
            float mPc1 = getHeight / height;
            SceenC = mPc / mPc1;
            isPad = true;
        }
        else
        {
            float mPc = getWidth / width;
            float mPc1 = getHeight / height;
            // The inverse ratio for tall phones. For 1080x2340 this is 1.219 / 1.0 = 1.219, the
            // same value as offsetPercent.
            SceenC = mPc1 / mPc;
            isPad = false;
        }

        //学习项目
        Tips_Kuang2 = UnityHelper.Find(transform, "Tips_Kuang2");
        TitleText = UnityHelper.Find(transform, "Tips_Kuang2/Title").GetComponent<Text>();
        TipsView = UnityHelper.Find(transform, "Tips_Kuang2/TipsView").GetComponent<ScrollRect>();
        // The remark text is the first child of the scroll view's content.
        AnswerText = TipsView.content.GetChild(0).GetComponent<Text>();

        SureButton = UnityHelper.Find(transform, "SureButton").GetComponent<Button>();
        TipsButton = UnityHelper.Find(transform, "TipsButton").GetComponent<Button>();
    }

    /// <summary>
    /// OnEnable and OnDisable subscribe and unsubscribe in pairs, so repeated enabling never adds a
    /// second handler.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);
        // Re-applies the current selection so the highlight is refreshed after the board
        // reappears.
        onTouchGridButton(now_Select);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);
    }

    //初始化习题
    public void Initialize_Checkerboard(Exercises exercises)
    {
        // Clears the training flag so that WriteGrid's training-only checks stay off for lessons.
        isTraning = false;
        Debuger.Log("初始化习题");
        MusicManager.instance.unlock();
        string sudokuInfo = exercises.sudokuInfo;
        Debuger.Log(sudokuInfo);
        isVisual = true;
        isChangeHxs = false;
        exercises_isVisual = true;

        isFullAndWin = false;
        isFullAndWinAniFinish = false;

        nowAswer = null;
        // Resets all cell state. Every grid button is locked here, and only the cells listed in
        // sudokuInfo are unlocked below, so unlisted cells stay uneditable.
        for (int i = 0; i < 81; i++)
        {
            SudokuNumerList[i] = 0;
            SudokuAnswerList[i] = 0;
            SudokuNowList[i] = 0;
            grid_Button[i].Clear();
            grid_Button[i].isAnswer = false;
            grid_Button[i].Grid_Lock();
            toggle_Button[i].Clear();
            for (int j = 0; j < 9; j++)
            {
                SudokuNowAICandidate[i, j] = 0;
            }
        }

        // Each comma-separated entry has the form cell:type:payload, where cell is 1-based;
        // "5:0:7", for example, gives cell index 4 the fixed digit 7.
        string[] str = sudokuInfo.Split(',');
        bool isSelectType = false;
        for (int k = 0; k < str.Length; k++)
        {
            string[] str2 = str[k].Split(':');
            int index = (int.Parse(str2[0])) - 1;
            int type = int.Parse(str2[1]);
            // Any listed cell becomes editable, whatever its type.
            grid_Button[index].Grid_unLock();
            switch (type)
            {
                // Type 0 holds a digit that serves as the puzzle value, the answer and the current
                // value at once. A value greater than 0 is drawn in answer color as a given, and a
                // 0 leaves the cell empty.
                case 0:

                    toggle_Button[index].toggle.interactable = true;
                    int OneNum = int.Parse(str2[2]);
                    SudokuNumerList[index] = OneNum;
                    SudokuAnswerList[index] = OneNum;
                    SudokuNowList[index] = OneNum;
                    if (OneNum > 0)
                    {
                        grid_Button[index].Num.text = OneNum.ToString();
                        grid_Button[index].isAnswer = true;
                        grid_Button[index].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                        toggle_Button[index].Num.text = OneNum.ToString();
                    }
                    break;
                // Type 2 payloads are split on '!'. A first part of "2" marks a multiple-choice
                // cell, recorded with the answer 99, which getSubmit expects to be toggled on.
                // Otherwise the second part is the cell's answer digit.
                case 2:
                    if (str2[2].Split('!')[0] == "2")
                    {
                        toggle_Button[index].toggle.interactable = true;
                        isSelectType = true;
                        SudokuAnswerList[index] = 99;//集体选择类型格子
                    }
                    else
                    {
                        int num = int.Parse(str2[2].Split('!')[1]);
                        SudokuAnswerList[index] = num;
                    }
                    break;
                // Type 6 payloads have the form mask-colors. Bit n of the mask marks candidate
                // n+1, and colors holds one digit per set bit, in rising order, indexing
                // color_houxuianshu. For example, "5-12" sets bits 0 and 2, giving candidate 1
                // color 1 and candidate 3 color 2.
                case 6:
                    string[] str3 = str2[2].Split('-');
                    ushort intNum = ushort.Parse(str3[0]);

                    int countCandidate = 0;
                    //转换为byte类型
                    byte[] intByte = System.BitConverter.GetBytes(intNum);
                    // The loop reads intByte[0] as bits 0–7, i.e. candidates 1–8; this holds on
                    // little-endian platforms, where GetBytes puts the low byte first.
                    byte bitFlag = 0x01;
                    //按位取值，判断哪个bit为1
                    for (int j = 0; j < 8; j++)
                    {
                        if ((intByte[0] & bitFlag) != 0)
                        {
                            grid_Button[index].isCandidate = true;
                            grid_Button[index].Candidate_Num_BG[j].color = Global_Data.Instance.color_houxuianshu[int.Parse((str3[1][countCandidate]).ToString())];
                            grid_Button[index].Candidate_Num[j].color = Color.black;
                            grid_Button[index].CandidateShow[j] = true;

                            // The presence of any preset candidate switches exercises_isVisual
                            // off.
                            exercises_isVisual = false;

                            SudokuNowAICandidate[index, j] = 1;
                            toggle_Button[index].Candidate_Num_BG[j].color = Global_Data.Instance.color_houxuianshu[int.Parse((str3[1][countCandidate]).ToString())];
                            toggle_Button[index].Candidate_Num[j].color = Color.black;
                            toggle_Button[index].CandidateShow[j] = true;
                            countCandidate++;
                        }
                        // Shifts the test bit left: 1, 2, 4 … 128.
                        bitFlag = (byte)(bitFlag * 2);
                    }

                    //最高位8
                    if ((intByte[1] & 0x01) != 0)
                    {
                        // Bit 8 of the mask (bit 0 of the high byte) is candidate 9.
                        // countCandidate has already advanced past the lower set bits, so it picks
                        // the last color digit.
                        grid_Button[index].isCandidate = true;
                        grid_Button[index].Candidate_Num_BG[8].color = Global_Data.Instance.color_houxuianshu[int.Parse((str3[1][countCandidate]).ToString())];
                        grid_Button[index].Candidate_Num[8].color = Color.black;
                        grid_Button[index].CandidateShow[8] = true;


                        exercises_isVisual = false;

                        SudokuNowAICandidate[index, 8] = 1;
                        toggle_Button[index].Candidate_Num_BG[8].color = Global_Data.Instance.color_houxuianshu[int.Parse((str3[1][countCandidate]).ToString())];
                        toggle_Button[index].Candidate_Num[8].color = Color.black;
                        toggle_Button[index].CandidateShow[8] = true;
                        countCandidate++;
                    }
                    break;
                default:
                    break;
            }
        }

        TitleText.text = exercises.title;
        AnswerText.text = exercises.remark;

        // Sizes the scroll content to the remark's preferred text height so the whole explanation
        // can scroll.
        TipsView.content.sizeDelta = new Vector2(0, AnswerText.preferredHeight);
        Debuger.Log(isSelectType);
        // A single multiple-choice cell switches the whole board to toggle-selection mode.
        if (isSelectType)
        {
            exercises_Type = Exercises_Type.select;
            Sudoku_Checkerboard_write.gameObject.SetActive(false);
            Sudoku_Checkerboard_select.gameObject.SetActive(true);

            Tips_Kuang2.gameObject.SetActive(true);
            AllButton.gameObject.SetActive(false);
            NumButton.gameObject.SetActive(false);
            SmallBG.gameObject.SetActive(true);
            BigBG.gameObject.SetActive(false);
            SureButton.gameObject.SetActive(true);
            TipsButton.gameObject.SetActive(true);
        }
        else
        {
            exercises_Type = Exercises_Type.write;
            Sudoku_Checkerboard_write.gameObject.SetActive(true);
            Sudoku_Checkerboard_select.gameObject.SetActive(false);

            Tips_Kuang2.gameObject.SetActive(false);
            AllButton.gameObject.SetActive(true);
            NumButton.gameObject.SetActive(true);
            SmallBG.gameObject.SetActive(false);
            BigBG.gameObject.SetActive(true);
            SureButton.gameObject.SetActive(false);
            TipsButton.gameObject.SetActive(false);

            // Selects the first empty unlocked cell, falling back to cell 0 if there is none.
            // Since unlisted cells stay locked, only cells listed in sudokuInfo can be chosen.
            int selectID = 0;
            for (int i = 0; i < 81; i++)
            {
                if (SudokuNowList[i] == 0 && !grid_Button[i].isLock)
                {
                    selectID = i;
                    break;
                }
            }
            this.onTouchGridButton(selectID);
            AutoKeyBoard();
        }
    }

    //初始化练习房关卡
    public void Initialize_Checkerboard(JsonData data)
    {
        // Training mode turns on the answer checks and the win animation in WriteGrid, and keeps
        // the level data for later use.
        isTraning = true;
        nowTraningData = data;
        Debuger.Log("初始化习题");
        MusicManager.instance.unlock();
        isVisual = true;
        isChangeHxs = false;
        exercises_isVisual = true;
        isFullAndWin = false;
        isFullAndWinAniFinish = false;
        nowAswer = null;
        for (int i = 0; i < 81; i++)
        {
            SudokuNumerList[i] = 0;
            SudokuAnswerList[i] = 0;
            SudokuNowList[i] = 0;
            grid_Button[i].Clear();
            grid_Button[i].isAnswer = false;
            // Unlike a lesson, every training cell starts unlocked.
            grid_Button[i].Grid_unLock();
            toggle_Button[i].Clear();
            for (int j = 0; j < 9; j++)
            {
                SudokuNowAICandidate[i, j] = 0;
            }
        }

        // useFun is optional and falls back to -1; level and sudokuAnswer must be present, or the
        // lookups below fail.
        if (CommonUtil.hasKey(data["gameInfo"], "useFun"))//是否使用神功
        {
            TraningUseFun = int.Parse(data["gameInfo"]["useFun"].ToString());
        }
        else
        {
            TraningUseFun = -1;
        }

        Traninglevel = int.Parse(data["gameInfo"]["level"].ToString());//设置关卡等级

        // sudokuAnswer holds one digit per cell in cell order, so a full solution is 81
        // characters.
        string sudokuAnswerTotalStr = data["gameInfo"]["sudokuAnswer"].ToString();//题目答案
        for (int i = 0; i < sudokuAnswerTotalStr.Length; i++)
        {
            SudokuAnswerList[i] = int.Parse(sudokuAnswerTotalStr[i].ToString());
        }

        // Two formats are accepted. A string containing commas has one entry per cell; any other
        // string has one digit per cell.
        string sudokuInfo = data["gameInfo"]["sudokuInfo"].ToString();//题目信息
        //同一格有多个候选数
        if (sudokuInfo.Contains(","))
        {
            // A board with comma entries is treated as a candidate board, so both visibility flags
            // are switched off.
            isVisual = false;
            exercises_isVisual = false;

            string[] sudokuInfoArr = sudokuInfo.Split(',');
            for (int i = 0; i < sudokuInfoArr.Length; i++)
            {
                // A one-character entry is a given digit, drawn in answer color.
                if (sudokuInfoArr[i].Length == 1)
                {
                    SudokuNumerList[i] = int.Parse(sudokuInfoArr[i].ToString());
                    SudokuNowList[i] = int.Parse(sudokuInfoArr[i].ToString());
                    grid_Button[i].Num.text = SudokuNowList[i].ToString();
                    grid_Button[i].isAnswer = true;
                    grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
                }
                else//同一格有多个候选数
                {
                    for (int j = 0; j < sudokuInfoArr[i].Length; j++)
                    {
                        // Each character of a longer entry is a candidate digit; "258", for
                        // example, marks candidate slots 1, 4 and 7.
                        int candidateIndex = int.Parse(sudokuInfoArr[i][j].ToString()) - 1;//候选数字作为下标
                        grid_Button[i].isCandidate = true;
                        grid_Button[i].Candidate_Num[candidateIndex].color = Color.black;
                        grid_Button[i].CandidateShow[candidateIndex] = true;

                        SudokuNowAICandidate[i, candidateIndex] = 1;
                    }
                }
            }
        }
        else//某格只有一个候选数
        {
            // Compact form: the digit 0 means an empty cell and any other digit is a given.
            for (int i = 0; i < sudokuInfo.Length; i++)
            {
                SudokuNumerList[i] = int.Parse(sudokuInfo[i].ToString());
                SudokuNowList[i] = int.Parse(sudokuInfo[i].ToString());
                if (SudokuNowList[i].ToString() != "0")
                {
                    grid_Button[i].Num.text = SudokuNowList[i].ToString();
                    grid_Button[i].isAnswer = true;
                }
                else
                {
                    grid_Button[i].Num.text = "";
                }
                // The answer color is applied to every cell, including the empty ones.
                grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
            }
        }

        // Training levels always use the write board and keyboard, never the select board.
        exercises_Type = Exercises_Type.write;
        Sudoku_Checkerboard_write.gameObject.SetActive(true);
        Sudoku_Checkerboard_select.gameObject.SetActive(false);

        Tips_Kuang2.gameObject.SetActive(false);
        AllButton.gameObject.SetActive(true);
        NumButton.gameObject.SetActive(true);
        SmallBG.gameObject.SetActive(false);
        BigBG.gameObject.SetActive(true);
        SureButton.gameObject.SetActive(false);
        TipsButton.gameObject.SetActive(false);

        // With all cells unlocked, this selects the first cell whose value is 0, or cell 0 if none
        // is empty.
        int selectID1 = 0;
        for (int i = 0; i < 81; i++)
        {
            if (SudokuNowList[i] == 0 && !grid_Button[i].isLock)
            {
                selectID1 = i;
                break;
            }
        }
        this.onTouchGridButton(selectID1);
        AutoKeyBoard();
    }

    //输入
    public void WriteGrid(int what, bool isCandidate)
    {
        // Given cells never accept input: this returns before any undo step is created.
        if (grid_Button[now_Select].isAnswer)
        {
            return;
        }
        // Collects snapshots of every cell this input changes, so one undo restores them together.
        Recall_Step recall_Step = new Recall_Step();
        // The isChangeHxs flag is consumed by the first step that follows it, which is marked as a
        // change.
        if (isChangeHxs == true)
        {
            isChangeHxs = false;
            recall_Step.isChange = true;
        }
        //点击清除
        if (what == 0)
        {
            // Clearing a cell that has neither a digit nor candidates does nothing and records no
            // undo step.
            if (string.IsNullOrEmpty(grid_Button[now_Select].Num.text) && !grid_Button[now_Select].isCandidate)
            {
                return;
            }
            // The clear path pushes its own step here and returns early, so the shared push and
            // answer save at the end do not run for it.
            Recall_Date recall_Date = GetOneRecallDate(now_Select);
            recall_Step.Recall_Date_List.Add(recall_Date);
            recall_Step.time = (int)Global_Data.Instance.GameTimeIndex;
            Global_Data.Instance.Recall_Date_Step.Push(recall_Step);

            //清除当前格子数字，把当前格子的数字标记为候选数
            if (SudokuNowList[now_Select] > 0)
            {
                // Clearing a valid digit refills this cell's AI candidate row with each digit that
                // isInputCandidateError does not flag.
                if (grid_Button[now_Select].isError == false)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        if (isInputCandidateError(((i + 1).ToString())) == false)
                        {
                            SudokuNowAICandidate[now_Select, i] = 1;
                        }
                    }
                }
            }
            grid_Button[now_Select].Clear();
            SudokuNowList[now_Select] = 0;

            AutoKeyBoard();
            onTouchGridButton(now_Select);
            return;
        }
        else
        {
            // Candidate input: what (1–9) toggles candidate what-1 in the current cell.
            if (isCandidate)
            {
                //每个格子最多只能填充8个数字
                if (grid_Button[now_Select].CandidateShow[what - 1] == false && isInputCandidateError(what.ToString(), true) && Global_Data.Instance.isAutoCandidateError)
                {
                    // 广播
                    EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
                    // Adding a new candidate that isInputCandidateError flags is refused when
                    // isAutoCandidateError is on; only the keyboard is refreshed.
                    return;
                }

                //先存储撤回步骤
                if (grid_Button[now_Select].CandidateColor[what - 1] == 0)
                {
                    // A snapshot is taken only when the candidate's color slot is 0.
                    Recall_Date recall_Date = GetOneRecallDate(now_Select);
                    recall_Step.Recall_Date_List.Add(recall_Date);
                }

                //格子原来是写入数字模式，转换为候选数模式，清除格子数字
                if (!grid_Button[now_Select].isCandidate)
                {
                    // Switching from a written digit to candidate mode drops the digit and seeds
                    // the AI candidate row from the digits that are not flagged.
                    grid_Button[now_Select].isCandidate = true;
                    grid_Button[now_Select].Num.text = "";
                    SudokuNowList[now_Select] = 0;
                    for (int i = 0; i < 9; i++)
                    {
                        if (isInputCandidateError(((i + 1).ToString())) == false)
                        {
                            SudokuNowAICandidate[now_Select, i] = 1;
                        }
                    }
                }

                //候选数管理逻辑
                grid_Button[now_Select].touchCandidate(what - 1);
                // The AI row mirrors whether touchCandidate left the candidate shown.
                SudokuNowAICandidate[now_Select, what - 1] = grid_Button[now_Select].CandidateShow[what - 1] == true ? 1 : 0;

                // If touchCandidate took the cell out of candidate mode, the AI row is seeded
                // again.
                if (grid_Button[now_Select].isCandidate == false)
                {
                    for (int i = 0; i < 9; i++)
                    {
                        if (isInputCandidateError(((i + 1).ToString())) == false)
                        {
                            SudokuNowAICandidate[now_Select, i] = 1;
                        }
                    }
                }
                // The cell's answer digit is never dropped from the AI candidate row: if toggling
                // cleared it, it is set back to 1.
                if (what == SudokuAnswerList[now_Select] && SudokuNowAICandidate[now_Select, what - 1] == 0)
                {
                    SudokuNowAICandidate[now_Select, what - 1] = 1;
                }

                // 广播
                EventCenter.Broadcast(eEventType.UPDATE_KEYBOARD_POINT);
            }
            else
            {
                //先存储撤回步骤
                Recall_Date recall_Date = GetOneRecallDate(now_Select);
                recall_Step.Recall_Date_List.Add(recall_Date);

                // The previous text is read before Clear, so typing the same digit twice can be
                // detected.
                string nowStr = grid_Button[now_Select].Num.text;

                if (grid_Button[now_Select].isCandidate)
                {
                    grid_Button[now_Select].isCandidate = false;
                    grid_Button[now_Select].Clear();
                    Debuger.Log("覆盖候选数");
                }

                // Typing the digit already in the cell removes it; for example, pressing 4 on a
                // cell showing 4 empties it and reseeds the AI row.
                if (nowStr.Equals(what.ToString()))
                {
                    grid_Button[now_Select].Num.text = "";
                    SudokuNowList[now_Select] = 0;
                    grid_Button[now_Select].isError = false;
                    for (int i = 0; i < 9; i++)
                    {
                        if (isInputCandidateError(((i + 1).ToString())) == false)
                        {
                            SudokuNowAICandidate[now_Select, i] = 1;
                        }
                    }
                }
                else
                {
                    grid_Button[now_Select].Num.text = what.ToString();
                    SudokuNowList[now_Select] = what;
                }
                //用户模式
                if (!Global_Data.Instance.user_model && !Global_Data.Instance.isErrorRestrict && isTraning)
                {
                    // This path runs only in training, with user_model and isErrorRestrict both
                    // off. A mismatch against the stored answer is passed on as wrongWrite, but
                    // the digit is still drawn in the correct-text color.
                    bool wrongWrite = false;

                    if (grid_Button[now_Select].Num.text != SudokuAnswerList[now_Select].ToString())
                    {
                        wrongWrite = true;
                    }

                    grid_Button[now_Select].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
                    isFullAndWin = WhetherVictory();

                    if (isFullAndWin)
                    {
                        MusicManager.instance.playEffect("finish");
                        // Flashes each cell to the finish color and back, delayed by row: (j / 9)
                        // * 0.1 s, so row 0 starts at 0 s and row 8 at 0.8 s.
                        for (int j = 0; j < 81; j++)
                        {
                            // A per-iteration copy is needed because the callback runs later, and
                            // a lambda capturing j would see its final value of 81.
                            int index = j;
                            grid_Button[index].colorAniLock = true;
                            grid_Button[index].MyImage.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetDelay((j / 9) * 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                            {
                                grid_Button[index].colorAniLock = false;
                                // Cell 80 starts last and every tween has the same length, so its
                                // completion marks the end of the whole animation.
                                if (index == 80)
                                {
                                    isFullAndWinAniFinish = true;
                                }
                            });
                        }
                    }
                    else
                    {
                        // A full board that is not a win means a unit contains a repeated digit,
                        // so a tip explains why it cannot be submitted.
                        bool isFull = true;
                        for (int j = 0; j < 81; j++)
                        {
                            if (SudokuNowList[j] == 0)
                            {
                                isFull = false;
                                break;
                            }
                        }
                        if (isFull == true)
                        {
                            UIManager.instance.ShowTips(("系统检测某单元存在相同数字，无法提交"), 0,0,0,true);
                        }
                        FinishColorAni();
                    }

                    MusicManager.instance.playEffect("yes");

                    //自动清除候选数，写入数字会把候选数中一样的数字清除，并在撤回记录中记录
                    AutoWipeCandidateLogic(what, ref recall_Step.Recall_Date_List, wrongWrite);
                }
                else
                {
                    // Outside the training check path, isInputError runs first. Candidates are
                    // wiped, and the cell's AI row cleared, only when the written digit is not
                    // flagged as an error.
                    isInputError();
                    if (SudokuNowList[now_Select] > 0 && grid_Button[now_Select].isError == false)
                    {
                        AutoWipeCandidateLogic(what, ref recall_Step.Recall_Date_List);

                        //写入实际步骤中的数字后，清除该格子的小九宫格状态
                        for (int h = 0; h < 9; h++)
                        {
                            SudokuNowAICandidate[now_Select, h] = 0;
                        }
                    }
                }

                // Re-selecting the cell refreshes its highlight, and AutoKeyBoard then updates the
                // keyboard.
                onTouchGridButton(now_Select);
                AutoKeyBoard();
            }
        }

        // The step is stamped with the game time and pushed, so undo restores every cell snapshot
        // in it together.
        recall_Step.time = (int)Global_Data.Instance.GameTimeIndex;
        Global_Data.Instance.Recall_Date_Step.Push(recall_Step);

        // Both initializers reset nowAswer to null, so this save runs only after another caller
        // has assigned an answer record.
        if (nowAswer != null)
        {
            nowAswer.data = GetRecall_Data();
            nowAswer.final_data = GetFinal_Data();
            nowAswer.association_data = GetAssociation_Data();
            // The answer is stored in the slot given by its AnswerType and then saved.
            Global_Data.Instance.record_Answer[(int)nowAswer.AnswerType] = nowAswer;
            Global_Data.Instance.SaveAnswerDB(nowAswer);
        }
    }

    /// <summary>
    /// 判断是否点击提交或者确定
    /// </summary>
    /// <returns></returns>
    public bool getSubmit()
    {
        bool isFull = true;//候选数格子如果未选中直接提交，弹窗提示
        // True only when the toggles match exactly: every cell marked 99 must be on and every
        // other cell off. With no 99 cells and nothing toggled, the result is true.
        for (int i = 0; i < 81; i++)
        {
            if (SudokuAnswerList[i] == 99)
            {
                if (toggle_Button[i].toggle.isOn == false)
                {
                    isFull = false;
                    break;
                }
            }
            else if (toggle_Button[i].toggle.isOn == true)
            {
                isFull = false;
                break;
            }
        }

        return isFull;
    }

    /// <summary>
    /// Empty; all setup happens in Awake and in the Initialize_Checkerboard overloads.
    /// </summary>
    void Start()
    {

    }

    void Update()
    {

    }
}
