/*
 * Shows a popup leaderboard of up to ten players for one puzzle library, lets the player switch
 * between two rankings, and starts a replay of any listed solve or of the player's own solve.
 * Another screen opens it by broadcasting HOURANSWER_LOOKBUTTON with a HourAnswer or
 * GAMERESULT_LOOKBUTTON with a library id. Both handlers record where the request came from and
 * which library to use, fetch the remaining free-view count, then call GetRePlay. GetRePlay asks
 * the server for statistics and passes them to analysisDate, which fills the player's own card and
 * the ten row buttons. Clicking a row calls RePlayButton, which may first show a video ad, then
 * loads the game and its replay, closes this panel and broadcasts the data to AnalyseUI.
 */
using System.Collections.Generic;
using Soduko.Service;
using UnityEngine;
using UnityEngine.UI;
using UIFrameWork;
using Soduko.Sql;
using System.Data;
using LitJson;
using static UnityEngine.UI.ScrollRect;
using DG.Tweening;
using Soduko.Tool;

public class HourRePlay_Panel : BaseUI
{
    Button ReplayBG;
    /// <summary>
    /// The ten leaderboard rows, taken in order from the scroll view's first ten content children;
    /// row i shows rank i+1.
    /// </summary>
    Button[] PH_Btn = new Button[10];
    ScrollRect PHView;

    Text TitleName;
    Text HaveNum;
    Button Change;

    Image myHead;
    Text myName;
    Text myHoashi;
    Text myTijiaoshijian;
    Image myImage;
    Text myText;
    GameObject myJubao;
    Button myShensu;
    Text myPlayNum;
    Text myZan;
    Text myCai;
    Button myReplay;

    GameObject nodata;

    /// <summary>
    /// Per-row values filled by analysisDate and read by RePlayButton with the same index as
    /// PH_Btn; they keep stale values for rows the last response did not include.
    /// </summary>
    string[] tagUserId = new string[10];
    string[] tagUserName = new string[10];
    int[] zanNum = new int[10];
    int[] caiNum = new int[10];
    string UserName = "";

    /// <summary>
    /// Ranking requested from the server: 1 gives the board titled by submit time, 2 the board
    /// titled by answer time; the Change button switches between them.
    /// </summary>
    int NowStatisticsType = 1;
    /// <summary>
    /// 0 when opened from an HourAnswer, 1 when opened from a game result; RePlayButton reopens
    /// HourChallenge_Panel only for 1.
    /// </summary>
    int BackType = 0;
    string GameResultlibraryID = "";
    HourAnswer nowHourAnswer;
    /// <summary>
    /// Server log id of the player's own entry; empty means the own card has nothing to replay, so
    /// its click is ignored.
    /// </summary>
    string myLogId = "";
    #region 初始化方法和参数
    void Awake()
    {
 
        // Settings read by the UI framework base class: a popup form, normal show mode, with the
        // Lucency setting.
        currentUIType.type = UIFormType.PopUp;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

       
        ReplayBG = UnityHelper.Find(transform, "ReplayBG").GetComponent<Button>();
        // Clicking the backdrop closes the panel.
        ReplayBG.onClick.AddListener(delegate ()
        {
            CloseUI();
        });
        PHView = UnityHelper.Find(transform, "PHView").GetComponent<ScrollRect>();
    


 

        myHead = UnityHelper.Find(transform, "kuang/mykuang/headkuang/head").GetComponent<Image>();
        myName = UnityHelper.Find(transform, "kuang/mykuang/userName").GetComponent<Text>();
        myHoashi = UnityHelper.Find(transform, "kuang/mykuang/datihaoshi").GetComponent<Text>();
        myTijiaoshijian = UnityHelper.Find(transform, "kuang/mykuang/tijiaoshijian").GetComponent<Text>();
        myImage = UnityHelper.Find(transform, "kuang/mykuang/qiansanImage").GetComponent<Image>();
        myText = UnityHelper.Find(transform, "kuang/mykuang/housanNum").GetComponent<Text>();
        myJubao = UnityHelper.Find(transform, "kuang/mykuang/jubao").gameObject;
        myShensu = UnityHelper.Find(transform, "kuang/mykuang/shensu").GetComponent<Button>();
        // The listener only returns, so clicking this button does nothing.
        myShensu.onClick.AddListener(delegate ()
        {
            return;
        });
        myPlayNum = UnityHelper.Find(transform, "kuang/mykuang/look").GetChild(0).GetComponent<Text>();
        myZan = UnityHelper.Find(transform, "kuang/mykuang/zan").GetChild(0).GetComponent<Text>();
        myCai = UnityHelper.Find(transform, "kuang/mykuang/dao").GetChild(0).GetComponent<Text>();


        // Needs at least ten children under the scroll content; GetChild throws if any is missing.
        for (int i =0;i<10;i++)
        {
            PH_Btn[i] = PHView.content.GetChild(i).GetComponent<Button>();
            // Copies the loop variable so each listener keeps its own row index rather than the
            // last value of i.
            int index = i;
            PH_Btn[i].onClick.AddListener(delegate () {
                RePlayButton(index);
            });
        }

        TitleName = UnityHelper.Find(transform, "kuang/title/titleName").GetComponent<Text>();
        HaveNum = UnityHelper.Find(transform, "kuang/title/haveNum").GetComponent<Text>();

        Change = UnityHelper.Find(transform, "kuang/title/changebtn").GetComponent<Button>();
        // Switches 1 to 2 or 2 to 1, then reloads with the flip animation and a tip naming the new
        // board.
        Change.onClick.AddListener(delegate ()
        {
            if(NowStatisticsType == 1)
            {
                NowStatisticsType = 2;
            }
            else
            {
                NowStatisticsType = 1;
            }
            GetRePlay(true);
        });

        myReplay = UnityHelper.Find(transform, "kuang/mykuang").GetComponent<Button>();
        // The whole own card is a button; index -1 tells RePlayButton to replay the player's own
        // solve.
        myReplay.onClick.AddListener(delegate ()
        {
            if (!string.IsNullOrEmpty(myLogId))
            {
                RePlayButton(-1);
            }
        });


        nodata = UnityHelper.Find(transform, "nodata").gameObject;
    }
    #endregion

    //页面打开
    private void OnEnable()
    {
        // Preloads the full-screen video ad so RePlayButton can show it when free views run out.
        ADManager.Instance.LoadExpressFullScreenVideoAd();
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            // Reads only the first row of the local user table: both branches end in break, so
            // later rows are never read.
            IDataReader reader = (IDataReader)DBManager.Instance.ReadFullTable("user");
            if (reader != null)
            {
                while (reader.Read())
                {
                    string date = reader.GetString(reader.GetOrdinal("userInfo"));
                    // An empty userInfo leaves the name and head from the previous opening
                    // unchanged.
                    if (string.IsNullOrEmpty(date))
                    {
                        break;
                    }
                    JsonData data = JsonMapper.ToObject(date);
                    if (CommonUtil.hasKey(data, "name"))
                    {
                        UserName = data["name"].ToString();
                        myName.text = UserName;
                    }
                    if (CommonUtil.hasKey(data, "iconPath"))
                    {
                        // Without iconPath the head falls back to the "defaultpath" sprite in the
                        // Mine atlas.
                        myHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", data["iconPath"].ToString());
                    }
                    else
                    {
                        myHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", "defaultpath");
                    }
                    break;
                }
            }
            DBManager.Instance.CloseConnection();
        }
        // Listeners live only while the panel is enabled; OnDisable removes the same two, so
        // opening the panel again does not register them twice.
        EventCenter.AddListener<HourAnswer>(eEventType.HOURANSWER_LOOKBUTTON, onHourAnswerLookBtn);
        EventCenter.AddListener<string>(eEventType.GAMERESULT_LOOKBUTTON, onGameResult);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener<HourAnswer>(eEventType.HOURANSWER_LOOKBUTTON, onHourAnswerLookBtn);
        EventCenter.RemoveListener<string>(eEventType.GAMERESULT_LOOKBUTTON, onGameResult);
    }


    /// <summary>
    /// A null argument keeps the previous nowHourAnswer, so the last library is loaded again.
    /// </summary>
    void onHourAnswerLookBtn(HourAnswer ha)
    {
        BackType = 0;
        if (ha != null)
        {
            nowHourAnswer = ha;
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("type", "vr");
        AnswerService.getToolsDaily(this, param
            , (object obj) => {

                JsonData result_data = (JsonData)obj;
                Debuger.Log(result_data.ToJson());
                if (result_data != null)
                {
                    // The server's lastNum becomes the shared count of free views that
                    // RePlayButton checks; this reply arrives separately from the leaderboard
                    // request sent just below.
                    Global_Data.Instance.haveLook = int.Parse(result_data["lastNum"].ToString());
                    HaveNum.text = "剩余次数:" + Global_Data.Instance.haveLook;



                }
            }
        );

        // Loads without animation; GetRePlay ignores the call if a load is still running.
        GetRePlay();
    }

    void onGameResult(string libraryId)
    {
        BackType = 1;
        // Clearing nowHourAnswer makes GetRePlay and RePlayButton use GameResultlibraryID as the
        // library id.
        nowHourAnswer = null;
        GameResultlibraryID = libraryId;
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("type", "vr");
        AnswerService.getToolsDaily(this, param
            , (object obj) => {

                JsonData result_data = (JsonData)obj;
          
                if (result_data != null)
                {
                    Global_Data.Instance.haveLook = int.Parse(result_data["lastNum"].ToString());
                    HaveNum.text = "剩余次数:" + Global_Data.Instance.haveLook;

                  

                }
            }
        );

        GetRePlay();
    }

    /// <summary>
    /// Set while a leaderboard request or flip animation is running, so repeated calls to GetRePlay
    /// are ignored until it clears.
    /// </summary>
    private bool buttonLock = false;
    /// <summary>
    /// Requests the board for the current library and NowStatisticsType; with haveAni, the new data
    /// is swapped in behind a half-turn flip.
    /// </summary>
    void GetRePlay(bool haveAni = false)
    {
        if (buttonLock)
        {
            return;
        }
        buttonLock = true;
        // Shows the empty state and hides every row before the reply arrives, so rows from the
        // previous board never stay on screen; analysisDate turns back on the rows that have data.
        nodata.SetActive(true);
        for (int i = 0; i < 10; i++)
        {
            PH_Btn[i].gameObject.SetActive(false);
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        // The library id comes from nowHourAnswer when set, otherwise from the id of the last game
        // result.
        if (nowHourAnswer != null)
        {
            param.Add("libraryId", nowHourAnswer.libraryId);
        }
        else
        {
            param.Add("libraryId", GameResultlibraryID);
        }

        param.Add("statisticsType", NowStatisticsType);

        AnswerService.getChallengeStatisticsByLibraryId(this, param
            , (object obj) => {
                
                // On any status other than "success" only the lock is released, leaving the empty
                // state shown.
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData data = (JsonData)obj;

                    if (haveAni)
                    {
                        // The tip names the board just switched to, because Change updates
                        // NowStatisticsType before this request.
                        if (NowStatisticsType == 1)
                        {
                            UIManager.instance.ShowTips("已切换提交时间榜单");
                        }
                        else
                        {
                            UIManager.instance.ShowTips("已切换答题用时榜单");
                        }
                        // Turns the list 90 degrees about Y in 0.5 s so it is edge-on, fills it,
                        // then turns it back in 0.5 s; the lock is released only after the second
                        // turn, about one second in all.
                        PHView.transform.DORotate(new Vector3(0, 90, 0), 0.5f).OnComplete(() =>
                        {
                            analysisDate(data);
                            PHView.transform.DORotate(Vector3.zero, 0.5f).OnComplete(() => { buttonLock = false; });
                        });
                    }
                    else
                    {
                        analysisDate(data);
                        buttonLock = false;
                    }
                }
                else
                {
                    buttonLock = false;
                }

            }
        );


    }
 
    /// <summary>
    /// Fills the own card and the ten rows from data["statistics"], where rows use numbered keys
    /// such as userId1 to userId10, time1, date1, name1, iconPath1 and appraise1.
    /// </summary>
    void analysisDate(JsonData data)
    {
        Debuger.Log(data.ToJson());
        string order = data["statistics"]["order"].ToString();
    
        // order must have at least ten characters: for an order string d0 to d9, the title's
        // second line reads d4d5-d6d7 d8d9:00.
        TitleName.text = (NowStatisticsType == 1 ? "提交时间榜" : "答题用时榜") + "\n【" + order.Substring(4, 2) + "-" + order.Substring(6, 2) + " " + order.Substring(8, 2) + ":00】";
        if (CommonUtil.hasKey(data["statistics"], "myTime"))
        {
            int dati_haoshi = int.Parse(data["statistics"]["myTime"].ToString());
            myHoashi.text = "答题用时：" + Global_Data.Instance.Get_HMS_Time(dati_haoshi);
        }
        else
        {
            myHoashi.text = "答题用时：--";
        }
        if (CommonUtil.hasKey(data["statistics"], "myCreateDate"))
        {
            // myCreateDate is a long that is converted to a date and shown as HH:mm:ss.
            myTijiaoshijian.text = "提交时间：" + CommonUtil.dataFormat(CommonUtil.convertLongDateTime(long.Parse(data["statistics"]["myCreateDate"].ToString())), "HH:mm:ss");
        }
        else
        {
            myTijiaoshijian.text = "提交时间：--";
        }

        if (CommonUtil.hasKey(data["statistics"], "myLogId"))
        {
            myLogId = data["statistics"]["myLogId"].ToString();
        }
        else
        {
            myLogId = "";
        }

        // The two colours swap so the field matching the current board is shown in #fcb303 and the
        // other in white; the rows below use the same rule.
        if (NowStatisticsType == 1)
        {
            myHoashi.color = Color_Table.GetColor("#FFFFFF");
            myTijiaoshijian.color = Color_Table.GetColor("#fcb303");
        }
        else if (NowStatisticsType == 2)
        {
            myHoashi.color = Color_Table.GetColor("#fcb303");
            myTijiaoshijian.color = Color_Table.GetColor("#FFFFFF");
        }




        // Stays 0 when myOrder is missing, which also means no row matches the own-row marker
        // below.
        int myOrder = 0;
        if (CommonUtil.hasKey(data["statistics"], "myOrder"))
        {
            myOrder = int.Parse(data["statistics"]["myOrder"].ToString());
            // Ranks up to 3 use sprites image_hourchallenge_1 to _3 from the DailyChallenges atlas
            // instead of a number.
            if (myOrder <= 3)
            {
                myImage.gameObject.SetActive(true);
                myText.gameObject.SetActive(false);
                myImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_hourchallenge_" + myOrder);
            }
            else
            {
                myImage.gameObject.SetActive(false);
                myText.gameObject.SetActive(true);
                myText.text = myOrder + "";
                // Larger ranks get smaller text: 4 to 98 gets 180, while 99 fails the first test
                // and gets 150, as does anything up to 998; 999 and above get 120.
                if (myOrder > 3 && myOrder < 99)
                {
                    myText.fontSize = 180;
                }
                else if (myOrder < 999)
                {
                    myText.fontSize = 150;
                }
                else
                {
                    myText.fontSize = 120;
                }
            }
        }
        else
        {
            myImage.gameObject.SetActive(false);
            myText.gameObject.SetActive(false);
        }
        if (CommonUtil.hasKey(data["statistics"], "myAppraise"))
        {
            if (CommonUtil.hasKey(data["statistics"]["myAppraise"], "viewNum"))
            {
                myPlayNum.text = data["statistics"]["myAppraise"]["viewNum"].ToString();
            }
            if (CommonUtil.hasKey(data["statistics"]["myAppraise"], "praiseNum"))
            {
                myZan.text = data["statistics"]["myAppraise"]["praiseNum"].ToString();
            }

            if (CommonUtil.hasKey(data["statistics"]["myAppraise"], "reportNum"))
            {
                myCai.text = data["statistics"]["myAppraise"]["reportNum"].ToString();
                // Once reportNum reaches the shared Global_Data threshold, the jubao mark and the
                // shensu button appear; a lower value hides both.
                if (int.Parse(data["statistics"]["myAppraise"]["reportNum"].ToString()) >= Global_Data.Instance.reportNum)
                {
                    myJubao.SetActive(true);
                    myShensu.gameObject.SetActive(true);
                }
                else
                {
                    myJubao.SetActive(false);
                    myShensu.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            myJubao.SetActive(false);
            myShensu.gameObject.SetActive(false);
            myPlayNum.text = "0";
            myZan.text = "0";
            myCai.text = "0";
        }


        int ShowNum = 0;
        for (int i = 0; i < 10; i++)
        {
            // A row is shown only when its userId key exists; ShowNum counts the rows shown for
            // the content height and the empty state.
            if (CommonUtil.hasKey(data["statistics"], "userId" + (i + 1)))
            {
                ShowNum++;
                PH_Btn[i].gameObject.SetActive(true);
                if (myOrder == i+1)
                {
                    // Child 9 of a row is turned on only on the row whose rank equals the player's
                    // own myOrder.
                    PH_Btn[i].transform.GetChild(9).gameObject.SetActive(true);
                }
                else
                {
                    PH_Btn[i].transform.GetChild(9).gameObject.SetActive(false);
                }

                tagUserId[i] = data["statistics"]["userId" + (i + 1)].ToString();
                // time and date are read without a key check, so every row that has a userId must
                // also have them.
                int dati_haoshi = int.Parse(data["statistics"]["time" + (i + 1)].ToString());
                PH_Btn[i].transform.Find("datihaoshi").GetComponent<Text>().text = "答题用时：" + Global_Data.Instance.Get_HMS_Time(dati_haoshi);

                PH_Btn[i].transform.Find("tijiaoshijian").GetComponent<Text>().text = "提交时间：" + CommonUtil.dataFormat(CommonUtil.convertLongDateTime(long.Parse(data["statistics"]["date" + (i + 1)].ToString())), "HH:mm:ss");

                if (NowStatisticsType == 1)
                {
                    PH_Btn[i].transform.Find("datihaoshi").GetComponent<Text>().color = Color_Table.GetColor("#FFFFFF");
                    PH_Btn[i].transform.Find("tijiaoshijian").GetComponent<Text>().color = Color_Table.GetColor("#fcb303");
                }
                else if (NowStatisticsType == 2)
                {
                    PH_Btn[i].transform.Find("datihaoshi").GetComponent<Text>().color = Color_Table.GetColor("#fcb303");
                    PH_Btn[i].transform.Find("tijiaoshijian").GetComponent<Text>().color = Color_Table.GetColor("#FFFFFF");
                }


                if (CommonUtil.hasKey(data["statistics"], "name" + (i + 1)))
                {
                    PH_Btn[i].transform.Find("userName").GetComponent<Text>().text = data["statistics"]["name" + (i + 1)].ToString();
                    tagUserName[i] = data["statistics"]["name" + (i + 1)].ToString();
                }
                else
                {
                    PH_Btn[i].transform.Find("userName").GetComponent<Text>().text = "";
                    tagUserName[i] = "";
                }

                if (CommonUtil.hasKey(data["statistics"], "iconPath" + (i + 1)))
                {
                    PH_Btn[i].transform.Find("headkuang/head").GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", data["statistics"]["iconPath" + (i + 1)].ToString());
                }
                else
                {
                    PH_Btn[i].transform.Find("headkuang/head").GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", "defaultpath");
                }



                // Without an appraise entry the row's counters reset to 0, but zanNum and caiNum
                // keep earlier values for that index.
                if (CommonUtil.hasKey(data["statistics"], "appraise" + (i + 1)))
                {
                    if (CommonUtil.hasKey(data["statistics"]["appraise" + (i + 1)], "viewNum"))
                    {
                        PH_Btn[i].transform.Find("look").GetChild(0).GetComponent<Text>().text = data["statistics"]["appraise" + (i + 1)]["viewNum"].ToString();
                    }
                    if (CommonUtil.hasKey(data["statistics"]["appraise" + (i + 1)], "praiseNum"))
                    {
                        PH_Btn[i].transform.Find("zan").GetChild(0).GetComponent<Text>().text = data["statistics"]["appraise" + (i + 1)]["praiseNum"].ToString();
                    }
                    if (CommonUtil.hasKey(data["statistics"]["appraise" + (i + 1)], "reportNum"))
                    {
                        PH_Btn[i].transform.Find("dao").GetChild(0).GetComponent<Text>().text = data["statistics"]["appraise" + (i + 1)]["reportNum"].ToString();
                        if (int.Parse(data["statistics"]["appraise" + (i + 1)]["reportNum"].ToString()) >= Global_Data.Instance.reportNum)
                        {
                            PH_Btn[i].transform.Find("jubao").gameObject.SetActive(true);
                        }
                        else
                        {
                            PH_Btn[i].transform.Find("jubao").gameObject.SetActive(false);
                        }
                    }

                    if (CommonUtil.hasKey(data["statistics"]["appraise" + (i + 1)], "appraiseLog"))
                    {
                        if (CommonUtil.hasKey(data["statistics"]["appraise" + (i + 1)]["appraiseLog"], "praise"))
                        {
                            // zanNum and caiNum take the appraiseLog praise and report values,
                            // defaulting to 0; RePlayButton copies them to Global_Data.ZanBtn and
                            // CaiBtn.
                            zanNum[i] = int.Parse(data["statistics"]["appraise" + (i + 1)]["appraiseLog"]["praise"].ToString());
                        }
                        else
                        {
                            zanNum[i] = 0;
                        }

                        if (CommonUtil.hasKey(data["statistics"]["appraise" + (i + 1)]["appraiseLog"], "report"))
                        {
                            caiNum[i] = int.Parse(data["statistics"]["appraise" + (i + 1)]["appraiseLog"]["report"].ToString());
                        }
                        else
                        {
                            caiNum[i] = 0;
                        }
                    }
                    else
                    {
                        caiNum[i] = 0;
                        zanNum[i] = 0;
                    }

                }
                else
                {
                    PH_Btn[i].transform.Find("look").GetChild(0).GetComponent<Text>().text = "0";
                    PH_Btn[i].transform.Find("zan").GetChild(0).GetComponent<Text>().text = "0";
                    PH_Btn[i].transform.Find("dao").GetChild(0).GetComponent<Text>().text = "0";
                    PH_Btn[i].transform.Find("jubao").gameObject.SetActive(false);
                }
            }
            else
            {
                PH_Btn[i].gameObject.SetActive(false);
            }
        }

        // Each shown row takes 330 units plus 10 of padding, so four rows give a content height of
        // 10 + 330 * 4 = 1330.
        PHView.content.sizeDelta = new Vector2(0, 10 + 330 * ShowNum);

        if (ShowNum == 0)
        {
            nodata.SetActive(true);
        }
        else
        {
            nodata.SetActive(false);
        }

       
    }



    /// <summary>
    /// index is a row from 0 to 9, or -1 for the player's own entry; isAD is true only when the
    /// call comes back from a finished video ad.
    /// </summary>
    void RePlayButton(int index,bool isAD = false)
    {
        // With no free views left, a video ad is shown first and its callback calls this method
        // again with isAD true, which skips this check; the outer call returns at once.
        if (Global_Data.Instance.haveLook <= 0 && !isAD)
        {
            ADManager.Instance.ShowExpressFullScreenVideoAd((int i) =>
            {
                RePlayButton(index, true);
            });
            return;
        }
        else
        {
            if (isAD)
            {
                // Logs which way the replay was opened, by ad or for free, as separate analytics
                // events.
                TalkingdataManager.Instance.Event("HourRePlay_movie");
            }
            else
            {
                TalkingdataManager.Instance.Event("HourRePlay_free");
            }
            string SendTagUserId;
            string SebdTagUserName;
            // The own entry (index -1) passes 0 for both values, since the own card has no per-row
            // appraiseLog data.
            Global_Data.Instance.ZanBtn = index >= 0 ? zanNum[index] : 0;
            Global_Data.Instance.CaiBtn = index >= 0 ? caiNum[index] : 0;
            Dictionary<string, object> param1 = new Dictionary<string, object>();
            param1.Add("isRandom", 0);
            if (nowHourAnswer != null)
            {
                param1.Add("libraryId", nowHourAnswer.libraryId);
            }
            else
            {
                param1.Add("libraryId", GameResultlibraryID);
            }
            // Two requests run in sequence: getGame with isRandom 0 loads the library's game, and
            // only on success is the replay for the chosen user requested.
            AnswerService.getGame(this, param1
                , (object library_obj) => {

                    if ("success" == CommonUtil.getStatus(library_obj))
                    {
                        JsonData library_data = (JsonData)library_obj;
                        Debuger.Log(library_data.ToJson());
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        if (nowHourAnswer != null)
                        {
                            param.Add("libraryId", nowHourAnswer.libraryId);
                        }
                        else
                        {
                            param.Add("libraryId", GameResultlibraryID);
                        }

                   
                        // For the own entry the id comes from Global_Data and the name from the
                        // own card's text; other rows use the values stored by analysisDate.
                        if (index < 0)
                        {
                            SendTagUserId = Global_Data.Instance.getUserID();
                            SebdTagUserName = myName.text;
                        }
                        else
                        {
                            SendTagUserId = tagUserId[index];
                            SebdTagUserName = tagUserName[index];
                        }


                        param.Add("tagUserId", SendTagUserId);

                        AnswerService.getGameReplayByLibraryId(this, param
                            , (object obj) => {

                                if ("success" == CommonUtil.getStatus(obj))
                                {
                                    JsonData result_data = (JsonData)obj;
                                    Debuger.Log(result_data.ToJson());
                                    // Opens the replay only if the reply has replay.replayInfo;
                                    // otherwise a tip is shown and the panel stays open.
                                    if (CommonUtil.hasKey(result_data["replay"], "replayInfo"))
                                    {
                                        // Only replays of listed rows call setToolsDaily; the own
                                        // entry never changes the view count.
                                        if (index >= 0)
                                        {
                                            Debuger.Log("-------------------");
                                            Dictionary<string, object> param2 = new Dictionary<string, object>();
                                            param2.Add("type", "vr");

                                            param2.Add("isFree", 1);


                                            AnswerService.setToolsDaily(this, param2
                                               , (object odd) => {
                                                   if ("success" == CommonUtil.getStatus(odd))
                                                   {
                                                       // The local count is lowered by one only after the
                                                       // server reports success; this reply may arrive
                                                       // after the panel has already closed below.
                                                       Global_Data.Instance.haveLook = Global_Data.Instance.haveLook - 1;
                                                       HaveNum.text = "剩余次数:" + Global_Data.Instance.haveLook;
                                                   }
                                                   else
                                                   {
                                                       Debuger.Log("获取失败" + ((JsonData)obj).ToJson());
                                                   }
                                               }
                                            );
                                        }

                                        Debuger.Log("复盘数据" + result_data["replay"]["replayInfo"].ToJson());
                                        // The panel closes before the next screens open; when
                                        // opened from a game result, HourChallenge_Panel is shown
                                        // and an ON_UPDATE for GameResults_Panel is broadcast
                                        // first.
                                        CloseUI();
                                        if (BackType == 1)
                                        {
                                            UIManager.instance.ShowUI("HourChallenge_Panel", "Main_Panel");
                                            EventCenter.Broadcast(eEventType.ON_UPDATE, "HourChallenge_Panel", "GameResults_Panel");
                                        }
                                        UIManager.instance.ShowUI("AnalyseUI");
                                        // Listeners get the game data, the replay data, the
                                        // target's name and id, and the constant 1, in that order.
                                        EventCenter.Broadcast(eEventType.HOURANSWER_REPLAY, library_data, result_data, SebdTagUserName,SendTagUserId,1);
                                    }
                                    else
                                    {
                                        UIManager.instance.ShowTips("没有复盘数据");
                                    }
                                }
                            }
                        );


                    }
                    else
                    {
                        UIManager.instance.ShowTips("获取失败");
                    }
                }
            );
        }

    }



    void Start()
    {

    }
    void Update()
    {
        // On Android the back key, mapped to Escape, closes the panel just like the backdrop does.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            }
        }
    }

}
