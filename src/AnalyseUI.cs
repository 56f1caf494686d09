/*
 * Plays back a recorded Sudoku solution as a timed video, with play, pause, step, seek, speed, end
 * panels, scrolling comments (danmu) and a banner ad. A start handler (onAnalyse or
 * onHourAnalyse), reached through the EventCenter listeners added in OnEnable, stores the puzzle
 * and replay JSON, builds the board through InitCheckerboard and resets HandIndex to -1 and
 * TimeIndex to 0. Update then advances TimeIndex by frame time times Speed, and calls
 * TouchUpDown(1, false) once TimeIndex reaches the time of the next entry in
 * Global_Data.Instance.Forward_Date_Step. The step buttons call TouchUpDown directly. Whenever the
 * last step is reached, isHour picks the rating panel (Black2) or the end panel (OverPanel).
 */
using DG.Tweening;
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 分析中重点展示的是思路分析，因此大部分地方都是调用游戏中的代码进行处理，全局棋盘仍是使用游戏中的棋盘类信息
/// </summary>
public class AnalyseUI : BaseUI
{
    /** 左下角信息 **/
    Sudoku_Checkerboard_Analyse sudoku_Checkerboard_Analyse;
    /// <summary>
    /// 标题
    /// </summary>
    private Text Ttile_Name;
    private Button HelpButton;
    /// <summary>
    /// Puzzle JSON from the last start handler. Its "gameInfo" node gives the type, level, order
    /// and strings, and it is kept so onRePlay can restart with the same data.
    /// </summary>
    JsonData LibraryData;
    /// <summary>
    /// Replay JSON from the last start handler. Its "replay" node gives replayInfo, logId and
    /// replayId, which the comment requests send and fetch.
    /// </summary>
    JsonData AnalyseData;
    /// <summary>
    /// Puzzle variant of the current playback. It picks the title, the board setup, whether Share
    /// is shown and whether onShare does anything. It is only assigned for recognised type codes,
    /// so an unknown code keeps the value from the previous run.
    /// </summary>
    AnswerType answerType;
    /// <summary>
    /// 解析时间
    /// </summary>
    private Text AnalyseTime;
    /// <summary>
    /// 解析进度
    /// </summary>
    private Text AnalyseStep;
    /// <summary>
    /// 速度调节按钮
    /// </summary>
    private Button SpeedX;
    /// <summary>
    /// 速度按钮
    /// </summary>
    private Button[] SpeedButton = new Button[4];
    /// <summary>
    /// 播放速度
    /// </summary>
    private int Speed = 1;
    /// <summary>
    /// 视频进度条
    /// </summary>
    private Slider VideoSlider;
    /// <summary>
    /// 播放键
    /// </summary>
    private Toggle PlayToggle;
    /// <summary>
    /// 上一个键
    /// </summary>
    private Button UpButton;
    /// <summary>
    /// 上十个键
    /// </summary>
    private Button UpBigButton;
    /// <summary>
    /// 下一个键
    /// </summary>
    private Button DownButton;
    /// <summary>
    /// 下十个键
    /// </summary>
    private Button BigDownButton;
    /// <summary>
    /// 速度按钮面板
    /// </summary>
    private Transform SpeedKuang;
    /// <summary>
    /// 黑色覆盖物
    /// </summary>
    private GameObject Black;
    /// <summary>
    /// 结束的弹出框
    /// </summary>
    private GameObject OverPanel;
    /// <summary>
    /// 分享按钮
    /// </summary>
    private Button Share;
    /// <summary>
    /// 重玩一次按钮
    /// </summary>
    private Button RePlay;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private Button Close;
    /// <summary>
    /// 当前播放的时间点
    /// </summary>
    private float TimeIndex = 0;
    /// <summary>
    /// 当前播放步骤的索引
    /// </summary>
    private int HandIndex = 0;
    /// <summary>
    /// 当前视频的最大数量帧
    /// </summary>
    private int MaxHand;
    /// <summary>
    /// 清除键
    /// </summary>
    private Button ClearBtn;
    private Section nowSection;

    /// <summary>
    /// 评分面板
    /// </summary>
    private GameObject Black2;
    /// <summary>
    /// 再玩一次按钮
    /// </summary>
    private Button RePlay2;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private Button Close2;
    /// <summary>
    /// 赞按钮
    /// </summary>
    private Button Zan;
    /// <summary>
    /// 踩按钮
    /// </summary>
    private Button Cai;
    /// <summary>
    /// 弹出信息的4个条
    /// </summary>
    private Text[] overtable = new Text[4];

    /// <summary>
    /// Player name shown in the title and on the rating panel, only on the onHourAnalyse path.
    /// </summary>
    [HideInInspector] private string BestName = "";
    /// <summary>
    /// Sent as "tagUserId" with every view, praise and report request in SendZanOrCai.
    /// </summary>
    [HideInInspector] private string tagUserId = "";

    /// <summary>
    /// Shows or hides the comment layer through onToggleValueChanged. It is only made visible on
    /// the onHourAnalyse path or for a daily challenge.
    /// </summary>
    private Toggle openDanmu;
    private Button openSend;
    /// <summary>
    /// Overlay holding the comment input. Opening it pauses playback, and closing it through
    /// Black3Btn or onEndEdit resumes playback.
    /// </summary>
    private GameObject Black3;
    private Button Black3Btn;
    private InputField danmuKuang;
    private Button danmuSend;
    /// <summary>
    /// Parent under which comment prefabs are instantiated and scrolled in Update.
    /// </summary>
    private Transform AllDanmu;
    /// <summary>
    /// Comments for the current replay, filled by GetDanmu and SendDanmu. Each entry keeps its own
    /// spawn state and text object.
    /// </summary>
    private List<DanmuData> DDList = new List<DanmuData> { };
    /// <summary>
    /// 1 when started through onHourAnalyse with aaType 1, set to 0 by onAnalyse. When it is 1,
    /// closing reopens HourRePlay_Panel.
    /// </summary>
    private int AnalyseType;

    void Awake()
    {
        // Sets the UI-framework display settings before anything is looked up. The transparency
        // mode below keeps the UI behind visible.
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        //背景透明模式（使后面的UI界面可见）。
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        // Return button. On Android, when isShanhuBanner is set, the banner is hidden through a
        // call on the current Unity activity; otherwise ADManager disposes it. Then the panel
        // closes, and a playback started with aaType 1 goes back to HourRePlay_Panel with a null
        // HourAnswer broadcast. onClose repeats the same steps.
        RigisterBtnOnClick("Titel/return_Button", (PointerEventData go) =>
        {
            if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

                jo.Call("hideBanner", new object[] { });
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
            CloseUI();
            if (AnalyseType == 1)
            {
                UIManager.instance.ShowUI("HourRePlay_Panel");
                EventCenter.Broadcast<HourAnswer>(eEventType.HOURANSWER_LOOKBUTTON, null);
            }
        });
        Ttile_Name = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();
        HelpButton = UnityHelper.Find(transform, "Titel/HelpButton").GetComponent<Button>();
        sudoku_Checkerboard_Analyse = UnityHelper.Find(transform, "Sudoku_Checkerboard_Analyse").gameObject.AddComponent<Sudoku_Checkerboard_Analyse>();

        /** 以下是视频控制栏的部分 **/
        Black = UnityHelper.Find(transform, "Black").gameObject;
        OverPanel = UnityHelper.Find(transform, "Black/Pop").gameObject;
        AnalyseTime = UnityHelper.Find(transform, "VideoSlider/Time").GetComponent<Text>();
        AnalyseStep = UnityHelper.Find(transform, "VideoSlider/Hand").GetComponent<Text>();
        SpeedX = UnityHelper.Find(transform, "VideoSlider/SpeedButton").GetComponent<Button>();
        // Pauses playback, shows the dark cover and slides the speed panel up to y 0 over half a
        // second. OnClickSpeedButton slides it back to -675.
        SpeedX.onClick.AddListener(() =>
        {
            PlayToggle.isOn = false;
            Black.SetActive(true);
            SpeedKuang.transform.DOMoveY(0, 0.5f);
        });

        VideoSlider = UnityHelper.Find(transform, "VideoSlider").GetComponent<Slider>();
        PlayToggle = UnityHelper.Find(transform, "All/PlayToggle").GetComponent<Toggle>();

        UpButton = UnityHelper.Find(transform, "All/UpButton").GetComponent<Button>();
        // All four step buttons pass isPause true, so stepping pauses playback and resets the
        // comments to replay from the new position.
        UpButton.onClick.AddListener(() =>
        {
            TouchUpDown(-1, true);
        });
        UpBigButton = UnityHelper.Find(transform, "All/BigUpButton").GetComponent<Button>();
        UpBigButton.onClick.AddListener(() =>
        {
            TouchBigUpDown(-1, 10, true);
        });
        DownButton = UnityHelper.Find(transform, "All/DownButton").GetComponent<Button>();
        DownButton.onClick.AddListener(() =>
        {
            TouchUpDown(1, true);
        });
        BigDownButton = UnityHelper.Find(transform, "All/BigDownButton").GetComponent<Button>();
        BigDownButton.onClick.AddListener(() =>
        {
            TouchBigUpDown(1, 10, true);
        });
        SpeedKuang = UnityHelper.Find(transform, "Black/Speed_Kuang");
        // Speed buttons are children 1 to 4 of the panel. The loop copies i into index so each
        // listener keeps its own value instead of the shared loop variable, which would be 4 by
        // the time any button is clicked.
        for (int i = 0; i < 4; i++)
        {
            SpeedButton[i] = SpeedKuang.GetChild(i + 1).GetComponent<Button>();
            int index = i;
            SpeedButton[i].onClick.AddListener(() =>
            {
                OnClickSpeedButton(index);
            });
        }

        /** 以下是视频结束后的弹框部分 **/
        Share = UnityHelper.Find(Black.transform, "Pop/All/Share").GetComponent<Button>();
        Share.onClick.AddListener(onShare);
        RePlay = UnityHelper.Find(Black.transform, "Pop/All/RePlay").GetComponent<Button>();
        RePlay.onClick.AddListener(onRePlay);
        Close = UnityHelper.Find(Black.transform, "Pop/All/Close").GetComponent<Button>();
        Close.onClick.AddListener(onClose);

        /** 以下是清楚按钮部分 **/
        ClearBtn = UnityHelper.Find(transform, "ClearBtn").GetComponent<Button>();
        // Passing -1 to onTouchGridButton is the only call here that does not use a recorded cell
        // position.
        ClearBtn.onClick.AddListener(() =>
        {
            sudoku_Checkerboard_Analyse.onTouchGridButton(-1);
        });

        Black2 = UnityHelper.Find(transform, "Black2").gameObject;
        RePlay2 = UnityHelper.Find(transform, "Black2/Pop/All/RePlay").GetComponent<Button>();
        RePlay2.onClick.AddListener(onRePlay);
        Close2 = UnityHelper.Find(transform, "Black2/Pop/All/Close").GetComponent<Button>();
        Close2.onClick.AddListener(onClose);
        Zan = UnityHelper.Find(transform, "Black2/Pop/zanBtn").GetComponent<Button>();
        // Type codes for SendZanOrCai: 1 toggles praise, 2 reports. 0, the view record, is sent
        // from onHourAnalyse.
        Zan.onClick.AddListener(() =>
        {
            SendZanOrCai(1);
        });
        Cai = UnityHelper.Find(transform, "Black2/Pop/caiBtn").GetComponent<Button>();
        Cai.onClick.AddListener(() =>
        {
            SendZanOrCai(2);
        });
        // The four result lines are children named "0" to "3" under Black2/Pop. The
        // end-of-playback code fills them in that order.
        for (int i = 0; i < 4; i++)
        {
            overtable[i] = UnityHelper.Find(transform, "Black2/Pop/" + i).GetComponent<Text>();
        }


        openDanmu = UnityHelper.Find(transform, "danmu/ToggleOnOff").GetComponent<Toggle>();
        openDanmu.onValueChanged.AddListener(onToggleValueChanged);
        openSend = UnityHelper.Find(transform, "danmu/inputdanmu").GetComponent<Button>();
        // Opens the comment overlay. Black3 and danmuKuang are assigned further down in Awake,
        // which works because this lambda reads the fields only when clicked.
        openSend.onClick.AddListener(() =>
        {
            PlayToggle.isOn = false;
            Black3.SetActive(true);
            danmuKuang.text = "";
            danmuKuang.ActivateInputField();
        });
        Black3 = UnityHelper.Find(transform, "Black3/").gameObject;
        Black3Btn = UnityHelper.Find(transform, "Black3/Black3Btn").GetComponent<Button>();
        Black3Btn.onClick.AddListener(() =>
        {
            PlayToggle.isOn = true;
            Black3.SetActive(false);
        });
        danmuKuang = UnityHelper.Find(transform, "Black3/Pop/InputField").GetComponent<InputField>();
        CheckNameLengthScript cls = danmuKuang.gameObject.AddComponent<CheckNameLengthScript>();
        cls.input = danmuKuang;
        // CheckNameLengthScript checks every edit through Check(str).
        cls.input.onValueChanged.AddListener((string str) =>
        {
            cls.Check(str);
        });
        // Ending the edit also resumes playback and calls SendDanmu. An empty text is then ignored
        // by SendDanmu.
        cls.input.onEndEdit.AddListener((string str) =>
        {
            PlayToggle.isOn = true;
            Black3.SetActive(false);
            SendDanmu();
        });
        danmuSend = UnityHelper.Find(transform, "Black3/Pop/Send").GetComponent<Button>();
        danmuSend.onClick.AddListener(SendDanmu);

        AllDanmu = UnityHelper.Find(transform, "DanmuPanel");
    }
    /// <summary>
    /// Shows or hides the whole comment layer. Comments keep being spawned and moved in Update even
    /// while it is hidden.
    /// </summary>
    private void onToggleValueChanged(bool value)
    {
        if (value)
        {
            AllDanmu.gameObject.SetActive(true);
        }
        else
        {
            AllDanmu.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// An empty input returns early, leaving the overlay open and playback paused. Otherwise the
    /// comment is added to DDList at the current TimeIndex so it appears without a refetch, then
    /// posted with its time in whole milliseconds; for example, 12.3456 s becomes 12345. The reply
    /// is only logged, and the local entry stays whether or not the request succeeds.
    /// </summary>
    private void SendDanmu()
    {
        if (string.IsNullOrEmpty(danmuKuang.text))
        {
            return;
        }
        else
        {
            PlayToggle.isOn = true;
            Black3.SetActive(false);
            DanmuData danmu = new DanmuData();
            danmu.text = danmuKuang.text;
            danmu.time = TimeIndex;
            DDList.Add(danmu);
            Dictionary<string, object> d = new Dictionary<string, object>();
            d.Add("logId", AnalyseData["replay"]["logId"].ToString());
            d.Add("replayId", AnalyseData["replay"]["replayId"].ToString());
            d.Add("time", (int)(TimeIndex * 1000));
            d.Add("discuss", danmuKuang.text);
            AnswerService.saveGameReplayDiscuss(this, d, (obj) =>
            {
                if (CommonUtil.getStatus(obj) == "success")
                {
                    Debuger.Log((obj as JsonData).ToJson());
                }
            });
        }
    }
    /// <summary>
    /// Builds one appraisal request for the current library and tagUserId. Type 0 records a view.
    /// Type 1 sends praise true when Global_Data.Instance.ZanBtn is 0 and false otherwise, which
    /// makes the button a toggle. Type 2 sends a report only while CaiBtn is 0; otherwise it shows
    /// a tip and returns without a request.
    /// </summary>
    private void SendZanOrCai(int Type)
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("libraryId", LibraryData["gameInfo"]["libraryId"]);
        d.Add("tagUserId", tagUserId);
        if (Type == 0)
        {
            d.Add("view", true);
        }
        else if (Type == 1)
        {
            if (Global_Data.Instance.ZanBtn == 0)
            {
                d.Add("praise", true);
            }
            else
            {
                d.Add("praise", false);
            }
        }
        else if (Type == 2)
        {
            if (Global_Data.Instance.CaiBtn == 0)
            {
                d.Add("report", true);
            }
            else
            {
                UIManager.instance.ShowTips("不能取消举报");
                return;
            }
        }
        // The flags and button looks change only after a "success" status, so a failed request
        // leaves the old state. For Type 0, the callback changes nothing.
        AnswerService.addAppraise(this, d, (obj) =>
        {
            if (CommonUtil.getStatus(obj) == "success")
            {
                if (Type != 0)
                {
                    if (Type == 1)
                    {
                        if (Global_Data.Instance.ZanBtn == 0)
                        {
                            Global_Data.Instance.ZanBtn = 1;
                            UIManager.instance.ShowTips("点赞数+1");
                            Zan.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                            Zan.transform.GetChild(0).GetComponent<Text>().text = "已点赞";
                        }
                        else
                        {
                            Global_Data.Instance.ZanBtn = 0;
                            UIManager.instance.ShowTips("取消点赞");
                            Zan.image.color = Color_Table.GetColor("#5A9DFF");
                            Zan.transform.GetChild(0).GetComponent<Text>().text = "赞一下";
                        }
                    }
                    else if (Type == 2)
                    {
                        if (Global_Data.Instance.CaiBtn == 0)
                        {
                            Global_Data.Instance.CaiBtn = 1;
                            UIManager.instance.ShowTips("举报数+1");
                            Cai.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                            Cai.transform.GetChild(0).GetComponent<Text>().text = "已举报";
                        }
                        else
                        {
                            Global_Data.Instance.CaiBtn = 0;
                            UIManager.instance.ShowTips("取消举报");
                            Cai.image.color = Color_Table.GetColor("#5A9DFF");
                            Cai.transform.GetChild(0).GetComponent<Text>().text = "举报";
                        }
                    }
                }
            }
        });
    }
    /// <summary>
    /// Sets the shared Color_Table palette and the skin-change flag each time the panel is shown,
    /// so the board draws with these colours. It also registers the two start handlers.
    /// </summary>
    private void OnEnable()
    {
        Global_Data.Instance.SkinTypeChange = true;
        Debug.Log("设置颜色值");
        Color_Table.DEFAULT = "#FFFFFF";
        Color_Table.PITCH_ON = "#66b1ff";
        Color_Table.PITCH_ON_NEXT = "#d1eeff";
        Color_Table.PITCH_ALIKE = "#81cdf8";
        Color_Table.PITCH_ERROR = "#ff6775";
        Color_Table.SMALL_LINE = "#5F5F5F";
        Color_Table.BIG_LINE = "#434343";
        Color_Table.TEXT_CORRECT = "#0000FF";
        Color_Table.CANDIDATE_NORMAL = "#000000";
        Color_Table.TEXT_ANSWER = "#646e7b";
        Color_Table.TEXT_CCCCC = "#fc7101";
        EventCenter.AddListener<JsonData, JsonData>(eEventType.SEND_ANALYSE_DATA, onAnalyse);
        EventCenter.AddListener<JsonData, JsonData, string, string, int>(eEventType.HOURANSWER_REPLAY, onHourAnalyse);
    }
    /// <summary>
    /// Removing the listeners here means the start events are only handled while the panel is
    /// active. It also stops a second registration on the next OnEnable.
    /// </summary>
    private void OnDisable()
    {
        EventCenter.RemoveListener<JsonData, JsonData>(eEventType.SEND_ANALYSE_DATA, onAnalyse);
        EventCenter.RemoveListener<JsonData, JsonData, string, string, int>(eEventType.HOURANSWER_REPLAY, onHourAnalyse);
    }
    /// <summary>
    /// 选择播放速度
    /// </summary>
    /// <param name="what">按钮的0-3索引</param>
    private void OnClickSpeedButton(int what)
    {
        // Maps button index to the multiplier applied to Time.deltaTime in Update: 0→1, 1→2, 2→5,
        // 3→10. For example, at X5 a 0.02 s frame advances TimeIndex by 0.1 s. Any other index
        // keeps the current speed but still closes the panel.
        switch (what)
        {
            case 0:
                Speed = 1;
                SpeedX.transform.GetComponent<Text>().text = "X1";
                break;
            case 1:
                Speed = 2;
                SpeedX.transform.GetComponent<Text>().text = "X2";
                break;
            case 2:
                Speed = 5;
                SpeedX.transform.GetComponent<Text>().text = "X5";
                break;
            case 3:
                Speed = 10;
                SpeedX.transform.GetComponent<Text>().text = "X10";
                break;
            default:
                break;
        }
        // The cover is hidden only when the slide-out tween completes, so it keeps blocking input
        // during the animation.
        SpeedKuang.transform.DOMoveY(-675, 0.5f).OnComplete(() =>
        {
            Black.SetActive(false);
        });
    }
    /// <summary>
    /// 分享的过程
    /// </summary>
    private void onShare()
    {
        // Sharing works only for these answer types; for any other type, the button does nothing.
        // It sends the answer type, the board's Info and the time of the last recorded step.
        if (answerType == 0
            || answerType == AnswerType.NORMAL_LEVEL
            || answerType == AnswerType.DAILY_CHALLENGE)
        {
            UIManager.instance.ShowUI("ShareUI");
            EventCenter.Broadcast(eEventType.SHARE, answerType, sudoku_Checkerboard_Analyse.Info, Global_Data.Instance.Forward_Date_Step[Global_Data.Instance.Forward_Date_Step.Count - 1].time);
        }
    }
    /// <summary>
    /// Closes every overlay and reruns the handler that started this playback with the stored JSON.
    /// That resets the step and clock, rebuilds the board and refetches the comments; on the isHour
    /// path, it also sends another view record.
    /// </summary>
    private void onRePlay()
    {
        Black.SetActive(false);
        OverPanel.SetActive(false);
        Black2.SetActive(false);
        if (isHour)
        {
            onHourAnalyse(LibraryData, AnalyseData, BestName, tagUserId, AnalyseType);
        }
        else
        {
            onAnalyse(LibraryData, AnalyseData);
        }
    }
    /// <summary>
    /// Same close sequence as the return button. The Android Escape key reaches it from Update.
    /// </summary>
    private void onClose()
    {
        Black.SetActive(false);
        OverPanel.SetActive(false);
        Black2.SetActive(false);

        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("hideBanner", new object[] { });
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }
        CloseUI();
        if (AnalyseType == 1)
        {
            UIManager.instance.ShowUI("HourRePlay_Panel");
            EventCenter.Broadcast<HourAnswer>(eEventType.HOURANSWER_LOOKBUTTON, null);
        }
    }
    /// <summary>
    /// True after onHourAnalyse and false after onAnalyse. It picks the rating panel or the end
    /// panel, and which handler onRePlay calls.
    /// </summary>
    private bool isHour = false;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing advances while PlayToggle is off, because every pause path works by turning the
        // toggle off. Child 0/0 of the toggle is the icon shown only while paused.
        if (PlayToggle.isOn)
        {
            //当正在播放的时候暂停显示为暂停按钮，当暂停的时候变成播放按钮
            if (PlayToggle.transform.GetChild(0).GetChild(0).gameObject.activeSelf)
            {
                PlayToggle.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            }
            // isCreate tracks each comment: 0 is waiting, 1 is scrolling and 2 is finished. A
            // comment starts only while TimeIndex is within 2 s after its time. For example, time
            // 30 starts between 30 and 32, so a comment whose window is skipped by a seek stays
            // waiting.
            for (int i = 0; i < DDList.Count; i++)
            {
                if (TimeIndex >= DDList[i].time
                    && TimeIndex <= DDList[i].time + 2
                    && DDList[i].isCreate == 0)
                {
                    DDList[i].isCreate = 1;
                    if (DDList[i].dt == null)
                    {
                        // The first start instantiates the prefab and measures the text width. A
                        // later start reuses the object and only moves it back to x 540 with a new
                        // height. Random.Range with ints excludes 720, so y is from -300 to 719.
                        DDList[i].dt = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Danmu"), AllDanmu).AddComponent<DanmuText>();
                        DDList[i].dt.text.text = DDList[i].text;
                        DDList[i].dt.textLong = DDList[i].dt.text.preferredWidth;
                        DDList[i].dt.transform.localPosition = new Vector3(540, UnityEngine.Random.Range(-300, 720), 0);
                    }
                    else
                    {
                        DDList[i].dt.transform.localPosition = new Vector3(540, UnityEngine.Random.Range(-300, 720), 0);
                    }
                }
                if (DDList[i].dt != null && DDList[i].isCreate == 1)
                {
                    // Comments move left at 270 units per second of real time, whatever Speed is.
                    // They stop once x is past -540 minus the text width, so the whole text has
                    // left. For example, a width of 200 travels from 540 to -740, which is 1280
                    // units or about 4.7 s.
                    if (DDList[i].dt.transform.localPosition.x > -540 - DDList[i].dt.textLong)
                    {
                        DDList[i].dt.transform.localPosition -= new Vector3(Time.deltaTime * 540 * 0.5f, 0, 0);
                    }
                    else
                    {
                        DDList[i].isCreate = 2;
                    }
                }
            }
            //当视频播放完的时候结束视频
            if (HandIndex >= MaxHand - 1)
            {
                PlayToggle.isOn = false;
                if (isHour)
                {
                    Black2.SetActive(true);
                    overtable[0].text = "用户昵称            " + BestName;
                    overtable[1].text = "本局用时            " + AnalyseTime.text;
                    overtable[2].text = "本局步数            " + (HandIndex + 1) + "手";
                    overtable[3].text = "平均每步用时     " + (TimeIndex / (HandIndex + 1)).ToString("0.#") + "秒";
                    if (Global_Data.Instance.ZanBtn == 0)
                    {
                        Zan.image.color = Color_Table.GetColor("#5A9DFF");
                        Zan.transform.GetChild(0).GetComponent<Text>().text = "赞一下";
                    }
                    else
                    {
                        Zan.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        Zan.transform.GetChild(0).GetComponent<Text>().text = "已点赞";
                    }
                    if (Global_Data.Instance.CaiBtn == 0)
                    {
                        Cai.image.color = Color_Table.GetColor("#5A9DFF");
                        Cai.transform.GetChild(0).GetComponent<Text>().text = "举报";
                    }
                    else
                    {
                        Cai.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        Cai.transform.GetChild(0).GetComponent<Text>().text = "已举报";
                    }
                    Share.gameObject.SetActive(false);
                }
                else
                {
                    Black.SetActive(true);
                    OverPanel.SetActive(true);
                    // For these variant and daily-challenge types, Share is hidden on the end
                    // panel.
                    if (answerType == AnswerType.SPECIAL_DIAGONAL
                        || answerType == AnswerType.SPECIAL_FOUR
                        || answerType == AnswerType.SPECIAL_PARITY
                        || answerType == AnswerType.SPECIAL_KILLER
                        || answerType == AnswerType.SPECIAL_SIX
                        || answerType == AnswerType.DAILY_CHALLENGE)
                    {
                        Share.gameObject.SetActive(false);
                    }
                    else
                    {
                        Share.gameObject.SetActive(true);
                    }
                }
                // Returning skips the clock update, so TimeIndex stays at the end time.
                return;
            }
            else
            {
                // Clock example: TimeIndex 75.6 gives minutes 1 and seconds 15, shown as "01:15".
                TimeIndex += Time.deltaTime * Speed;
                AnalyseTime.text = ((int)(TimeIndex / 60)).ToString().PadLeft(2, '0') + ":" + ((int)(TimeIndex) % 60).ToString().PadLeft(2, '0');
                // HandIndex + 1 is the next step to play, because HandIndex -1 means no step drawn
                // yet. The end check above keeps this index within the list.
                float stepTime = Global_Data.Instance.Forward_Date_Step[HandIndex + 1].time;
                //为解决上一个操作和上上个操作重合的问题
                if (stepTime == 0)
                {
                    stepTime += 0.2f;
                }
                // At most one step is played per frame. At high speed, several overdue steps play
                // on following frames, and each TouchUpDown call sets TimeIndex back to the drawn
                // step's time.
                if (TimeIndex >= stepTime)
                {
                    TouchUpDown(1, false);
                    // Checked again right after stepping, so the end panel opens in the same frame
                    // as the last step.
                    if (HandIndex >= MaxHand - 1)
                    {
                        PlayToggle.isOn = false;
                        if (isHour)
                        {
                            Black2.SetActive(true);
                            overtable[0].text = "用户昵称            " + BestName;
                            overtable[1].text = "本局用时            " + AnalyseTime.text;
                            overtable[2].text = "本局步数            " + (HandIndex + 1) + "手";
                            overtable[3].text = "平均每步用时     " + (TimeIndex / (HandIndex + 1)).ToString("0.#") + "秒";
                            if (Global_Data.Instance.ZanBtn == 0)
                            {
                                Zan.image.color = Color_Table.GetColor("#5A9DFF");
                                Zan.transform.GetChild(0).GetComponent<Text>().text = "赞一下";
                            }
                            else
                            {
                                Zan.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                                Zan.transform.GetChild(0).GetComponent<Text>().text = "已点赞";
                            }
                            if (Global_Data.Instance.CaiBtn == 0)
                            {
                                Cai.image.color = Color_Table.GetColor("#5A9DFF");
                                Cai.transform.GetChild(0).GetComponent<Text>().text = "举报";
                            }
                            else
                            {
                                Cai.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                                Cai.transform.GetChild(0).GetComponent<Text>().text = "已举报";
                            }
                            Share.gameObject.SetActive(false);
                        }
                        else
                        {
                            Black.SetActive(true);
                            OverPanel.SetActive(true);
                            if (answerType == AnswerType.SPECIAL_DIAGONAL
                        || answerType == AnswerType.SPECIAL_FOUR
                        || answerType == AnswerType.SPECIAL_PARITY
                        || answerType == AnswerType.SPECIAL_KILLER
                        || answerType == AnswerType.SPECIAL_SIX
                        || answerType == AnswerType.DAILY_CHALLENGE)
                            {
                                Share.gameObject.SetActive(false);
                            }
                            else
                            {
                                Share.gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (!PlayToggle.transform.GetChild(0).GetChild(0).gameObject.activeSelf)
            {
                PlayToggle.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            }
        }
        // canShowBanner is a one-shot flag: the banner is shown once, then the flag is cleared.
        // While a banner is showing, renderTime adds up frame time and the banner is refreshed
        // every RePlayTime seconds.
        if (ADManager.Instance.canShowBanner)
        {
            Debuger.Log("加载完毕，调用banner广告");
            ADManager.Instance.canShowBanner = false;

            ADManager.Instance.ShowExpressBannerAd((i) =>
            {
            });

        }
        //检查广告状态
        if (ADManager.Instance.isShowing)
        {
            ADManager.Instance.renderTime += Time.deltaTime;
            if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime)
            {
                ADManager.Instance.renderTime = 0;
                //刷新
                ADManager.Instance.RePlayBanner();
            }
        }
        // On Android, the back key closes the panel the same way as the Close buttons.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                onClose();
            }
        }
    }
    /// <summary>
    /// 通过Up和Down跳转分析上一个步骤或下一个步骤
    /// </summary>
    /// <param name="direction">-1表示向上(Up)，1表示向下(Down)</param>
    /// <param name="isPause">是否暂停播放</param>
    private void TouchBigUpDown(int direction, int Num, bool isPause)
    {
        // Repeats a single step Num times. Each call redraws through DrawOne and is clamped on its
        // own. For example, from HandIndex 3 with direction -1 and Num 10, four calls reach -1 and
        // the other six change nothing. At the last step, each extra call shows the end panel
        // again.
        for (int i = 0; i < Num; i++)
        {
            TouchUpDown(direction, isPause);
        }
    }

    /// <summary>
    /// HandIndex stays in -1..MaxHand-1, where -1 is the empty starting board. The old value is
    /// kept in Hand to detect a step clamped at either end.
    /// </summary>
    private void TouchUpDown(int direction, bool isPause)
    {
        if (isPause)
        {
            PlayToggle.isOn = false;
        }
        int Hand = HandIndex;
        HandIndex += direction;
        if (HandIndex < -1)
        {
            HandIndex = -1;
        }
        else if (HandIndex >= MaxHand)
        {
            HandIndex = MaxHand - 1;
        }
        // An unchanged index means a boundary was hit. At the last step, the end panel for the
        // current mode opens again; for example, pressing Down at the end reopens it. At -1, the
        // call just returns.
        if (Hand == HandIndex)
        {
            //当已经视频播放完的时候结束视频
            if (HandIndex == MaxHand - 1)
            {
                if (isHour)
                {
                    Black2.SetActive(true);
                    overtable[0].text = "用户昵称            " + BestName;
                    overtable[1].text = "本局用时            " + AnalyseTime.text;
                    overtable[2].text = "本局步数            " + (HandIndex + 1) + "手";
                    overtable[3].text = "平均每步用时     " + (TimeIndex / (HandIndex + 1)).ToString("0.#") + "秒";
                    if (Global_Data.Instance.ZanBtn == 0)
                    {
                        Zan.image.color = Color_Table.GetColor("#5A9DFF");
                        Zan.transform.GetChild(0).GetComponent<Text>().text = "赞一下";
                    }
                    else
                    {
                        Zan.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        Zan.transform.GetChild(0).GetComponent<Text>().text = "已点赞";
                    }
                    if (Global_Data.Instance.CaiBtn == 0)
                    {
                        Cai.image.color = Color_Table.GetColor("#5A9DFF");
                        Cai.transform.GetChild(0).GetComponent<Text>().text = "举报";
                    }
                    else
                    {
                        Cai.image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                        Cai.transform.GetChild(0).GetComponent<Text>().text = "已举报";
                    }
                    Share.gameObject.SetActive(false);
                }
                else
                {
                    Black.SetActive(true);
                    OverPanel.SetActive(true);
                    if (answerType == AnswerType.SPECIAL_DIAGONAL
                        || answerType == AnswerType.SPECIAL_FOUR
                        || answerType == AnswerType.SPECIAL_PARITY
                        || answerType == AnswerType.SPECIAL_KILLER
                        || answerType == AnswerType.SPECIAL_SIX
                        || answerType == AnswerType.DAILY_CHALLENGE)
                    {
                        Share.gameObject.SetActive(false);
                    }
                    else
                    {
                        Share.gameObject.SetActive(true);
                    }
                }
            }
            return;
        }
        // The slider runs 0..MaxHand, so HandIndex + 1 is the count of drawn steps.
        VideoSlider.value = HandIndex + 1;
        // The clock is set to the value DrawOne returns for the reached step, so a seek jumps the
        // time to that step. The second argument tells DrawOne whether the move was forward.
        TimeIndex = sudoku_Checkerboard_Analyse.DrawOne(HandIndex, (direction > 0));
        // When a step remains, the cell of the next step's first record is highlighted. This
        // matches the start handlers, which highlight step 0.
        if (HandIndex < MaxHand - 1)
        {
            Recall_Step info = Global_Data.Instance.Forward_Date_Step[HandIndex + 1];
            sudoku_Checkerboard_Analyse.onTouchGridButton(info.Recall_Date_List[0].where);
        }
        AnalyseTime.text = ((int)(TimeIndex / 60)).ToString().PadLeft(2, '0') + ":" + ((int)(TimeIndex) % 60).ToString().PadLeft(2, '0');
        AnalyseStep.text = "（" + (HandIndex + 1) + "手）";
        // Back at the empty board, the clock is forced to zero whatever DrawOne returned.
        if (HandIndex == -1)
        {
            AnalyseTime.text = "00:00";
            TimeIndex = 0;
        }
        // Only user-driven steps reset the comments: every entry goes back to waiting and to x
        // 540, keeping its height. Those whose window covers the new time then replay. Steps from
        // Update pass false, so comments already scrolling continue.
        if (isPause)
        {
            for (int i = 0; i < DDList.Count; i++)
            {
                Debuger.Log("触发从新来过弹幕");
                DDList[i].isCreate = 0;
                if (DDList[i].dt != null)
                {
                    DDList[i].dt.transform.localPosition = new Vector3(540, DDList[i].dt.transform.localPosition.y, 0);
                }
            }
        }
    }

    /// <summary>
    /// 视频开始
    /// </summary>
    private void onHourAnalyse(JsonData librarydata, JsonData analysedata, string Name, string TagUserId, int aaType)
    {
        // The banner is loaded only for non-VIP users when haveOutBannerTime is false, and its
        // argument depends on screen shape. 1080×1920 gives (1920-80)/1080 ≈ 1.70, so 40.
        // 1080×2160 gives 2.0, so 60. 1080×2340 gives about 2.17, so 0.
        DateTime outTime;
        if (!Global_Data.Instance.getUserisVIP()
            && !Global_Data.Instance.haveOutBannerTime(out outTime))
        {
            if (((float)(Screen.height - 80) / (float)Screen.width) <= 1.77777778f)
            {
                ADManager.Instance.LoadExpressBannerAd(40);
            }
            else if (((float)(Screen.height)) / (float)Screen.width < 2.09259259f)
            {
                ADManager.Instance.LoadExpressBannerAd(60);
            }
            else
            {
                ADManager.Instance.LoadExpressBannerAd(0);
            }
        }
        // Comments are always available on this path. The layer follows the toggle's current
        // state.
        AnalyseType = aaType;
        openDanmu.gameObject.SetActive(true);
        openSend.gameObject.SetActive(true);
        if (openDanmu.isOn)
        {
            AllDanmu.gameObject.SetActive(true);
        }
        else
        {
            AllDanmu.gameObject.SetActive(false);
        }
        isHour = true;
        this.BestName = Name;
        LibraryData = librarydata;
        AnalyseData = analysedata;
        tagUserId = TagUserId;

        // Records a view for this library and tagUserId as soon as playback is set up.
        SendZanOrCai(0);

        // gameType codes map to variants: 1, 9 and 23 to 27. Any other code leaves answerType from
        // the previous run.
        if (int.Parse(librarydata["gameInfo"]["gameType"].ToString()) == 1)
        {
            answerType = AnswerType.NORMAL_LEVEL;
        }
        else if (int.Parse(librarydata["gameInfo"]["gameType"].ToString()) == 9)
        {
            answerType = AnswerType.SPECIAL_FOUR;
        }
        else if (int.Parse(librarydata["gameInfo"]["gameType"].ToString()) == 23)
        {
            answerType = AnswerType.SPECIAL_DIAGONAL;
        }
        else if (int.Parse(librarydata["gameInfo"]["gameType"].ToString()) == 24)
        {
            answerType = AnswerType.SPECIAL_PARITY;
        }
        else if (int.Parse(librarydata["gameInfo"]["gameType"].ToString()) == 25)
        {
            answerType = AnswerType.SPECIAL_KILLER;
        }
        else if (int.Parse(librarydata["gameInfo"]["gameType"].ToString()) == 26)
        {
            answerType = AnswerType.SPECIAL_GREATERTHAN;
        }
        else if (int.Parse(librarydata["gameInfo"]["gameType"].ToString()) == 27)
        {
            answerType = AnswerType.SPECIAL_SIX;
        }
        if (answerType == AnswerType.DAILY_CHALLENGE)
        {
            Ttile_Name.text = "每日挑战";
        }
        else
        {
            // Title example: level 2, order 5 and name "A" gives DifficultyName[1] + "：05-A". The
            // level is 1-based in the JSON, so it is reduced by one before indexing.
            Ttile_Name.text = Global_Data.Instance.DifficultyName[int.Parse(librarydata["gameInfo"]["level"].ToString()) - 1] + "：" + librarydata["gameInfo"]["order"].ToString().PadLeft(2, '0') + "-" + Name;
        }
        // Resets the playback state before the board is built, so Update starts from the empty
        // board at speed 1.
        PlayToggle.isOn = true;
        Speed = 1;
        SpeedX.transform.GetComponent<Text>().text = "X1";
        TimeIndex = 0;
        HandIndex = -1;
        AnalyseTime.text = "00:00";
        AnalyseStep.text = "（" + (HandIndex + 1) + "手）";
        string sudokuAnswer = librarydata["gameInfo"]["sudokuAnswer"].ToString();
        string sudokuInfo = librarydata["gameInfo"]["sudokuInfo"].ToString();
        string replayInfo = analysedata["replay"]["replayInfo"].ToString();
        // MaxHand is the step count returned for the given answer, puzzle and replay strings. The
        // slider and every bounds check in TouchUpDown depend on it.
        MaxHand = sudoku_Checkerboard_Analyse.InitCheckerboard(sudokuAnswer, sudokuInfo, replayInfo, answerType);
        VideoSlider.minValue = 0;
        VideoSlider.maxValue = MaxHand;
        VideoSlider.value = HandIndex + 1;
        // Highlights the cell of step 0's first record, the first move to be played.
        // Forward_Date_Step is read only after InitCheckerboard here.
        Recall_Step info = Global_Data.Instance.Forward_Date_Step[0];
        sudoku_Checkerboard_Analyse.onTouchGridButton(info.Recall_Date_List[0].where);

        Debuger.Log(Global_Data.Instance.Forward_Date_Step[Global_Data.Instance.Forward_Date_Step.Count - 1].time);
        // Comments are requested from 0 up to the last step's time in milliseconds, which covers
        // the whole replay.
        GetDanmu(0, Global_Data.Instance.Forward_Date_Step[Global_Data.Instance.Forward_Date_Step.Count - 1].time * 1000);
    }
    /// <summary>
    /// 获取弹幕的方法
    /// </summary>
    private void GetDanmu(int begin, int end)
    {
        // Existing comment objects are destroyed and the list is emptied before the request. A
        // replay therefore does not keep doubles, and no comments are shown until the reply
        // arrives.
        for (int i = 0; i < DDList.Count; i++)
        {
            if (DDList[i].dt != null)
            {
                Destroy(DDList[i].dt.gameObject);
            }
        }
        DDList.Clear();
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("replayId", AnalyseData["replay"]["replayId"].ToString());
        d.Add("begin", begin);
        d.Add("end", end);
        AnswerService.getGameReplayDiscuss(this, d, (obj) =>
        {
            // Entries are appended only on a "success" status, with the server time converted from
            // milliseconds to seconds; for example, 12500 becomes 12.5. They may arrive after
            // playback has begun, and Update handles them from then on.
            if (CommonUtil.getStatus(obj) == "success")
            {
                var returnData = obj as JsonData;
                Debuger.Log(returnData.ToJson());
                for (int i = 0; i < returnData["discuss"].Count; i++)
                {
                    DanmuData danmu = new DanmuData();
                    danmu.text = returnData["discuss"][i]["discuss"].ToString();
                    danmu.time = float.Parse(returnData["discuss"][i]["time"].ToString()) / 1000;
                    DDList.Add(danmu);
                }
            }
        });
    }
    /// <summary>
    /// 视频解析
    /// </summary>
    private void onAnalyse(JsonData librarydata, JsonData analysedata)
    {
        DateTime outTime;
        if (!Global_Data.Instance.getUserisVIP()
            && !Global_Data.Instance.haveOutBannerTime(out outTime))
        {
            if (((float)(Screen.height - 80) / (float)Screen.width) <= 1.77777778f)
            {
                ADManager.Instance.LoadExpressBannerAd(40);
            }
            else if (((float)(Screen.height)) / (float)Screen.width < 2.09259259f)
            {
                ADManager.Instance.LoadExpressBannerAd(60);
            }
            else
            {
                ADManager.Instance.LoadExpressBannerAd(0);
            }
        }
        // 0 means closing does not return to HourRePlay_Panel. The comment controls start hidden
        // and are shown again only for a daily challenge.
        AnalyseType = 0;
        Debuger.Log(librarydata.ToJson());
        Debuger.Log(analysedata.ToJson());
        openDanmu.gameObject.SetActive(false);
        openSend.gameObject.SetActive(false);
        AllDanmu.gameObject.SetActive(false);
        isHour = false;
        LibraryData = librarydata;
        AnalyseData = analysedata;
        // The type code minus one is used as the AnswerType value. The one exception is code 10,
        // which maps to SPECIAL_SIX instead of casting 9.
        if (int.Parse(librarydata["gameInfo"]["type"].ToString()) - 1 == 9)
        {
            answerType = AnswerType.SPECIAL_SIX;
        }
        else
        {
            answerType = (AnswerType)(int.Parse(librarydata["gameInfo"]["type"].ToString()) - 1);
        }
        if (answerType == AnswerType.DAILY_CHALLENGE)
        {
            openDanmu.gameObject.SetActive(true);
            openSend.gameObject.SetActive(true);
            if (openDanmu.isOn)
            {
                AllDanmu.gameObject.SetActive(true);
            }
            else
            {
                AllDanmu.gameObject.SetActive(false);
            }
            Ttile_Name.text = "每日挑战";
        }
        else
        {
            // Same title format as onHourAnalyse, without the player name.
            Ttile_Name.text = Global_Data.Instance.DifficultyName[int.Parse(librarydata["gameInfo"]["level"].ToString()) - 1] + "：" + librarydata["gameInfo"]["order"].ToString().PadLeft(2, '0');
        }
        PlayToggle.isOn = true;
        Speed = 1;
        SpeedX.transform.GetComponent<Text>().text = "X1";
        TimeIndex = 0;
        HandIndex = -1;
        AnalyseTime.text = "00:00";
        AnalyseStep.text = "（" + (HandIndex + 1) + "手）";
        string sudokuAnswer = librarydata["gameInfo"]["sudokuAnswer"].ToString();
        string sudokuInfo = librarydata["gameInfo"]["sudokuInfo"].ToString();
        string replayInfo = analysedata["replay"]["replayInfo"].ToString();
        MaxHand = sudoku_Checkerboard_Analyse.InitCheckerboard(sudokuAnswer, sudokuInfo, replayInfo, answerType);
        VideoSlider.minValue = 0;
        VideoSlider.maxValue = MaxHand;
        VideoSlider.value = HandIndex + 1;
        // Comments are fetched only for a daily challenge, over the full replay time in
        // milliseconds, before the step 0 cell is highlighted.
        if (answerType == AnswerType.DAILY_CHALLENGE)
        {
            GetDanmu(0, Global_Data.Instance.Forward_Date_Step[Global_Data.Instance.Forward_Date_Step.Count - 1].time * 1000);
        }
        Recall_Step info = Global_Data.Instance.Forward_Date_Step[0];
        sudoku_Checkerboard_Analyse.onTouchGridButton(info.Recall_Date_List[0].where);
    }

    public void OnDestroy()
    {

    }
}
