/*
 * Shows a month as a 42-cell grid (six rows of seven, Sunday first), built once in Awake from
 * DateDayButton instances. OnUpdate resets the view to today's month, and UpMonth and DownMonth
 * step one month back or forward. ShowLeftDayList fills the leading cells with greyed days from
 * the previous month, then the current month's days, then greyed days from the next month. It then
 * requests the month library and unlocks and annotates the current month's cells. The static
 * selection fields are read by other panels, and buttonLock blocks month navigation while a
 * request is pending.
 */
using LitJson;
using Soduko;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GenerateCalendar : MonoBehaviour
{
    #region 日期参数
    /// <summary>
    /// Index 0 is the tens digit of the month number and index 1 is the units digit.
    /// </summary>
    private Image[] image_ShowDayData = new Image[2]; //月份数据
    /// <summary>
    /// These are static and shared: month navigation updates SelectYear and SelectMonth, but
    /// SelectDay is set only in OnUpdate.
    /// </summary>
    public static int SelectYear;//当前选中年
    public static int SelectMonth;//当前选中月份
    public static int SelectDay;//当前选中天数
    //选中的日期按钮
    public static DateDayButton SelectDayBtn;

    /// <summary>
    /// This is the month being displayed, which after navigation may differ from today's.
    /// </summary>
    private int int_NewYear;//当前年
    private int int_NewMonth;//当前月份
    private int int_NewDay;//当前天数

    [Header("日期")]
    private Text txt_ShowDayData;
    #endregion
    #region 指定创建在Transform底下
    /// <summary>
    ///Transform底下
    /// </summary>
    public Transform trans_parent;//Transform底下：DayBtn的父物体
    #endregion
    #region 当前天的数据
    private Image curBtnImage;//当前选中按钮的图片
    private Color curColor;//当前选中按钮的颜色
    #endregion
    private Button UpMonthBtn;//上一月按钮
    private Button DownMonthBtn;//下一月按钮
    private List<DateDayButton> DateDatButtonList=new List<DateDayButton>();//天数数据按钮列表

    /// <summary>
    /// Set when a month request starts and cleared at the end of its callback. UpMonth and
    /// DownMonth return early while it is set.
    /// </summary>
    private bool buttonLock;//按钮锁
    /// <summary>
    /// 42 cells always fit a month: at most 6 leading cells plus 31 days gives 37, which leaves at
    /// least 5 trailing cells.
    /// </summary>
    private void Awake()
    {
        UpMonthBtn = transform.Find("BG/UpMonthBtn").GetComponent<Button>();
        DownMonthBtn = transform.Find("BG/DownMonthBtn").GetComponent<Button>();
        UpMonthBtn.onClick.AddListener(UpMonth);
        DownMonthBtn.onClick.AddListener(DownMonth);

        trans_parent = transform.Find("CalendarShelf/CalendarTable");
        txt_ShowDayData = transform.Find("BG/Calendar/YearText").GetComponent<Text>();
        image_ShowDayData[0] = transform.Find("BG/Calendar/MouthAll/Month_1").GetComponent<Image>();
        image_ShowDayData[1] = transform.Find("BG/Calendar/MouthAll/Month_2").GetComponent<Image>();
        for (int i = 0; i < 42; i++)
        {
            DateDayButton dateDayButton = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/DayBtn"), trans_parent).
                AddComponent<DateDayButton>();
            dateDayButton.transform.localScale = Vector3.one;
            dateDayButton.gameObject.AddComponent<Btn_Color_Changing>();
            DateDatButtonList.Add(dateDayButton);
        }
    }

    /// <summary>
    /// Resets to today. The forward arrow is hidden because the current month is the latest
    /// reachable. The back arrow is hidden when the shown month is 2 or earlier in 2020, matching
    /// the check in UpMonth.
    /// </summary>
    public void OnUpdate()
    {
        //获取当前年月日
        System.DateTime dateTime = System.DateTime.Now;
        int_NewYear = dateTime.Year;
        int_NewMonth = dateTime.Month;
        int_NewDay = dateTime.Day;
        SelectYear = int_NewYear;
        SelectMonth = int_NewMonth;
        SelectDay = int_NewDay;

        DownMonthBtn.gameObject.SetActive(false);
        if (int_NewYear == 2020 && SelectMonth <= 2)
        {
            UpMonthBtn.gameObject.SetActive(false);
        }
        else
        {
            UpMonthBtn.gameObject.SetActive(true);
        }

        ShowLeftDayList(int_NewYear, int_NewMonth, int_NewDay);
    }


    /// <summary>
    /// 给左侧日添加数据
    /// </summary>
    private void ShowLeftDayList(int year, int mouth, int day)
    {
        SelectDayBtn = null;
        txt_ShowDayData.text = year + "年";
        //显示月份
        if (int_NewMonth / 10 > 0)
        {
            image_ShowDayData[0].gameObject.SetActive(true);
        }
        else
        {
            image_ShowDayData[0].gameObject.SetActive(false);
        }
        image_ShowDayData[1].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "num_dailychallenges_" + int_NewMonth % 10);

        int dayCount = TimeManager.GetMouthDays(year, mouth);
        //获取当前月一号是星期几
        int week = TimeManager.GetDayOfWeek(year, mouth, 1);
        //上月
        int month = int_NewMonth;
        int nextYear = int_NewYear;
        // January wraps back to December. nextYear here holds the previous month's year.
        if (int_NewMonth - 1 == 0)
        {
            nextYear = int_NewYear - 1;
            month = 12;
        }
        else
        {
            month = int_NewMonth - 1;
        }
        //按钮列表的index
        int index = 0;
        //上个月日期信息
        for (int i = 1; i <= week % 7; i++) {
            DateDayButton dateDayButton = DateDatButtonList[index];
            int dayCount2 = TimeManager.GetMouthDays(nextYear, month);
            // For example, if the 1st is a Wednesday (3) and the previous month has 30 days, i =
            // 1..3 gives 28, 29 and 30.
            int day2 = dayCount2 - week + i;
            dateDayButton.DayText.text = day2 + "";
            dateDayButton.Year = nextYear;
            dateDayButton.Month = month;
            dateDayButton.Day = day2;
            // Clear locks the button, and interactable false then shows the lock sprite.
            dateDayButton.Clear();
            dateDayButton.interactable = false;
            index++;
        }
        //这个月日期信息
        for (int i = 1; i <= dayCount; i++) {
            DateDayButton dateDayButton = DateDatButtonList[index];
            dateDayButton.DayText.text = i + "";
            dateDayButton.Year = int_NewYear;
            dateDayButton.Month = int_NewMonth;
            dateDayButton.Day = i;
            dateDayButton.Clear();

            // Only today's cell, and only when today's month is displayed, is tinted. Every other
            // current-month cell is reset to white.
            if (System.DateTime.Now.Year == year && System.DateTime.Now.Month == mouth && System.DateTime.Now.Day == i)
            {
                dateDayButton.image.color = Color_Table.GetColor("#FFAFDF");
            }
            else
            {
                dateDayButton.image.color = Color.white;
            }
            dateDayButton.interactable = true;

            index++;
        }
        //下个月日期信息
        int month1 = int_NewMonth;
        int nextYear1 = int_NewYear;
        if (int_NewMonth + 1 == 13)
        {
            nextYear1 = int_NewYear + 1;
            month1 = 1;
        }
        else
        {
            month1 = int_NewMonth + 1;
        }
        // The trailing count fills the grid to 42. With 3 leading cells and 30 days, 9 next-month
        // cells follow, ending at index 41.
        for (int i = 1; i <= 42 - (week % 7 + dayCount); i++) {
            DateDayButton dateDayButton = DateDatButtonList[index];
            dateDayButton.DayText.text = i + "";
            dateDayButton.Year = nextYear1;
            dateDayButton.Month = month1;
            dateDayButton.Day = i;
            dateDayButton.Clear();
            dateDayButton.interactable = false;
            index++;
        }

        buttonLock = true;
        //月的每日挑战数据
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // The month is sent unpadded, so month 3 is sent as "-3" after the year.
        dic.Add("month", year + "-" + mouth);
        Soduko.Service.AnswerService.getMonthLibrary(this,dic, (obj) =>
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
                Debuger.Log(task.ToJson());
                //为按钮添加数据
                if (task["monthLibrary"].Count <= 0)
                {
                    UIManager.instance.ShowTips("还没有该月的游戏数据");
                }
                else
                {
                    // index1 starts at the cell for the 1st, and entry i-1 is applied to day i.
                    // Keys that are missing leave whatever the button held before, because Clear
                    // does not reset libraryId, level or logId.
                    int index1 = week % 7;
                    for (int i = 1; i < task["monthLibrary"].Count + 1; i++)
                    {
                        DateDayButton btn = DateDatButtonList[index1];
                        btn.BtnLock = false;
                        if (Soduko.Tool.CommonUtil.hasKey(task["monthLibrary"][i-1], "libraryId"))
                        {
                            btn.libraryId = task["monthLibrary"][i - 1]["libraryId"].ToString();
                        }
                        if (Soduko.Tool.CommonUtil.hasKey(task["monthLibrary"][i - 1], "level"))
                        {
                            btn.level = int.Parse(task["monthLibrary"][i - 1]["level"].ToString());
                        }
                        if (Soduko.Tool.CommonUtil.hasKey(task["monthLibrary"][i - 1], "logId"))
                        {
                            btn.logId = task["monthLibrary"][i - 1]["logId"].ToString();
                        }
                        if (Soduko.Tool.CommonUtil.hasKey(task["monthLibrary"][i - 1], "userStatus"))
                        {
                            // userStatus "1" shows the finished look, "2" fills the progress bar
                            // to three quarters, and any other value leaves the cell as Clear set
                            // it.
                            if (task["monthLibrary"][i - 1]["userStatus"].ToString() == "1")
                            {
                                btn.FinishImg.gameObject.SetActive(true);
                                btn.DayText.gameObject.SetActive(false);
                            }
                            else if (task["monthLibrary"][i-1]["userStatus"].ToString() == "2")
                            {
                                btn.ProgressBar.fillAmount = 0.75f;
                            }
                        }
                        index1++;
                    }
                    
                }
            }
            else
            {
                UIManager.instance.ShowTips("获取失败");
            }
            buttonLock = false;
        });
        
    }
    /// <summary>
    /// 按钮上个月
    /// </summary>
    public void UpMonth()
    {
        // Ignored while a month request is pending. Moving back always leaves a later month to
        // return to, so the forward arrow is shown.
        if (buttonLock) return;
        DownMonthBtn.gameObject.SetActive(true);
        if (int_NewMonth - 1 == 0)
        {
            int_NewYear -= 1;
            int_NewMonth = 12;
        }
        else
        {
            int_NewMonth -= 1;
        }
        SelectYear = int_NewYear;
        SelectMonth = int_NewMonth;
        ShowLeftDayList(int_NewYear, int_NewMonth, 1);
        if (int_NewYear == 2020 && SelectMonth <= 2)
        {
            UpMonthBtn.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 按钮下个月
    /// </summary>
    public void DownMonth()
    {
        if (buttonLock) return;
        UpMonthBtn.gameObject.SetActive(true);
        if (int_NewMonth + 1 == 13)
        {
            int_NewYear += 1;
            int_NewMonth = 1;
        }
        else
        {
            int_NewMonth += 1;
        }
        SelectYear = int_NewYear;
        SelectMonth = int_NewMonth;
        ShowLeftDayList(int_NewYear, int_NewMonth, 1);
        // The forward arrow hides once the displayed month reaches today's month, so navigation
        // can't go past the current month.
        if (int_NewYear == System.DateTime.Now.Year && int_NewMonth >= System.DateTime.Now.Month)
        {
            DownMonthBtn.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
    }
}
