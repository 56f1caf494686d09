/*
 * Shows the result panel after a daily challenge. OnEnable fills the date label from the
 * calendar's static selected month and day, and it subscribes to the daily win/lose event until
 * OnDisable removes it. On a win, it fetches the selected month's library. If the selected day's
 * entry carries a userStatus key, it saves the game log with status "1" and switches the
 * calendar's selected day button to its finished look. The bar buttons close the panel, restart
 * the challenge, or only log.
 */
using LitJson;
using Soduko;
using Soduko.Tool;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DailyGameResults_Panel : BaseUI {
    private Transform Win;
    private Transform Lose;
    private Text DifficultyDateText;//日期
    private Text Time_Text;//时间
    /// <summary>
    /// Awake runs before OnEnable on the same object, so the two Text references are found before
    /// OnEnable writes the date label.
    /// </summary>
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        RigisterBtnOnClick("Bar/Share", p => Share());
        RigisterBtnOnClick("Bar/Restart", p => Restart());
        RigisterBtnOnClick("Bar/Back", p => onBack());

        DifficultyDateText = UnityHelper.Find(gameObject.transform, "Production/Difficulty/Date").GetComponent<Text>();
        Time_Text = UnityHelper.Find(gameObject.transform, "Production/Time/Date").GetComponent<Text>();
    }

    private void onBack()
    {
        CloseUI();
    }
    void OnEnable()
    {
        // SelectMonth and SelectDay are static fields of GenerateCalendar, so the label shows
        // whatever day the calendar last selected.
        DifficultyDateText.text = "每日挑战（" + GenerateCalendar.SelectMonth + "月" + GenerateCalendar.SelectDay + "日）";
        // The listener exists only while the panel is enabled. OnDisable removes the same handler,
        // so reopening the panel does not stack subscriptions.
        EventCenter.AddListener<bool, Dictionary<string, object>>(eEventType.DAILY_WINORLOSE, onWin_Lose);
    }
    /// <summary>
    /// A loss does nothing here. On a win, the broadcaster's dictionary is reused as the request
    /// body for saveOrUpdateGameLog after a status entry is added.
    /// </summary>
    void onWin_Lose(bool winOrlose, Dictionary<string, object> dict)
    {
        if (winOrlose)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("month", GenerateCalendar.SelectYear + "-" + GenerateCalendar.SelectMonth);
            Soduko.Service.AnswerService.getMonthLibrary(this, dic, (obj) =>
            {
                if ("success" == Soduko.Tool.CommonUtil.getStatus(obj))
                {
                    if (obj == null)
                    {
                        return;
                    }
                    JsonData task = (JsonData)obj;
                    if (task == null)
                    {
                        return;
                    }

                    // The day number becomes a zero-based index, so day 5 reads monthLibrary[4].
                    // This lookup relies on the entries being in day order starting from the 1st.
                    if (Soduko.Tool.CommonUtil.hasKey(task["monthLibrary"][GenerateCalendar.SelectDay - 1], "userStatus"))
                    {
                        // Dictionary.Add throws if the broadcaster's dictionary already contains a
                        // "status" key.
                        dict.Add("status", "1");
                        Soduko.Service.AnswerService.saveOrUpdateGameLog(this, dict, (obj2) =>
                        {
                            if ("success" != Soduko.Tool.CommonUtil.getStatus(obj2))
                            {
                                UIManager.instance.ShowTips("获取失败");
                                return;
                            }
                            // This applies the same finished look that GenerateCalendar gives a
                            // day whose userStatus is "1": the day number is hidden and the finish
                            // image is shown.
                            GenerateCalendar.SelectDayBtn.transform.Find("DayText").gameObject.SetActive(false); //设置文本
                            GenerateCalendar.SelectDayBtn.transform.Find("FinishImg").gameObject.SetActive(true); //设置完成页面
                        });
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                }
            });
        }
    }
    private void Restart() {
        UIManager.instance.ShowUI("Answer_Panel", "DailyChallenge_Panel");
        // After the answer panel opens, this broadcast passes it the daily-challenge type, an
        // empty string and false.
        EventCenter.Broadcast<AnswerType, string, bool>(eEventType.GAME_INFO, AnswerType.DAILY_CHALLENGE, "", false);
        Debuger.Log("重新");
    }

    /// <summary>
    /// Sharing currently only writes a log line.
    /// </summary>
    private void Share() {
        Debuger.Log("分享");
    }
    void OnDisable()
    {
        EventCenter.RemoveListener<bool, Dictionary<string, object>>(eEventType.DAILY_WINORLOSE, onWin_Lose);
    }
}
