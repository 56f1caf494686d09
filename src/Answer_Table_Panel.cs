/*
 * Shows the puzzles of one puzzle type and difficulty as a grid of numbered buttons, with a replay
 * toggle and a rules popup. OnUpdate reacts to an ON_UPDATE broadcast that names this panel and
 * picks NowAnswerType from the page the user came from. It then calls onDifficultyButton, which
 * also runs on TOUCH_DIFFICULTY events. onDifficultyButton destroys the old buttons and builds new
 * ones through CreateAnswerButton, using either JsonData cached in Global_Data or a fresh server
 * request. onValueChanged then restyles those same buttons for replay mode or for level selection.
 */
using Soduko.Service;
using LitJson;
using Soduko.Tool;
using UIFrameWork;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Answer_Table_Panel : UIFrameWork.BaseUI
{
    /// <summary>
    /// 滑动组件
    /// </summary>
    public ScrollRect ScrollView;
    /// <summary>
    /// -1 means no difficulty is chosen; Back resets it to -1 and onDifficultyButton stores the
    /// requested level here.
    /// </summary>
    private int DifficultyIndex = -1;
    /// <summary>
    /// Current puzzle type; its integer value indexes record_Answer and SpecialTips, and for values
    /// 30 to 36 it also indexes SilkRoadName and SB_Array after subtracting 30.
    /// </summary>
    private AnswerType NowAnswerType = AnswerType.NORMAL_LEVEL;
    /// <summary>
    /// Buttons currently under ScrollView.content, rebuilt for each type and difficulty;
    /// onValueChanged walks this list to restyle them.
    /// </summary>
    public List<Answer_Button> list_Answer_Btn = new List<Answer_Button>();
    public Text TitleName;
    Toggle Analyse_Toggle;
    Button Analyse_Help;
    Button BGhelp;
    Text SudokuTips;
    Text SudokuName;
    /// <summary>
    /// When set, the next CreateAnswerButton call clicks the button at the stored buttonIndex and
    /// clears the flag.
    /// </summary>
    bool isNext;
    /// <summary>
    /// Set just before code itself changes Analyse_Toggle.isOn, so the onValueChanged call this
    /// raises only updates the toggle icon and skips the replay checks.
    /// </summary>
    bool noTips;
    bool isnoShowADClear;
    /// <summary>
    /// Registers the panel as a normal, transparent form and finds its child widgets by path. The
    /// help listeners read SudokuTips and SudokuName only when clicked, which is after Awake has
    /// assigned them below.
    /// </summary>
    void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;


        TitleName = UnityHelper.Find(this.gameObject.transform, "Titel/Name").GetComponent<Text>();
        RigisterBtnOnClick("Titel/return_Button", (go) => { Back(); });

        ScrollView = UnityHelper.Find(this.gameObject.transform, "Panel/Scroll View").GetComponent<ScrollRect>();


        Analyse_Toggle = UnityHelper.Find(this.gameObject.transform, "Titel/Analyse_Toggle").GetComponent <Toggle>();
        Analyse_Toggle.onValueChanged.AddListener(onValueChanged);
        Analyse_Help = UnityHelper.Find(this.gameObject.transform, "Titel/return_Help").GetComponent<Button>();
        Analyse_Help.onClick.AddListener(() =>
        {
            // The help button is visible only for types 30 to 36, so NowAnswerType - 30 stays in
            // 0..6; for example, type 32 reads SB_Array[2].
            SudokuTips.text = Global_Data.Instance.SpecialTips[(int)NowAnswerType];
            SudokuName.text= Global_Data.Instance.SB_Array[(int)NowAnswerType-30].Names.text+"规则";
            BGhelp.gameObject.SetActive(true);
        });

        BGhelp = UnityHelper.Find(this.transform, "BGhelp").GetComponent<Button>();
        BGhelp.onClick.AddListener(() =>
        {
            BGhelp.gameObject.SetActive(false);
        });
        SudokuTips = UnityHelper.Find(this.transform, "BGhelp/kuang/tips").GetComponent<Text>();
        SudokuName= UnityHelper.Find(this.transform, "BGhelp/kuang/name").GetComponent<Text>();
    }
    private void OnEnable()
    {
        // Listeners are added on enable and removed on disable, so a hidden panel ignores
        // difficulty and page-update broadcasts.
        EventCenter.AddListener<AnswerType, int>(eEventType.TOUCH_DIFFICULTY, onDifficultyButton);
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener<AnswerType, int>(eEventType.TOUCH_DIFFICULTY, onDifficultyButton);
        EventCenter.RemoveListener<string, string>(eEventType.ON_UPDATE, OnUpdate);

    }
    /// <summary>
    /// Sets isNext only when the page name matches this class, so the next button rebuild clicks
    /// the stored button automatically.
    /// </summary>
    void onNext(string pageName,string comePageName)
    {
        if (pageName == this.GetType().ToString())
        {
            isNext = true;
        }
    }
    void OnUpdate(string pageName, string comePageName)
    {
        // ON_UPDATE carries a target page name; only events addressed to this class name are
        // handled.
        if (pageName == this.GetType().ToString())
        {
            if (comePageName == "Answer_Panel")
            {
                NowAnswerType = AnswerType.NORMAL_LEVEL;
            }
            else
            {
                // Maps the page the user came from to its puzzle type; a name that matches none of
                // these keeps the previous NowAnswerType.
                if (comePageName == nameof(DiagonalPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_DIAGONAL;
                }
                else if (comePageName == nameof(FourPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_FOUR;
                }
                else if (comePageName == nameof(ParityPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_PARITY;
                }
                else if (comePageName == nameof(SixPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_SIX;
                }
                else if (comePageName == nameof(KillerPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_KILLER;
                }
                else if (comePageName == nameof(GreaterthanPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_GREATERTHAN;
                }
                else if (comePageName == nameof(FourDiagonalPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_FOUR_DIAGONAL;
                }
                else if (comePageName == nameof(FourParityPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_FOUR_PARITY;
                }
                else if (comePageName == nameof(FourKillPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_FOUR_KILLER;
                }
                else if (comePageName == nameof(SixDiagonalPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_SIX_DIAGONAL;
                }
                else if (comePageName == nameof(SixParityPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_SIX_PARITY;
                }
                else if (comePageName == nameof(SixKillPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_SIX_KILLER;
                }
                else if (comePageName == nameof(FourGreaterthanPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_FOUR_GREATERTHAN;
                }
                else if (comePageName == nameof(SixGreaterthanPanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_SIX_GREATERTHAN;
                }
                else if (comePageName == nameof(FourContinuePanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_CONTINUE_FOUR;
                }
                else if (comePageName == nameof(SixContinuePanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_CONTINUE_SIX;
                }
                else if (comePageName == nameof(ContinuePanel))
                {
                    NowAnswerType = AnswerType.SPECIAL_CONTINUE_NINE;
                }
                else if (comePageName == nameof(SilkNine))
                {
                    NowAnswerType = AnswerType.SPECIAL_SILKROAD_NINE;
                }
                else if (comePageName == nameof(SilkJC))
                {
                    NowAnswerType = AnswerType.SPECIAL_SILKROAD_JC;
                }
                else if (comePageName == nameof(SilkDiagonal))
                {
                    NowAnswerType = AnswerType.SPECIAL_SILKROAD_DIAGONAL;
                }
                else if (comePageName == nameof(SilkParity))
                {
                    NowAnswerType = AnswerType.SPECIAL_SILKROAD_PARITY;
                }
                else if (comePageName == nameof(SilkNoContinue))
                {
                    NowAnswerType = AnswerType.SPECIAL_SILKROAD_NOCONTINUE;
                }
                else if (comePageName == nameof(SilkBL))
                {
                    NowAnswerType = AnswerType.SPECIAL_SILKROAD_BL;
                }
                else if (comePageName == nameof(SilkKiller))
                {
                    NowAnswerType = AnswerType.SPECIAL_SILKROAD_KILLER;
                }
            }
            //talkingdata
            TalkingdataManager.Instance.Event(nameof(Answer_Table_Panel) + "_" + NowAnswerType);
            // Toggle and help visibility: these types get neither, types 30 to 36 get only the
            // rules help, and all others get the replay toggle. onDifficultyButton applies the
            // same rule.
            if (NowAnswerType == AnswerType.SPECIAL_KILLER || NowAnswerType == AnswerType.SPECIAL_GREATERTHAN||
                NowAnswerType == AnswerType.SPECIAL_FOUR_GREATERTHAN || NowAnswerType == AnswerType.SPECIAL_SIX_GREATERTHAN||
                NowAnswerType == AnswerType.SPECIAL_FOUR_DIAGONAL || NowAnswerType == AnswerType.SPECIAL_FOUR_PARITY || 
                NowAnswerType == AnswerType.SPECIAL_FOUR_KILLER||
                NowAnswerType == AnswerType.SPECIAL_SIX_DIAGONAL || NowAnswerType == AnswerType.SPECIAL_SIX_PARITY ||
                NowAnswerType == AnswerType.SPECIAL_SIX_KILLER
                ||NowAnswerType == AnswerType.SPECIAL_CONTINUE_FOUR || NowAnswerType == AnswerType.SPECIAL_CONTINUE_SIX
                || NowAnswerType == AnswerType.SPECIAL_CONTINUE_NINE)
            {
                Analyse_Toggle.gameObject.SetActive(false);
                Analyse_Help.gameObject.SetActive(false);
            }
            else if ((int)NowAnswerType >= 30 && (int)NowAnswerType <= 36)
            {
                Analyse_Toggle.gameObject.SetActive(false);
                Analyse_Help.gameObject.SetActive(true);
            }
            else
            {
                Analyse_Toggle.gameObject.SetActive(true);
                Analyse_Help.gameObject.SetActive(false);
            }
        
            // Returning from AnalyseUI keeps the current buttons and toggle state. Any other
            // source resets replay mode and reloads the list at the difficulty stored in
            // record_Answer for this type.
            if (comePageName!=nameof(AnalyseUI))
            {
                Analyse_Toggle.isOn = false;
                isnoShowADClear = false;
                onDifficultyButton(NowAnswerType, Global_Data.Instance.record_Answer[(int)NowAnswerType].level);
            }
        }
    }

    /// <summary>
    /// Closes the panel and tells the page it returns to that it should refresh. The normal list
    /// goes to Answer_Select_Panel, types 30 to 36 broadcast nothing, and other special types go to
    /// SpecialSelectPanel along with the current type.
    /// </summary>
    private void Back()
    {
        DifficultyIndex = -1;
        CloseUI();
        if (NowAnswerType == AnswerType.NORMAL_LEVEL)
        {
            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, nameof(Answer_Select_Panel), nameof(Answer_Table_Panel));
        }
        else
        {
            if ((int)NowAnswerType >= 30 && (int)NowAnswerType <= 36) { }
            else
            {
                Debuger.Log("返回特色数独");
                EventCenter.Broadcast<string, string, AnswerType>(eEventType.ON_SPECIAL_UPDATE, nameof(SpecialSelectPanel), nameof(Answer_Table_Panel), NowAnswerType);
            }
        }
    }
    /// <summary>
    /// 答题难度确认
    /// </summary>
    /// <param name="Difficulty"></param>
    private void onDifficultyButton(AnswerType answerType, int Difficulty)
    {
        // Leaves replay mode first; noTips makes the onValueChanged call raised by isOn = false
        // only reset the toggle icon.
        if(Analyse_Toggle.isOn)
        {
            noTips = true;
            Analyse_Toggle.isOn = false;
        }
        NowAnswerType = answerType;
        DifficultyIndex = Difficulty;
        // Types 30 to 36 are titled by type and the others by difficulty. Difficulty is 1-based,
        // so level 1 reads DifficultyName[0], while level 0 would index out of range.
        if ((int)answerType>=30&& (int)answerType <= 36)
        {
            TitleName.text = Global_Data.Instance.SilkRoadName[(int)answerType- 30];
        }
        else
        {
            TitleName.text = Global_Data.Instance.DifficultyName[(int)Difficulty - 1];
        }
        if (NowAnswerType == AnswerType.SPECIAL_KILLER || NowAnswerType == AnswerType.SPECIAL_GREATERTHAN ||
                NowAnswerType == AnswerType.SPECIAL_FOUR_GREATERTHAN || NowAnswerType == AnswerType.SPECIAL_SIX_GREATERTHAN ||
                NowAnswerType == AnswerType.SPECIAL_FOUR_DIAGONAL || NowAnswerType == AnswerType.SPECIAL_FOUR_PARITY ||
                NowAnswerType == AnswerType.SPECIAL_FOUR_KILLER ||
                NowAnswerType == AnswerType.SPECIAL_SIX_DIAGONAL || NowAnswerType == AnswerType.SPECIAL_SIX_PARITY ||
                NowAnswerType == AnswerType.SPECIAL_SIX_KILLER
                || NowAnswerType == AnswerType.SPECIAL_CONTINUE_FOUR || NowAnswerType == AnswerType.SPECIAL_CONTINUE_SIX
                || NowAnswerType == AnswerType.SPECIAL_CONTINUE_NINE)
        {
            Analyse_Toggle.gameObject.SetActive(false);
            Analyse_Help.gameObject.SetActive(false);
        }
        else if ((int)NowAnswerType >= 30 && (int)NowAnswerType <= 36)
        {
            Analyse_Toggle.gameObject.SetActive(false);
            Analyse_Help.gameObject.SetActive(true);
        }
        else
        {
            Analyse_Toggle.gameObject.SetActive(true);
            Analyse_Help.gameObject.SetActive(false);
        }
        // Old buttons are destroyed before any data arrives, so a failed request leaves the grid
        // empty.
        for (int i = 0; i < list_Answer_Btn.Count; i++)
        {
            Destroy(list_Answer_Btn[i].gameObject);
        }
        list_Answer_Btn.Clear();

        Dictionary<string, object> pramsMap = new Dictionary<string, object>();
        // Builds the server type code, and the order of checks matters: the fixed codes and the 30
        // to 36 range are tested before the general rules. Types 30 to 36 send 40 plus the offset,
        // so 33 sends 43. Other values of 16 or more send the value minus 1, so 20 sends 19.
        // Values below 16 send the value plus 1, so 5 sends 6.
        if(NowAnswerType==AnswerType.SPECIAL_SIX)
        {
            pramsMap.Add("type", 10);
        }
        else if(answerType== AnswerType.SPECIAL_GREATERTHAN)
        {
            pramsMap.Add("type", 14);
        }
        else if(answerType == AnswerType.SPECIAL_CONTINUE_FOUR)
        {
            pramsMap.Add("type", 37);
        }
        else if (answerType == AnswerType.SPECIAL_CONTINUE_SIX)
        {
            pramsMap.Add("type", 38);
        }
        else if (answerType == AnswerType.SPECIAL_CONTINUE_NINE)
        {
            pramsMap.Add("type", 39);
        }
        else if((int)answerType >= 30 && (int)answerType <= 36)
        {
            pramsMap.Add("type", 40+ ((int)answerType - 30));
        }
        else if ((int)answerType>=16)
        {
            pramsMap.Add("type", (int)answerType-1);
        }
        else
        {
            pramsMap.Add("type", (int)answerType + 1);
        }
        pramsMap.Add("level", Difficulty);
        pramsMap.Add("checkRemark", 1);
        // Results are cached per type and difficulty under a key made of the enum name, an
        // underscore and the level; a cache hit rebuilds the buttons without a request.
        if (Global_Data.Instance.AnswerButton_List.ContainsKey(answerType + "_" + Difficulty))
        {
            var AB_L= Global_Data.Instance.AnswerButton_List[answerType + "_" + Difficulty];
            CreateAnswerButton(AB_L);
            return;
        }
        // On success the response is cached and then drawn; on failure only a tip is shown.
        AnswerService.getSudokuLibraryUserInfo(this, pramsMap, 
            (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                var dayTaskInfo_result = (JsonData)obj;
                Global_Data.Instance.AnswerButton_List.Add(answerType + "_" + Difficulty, dayTaskInfo_result);
                CreateAnswerButton(dayTaskInfo_result);
            }
            else
            {
                UIManager.instance.ShowTips("获取失败");
                Debuger.Log("获取失败");
            }
        });
    }
    /// <summary>
    /// Creates one button per entry of the suoukuLibrary array. An entry with logId counts as
    /// finished and stays unlocked. The first entry without one becomes the playable level, and
    /// every later unfinished entry is locked with must_Num set to that level's number. Example:
    /// finished entries at 1 and 2 and unfinished ones at 3 and 4 give button 3 the touch sprite
    /// and button 4 a lock with must_Num 3.
    /// </summary>
    void CreateAnswerButton(JsonData data)
    {
        if (data == null) return;
        Debuger.Log(data.ToJson());
        bool isFirst = true;
        int AL = data["suoukuLibrary"].Count;
        int oneNum = 0;
        //记录总数量
        Global_Data.Instance.record_Answer[(int)NowAnswerType].AnswerNum = AL.ToString();
        for (int i = 0; i < AL; i++)
        {
            Answer_Button answer_Button = GameObject.Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Answer_Btn"), ScrollView.content).AddComponent<Answer_Button>();
            answer_Button.transform.localScale = Vector3.one;
            answer_Button.Num.text = (i + 1).ToString();
            answer_Button.answerType = NowAnswerType;
            if (!CommonUtil.hasKey(data["suoukuLibrary"][i], "logId"))
            {
                answer_Button.isFinish = false;
                if (isFirst)
                {
                    isFirst = false;
                    oneNum = (i + 1);
                    answer_Button.buttonImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/HeightPhoto", "button_customs_touch");
                }
                else
                {
                    answer_Button.isLock = true;
                    answer_Button.Lock.gameObject.SetActive(true);
                    answer_Button.must_Num = oneNum;
                    answer_Button.buttonImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/HeightPhoto", "button_customs_lock");
                    answer_Button.Num.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.Log("logId:"+ data["suoukuLibrary"][i]["logId"].ToString());
                answer_Button.logID = data["suoukuLibrary"][i]["logId"].ToString();
                answer_Button.Lock.gameObject.SetActive(false) ;
            }
            answer_Button.libraryId = data["suoukuLibrary"][i]["libraryId"].ToString();
            list_Answer_Btn.Add(answer_Button);
        }
        // Content height fits four buttons per row at 220 units each, plus 50 of padding. For
        // example, 9 entries make 2 full rows plus 1 partial row, so 50 + 220 * 3 = 710; an empty
        // list gives 50.
        ScrollView.content.sizeDelta = new Vector2(0, 50+220*((AL / 4)+ (AL%4>0?1:0)))  ;
        if (isNext)
        {
            // The flag is cleared before clicking, so the automatic click happens once per
            // rebuild.
            isNext = false;
            // buttonIndex is a string holding a 0-based list index; it is parsed, and the button
            // at that index is clicked.
            list_Answer_Btn[int.Parse(Global_Data.Instance.record_Answer[(int)NowAnswerType].buttonIndex)].Click();
        }
    }

    /// <summary>
    /// 不带复盘
    /// </summary>
    /// <param name="value"></param>
    void onValueChanged(bool value)
    {
        // When noTips is set, the change came from code: the flag is consumed and only the icon
        // under the toggle is updated, hidden when on and shown when off.
        if(noTips)
        {
            noTips = false;
            if(value)
            {
                Analyse_Toggle.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                Analyse_Toggle.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            }
            return;
        }
        // Turning replay on first rejects these types and users who are not VIP. Each refusal sets
        // noTips before switching the toggle back off, and since Unity raises onValueChanged again
        // for that change, the re-entrant call only restores the icon.
        if(value)
        {
            //判断金刚等不带复盘
            if (NowAnswerType == AnswerType.SPECIAL_KILLER || NowAnswerType == AnswerType.SPECIAL_GREATERTHAN ||
                NowAnswerType == AnswerType.SPECIAL_FOUR_GREATERTHAN || NowAnswerType == AnswerType.SPECIAL_SIX_GREATERTHAN||
                NowAnswerType == AnswerType.SPECIAL_FOUR_DIAGONAL || NowAnswerType == AnswerType.SPECIAL_FOUR_PARITY ||
                NowAnswerType == AnswerType.SPECIAL_FOUR_KILLER ||
                NowAnswerType == AnswerType.SPECIAL_SIX_DIAGONAL || NowAnswerType == AnswerType.SPECIAL_SIX_PARITY ||
                NowAnswerType == AnswerType.SPECIAL_SIX_KILLER)
            {
                noTips = true;
                Analyse_Toggle.isOn = false;
                UIManager.instance.ShowTips("该数独类型暂未提供复盘功能，敬请期待");
                return;
            }
            if(!Global_Data.Instance.getUserisVIP())
            {
                // With isNoPay only a tip appears; otherwise the purchase UI opens and
                // NOMONEY_OR_NOVIP is broadcast with 1.
                if(Global_Data.Instance.isNoPay)
                    UIManager.instance.ShowTips("该功能为会员特权");
                else
                {
                    UIManager.instance.ShowUI(nameof(NoMoneyUI));
                    EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 1);
                }
                noTips = true;
                Analyse_Toggle.isOn = false;
                return;
            }
            // In replay mode every button gets RePlay set. Finished levels stay clickable with
            // blue numbers on the lock sprite, and unfinished ones are locked with their numbers
            // hidden.
            for (int i = 0; i < list_Answer_Btn.Count; i++)
            {
                list_Answer_Btn[i].RePlay = true;
                if (!string.IsNullOrEmpty(list_Answer_Btn[i].logID))
                {
                    list_Answer_Btn[i].buttonImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/HeightPhoto", "button_customs_lock");
                    list_Answer_Btn[i].Num.gameObject.SetActive(true);
                    list_Answer_Btn[i].Num.color = Color_Table.GetColor("#4F8AFF");
                    list_Answer_Btn[i].isLock = false;
                    list_Answer_Btn[i].Lock.gameObject.SetActive(false);
                }
                else
                {
                    list_Answer_Btn[i].buttonImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/HeightPhoto", "button_customs_lock");

                    list_Answer_Btn[i].Num.gameObject.SetActive(false);
                    list_Answer_Btn[i].isLock = true;
                    list_Answer_Btn[i].Lock.gameObject.SetActive(true);
                }
            }
            Analyse_Toggle.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            UIManager.instance.ShowTips("切换至复盘状态");

        }
        else
        {
            // Turning replay off restores the layout CreateAnswerButton draws: finished levels use
            // the normal sprite with white numbers, the first unfinished level is touchable, and
            // the rest are locked.
            bool isFirstNoFinsh = true;
            for (int i = 0; i < list_Answer_Btn.Count; i++)
            {
                list_Answer_Btn[i].RePlay = false;
                if (!string.IsNullOrEmpty(list_Answer_Btn[i].logID))
                {
                    list_Answer_Btn[i].buttonImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/HeightPhoto", "button_customs_normal");
                    list_Answer_Btn[i].isLock = false;
                    list_Answer_Btn[i].Lock.gameObject.SetActive(false);
                    list_Answer_Btn[i].Num.gameObject.SetActive(true);
                    list_Answer_Btn[i].Num.color = Color_Table.GetColor("#ffffff");
                }
                else if(isFirstNoFinsh)
                {
                    isFirstNoFinsh = false;
                    list_Answer_Btn[i].buttonImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/HeightPhoto", "button_customs_touch");
                    list_Answer_Btn[i].isLock = false;
                    list_Answer_Btn[i].Lock.gameObject.SetActive(false);
                    list_Answer_Btn[i].Num.gameObject.SetActive(true);
                    list_Answer_Btn[i].Num.color = Color_Table.GetColor("#ffffff");
                }
                else
                {
                    list_Answer_Btn[i].buttonImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/HeightPhoto", "button_customs_lock");

                    list_Answer_Btn[i].isLock = true;
                    list_Answer_Btn[i].Lock.gameObject.SetActive(true);
                }
            }
            Analyse_Toggle.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            UIManager.instance.ShowTips("切换至关卡选择状态");

        }
     
    }
    void Start()
    {
    }
    void Update()
    {
        // On Android the hardware back key arrives as Escape and acts like the return button.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Back();
            }
        }
    }

    public void OnDestroy()
    {
    }
}
