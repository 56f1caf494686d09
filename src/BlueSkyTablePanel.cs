/*
 * Lists the puzzles of one BlueSky difficulty as a grid of Answer_Button instances.
 * BlueSkySelectPanel opens this panel and broadcasts TOUCH_DIFFICULTY. onDifficultyButton then
 * clears the previous buttons and requests the user's puzzle library for that type and level, and
 * CreateAnswerButton builds one button per entry. An ON_UPDATE naming this panel reloads the list
 * after a puzzle page, and Back returns control to BlueSkySelectPanel with the current type.
 */
using UnityEngine;
using UnityEngine.UI;
using UIFrameWork;
using LitJson;
using Soduko.Tool;
using DG.Tweening;
using System.Collections.Generic;
using Soduko.Service;

public class BlueSkyTablePanel : BaseUI
{
    public ScrollRect ScrollView;
    public Text TitleName;

    /// <summary>
    /// Difficulty last requested, or -1 after Back.
    /// </summary>
    private int DifficultyIndex = -1;
    private AnswerType NowAnswerType = AnswerType.NORMAL_LEVEL;

    void Awake()
    {
        base.currentUIType.type = UIFormType.Normal;
        base.currentUIType.mode = UIFormShowMode.Normal;
        base.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        TitleName = UIFrameWork.UnityHelper.Find(gameObject.transform, "Titel/Name").GetComponent<Text>();

        RigisterBtnOnClick("Titel/return_Button", (go) =>
        {
            Back();
        });
        ScrollView = UIFrameWork.UnityHelper.Find(gameObject.transform, "Panel/Scroll View").GetComponent<ScrollRect>();
    }
    /// <summary>
    /// Both events are heard only while the panel is enabled, so broadcasts sent while it is closed
    /// are missed.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener<AnswerType,int>(eEventType.TOUCH_DIFFICULTY, onDifficultyButton);
        EventCenter.AddListener<string,string>(eEventType.ON_UPDATE, OnUpdate);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener<AnswerType, int>(eEventType.TOUCH_DIFFICULTY, onDifficultyButton);
        EventCenter.RemoveListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
    }

    /// <summary>
    /// Returning from Answer_Panel or SixPanel selects the nine or six type from that page name,
    /// and any other origin keeps the current type. The list is then reloaded at the level stored
    /// in record_Answer for that type.
    /// </summary>
    void OnUpdate(string pageName, string comePageName)
    {
        if (pageName == this.GetType().ToString())
        {
            if (comePageName == "Answer_Panel")
            {
                NowAnswerType = AnswerType.BlUESKY_NINE;
            }
            else if (comePageName == "SixPanel")
            {
                NowAnswerType = AnswerType.BlUESKY_SIX;
            }
            onDifficultyButton(NowAnswerType, Global_Data.Instance.record_Answer[(int)NowAnswerType].level);
        }
    }

    void Back()
    {
        DifficultyIndex = -1;
        CloseUI();

        // Naming this panel as the origin makes BlueSkySelectPanel only refresh its saved-game
        // marker, without showing the continue prompt.
        EventCenter.Broadcast<string, string, AnswerType>(eEventType.ON_SPECIAL_UPDATE, "BlueSkySelectPanel", "BlueSkyTablePanel",NowAnswerType);
    }

    /// <summary>
    /// The title is the difficulty name at Difficulty - 1; the six type's fourth button arrives as
    /// 5 and reads index 4. Old buttons are destroyed before the request, so a reply never adds to
    /// a stale list.
    /// </summary>
    private void onDifficultyButton(AnswerType answerType, int Difficulty)
    {
        NowAnswerType = answerType;
        DifficultyIndex = Difficulty;

        TitleName.text = Global_Data.Instance.BlueSky_DifficultyName[Difficulty-1];

        for (int i = 0; i < list_Answer_Btn.Count; i++)
        {
            Destroy(list_Answer_Btn[i].gameObject);
        }
        list_Answer_Btn.Clear();
        
        

        Dictionary<string, object> dic = new Dictionary<string, object>();
        if (NowAnswerType == AnswerType.BlUESKY_SIX)
        {
            dic.Add("type", 11);
        }
        else if (NowAnswerType == AnswerType.BlUESKY_NINE)
        {
            dic.Add("type", 12);
        }
        dic.Add("level", Difficulty);
        dic.Add("checkRemark", 1);
        Debuger.Log(Difficulty + "---" + NowAnswerType);
        AnswerService.getSudokuLibraryUserInfo(this, dic,  (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                CreateAnswerButton(obj);
            }
            else
            {
                UIManager.instance.ShowTips("获取失败");

                Debuger.Log("获取失败");
            }
        });
    }

    void CreateAnswerButton(object obj) {
        if (obj == null)
        {
            return;
        }
        JsonData data = ((JsonData)obj);
        if (data == null)
        {
            return;
        }
        Debuger.Log(data.ToJson());
        int ToScrollCount = data["suoukuLibrary"].Count;

        // AnswerNum for this type becomes the entry count as text.
        Global_Data.Instance.record_Answer[(int)NowAnswerType].AnswerNum = ToScrollCount+"";
        for (int i = 0; i < ToScrollCount; i++)
        {
            
            // Each prefab instance gets a new Answer_Button holding its 1-based number, the type
            // and the libraryId; entries that carry a logId show the fifth child as a marker.
            Answer_Button t_script = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Answer_Btn"), ScrollView.content).AddComponent<Answer_Button>();
            t_script.transform.localScale = Vector3.one;
            t_script.Num.text = (i + 1) + "";
            t_script.answerType = NowAnswerType;
            t_script.libraryId = (data["suoukuLibrary"][i]["libraryId"]) + "";
            if (CommonUtil.hasKey(data["suoukuLibrary"][i], "logId"))
            {
                t_script.transform.GetChild(4).gameObject.SetActive(true);
            }

            list_Answer_Btn.Add(t_script);

        }

        // Height is 50 plus 220 for each row of four, rounded up: 9 entries give 2 + 1 = 3 rows,
        // so 50 + 660 = 710.
        ScrollView.content.sizeDelta = new Vector2(0, 50 + (220) * (ToScrollCount / 4 + (ToScrollCount % 4 > 0 ? 1 : 0)));
    }

    public List<Answer_Button> list_Answer_Btn = new List<Answer_Button>();


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Escape works as the back button only in the Windows player.
        if ((Application.platform == RuntimePlatform.WindowsPlayer && Input.GetKeyDown(KeyCode.Escape)))
        {
            Back();
        }
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void OnDestroy()
    {

    }
}
