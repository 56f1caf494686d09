/*
 * Shows the result of a finished exercise (win or loss, time, difficulty, stars) and sends the
 * player on to the next exercise, section, chapter or training screen. onWin_Lose is the entry
 * point: it runs when a WIN_LOSE event is broadcast while the panel is enabled, resets the panel,
 * fills it in, plays the win animation and posts progress to the plan or course services. The
 * button handlers then read the state it left behind, chiefly Now_ExercisesIndex and
 * isTraningLast, together with the shared Global_Data lists. A negative exercise index marks a
 * training-answer run and selects a separate branch in Restart, onBack, onNext and onWin_Lose.
 */
using DG.Tweening;
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ExercisesResultsPanel : BaseUI
{
    /// <summary>
    /// Win and Lose each hold four Image children that Awake takes by position: index 0 and 1 are
    /// the fill bars, 2 the cup and 3 the name, so reordering those children in the hierarchy
    /// breaks the lookups.
    /// </summary>
    Transform Win;
    Image WinL;
    Image WinR;
    Image WinCup;
    Image WinName;

    Transform Lose;
    Image LoseL;
    Image LoseR;
    Image LoseCup;
    Image LoseName;


    Text Difficulty_Text;
    Text Time_Text;

    Button NextBtn;

    GameObject AllStar;
    GameObject AddStar;

    Button BackBtn;

    GameObject yindaoBG;
    Text yindaoTalk;
    Button yindaoBackBtn;

    /// <summary>
    /// Set from each WIN_LOSE event; a negative value selects the training-answer branches and zero
    /// or more is a position in Global_Data.Exercises_List.
    /// </summary>
    int Now_ExercisesIndex = 0;

    /// <summary>
    /// Cleared on every result and set true only deep inside the chain of callbacks in onWin_Lose;
    /// onNext reads it, so pressing Next before those requests return still sees false.
    /// </summary>
    bool isTraningLast = false;
    void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        RigisterBtnOnClick("Bar/Share", (go) => { Share(); });
        RigisterBtnOnClick("Bar/Restart", (go) => { Restart(); });
        RigisterBtnOnClick("Bar/Back", (go) => { onBack(); });
        BackBtn = UnityHelper.Find(transform, "Bar/Back").GetComponent<Button>();
        NextBtn = UnityHelper.Find(transform, "Bar/Next").GetComponent<Button>();
        RigisterBtnOnClick("Bar/Next", (go) => { onNext(); });

        Win = UnityHelper.Find(gameObject.transform, "Win");
        Lose = UnityHelper.Find(gameObject.transform, "Lose");



        Win = UnityHelper.Find(gameObject.transform, "Win");
        WinL = Win.GetChild(0).GetComponent<Image>();
        WinR = Win.GetChild(1).GetComponent<Image>();
        WinCup = Win.GetChild(2).GetComponent<Image>();
        WinName = Win.GetChild(3).GetComponent<Image>();


        Lose = UnityHelper.Find(gameObject.transform, "Lose");
        LoseL = Lose.GetChild(0).GetComponent<Image>();
        LoseR = Lose.GetChild(1).GetComponent<Image>();
        LoseCup = Lose.GetChild(2).GetComponent<Image>();
        LoseName = Lose.GetChild(3).GetComponent<Image>();
        // Started once here with an infinite yoyo loop, so the name keeps rocking between 0 and 10
        // degrees over 1 second each way for the panel's whole lifetime, not only when a loss is
        // shown.
        LoseName.transform.DORotate(new Vector3(0, 0, 10), 1).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);


        Difficulty_Text = UnityHelper.Find(gameObject.transform, "Production/Difficulty/Date").GetComponent<Text>();
        Time_Text = UnityHelper.Find(gameObject.transform, "Production/Time/Date").GetComponent<Text>();


        AllStar = UnityHelper.Find(gameObject.transform, "AllStar").gameObject;
        AddStar = UnityHelper.Find(gameObject.transform, "Production/AddStar").gameObject;

        yindaoBG = UnityHelper.Find(transform, "yindaoBG").gameObject;
        yindaoBackBtn = yindaoBG.transform.GetChild(0).GetChild(0).GetComponent<Button>();
        // The button sits two levels under yindaoBG; Update keeps that parent placed over BackBtn.
        yindaoBackBtn.onClick.AddListener(onYindaoBakc);

        yindaoTalk = UnityHelper.Find(transform, "yindaoBG/Talk/Talk").GetComponent<Text>();
    }

    private void OnEnable()
    {
        // Subscribing in OnEnable and removing in OnDisable with the same generic signature means
        // results are only handled while the panel is active; a broadcast with different type
        // arguments would not reach onWin_Lose.
        EventCenter.AddListener<bool, int, Dictionary<string, object>, string, int>(eEventType.WIN_LOSE, onWin_Lose);

        // The full-screen ad is loaded up front so that onWin_Lose can show it without waiting.
        ADManager.Instance.LoadExpressFullScreenVideoAd();
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener<bool, int, Dictionary<string, object>, string, int>(eEventType.WIN_LOSE, onWin_Lose);
    }


    void Restart()
    {
        //做题完成 重新
        UIManager.instance.ShowUI("Exercises_Panel", Now_ExercisesIndex < 0 ? "Training_AnswerSelect_Panel" : "Course_Select_Panel");
        EventCenter.Broadcast<int>(eEventType.EXERCISES, -1);
        Debuger.Log("重新");
    }

    void onBack()
    {
        // The same negative-index test as in Restart picks which panel receives the ON_UPDATE
        // broadcast after this one closes; the broadcast also names this panel as its source.
        if (Now_ExercisesIndex < 0)
        {
            //打开选题解析
            CloseUI();

            EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Training_AnswerSelect_Panel", "ExercisesResultsPanel");
            return;
        }
        //打开章节解析
        CloseUI();
        EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Course_Select_Panel", "ExercisesResultsPanel");
    }



    void onNext()
    {
        // Training-answer run: move along TraningAnswer_List until the last entry, then go to
        // Training_Panel.
        if (Now_ExercisesIndex < 0)
        {
            // With TraningAnswerMaxIndex 5, a touch index of 3 advances to 4, and a touch index of
            // 4 opens Training_Panel because 5 - 1 <= 4.
            if (Global_Data.Instance.TraningAnswerMaxIndex - 1 <= Global_Data.Instance.TraningAnswerTouchIndex)
            {
                //打开训练面板
                UIManager.instance.ShowUI("Training_Panel", "Main_Panel");
                EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Training_Panel", "ExercisesResultsPanel");
            }
            else
            {
                // The index is advanced before the request so the callback can read the new entry;
                // on failure it is stepped back, leaving it on the exercise just played.
                Global_Data.Instance.TraningAnswerTouchIndex++;
                //打开专项训练页面
                Dictionary<string, object> send = new Dictionary<string, object>();

                send.Add("libraryId", Global_Data.Instance.TraningAnswer_List[Global_Data.Instance.TraningAnswerTouchIndex].libraryId);
                AnswerService.getGame(this, send, (obj) =>
                {
                    if (CommonUtil.getStatus(obj) == ("success"))
                    {
                        JsonData datas = (JsonData)obj;
                        Debuger.Log(datas.ToJson());
                        UIManager.instance.ShowUI("Exercises_Panel", "Training_AnswerSelect_Panel");
                        EventCenter.Broadcast<JsonData, TraningAnswer>(eEventType.TRAINING_ANSWER, datas, Global_Data.Instance.TraningAnswer_List[Global_Data.Instance.TraningAnswerTouchIndex]);

                    }
                    else
                    {
                        Global_Data.Instance.TraningAnswerTouchIndex--;
                    }
                });

            }

            return;
        }

        //判断是否最后一题
        if (Now_ExercisesIndex >= Global_Data.Instance.Exercises_List.Count - 1)
        {
            //判断是训练还是课程
            if (Global_Data.Instance.isTraning_Section)
            {
                //训练的习题判断是否是结束   是结束 打开训练界面  不是结束 打开提示信息已为教程的最后一题

                if (isTraningLast)
                {
                    //打开训练面板
                    UIManager.instance.ShowUI("Training_Panel", "Main_Panel");
                    EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Training_Panel", "ExercisesResultsPanel");
                }
                else
                {
                    UIManager.instance.ShowTips("已为本节教程最后一题");
                }
            }
            else
            {

                //是否是这个章节最后一节   不是最后一节              是最后一小节
                if (Global_Data.Instance.Now_Section_Index < Global_Data.Instance.Section_List.Count - 1)
                {
                    //打开章节页面
                    UIManager.instance.ShowUI("Course_Select_Panel", "Main_Panel");
                    EventCenter.Broadcast<Chapter, object, string>(eEventType.STUDY_CHAPTER_TO_SECTION,
                         Global_Data.Instance.Chapter_List[Global_Data.Instance.chapterIndex],
                         null, Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index + 1].sectionId);
                }
                else
                {
                    //判断是否要进入下一章节
                    if (Global_Data.Instance.chapterIndex < Global_Data.Instance.Chapter_List.Count - 1 && !Global_Data.Instance.isTraning_Section)
                    {
                        //下一章节存在下一章节

                        if (Global_Data.Instance.Chapter_List[Global_Data.Instance.chapterIndex + 1].unLock == 0)
                        {
                            Dictionary<string, object> sendchapterId = new Dictionary<string, object>();
                            sendchapterId.Add("chapterId", Global_Data.Instance.Chapter_List[Global_Data.Instance.chapterIndex + 1].chapterId);
                            CourseService.getCourseSection(this, sendchapterId, (obj) =>
                            {
                                if (CommonUtil.getStatus(obj) == ("success"))
                                {
                                    //打开购买章节界面
                                    UIManager.instance.ShowUI("Purchase_Panel");
                                    EventCenter.Broadcast<Chapter, object, string>(eEventType.PURCHASE_DATE, Global_Data.Instance.Chapter_List[Global_Data.Instance.chapterIndex + 1], obj, "");
                                }
                                else
                                {
                                    Debuger.Log("获取失败");
                                }
                            });

                        }
                        else
                        {
                            Dictionary<string, object> sendchapterId = new Dictionary<string, object>();
                            sendchapterId.Add("chapterId", Global_Data.Instance.Chapter_List[Global_Data.Instance.chapterIndex + 1].chapterId);
                            CourseService.getCourseSection(this, sendchapterId, (obj) =>
                            {
                                if (CommonUtil.getStatus(obj) == ("success"))
                                {
                                    //打开章节页面
                                    UIManager.instance.ShowUI("Course_Select_Panel", "Main_Panel");
                                    EventCenter.Broadcast<Chapter, object, string>(eEventType.STUDY_CHAPTER_TO_SECTION, Global_Data.Instance.Chapter_List[Global_Data.Instance.chapterIndex + 1], obj, "");
                                }
                                else
                                {
                                    Debuger.Log("获取失败");
                                }
                            });

                        }
                    }
                    else
                    {
                        //不存在下一章节
                        UIManager.instance.ShowTips("已为本节教程最后一题");
                    }
                }

            }


            return;
        }
        else
        {
            //下一题
            UIManager.instance.ShowUI("Exercises_Panel", "Course_Select_Panel");
            EventCenter.Broadcast<int>(eEventType.EXERCISES, Now_ExercisesIndex + 1);
        }
    }

    void Share()
    {
        Debuger.Log("分享");
    }


    void onYindaoBakc()
    {
        // Hides the guide overlay, opens Main_Panel and broadcasts guide type 97, the same value
        // onWin_Lose stores with SaveGuidePlan.
        yindaoBG.SetActive(false);
        UIManager.instance.ShowUI("Main_Panel");
        EventCenter.Broadcast<int>(eEventType.GUIDE_TYPE, 97);
    }

    //        传入 通关结果 用时 难度
    void onWin_Lose(bool isWin, int Time, Dictionary<string, object> send, string Name, int ExercisesIndex)
    {

        // The guide overlay only appears for exercise index 4 of section "1002", when GuideType
        // already holds 6, does not hold 7 and has at least two entries; otherwise the result is
        // shown normally.
        if (send.ContainsKey("sectionId") && send["sectionId"].ToString() == "1002" && ExercisesIndex == 4)
        {
            if (Global_Data.Instance.GuideType.Exists(a => a == 6))
            {
                if (!Global_Data.Instance.GuideType.Exists(a => a == 7) && Global_Data.Instance.GuideType.Count >= 2)
                {
                    Debuger.Log("九宫数独引导");
                    yindaoBG.SetActive(true);
                    yindaoTalk.text = "你已经学会一些基础的数独解题技巧，试试做题测试一下吧。";
                    Global_Data.Instance.SaveGuidePlan(97);
                }
            }
        }




        // When isShanhuBanner is set on Android, the banner is hidden through the current Java
        // activity's hideBanner method; in every other case it is disposed through ADManager.
        if (ADManager.Instance.isShanhuBanner && Application.platform == RuntimePlatform.Android)
        {
            new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("hideBanner");
        }
        else
        {
            //销毁横幅
            ADManager.Instance.DisposeBanner();
        }





        // The panel is reused, so every field left over from the previous result is reset before
        // the new one is filled in.
        isTraningLast = false;
        AllStar.SetActive(false);
        AddStar.SetActive(false);
        Win.gameObject.SetActive(false);
        Lose.gameObject.SetActive(false);
        Difficulty_Text.text = "--";
        Time_Text.text = "--:--";
        Now_ExercisesIndex = ExercisesIndex;

        // A time of zero or less is shown as one second, so the display reads 00:01.
        if (Time <= 0)
        {
            Time = 1;
        }

        Difficulty_Text.text = Name;
        // Minutes and seconds are each padded to two digits: 125 seconds gives "02:05". PadLeft
        // never truncates, so 6000 seconds gives "100:00".
        Time_Text.text = (Time / 60).ToString().PadLeft(2, '0') + ":" + (Time % 60).ToString().PadLeft(2, '0');

        if (isWin)
        {
            MusicManager.instance.playEffect("win");
            Win.gameObject.SetActive(true);
            WinL.fillAmount = 0;
            WinR.fillAmount = 0;

            // The animation is chained through OnComplete. The cup grows from zero height to full
            // size over 1 second, then the name appears at three times its size and shrinks over
            // 0.5 seconds, then both bars fill from 0 to 1 over 1 second.
            WinCup.transform.localScale = new Vector3(1, 0, 1);
            WinName.gameObject.SetActive(false);
            WinCup.transform.DOScale(Vector3.one, 1).SetEase(Ease.OutElastic).OnComplete(() =>
            {
                WinName.gameObject.SetActive(true);
                WinName.transform.localScale = new Vector3(3, 3, 3);
                WinName.transform.DOScale(Vector3.one, 0.5f).OnComplete(() =>
                {
                    WinL.DOFillAmount(1, 1f);
                    WinR.DOFillAmount(1, 1f);
                });
            });

            //做题达到3次 评星弹出
            if (Global_Data.Instance.canSendApp == 1)
            {
                // Moving canSendApp from 1 to 2 and saving it means the grade prompt only appears
                // on the first win that finds the value at 1.
                Global_Data.Instance.canSendApp = 2;
                Global_Data.Instance.SaveGrade();
                UIManager.instance.ShowAppGrade();
            }

            //做题完成 胜利 任何题目都会回调
            if (Now_ExercisesIndex < 0)
            {
                int AddIndex = 0;
                try
                {
                    // The negative index is turned into a position in fullIndex_Add, with negative
                    // results clamped to 0: an index of -3 gives position 2, and -1 gives 0.
                    AddIndex = Mathf.Abs(ExercisesIndex) - 1;
                    if (AddIndex < 0)
                        AddIndex = 0;
                }
                catch
                {
                    AddIndex = 0;
                }
                if (Global_Data.Instance.AutoShowAd == 0)
                {
                    // The counter collects points across results and is saved every time. With a
                    // value of 4, an addition of 3 and a maximum of 6, it reaches 7, drops to 1,
                    // and shows the ad if the user is not VIP.
                    ADManager.Instance.fullIndex_gameResults += ADManager.Instance.fullIndex_Add[AddIndex];
                    if (ADManager.Instance.fullIndex_gameResults >= ADManager.Instance.fullIndex_gameResults_Max)
                    {
                        ADManager.Instance.fullIndex_gameResults -= ADManager.Instance.fullIndex_gameResults_Max;
                        if (Global_Data.Instance.getUserisVIP() == false)
                        {
                            ADManager.Instance.ShowExpressFullScreenVideoAd(i => { });
                        }
                    }
                    ADManager.Instance.SaveFullADIndex();
                }





                if (Global_Data.Instance.TraningAnswerMaxIndex - 1 <= Global_Data.Instance.TraningAnswerTouchIndex)
                {
                    NextBtn.gameObject.SetActive(true);
                }
                else
                {
                    NextBtn.gameObject.SetActive(true);
                }
                AllStar.SetActive(true);

                // send must carry a "value" entry here. Its number sets how many of AllStar's
                // first three children are shown: 2 shows children 0 and 1 and hides child 2, and
                // any value of 3 or more shows all three.
                int times = int.Parse(send["value"].ToString());
                for (int i = 0; i < 3; i++)
                {
                    if (i < times)
                    {
                        AllStar.transform.GetChild(i).gameObject.SetActive(true);
                    }
                    else
                    {
                        AllStar.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }


                // The training result is posted with the same dictionary that came with the event;
                // the reply is only logged, and the panel does not wait for it.
                PlanService.savePlanTaskInfoUser(this, send, (obj) =>
                {
                    if (CommonUtil.getStatus(obj) == ("success"))
                    {
                        JsonData datas = (JsonData)obj;
                        if (datas != null)
                        {
                            Debuger.Log(datas.ToJson());
                        }
                    }
                    else
                    {
                        Debuger.Log("获取失败：");
                    }
                });
            }
            else
            {
                //判断是否为倒数第几个题 (课程习题完成了设置为完成)
                if (Global_Data.Instance.Finish_Exercise - 1 <= ExercisesIndex)
                {
                    //课程完成习题调用API 保存
                    if (ExercisesIndex >= Global_Data.Instance.Exercises_List.Count - 1)
                    {
                        //习题大于当前完成数量 则最后一题显示 不是 继续

                        NextBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        NextBtn.gameObject.SetActive(true);
                    }

                    // The follow-up work all runs inside this callback, so it happens only after
                    // the save succeeds.
                    CourseService.saveOrupdateCourseSectionUser(this, send, (objss) =>
                    {
                        
                        if (CommonUtil.getStatus(objss) == ("success"))
                        {
                            JsonData datas = (JsonData)objss;
                            if (datas != null)
                            {
                                Debuger.Log("习题完成" + datas["status"]);
                            }


                            // Only when this was the last exercise of a training section does the
                            // code check whether every exercise in the training sections is done.
                            if (ExercisesIndex >= Global_Data.Instance.Exercises_List.Count - 1 && Global_Data.Instance.isTraning_Section)
                            {
                                //判断是否刷新计划(大于判断保存) 按计划面板

                                Dictionary<string, object> sendms = new Dictionary<string, object>();

                                string strids = "";
                                // The ids are joined with commas and no trailing separator: three
                                // sections with ids a, b and c give "a,b,c".
                                for (int i = 0; i < Global_Data.Instance.Training_Section_List.Count; i++)
                                {
                                    if (i == 0)
                                    {
                                        strids += Global_Data.Instance.Training_Section_List[i].sectionId;
                                    }
                                    else
                                    {
                                        strids += "," + Global_Data.Instance.Training_Section_List[i].sectionId;
                                    }
                                }
                                sendms.Add("sectionIds", strids);
                                CourseService.getCourseSectionExercise(this, sendms, (obj) =>
                                {
                                    if (CommonUtil.getStatus(obj) == ("success"))
                                    {
                                        JsonData datasX = (JsonData)obj;
                                        Debuger.Log(datasX.ToJson());

                                        // The total is reset first, then the "exerciseId" values
                                        // of all sectionUsers entries are parsed as numbers and
                                        // added. Entries without that key add nothing.
                                        Global_Data.Instance.ALL_finishExerciseNum = 0;
                                        if (CommonUtil.hasKey(datasX, "sectionUsers"))
                                        {
                                            int countX = datasX["sectionUsers"].Count;
                                            for (int i = 0; i < countX; i++)
                                            {
                                                if (CommonUtil.hasKey(datasX["sectionUsers"][i], "exerciseId"))
                                                {
                                                    Global_Data.Instance.ALL_finishExerciseNum += int.Parse(datasX["sectionUsers"][i]["exerciseId"].ToString());
                                                }
                                            }
                                        }

                                        Debuger.Log("一共要完成多少题  " + Global_Data.Instance.ALL_finishExerciseNum);
                                        // The training counts as finished when that total reaches
                                        // the number of items in "exercises"; isTraningLast then
                                        // lets onNext go on to Training_Panel.
                                        if (datasX != null && Global_Data.Instance.ALL_finishExerciseNum >= datasX["exercises"].Count)
                                        {
                                            isTraningLast = true;
                                            //返回训练页面 判断今日计划是否全部完成，如果完成，则弹出星级动画获得（planTaskInfoId+value，finish：1）继续累计

                                            Dictionary<string, object> sendss = new Dictionary<string, object>();

                                            // Finishing the plan task sends
                                            // Training_planTaskInfoId with Training_value and
                                            // finish 1, and only a successful reply shows AddStar
                                            // labelled "+" and that value.
                                            sendss.Add("planTaskInfoId", Global_Data.Instance.Training_planTaskInfoId);
                                            sendss.Add("value", Global_Data.Instance.Training_value);
                                            sendss.Add("finish", 1);


                                            PlanService.savePlanTaskInfoUser(this, sendss, (obj2) =>
                                            {
                                                if (CommonUtil.getStatus(obj2) == ("success"))
                                                {
                                                    AddStar.SetActive(true);
                                                    AddStar.transform.GetChild(0).GetComponent<Text>().text = "+" + Global_Data.Instance.Training_value;
                                                }
                                            });
                                        }
                                    }
                                });
                            }
                        }
                        else
                        {
                            Debuger.Log("获取失败：");
                        }
                    });
                }
                else
                {
                    // A win shows the Next button on every path through the branches above; only a
                    // loss hides it.
                    NextBtn.gameObject.SetActive(true);
                }
            }

        }
        else
        {
            MusicManager.instance.playEffect("lose");
            Lose.gameObject.SetActive(true);
            NextBtn.gameObject.SetActive(false);
        }

    }




    void Start()
    {

    }

    void Update()
    {

        // This runs every frame so the guide's back button stays over BackBtn even if the bar
        // moves.
        yindaoBackBtn.transform.parent.position = BackBtn.transform.position;
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the hardware back key does the same as the Back button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                onBack();
            }
        }
    }
}
