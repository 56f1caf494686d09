/*
 * Provides one calendar day cell that extends Unity's Button. GenerateCalendar sets the cell's
 * Year, Month and Day and calls Clear, then unlocks it and fills libraryId, level and logId from
 * the month's server data. Click rejects locked or future days, then asks getDailyChallengeInfo
 * for the day's statistics. Statistics are fetched at most once a minute per button and cached in
 * instance fields. Each click copies the cache into the shared static fields and broadcasts
 * UPDATE_DAILYPLAYBTN with this button.
 */
using LitJson;
using Soduko;
using Soduko.Tool;
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DateDayButton : Button {
    public int CalendarTableIndex;//这天在这一天按钮列表中的下标
    public int Year;
    public int Month;
    public int Day;
    public string libraryId;
    public int level;
    public string logId;
    public Text DayText;
    public Image FinishImg;
    public Image NotedImg;
    public Image ProgressBar;
    /// <summary>
    /// Time of the last statistics request for this button, used to throttle refetches.
    /// </summary>
    private DateTime updateDisplayTime;//单个按钮信息时间戳，控制刷新
    /// <summary>
    /// Clear sets this to true, and GenerateCalendar clears it only for days that have an entry in
    /// the month's library.
    /// </summary>
    public bool BtnLock;//按钮锁
    /// <summary>
    /// The cell uses sprite swapping with its own Image as the target. The lock sprite shows
    /// whenever interactable is false, which is how GenerateCalendar greys out days from the
    /// neighbouring months.
    /// </summary>
    private void Awake()
    {
        DayText = transform.Find("DayText").GetComponent<Text>();
        FinishImg = transform.Find("FinishImg").GetComponent<Image>();
        NotedImg = transform.Find("NotedImg").GetComponent<Image>();
        ProgressBar = transform.Find("ProgressBar").GetComponent<Image>();

        transition = Transition.SpriteSwap;
        SpriteState spriteState = new SpriteState();
        spriteState.disabledSprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "button_dailychallenges_lock");
        spriteState.pressedSprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "button_dailychallenges_arrowsbg");
        this.spriteState = spriteState;

        targetGraphic = GetComponent<Image>();

        onClick.AddListener(delegate () {
            Click();
        });
    }

    //重置按钮上挑战成绩的显示
    public void Clear()
    {
        // Resetting to MinValue makes the elapsed time exceed one minute, so the next click always
        // refetches. The cached _self strings and libraryId are left as they were.
        updateDisplayTime = DateTime.MinValue;
        BtnLock = true;
        FinishImg.gameObject.SetActive(false);
        NotedImg.gameObject.SetActive(false);
        DayText.gameObject.SetActive(true);
        ProgressBar.fillAmount = 0f;
    }
    //按钮按下时的行为
    public void Click() {
        if (BtnLock)
        {
            UIManager.instance.ShowTips("该天没有挑战数据");
            return;
        }

        // The comparison checks year, then month, then day. A day one ahead within the current
        // month fails the first two clauses and matches only the third, so it stays locked.
        DateTime now = DateTime.Now;

        if (this.Year > now.Year
            || (this.Year == now.Year && this.Month > now.Month)
            || (this.Year == now.Year && this.Month == now.Month && this.Day > now.Day))
        {
            UIManager.instance.ShowTips("该挑战暂未解锁");
            return;
        }

        getDailyChallengeInfo();
    }

    /// <summary>
    /// Per-button cache of the last statistics response, reused within the one-minute window.
    /// </summary>
    public string openUserNum_self = "";
    public string finishUserNum_self = "";
    public string leastTime_self = "";
    public string bestPlayer_self = "";
    /// <summary>
    /// These static copies are overwritten on each click, so they hold the values of the most
    /// recently clicked button.
    /// </summary>
    public static string openUserNum = "";
    public static string finishUserNum = "";
    public static string leastTime = "";
    public static string bestPlayer = "";
    public string fastestUserId = "";
    public static bool IsContinue = false;
    private void getDailyChallengeInfo() {
        // This throttles requests to one per minute per button: a second click 30 seconds later
        // takes the cached branch below. The timestamp is set before the request, so a failed
        // request also suppresses a refetch for a minute.
        if ((DateTime.Now - updateDisplayTime).TotalMinutes >= 1)
        {
            Debuger.Log("获取:" + libraryId);
            updateDisplayTime = DateTime.Now;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("libraryId", libraryId);
            Soduko.Service.AnswerService.getDailyGameStatistics(this, dic, (obj) =>
            {
                if ("success" == Soduko.Tool.CommonUtil.getStatus(obj))
                {
                    if (obj == null)
                    {
                        return;
                    }
                    JsonData task = (JsonData)obj;
                    Debuger.Log("-----------" + task.ToJson());
                    if (task == null)
                    {
                        return;
                    }

                    // Each missing statistics key falls back to a default: "0" for counts and
                    // time, an empty id, and a placeholder text for the player name.
                    if (CommonUtil.hasKey(task["statistics"], "openUserNum"))
                    {
                        openUserNum_self = (task["statistics"]["openUserNum"]).ToString();
                    }
                    else
                    {
                        openUserNum_self = "0";
                    }

                    if (CommonUtil.hasKey(task["statistics"], "fastestUserId"))
                    {
                        fastestUserId = task["statistics"]["fastestUserId"].ToString();
                    }
                    else
                    {
                        fastestUserId = "";
                    }

                    if (CommonUtil.hasKey(task["statistics"], "finishUserNum"))
                    {
                        finishUserNum_self = (task["statistics"]["finishUserNum"]).ToString();
                    }
                    else
                    {
                        finishUserNum_self = "0";
                    }

                    if (CommonUtil.hasKey(task["statistics"], "fastTime"))
                    {
                        leastTime_self = (task["statistics"]["fastTime"]).ToString();
                    }
                    else
                    {
                        leastTime_self = "0";
                    }
                    if (CommonUtil.hasKey(task["statistics"], "name"))
                    {
                        bestPlayer_self = (task["statistics"]["name"]).ToString();
                    }
                    else
                    {
                        bestPlayer_self = "待定";
                    }
                    openUserNum = openUserNum_self;
                    finishUserNum = finishUserNum_self;
                    leastTime = leastTime_self;
                    bestPlayer = bestPlayer_self;

                    // After a successful parse, openUserNum holds either the server value or "0".
                    if (!string.IsNullOrEmpty(openUserNum))
                    {
                        EventCenter.Broadcast(eEventType.UPDATE_DAILYPLAYBTN,this);
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                }
            });
        }
        else
        {
            // In this branch the cache is still empty if the earlier request failed or has not
            // returned yet, and in that case nothing is broadcast.
            openUserNum = openUserNum_self;
            finishUserNum = finishUserNum_self;
            leastTime = leastTime_self;
            bestPlayer = bestPlayer_self;

            if (!string.IsNullOrEmpty(openUserNum))
            {
                EventCenter.Broadcast(eEventType.UPDATE_DAILYPLAYBTN,this);
            }
        }
    }
}
