/*
 * A popup page for buying or trying one special sudoku type. Awake finds child UI elements by path
 * and wires the buttons. While the page is enabled, two events carrying a Special_Button or a
 * SpecialGoods fill the texts, pick the sprite, set answerType and refresh the diamond balance.
 * The try button asks the server for the type's library list, fetches one game, stores it in
 * Global_Data and opens a play panel. The buy button maps answerType to a server type code and
 * requests an unlock; on success it clears the type's temporary answer rows and reopens the
 * selection panel. On a balance shortfall it shows a diamond or no-money page instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UIFrameWork;
using UnityEngine.UI;
using Soduko.Service;
using Soduko.Tool;
using LitJson;
using Soduko.Sql;

/// <summary>
/// 特色数独购买页面
/// </summary>
public class SpecialBuyUI : BaseUI
{
    //顶部购买按钮
    public Button Buy_Top;
    //题目图片
    public Image name_img;
    //题目类型名
    public Text name_txt;
    //题目介绍
    public Text Introduce;
    //购买人数
    public Text People_buy;
    //钻石购买文本
    public Text diamond_txt;
    //钻石购买数量文本
    public Text Numdiamond_txt;
    /// <summary>
    /// Second price text, shown only when its text differs from Numdiamond_txt (see onDate and
    /// onDate2).
    /// </summary>
    public Text exNumdiamond_txt;
    //黑色背景 按钮
    public Button BlackBtn;
    /// <summary>
    /// Type both buttons act on, taken from the event payload; its int value indexes record_Answer,
    /// isFunPlay and spriteIndex.
    /// </summary>
    public AnswerType answerType;
    //试玩按钮
    public Button TryBtn;

    /// <summary>
    /// Child paths must match the prefab: if Find returns null, the GetComponent call on it throws.
    /// </summary>
    private void Awake()
    {

        //弹出类型
        currentUIType.type = UIFormType.PopUp;
        //显示类型
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        BlackBtn = transform.Find("BlackBtn").GetComponent<Button>();
        BlackBtn.onClick.AddListener(onBlackBtn);

        Buy_Top = transform.Find("WriteBG/buy_img/buy_btn_txt").GetComponent<Button>();
        Buy_Top.onClick.AddListener(OnBuy);
        name_img = transform.Find("WriteBG/Header/bg/name_img").GetComponent<Image>();
        name_txt = transform.Find("WriteBG/Header/name").GetComponent<Text>();
        Introduce = transform.Find("WriteBG/Introduce").GetComponent<Text>();
        People_buy = transform.Find("WriteBG/line/People_buy").GetComponent<Text>();
        diamond_txt = transform.Find("WriteBG/diamond_img/diamond_txt").GetComponent<Text>();
        Numdiamond_txt = transform.Find("WriteBG/ZuanshiImage/ZuanshiText").GetComponent<Text>();
        exNumdiamond_txt = transform.Find("WriteBG/ZuanshiImage/exZuanshiText").GetComponent<Text>();
        TryBtn = transform.Find("WriteBG/TryBtn").GetComponent<Button>();
        TryBtn.onClick.AddListener(() =>
        {
            // Event name is built from the enum name, e.g. "Special_SPECIAL_SIX_try".
            TalkingdataManager.Instance.Event("Special_" + answerType.ToString() + "_try");

            Dictionary<string, object> A = new Dictionary<string, object>();
            // Trial type code: SPECIAL_SIX sends 10, and any other type sends its enum value plus
            // one (value 3 sends 4). This mapping has fewer cases than the one in OnBuy.
            if (answerType == AnswerType.SPECIAL_SIX)
            {
                A.Add("type", 10);
            }
            else
            {
                A.Add("type", ((int)answerType + 1));
            }
                    
            A.Add("level", 1);
            A.Add("checkRemark", 1);
            AnswerService.getSudokuLibraryUserInfo(this, A, (object obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData json = (JsonData)obj;
                    // Takes entry 10 of the "suoukuLibrary" array (key spelled as read here), so
                    // the array must hold at least eleven entries.
                    string libraryId = ((JsonData)json["suoukuLibrary"][10])["libraryId"].ToString();

                    Dictionary<string, object> B = new Dictionary<string, object>();
                    // The second request sends isRandom 0 together with the libraryId taken from
                    // the first reply.
                    B.Add("isRandom", 0);
                    B.Add("libraryId", libraryId);

                    AnswerService.getGame(this, B, (object obj_play) =>
                      {
                          if ("success" == CommonUtil.getStatus(obj_play))
                          {
                              JsonData play = (JsonData)obj_play;
                              Debuger.Log(play.ToJson());
                              // Writes the game's libraryId, answer, puzzle info and level into
                              // the slot at the answerType index. data is reset to an empty
                              // string, replacing any saved progress in that slot.
                              Global_Data.Instance.record_Answer[(int)answerType].libraryId = ((JsonData)play["gameInfo"]["libraryId"]).ToString();
                              string asnwer = ((JsonData)play["gameInfo"]["sudokuAnswer"]).ToString();
                              string sudokuInfo = ((JsonData)play["gameInfo"]["sudokuInfo"]).ToString();

                              Global_Data.Instance.record_Answer[(int)answerType].sudokuAnswer = asnwer;
                              Global_Data.Instance.record_Answer[(int)answerType].sudokuInfo = sudokuInfo;
                              Global_Data.Instance.record_Answer[(int)answerType].level = int.Parse(((JsonData)play["gameInfo"]["level"]).ToString());
                              Global_Data.Instance.record_Answer[(int)answerType].data = "";
                              // Only the diagonal, parity and six types close this popup and open
                              // a panel; for any other type the popup stays open, but GAME_INFO is
                              // still broadcast.
                              if (answerType == AnswerType.SPECIAL_DIAGONAL)
                              {
                                  CloseUI();
                                  UIFrameWork.UIManager.instance.ShowUI("DiagonalPanel", "SpecialPanel");
                              }
                              else if (answerType == AnswerType.SPECIAL_PARITY)
                              {
                                  CloseUI();
                                  UIFrameWork.UIManager.instance.ShowUI("ParityPanel", "SpecialPanel");
                              }
                              else if (answerType == AnswerType.SPECIAL_SIX)
                              {
                                  CloseUI();
                                  UIFrameWork.UIManager.instance.ShowUI("SixPanel", "SpecialPanel");
                              }
                              // Broadcasts the type, the label "试玩" and false.
                              EventCenter.Broadcast(eEventType.GAME_INFO, answerType, "试玩", false);

                          }
                          else
                          {
                              // A failure here logs the libraryId from the first reply.
                              UIManager.instance.ShowTips("获取失败", 0, 0.0f, 0.0f, true);
                              Debuger.Log("获取失败：" + libraryId);
                          }
                      });

                }
                else
                {
                    UIManager.instance.ShowTips("获取失败", 0, 0.0f, 0.0f, true);
                    Debuger.Log("获取失败");
                }
            });
        });


    }

    private void OnEnable()
    {
        // Added here and removed in OnDisable with the same delegates, so payloads reach this page
        // only while it is enabled.
        EventCenter.AddListener<Special_Button>(eEventType.SPECIAL_NOCLICK, onDate);
        EventCenter.AddListener<SpecialGoods>(eEventType.SPECIAL_NOCLICK2, onDate2);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener<Special_Button>(eEventType.SPECIAL_NOCLICK, onDate);
        EventCenter.RemoveListener<SpecialGoods>(eEventType.SPECIAL_NOCLICK2, onDate2);

    }

    /// <summary>
    /// 购买特色数独
    /// </summary>
    private void OnBuy()
    {
        TalkingdataManager.Instance.Event("Special_" + answerType.ToString() + "_buy");

        Dictionary<string, object> A = new Dictionary<string, object>();
        // Buy type code: SIX sends 10, GREATERTHAN 14, CONTINUE_SIX 38, CONTINUE_NINE 39.
        // Otherwise a value of 16 or more sends the value minus one (20 sends 19), and a lower
        // value sends the value plus one (5 sends 6). The named cases are checked before the 16
        // rule.
        if (answerType == AnswerType.SPECIAL_SIX)
        {
            A.Add("type", 10);
        }
        else if (answerType == AnswerType.SPECIAL_GREATERTHAN)
        {
            A.Add("type", 14);
        }
        else if (answerType == AnswerType.SPECIAL_CONTINUE_SIX)
        {
            A.Add("type", 38);
        }
        else if (answerType == AnswerType.SPECIAL_CONTINUE_NINE)
        {
            A.Add("type", 39);
        }
        else if ((int)answerType >= 16)
        {
            A.Add("type", ((int)answerType - 1));
        }
        else
        {
            A.Add("type", ((int)answerType + 1));
            Debuger.Log("type:" + ((int)answerType + 1));
        }

        AnswerService.getGameTypeUnlock(this, A, (object obj) =>
        {
            Debuger.Log(((JsonData)obj).ToJson());
            if ("success" == CommonUtil.getStatus(obj))
            {
                // SB_List must contain an entry for this type, because the unlock flag is cleared
                // on the first match.
                Global_Data.Instance.SB_List.Find(a => a.answerType == answerType).islock = false;
                TalkingdataManager.Instance.Event("Special_" + answerType.ToString() + "_buy_success");
                Debuger.Log("购买成功");
                UIFrameWork.UIManager.instance.ShowTips("购买成功", 0, 0.0f, 0.0f, true);
                CloseUI();
                UIFrameWork.UIManager.instance.ShowUI("SpecialSelectPanel", "SpecialPanel");
                // Clears the isFunPlay flag for this type.
                Global_Data.Instance.isFunPlay[(int)answerType] = false;
                // Deletes AnswerTemporaryData rows whose typeId equals the enum's int value. The
                // connection is closed whether or not opening succeeded.
                if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                {
                    DBManager.Instance.DeleteValuesAND("AnswerTemporaryData", new string[] { "typeId" }, new string[] { "=" }, new string[] { ((int)answerType).ToString() });
                }
                DBManager.Instance.CloseConnection();
                EventCenter.Broadcast(eEventType.ON_SPECIAL_UPDATE, "SpecialSelectPanel", "SpecialPanel", answerType);

            }
            else
            {
                // The status "withdrawamountmorethanwalletamount" means not enough diamonds. With
                // isNoPay set, the diamond panel opens over this popup; otherwise this popup
                // closes and NoMoneyUI is shown with 0 broadcast.
                if (((JsonData)obj)["status"].ToString().Equals("withdrawamountmorethanwalletamount"))
                {
                    if (Global_Data.Instance.isNoPay)
                    {
                        OpenUI("ZuanShi_Panel");
                        EventCenter.Broadcast(eEventType.ON_UPDATE, "ZuanShi_Panel", "SpecialBuyUI");

                    }
                    else
                    {
                        CloseUI();
                        UIFrameWork.UIManager.instance.ShowUI("NoMoneyUI", null);
                        EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP, 0);
                    }

                }
                else
                {
                    // Any other failed status only shows a tip and leaves the popup open.
                    UIManager.instance.ShowTips("获取失败", 0, 0.0f, 0.0f, true);
                    Debuger.Log("获取失败");
                }

            }

        });
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void onBlackBtn()
    {
        CloseUI();
    }

    //代理传值
    private void onDate(Special_Button sb)
    {
        // Fills the page from a Special_Button; onDate2 does the same from a SpecialGoods, reading
        // its Name instead of Names.
        name_txt.text = sb.Names.text;
        Introduce.text = sb.info;
        People_buy.text = sb.people;
        Numdiamond_txt.text = sb.numdiamond;
        exNumdiamond_txt.text = sb.exnumdiamond;
        // Hides the second price when both texts match, e.g. both "30".
        if (exNumdiamond_txt.text == Numdiamond_txt.text)
        {
            exNumdiamond_txt.gameObject.SetActive(false);
        }
        else
        {
            exNumdiamond_txt.gameObject.SetActive(true);
        }
        Debuger.Log("------" + sb.answerType);
        // Sprite suffix is the type's spriteIndex modulo 6, so index 8 selects
        // "image_specialtysudoku_tag_small_2".
        name_img.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/SpecialtySudoku", "image_specialtysudoku_tag_small_" + Global_Data.Instance.spriteIndex[(int)sb.answerType] % 6);
        // answerType is set before UpdateBuyInfo, and both buttons later use this value.
        answerType = sb.answerType;
        UpdateBuyInfo();
    }
    private void onDate2(SpecialGoods sb)
    {
        name_txt.text = sb.Name.text;
        Introduce.text = sb.info;
        People_buy.text = sb.people;
        Numdiamond_txt.text = sb.numdiamond;
        exNumdiamond_txt.text = sb.exnumdiamond;
        if (exNumdiamond_txt.text == Numdiamond_txt.text)
        {
            exNumdiamond_txt.gameObject.SetActive(false);
        }
        else
        {
            exNumdiamond_txt.gameObject.SetActive(true);
        }
        Debuger.Log("------" + sb.answerType);
        name_img.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/SpecialtySudoku", "image_specialtysudoku_tag_small_" + Global_Data.Instance.spriteIndex[(int)sb.answerType] % 6);
        answerType = sb.answerType;
        UpdateBuyInfo();
    }
    /// <summary>
    /// 更新状态
    /// </summary>
    public void UpdateBuyInfo()
    {
        // Sends no parameters. On success it writes money.userMoney into the balance text; on
        // failure the text is left as it was.
        AnswerService.getGameUserMoneyInfo(this, new Dictionary<string, object>(), (object obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                // The null checks run only after the status check has already read obj.
                if (obj == null)
                    return;
                JsonData infos = (JsonData)obj;
                if (infos == null)
                    return;
                diamond_txt.text = "您当前拥有钻石: " + ((JsonData)(infos["money"]))["userMoney"].ToString();

            }
        });
    }

    private void Start()
    {

    }

    private void Update()
    {
        // On Android the back key closes the page, just like the black background button.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                onBlackBtn();
            }
        }
    }
}
