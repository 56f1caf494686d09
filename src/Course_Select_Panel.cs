/*
 * Drives a Unity panel that lists the sections of a chapter, or of a training set, as horizontal
 * toggles. For the selected section it shows either a course page or an exercise page of generated
 * buttons. Event-center messages fill the panel: a chapter or training event parses the sections
 * JSON into shared Global_Data lists, rebuilds the toggles and selects one through OnToggleClick,
 * which redraws the course page and calls UpdateExercises. Global_Data.isTraning_Section decides
 * which list every handler reads, and Now_Section_Index is the shared cursor into it. In training
 * mode, Update later checks completion and consults a local SQLite table to choose a popup.
 */
using System.Collections.Generic;
using System.Data;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UIFrameWork;
using UnityEngine.Events;
using Soduko.Service;
using Soduko.Tool;
using Soduko.Sql;
using LitJson;

/// <summary>
/// Awake looks up every child it uses by hierarchy path, so the prefab must keep those paths and
/// child orders for the panel to work.
/// </summary>
public class Course_Select_Panel : BaseUI
{
    //课程列表
    private ScrollRect Section_Toggle_View;
    /// <summary>
    /// Toggles for the shown sections, kept in the same order as the active section list, so a
    /// toggle's position, its GameObject name and the section index all agree.
    /// </summary>
    List<Toggle> Section_Toggle_List = new List<Toggle>();

    //当前界面
    private int NowIndex = 0;
    //切换按钮
    private Button[] Bar_Btn = new Button[2];
    //课程页
    private Transform Course_Page;
    //开始按钮
    private Button Begin_Button;
    //课程教程介绍背景
    private Image Introduce_Kuang;
    //已完成印章
    private Image Finish;
    //课程介绍文本
    private Text Introduce;
    /// <summary>
    /// Three rows of five icons whose fillAmount shows var1, var2 and var3 of the selected section
    /// in half steps; each entry is the first child of the row's n-th child.
    /// </summary>
    Image[] H1 = new Image[5];
    Image[] H2 = new Image[5];
    Image[] H3 = new Image[5];

    //习题页
    private Transform Exercise_Page;
    private ScrollRect Exercise_View;
    /// <summary>
    /// Exercise buttons for the selected section, destroyed and rebuilt on each successful exercise
    /// reply; each button's name is its zero-based position among the shown exercises.
    /// </summary>
    private List<Button> Exercise_Button_List = new List<Button>();
    //顶部标题名称
    private Text TitleName;

    /// <summary>
    /// Update runs the training completion check only when both flags are true. The first is set by
    /// onTraning and the second by a successful exercise reply, and Update clears both, so the
    /// check happens once per training event.
    /// </summary>
    private bool isOnTraningCallBack = false;
    private bool isExercisesCallBack = false;

    //训练范畴内
    DateTime ballCreateTime = DateTime.Now;

    //投资
    private bool haveTouzi = false;
    /// <summary>
    /// Amount offered in the Pop3 prompt, parsed from the getPlanInvest reply.
    /// </summary>
    private int investValue;//投资的值          
    /// <summary>
    /// Parsed from the same reply and copied to Global_Data.exStar_buffer, which the Pop3 Yes
    /// handler moves into exStar after a successful save.
    /// </summary>
    private int addValue;//投资成功后可以获得多少黄金                      

    //土豪投资弹窗
    private GameObject BG2;
    /// <summary>
    /// Pop3 asks the question and Pop4 only reports; both live under BG2, and whenever isShowTouZi
    /// shows BG2 it activates exactly one of them.
    /// </summary>
    private GameObject Pop3;
    private GameObject Pop4;

    /// <summary>
    /// Runs once: caches widgets and wires the tab, begin, return and popup buttons. Hiding the
    /// exercise page here makes the visible page match the initial NowIndex of 0.
    /// </summary>
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        Section_Toggle_View = UnityHelper.Find(this.transform, "Section_Toggle_View").GetComponent<ScrollRect>();

        // Outside training, onClose already notifies Main_Panel; this lambda adds the
        // Training_Panel notice in training mode, so exactly one of the two panels hears of the
        // close.
        RigisterBtnOnClick("Titel/return_Button", (PointerEventData go) => { onClose(); if (Global_Data.Instance.isTraning_Section){ EventCenter.Broadcast(eEventType.ON_UPDATE, "Training_Panel", "Course_Select_Panel"); } });
        TitleName = UnityHelper.Find(this.transform, "Titel/Name").GetComponent<Text>();

        // The two tabs; clicks on either route through onBarBtnClick with its tab index.
        Bar_Btn[0] = UnityHelper.Find(this.transform, "PatternSelect/Course_Btn").GetComponent<Button>();
        Bar_Btn[1] = UnityHelper.Find(this.transform, "PatternSelect/Exercise_Btn").GetComponent<Button>();
        RigisterBtnOnClick(Bar_Btn[0].transform, (PointerEventData go) => { onBarBtnClick(0); });
        RigisterBtnOnClick(Bar_Btn[1].transform, (PointerEventData go) => { onBarBtnClick(1); });

        Course_Page = UnityHelper.Find(this.transform, "Course_Page");
        Begin_Button = UnityHelper.Find(this.transform, "Begin_Button").GetComponent<Button>();
        RigisterBtnOnClick(Begin_Button.transform, (PointerEventData go) => { onBegin(); });
        Introduce_Kuang = UnityHelper.Find(this.transform, "Course_Page/Introduce_Kuang").GetComponent<Image>();
        Finish = UnityHelper.Find(this.transform, "Course_Page/Introduce_Kuang/Finish").GetComponent<Image>();
        Introduce = UnityHelper.Find(this.transform, "Course_Page/Introduce").GetComponent<Text>();

        // Each of the three rows needs at least five children, each with an Image as its first
        // child; the count of five is fixed here and in OnToggleClick.
        for (int a = 0; a < 5; a++)
        {
            H1[a] = UnityHelper.Find(this.transform, "Course_Page/H1").GetChild(a).GetChild(0).GetComponent<Image>();
            H2[a] = UnityHelper.Find(this.transform, "Course_Page/H2").GetChild(a).GetChild(0).GetComponent<Image>();
            H3[a] = UnityHelper.Find(this.transform, "Course_Page/H3").GetChild(a).GetChild(0).GetComponent<Image>();
        }

        Exercise_Page = UnityHelper.Find(this.transform, "Exercise_Page");
        Exercise_Page.gameObject.SetActive(false);
        Exercise_View = UnityHelper.Find(this.transform, "Exercise_Page/Exercise_View").GetComponent<ScrollRect>();

        //土豪投资2级弹窗
        BG2 = UnityHelper.Find(this.transform, "BG2").gameObject;
        //===============参加投资弹窗=========
        Pop3 = UnityHelper.Find(this.transform, "BG2/Pop3").gameObject;
        // Accepting sends savePlanInvest with no parameters. Only a success status hides the popup
        // and updates the local row; any other status leaves Pop3 open.
        Pop3.transform.Find("Yes").GetComponent<Button>().onClick.AddListener(() =>
        {
            //确定参加投资
            TalkingdataManager.Instance.Event("Training_Yes");
            PlanService.savePlanInvest(this, null, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    BG2.SetActive(false);
                    UIManager.instance.ShowTips("分享成功");
                    Debuger.Log(((JsonData)obj).ToJson());
                    // The local row records the accepted amount: exStar takes the buffered
                    // addValue and Time takes today, or the test date when useTextTime is set.
                    // When addValue is positive, exStar is then above zero, which makes
                    // isShowTouZi treat later visits as already decided.
                    if (DBManager.Instance.OpenSQLite("sqlite4unity"))
                    {
                        Global_Data.Instance.exStar = Global_Data.Instance.exStar_buffer;
                        if (!Global_Data.Instance.useTextTime)
                        {
                            Global_Data.Instance.touziTime = System.DateTime.Now;
                            // The date is wrapped in single quotes and the counts are not,
                            // matching the TEXT and INTEGER column types created in isShowTouZi.
                            DBManager.Instance.UpdateValues("TrainingTouzi", new string[] { "Time", "exStar", "myStar" }, new string[] { "'" + System.DateTime.Now.ToString("yyyy-MM-dd") + "'", Global_Data.Instance.exStar.ToString(), Global_Data.Instance.myXingBi.ToString() }, null, null, null);
                        }
                        else {
                            Global_Data.Instance.touziTime = Global_Data.Instance.TestTime;
                            DBManager.Instance.UpdateValues("TrainingTouzi", new string[] { "Time", "exStar", "myStar" }, new string[] { "'" + Global_Data.Instance.TestTime.ToString("yyyy-MM-dd") + "'", Global_Data.Instance.exStar.ToString(), Global_Data.Instance.myXingBi.ToString() }, null, null, null);
                        }
                  
                        // The connection is closed inside the OpenSQLite success branch; every
                        // database use in this class follows the same open, use, close order.
                        DBManager.Instance.CloseConnection();
                    }

                }

            });
        });
        // Writing '1' into t1 makes isShowTouZi read a non-empty shaoHou on later calls. That both
        // sets haveTouzi and fails the shaoHou test, so Pop3 is not offered while the row keeps
        // that value.
        Pop3.transform.Find("NextTime").GetComponent<Button>().onClick.AddListener(() =>
        {
            //下次再说     暂时关闭
            BG2.SetActive(false);
            TalkingdataManager.Instance.Event("Training_Let_Me_SeeSee");
            //今天不再弹出
            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                DBManager.Instance.UpdateValues("TrainingTouzi", new string[] { "t1" }, new string[] { "'1'" }, null, null, null);
                DBManager.Instance.CloseConnection();
            }
        });
        // Setting noShow to 1 suppresses Pop3 on every later isShowTouZi call, for as long as the
        // row keeps that value.
        Pop3.transform.Find("No").GetComponent<Button>().onClick.AddListener(() =>
        {
            //永不再见
            BG2.SetActive(false);
            TalkingdataManager.Instance.Event("Training_No");
            if (DBManager.Instance.OpenSQLite("sqlite4unity"))
            {
                DBManager.Instance.UpdateValues("TrainingTouzi", new string[] { "noShow" }, new string[] { "1" }, null, null, null);
                DBManager.Instance.CloseConnection();
            }
        });
        //===============投资完成弹窗=========
        Pop4 = UnityHelper.Find(this.transform, "BG2/Pop4").gameObject;
        // Pop4 carries only an acknowledgement, so confirming just hides the backdrop.
        Pop4.transform.Find("Yes").GetComponent<Button>().onClick.AddListener(() => //确认
        {
            BG2.SetActive(false);
        });
    }

    /// <summary>
    /// Listeners exist only while the panel is active, so the chapter, section, training and update
    /// events reach this panel only when it is enabled. Each AddListener has a matching
    /// RemoveListener in OnDisable; both must keep the same type arguments and handler so removal
    /// finds the registration.
    /// </summary>
    private void OnEnable()
    {
        //添加回调
        EventCenter.AddListener<Chapter, object>(eEventType.STUDY_CHAPTER, onStudyChapter);
        EventCenter.AddListener<Chapter, object, string>(eEventType.STUDY_CHAPTER_TO_SECTION, onStudyChapterSection);
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
        EventCenter.AddListener(eEventType.STUDY_TO_EXERISES, onToExerises);
        EventCenter.AddListener<JsonData, DateTime, string>(eEventType.TRAINING_TO_COURSE, onTraning);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener<Chapter, object>(eEventType.STUDY_CHAPTER, onStudyChapter);
        EventCenter.RemoveListener<Chapter, object, string>(eEventType.STUDY_CHAPTER_TO_SECTION, onStudyChapterSection);
        EventCenter.RemoveListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
        EventCenter.RemoveListener(eEventType.STUDY_TO_EXERISES, onToExerises);
        EventCenter.RemoveListener<JsonData, DateTime, string>(eEventType.TRAINING_TO_COURSE, onTraning);
    }
    /// <summary>
    /// Both branches close the panel; only outside training is Main_Panel told to refresh, because
    /// the return button sends the training notice itself.
    /// </summary>
    private void onClose()
    {
        if (Global_Data.Instance.isTraning_Section)
        {
            CloseUI();
        }
        else {
            CloseUI();
            EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "Course_Select_Panel");
        }
    }

    /// <summary>
    /// Starts the selected section's course. It looks the section up by Now_Section_Index in the
    /// list the mode selects and sends its id to getCourseSectionStep. On success it shows
    /// Course_Panel first and then broadcasts GET_SECTION_STEP with the section and the reply; on
    /// failure it only shows a tip. Now_Section_Index is valid here because OnToggleClick sets it
    /// after every rebuild.
    /// </summary>
    void onBegin()
    {
        if (Global_Data.Instance.isTraning_Section)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("sectionId", Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].sectionId);
            CourseService.getCourseSectionStep(this, param, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    UIManager.instance.ShowUI("Course_Panel");
                    EventCenter.Broadcast(eEventType.GET_SECTION_STEP, Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index], obj);
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                }
            });
        }
        else {
            // Only the non-training path sends a per-section event, named after the section.
            TalkingdataManager.Instance.Event("Course_" + Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].name + "_study");
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("sectionId", Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].sectionId);
            CourseService.getCourseSectionStep(this, param, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    UIManager.instance.ShowUI("Course_Panel");
                    EventCenter.Broadcast(eEventType.GET_SECTION_STEP, Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index], obj);
                }
                else
                {
                    UIManager.instance.ShowTips("获取失败");
                    Debuger.Log("获取失败");
                }
            });
        }
    }

    /// <summary>
    /// Handles a chapter opened from the study side. It leaves training mode, rebuilds Section_List
    /// and the toggles from data["sections"], then reselects the section last picked in this
    /// chapter. The title is set even when obj is null, but nothing else changes in that case.
    /// </summary>
    void onStudyChapter(Chapter chapter, object obj)
    {
        Global_Data.Instance.isTraning_Section = false;
        TitleName.text = chapter.Name;

        if (obj == null) { return; }
        JsonData data = (JsonData)obj;
        if (data == null) { return; }

        // Old toggles are destroyed before Section_List is cleared and refilled, which keeps the
        // toggle list and the section list the same length and order.
        for (int i = 0; i < Section_Toggle_List.Count; i++)
        {
            Destroy(Section_Toggle_List[i].gameObject);
        }
        Section_Toggle_List.Clear();

        Global_Data.Instance.Section_List.Clear();
        int n = data["sections"].Count;
        for (int i = 0; i < n; i++)
        {
            Section obj_buffer = new Section();
            // level, remark, sectionId, hadFinishExercise, chapterId, name and courseId are read
            // unconditionally, while the other keys are optional and keep the Section defaults
            // when absent. int.Parse on level, path1 and var1 to var3 throws on non-numeric text.
            obj_buffer.level = int.Parse(data["sections"][i]["level"].ToString());
            obj_buffer.remark = data["sections"][i]["remark"].ToString();
            obj_buffer.sectionId = data["sections"][i]["sectionId"].ToString();
            if (CommonUtil.hasKey(data["sections"][i], "lockType"))
            {
                obj_buffer.lockType = data["sections"][i]["lockType"].ToString();
            }
            if (CommonUtil.hasKey(data["sections"][i], "hadFinishCourse"))
            {
                obj_buffer.hadFinishCourse = data["sections"][i]["hadFinishCourse"].ToString();
            }
            obj_buffer.hadFinishExercise = data["sections"][i]["hadFinishExercise"].ToString();
            obj_buffer.chapterId = data["sections"][i]["chapterId"].ToString();
            obj_buffer.name = data["sections"][i]["name"].ToString();
            obj_buffer.courseId = data["sections"][i]["courseId"].ToString();
            if (CommonUtil.hasKey(data["sections"][i], "path1"))
            {
                obj_buffer.path1 = int.Parse(data["sections"][i]["path1"].ToString());
            }
            if (CommonUtil.hasKey(data["sections"][i], "var1"))
            {
                obj_buffer.var1 = int.Parse(data["sections"][i]["var1"].ToString());
            }
            if (CommonUtil.hasKey(data["sections"][i], "var2"))
            {
                obj_buffer.var2 = int.Parse(data["sections"][i]["var2"].ToString());
            }
            if (CommonUtil.hasKey(data["sections"][i], "var3"))
            {
                obj_buffer.var3 = int.Parse(data["sections"][i]["var3"].ToString());
            }
            if (CommonUtil.hasKey(data["sections"][i], "toChapterId"))
            {
                obj_buffer.toChapterId = data["sections"][i]["toChapterId"].ToString();
            }
            if (CommonUtil.hasKey(data["sections"][i], "toSectionId"))
            {
                obj_buffer.toSectionId = data["sections"][i]["toSectionId"].ToString();
            }

            Global_Data.Instance.Section_List.Add(obj_buffer);


            // Each toggle is named after its index so OnToggleClick can recover the section with
            // int.Parse(to.name). isOn starts false and this class's listener is attached only
            // after the loop, so building the list never reaches OnToggleClick.
            Toggle to_buffer = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Section_Toggle"), Section_Toggle_View.content).GetComponent<Toggle>();
            to_buffer.gameObject.name = i.ToString();
            to_buffer.transform.localScale = new Vector3(1, 1, 1);
            to_buffer.transform.GetChild(1).GetComponent<Text>().text = obj_buffer.name;
            to_buffer.group = Section_Toggle_View.content.GetComponent<ToggleGroup>();
            to_buffer.isOn = false;
            Section_Toggle_List.Add(to_buffer);
        }
        // The content width grows by 360 units per section at a fixed height of 110; for 4
        // sections it becomes 1440 wide.
        Section_Toggle_View.content.sizeDelta = new Vector2(360 * n, 110);

        //读取并设置课程显示
        if (!string.IsNullOrEmpty(Global_Data.Instance.Section_List[0].hadFinishCourse))
        {
            if (int.Parse(Global_Data.Instance.Section_List[0].hadFinishCourse) > 0)
            {
                Finish.gameObject.SetActive(true);
                Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "再次学习";
            }
            else {
                Finish.gameObject.SetActive(false);
                Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "开始学习";
            }
        }
        else {
            Finish.gameObject.SetActive(false);
            Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "开始学习";
        }
        Introduce.text = Global_Data.Instance.Section_List[0].remark;

        // The listener captures the loop-local toggle rather than i, so each listener passes its
        // own toggle.
        for (int i = 0; i < Section_Toggle_List.Count; i++)
        {
            Toggle toggle = Section_Toggle_List[i];
            toggle.gameObject.name = i.ToString();
            toggle.onValueChanged.AddListener((value) => { OnToggleClick(toggle, value); });
        }
        // Resetting to -1 defeats OnToggleClick's same-index guard, so the selection below always
        // redraws the page, even when the new chapter's index equals the previous one.
        Global_Data.Instance.Now_Section_Index = -1;

        // chapterIndex must be set before OnToggleClick runs, because the non-training branch
        // stores the chosen index into Chapter_touch_Section_List[chapterIndex]. FindIndex returns
        // -1 when no entry matches.
        Global_Data.Instance.chapterIndex = Global_Data.Instance.Chapter_List.FindIndex(a => { return a == chapter; });
        // A remembered index past the end, for example IndexSection 5 with n = 3, falls back to
        // section 0 with the strip scrolled to the start.
        if (Global_Data.Instance.Chapter_touch_Section_List[Global_Data.Instance.chapterIndex].IndexSection >= n)
        {
            OnToggleClick(Section_Toggle_List[0], true);
            // Setting isOn after the direct call lets the ToggleGroup switch off the previous
            // toggle. The true event that follows for this toggle hits the same-index guard and
            // returns at once.
            Section_Toggle_List[0].isOn = true;
            Section_Toggle_View.horizontalNormalizedPosition = 0f;
        }
        else {
            OnToggleClick(Section_Toggle_List[Global_Data.Instance.Chapter_touch_Section_List[Global_Data.Instance.chapterIndex].IndexSection], true);
            Section_Toggle_List[Global_Data.Instance.Chapter_touch_Section_List[Global_Data.Instance.chapterIndex].IndexSection].isOn = true;
            //刷新框的位置

            float width = 1f / (n - 1);
            if (Global_Data.Instance.Chapter_touch_Section_List[Global_Data.Instance.chapterIndex].IndexSection < 2)
            {
                Section_Toggle_View.horizontalNormalizedPosition = 0f;
            }
            else if (Global_Data.Instance.Chapter_touch_Section_List[Global_Data.Instance.chapterIndex].IndexSection >= n - 2)
            {
                Section_Toggle_View.horizontalNormalizedPosition = 1f;
            }
            else {
                Section_Toggle_View.horizontalNormalizedPosition = Global_Data.Instance.Chapter_touch_Section_List[Global_Data.Instance.chapterIndex].IndexSection * width;
            }

        }







    }

    /// <summary>
    /// Opens a chapter at a given section. With obj null, the current Section_List and toggles are
    /// kept and only the matching index is looked up; with JSON, both are rebuilt as in
    /// onStudyChapter. In either case an unmatched sectionId leaves nowindex at 0.
    /// </summary>
    void onStudyChapterSection(Chapter chapter, object obj, string sectionId)
    {
        Global_Data.Instance.isTraning_Section = false;

        TitleName.text = chapter.Name;
        int n = 0;
        int nowindex = 0;
        if (obj == null)
        {
            n = Global_Data.Instance.Section_List.Count;

            for (int i = 0; i < n; i++)
            {
                // The first match wins here; in the JSON branch below the last match wins, since
                // that loop has no break.
                if (sectionId.Equals(Global_Data.Instance.Section_List[i].sectionId.ToString()))
                {
                    nowindex = i;
                    break;
                }
            }
        }
        else
        {
            JsonData data = (JsonData)obj;
            if (data == null) { return; }


            for (int i = 0; i < Section_Toggle_List.Count; i++)
            {
                Destroy(Section_Toggle_List[i].gameObject);
            }
            Section_Toggle_List.Clear();

            Global_Data.Instance.Section_List.Clear();
            n = data["sections"].Count;
            for (int i = 0; i < n; i++)
            {
                Section obj_buffer = new Section();
                obj_buffer.level = int.Parse(data["sections"][i]["level"].ToString());
                obj_buffer.remark = data["sections"][i]["remark"].ToString();
                obj_buffer.sectionId = data["sections"][i]["sectionId"].ToString();
                if (CommonUtil.hasKey(data["sections"][i], "lockType"))
                {
                    obj_buffer.lockType = data["sections"][i]["lockType"].ToString();
                }
                if (CommonUtil.hasKey(data["sections"][i], "hadFinishCourse"))
                {
                    obj_buffer.hadFinishCourse = data["sections"][i]["hadFinishCourse"].ToString();
                }
                if (sectionId.Equals(data["sections"][i]["sectionId"].ToString()))
                {
                    nowindex = i;
                }
                obj_buffer.hadFinishExercise = data["sections"][i]["hadFinishExercise"].ToString();
                obj_buffer.chapterId = data["sections"][i]["chapterId"].ToString();
                obj_buffer.name = data["sections"][i]["name"].ToString();
                obj_buffer.courseId = data["sections"][i]["courseId"].ToString();
                if (CommonUtil.hasKey(data["sections"][i], "path1"))
                {
                    obj_buffer.path1 = int.Parse(data["sections"][i]["path1"].ToString());
                }
                if (CommonUtil.hasKey(data["sections"][i], "var1"))
                {
                    obj_buffer.var1 = int.Parse(data["sections"][i]["var1"].ToString());
                }
                if (CommonUtil.hasKey(data["sections"][i], "var2"))
                {
                    obj_buffer.var2 = int.Parse(data["sections"][i]["var2"].ToString());
                }
                if (CommonUtil.hasKey(data["sections"][i], "var3"))
                {
                    obj_buffer.var3 = int.Parse(data["sections"][i]["var3"].ToString());
                }
                if (CommonUtil.hasKey(data["sections"][i], "toChapterId"))
                {
                    obj_buffer.toChapterId = data["sections"][i]["toChapterId"].ToString();
                }
                if (CommonUtil.hasKey(data["sections"][i], "toSectionId"))
                {
                    obj_buffer.toSectionId = data["sections"][i]["toSectionId"].ToString();
                }

                Global_Data.Instance.Section_List.Add(obj_buffer);
                Toggle to_buffer = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Section_Toggle"), Section_Toggle_View.content).GetComponent<Toggle>();
                to_buffer.gameObject.name = i.ToString();
                to_buffer.transform.localScale = new Vector3(1, 1, 1);
                to_buffer.transform.GetChild(1).GetComponent<Text>().text = obj_buffer.name;
                to_buffer.group = Section_Toggle_View.content.GetComponent<ToggleGroup>();
                to_buffer.isOn = false;
                Section_Toggle_List.Add(to_buffer);
            }
            Section_Toggle_View.content.sizeDelta = new Vector2(360 * n, 110);
        }

        //读取并设置课程显示
        if (!string.IsNullOrEmpty(Global_Data.Instance.Section_List[nowindex].hadFinishCourse))
        {
            if (int.Parse(Global_Data.Instance.Section_List[nowindex].hadFinishCourse) > 0)
            {
                Finish.gameObject.SetActive(true);
                Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "再次学习";
            }
            else {
                Finish.gameObject.SetActive(false);
                Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "开始学习";
            }
        }
        else {
            Finish.gameObject.SetActive(false);
            Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "开始学习";
        }
        Introduce.text = Global_Data.Instance.Section_List[nowindex].remark;

        for (int i = 0; i < Section_Toggle_List.Count; i++)
        {
            Toggle toggle = Section_Toggle_List[i];
            toggle.gameObject.name = i.ToString();
            toggle.onValueChanged.AddListener((value) => { OnToggleClick(toggle, value); });
        }
        // -1 lets the following OnToggleClick run even when nowindex equals the previous
        // selection. chapterIndex is set next, before that call, because the non-training branch
        // writes through it.
        Global_Data.Instance.Now_Section_Index = -1;

        Global_Data.Instance.chapterIndex = Global_Data.Instance.Chapter_List.FindIndex(a => { return a == chapter; });

        OnToggleClick(Section_Toggle_List[nowindex], true);
        Section_Toggle_List[nowindex].isOn = true;

        //刷新框的位置
        float width = 1f / (n - 1);
        if (nowindex < 2)
        {
            Section_Toggle_View.horizontalNormalizedPosition = 0f;
        }
        else if (nowindex >= n - 2)
        {
            Section_Toggle_View.horizontalNormalizedPosition = 1f;
        }
        else
        {
            Section_Toggle_View.horizontalNormalizedPosition = nowindex * width;
        }
    }

    /// <summary>
    /// Enters training mode from a TRAINING_TO_COURSE event. It stores the title and the date dt,
    /// which later gates the investment prompt, and raises isOnTraningCallBack. It then rebuilds
    /// Training_Section_List and the toggles and selects section 0, leaving Section_List untouched.
    /// data must be non-null and hold at least one section.
    /// </summary>
    void onTraning(JsonData data, DateTime dt, string Name)
    {
        TitleName.text = Name;
        ballCreateTime = dt;

        isOnTraningCallBack = true;
        // This must be set before the OnToggleClick call below, so that it reads
        // Training_Section_List and leaves Chapter_touch_Section_List alone.
        Global_Data.Instance.isTraning_Section = true;

        for (int i = 0; i < Section_Toggle_List.Count; i++)
        {
            Destroy(Section_Toggle_List[i].gameObject);
        }
        Section_Toggle_List.Clear();

        Global_Data.Instance.Training_Section_List.Clear();
        int n = data["sections"].Count;


        for (int i = 0; i < n; i++)
        {
            Section obj_buffer = new Section();
            obj_buffer.level = int.Parse(data["sections"][i]["level"].ToString());
            obj_buffer.remark = data["sections"][i]["remark"].ToString();
            obj_buffer.sectionId = data["sections"][i]["sectionId"].ToString();
            if (CommonUtil.hasKey(data["sections"][i], "lockType"))
            {
                obj_buffer.lockType = data["sections"][i]["lockType"].ToString();
            }
            if (CommonUtil.hasKey(data["sections"][i], "hadFinishCourse"))
            {
                obj_buffer.hadFinishCourse = data["sections"][i]["hadFinishCourse"].ToString();
            }
            obj_buffer.hadFinishExercise = data["sections"][i]["hadFinishExercise"].ToString();
            obj_buffer.chapterId = data["sections"][i]["chapterId"].ToString();
            obj_buffer.name = data["sections"][i]["name"].ToString();
            obj_buffer.courseId = data["sections"][i]["courseId"].ToString();
            if (CommonUtil.hasKey(data["sections"][i], "path1"))
            {
                obj_buffer.path1 = int.Parse(data["sections"][i]["path1"].ToString());
            }
            if (CommonUtil.hasKey(data["sections"][i], "var1"))
            {
                obj_buffer.var1 = int.Parse(data["sections"][i]["var1"].ToString());
            }
            if (CommonUtil.hasKey(data["sections"][i], "var2"))
            {
                obj_buffer.var2 = int.Parse(data["sections"][i]["var2"].ToString());
            }
            if (CommonUtil.hasKey(data["sections"][i], "var3"))
            {
                obj_buffer.var3 = int.Parse(data["sections"][i]["var3"].ToString());
            }
            if (CommonUtil.hasKey(data["sections"][i], "toChapterId"))
            {
                obj_buffer.toChapterId = data["sections"][i]["toChapterId"].ToString();
            }
            if (CommonUtil.hasKey(data["sections"][i], "toSectionId"))
            {
                obj_buffer.toSectionId = data["sections"][i]["toSectionId"].ToString();
            }
            Global_Data.Instance.Training_Section_List.Add(obj_buffer);

            Toggle to_buffer = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Section_Toggle"), Section_Toggle_View.content).GetComponent<Toggle>();
            to_buffer.gameObject.name = i.ToString();
            to_buffer.transform.localScale = new Vector3(1, 1, 1);
            to_buffer.transform.GetChild(1).GetComponent<Text>().text = obj_buffer.name;
            to_buffer.group = Section_Toggle_View.content.GetComponent<ToggleGroup>();
            to_buffer.isOn = false;
            Section_Toggle_List.Add(to_buffer);
        }
        Section_Toggle_View.content.sizeDelta = new Vector2(360 * n, 110);

        //读取并设置课程显示
        if (!string.IsNullOrEmpty(Global_Data.Instance.Training_Section_List[0].hadFinishCourse))
        {
            if (int.Parse(Global_Data.Instance.Training_Section_List[0].hadFinishCourse) > 0)
            {
                Finish.gameObject.SetActive(true);
                Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "再次学习";
            }
            else {
                Finish.gameObject.SetActive(false);
                Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "开始学习";
            }
        }
        else {
            Finish.gameObject.SetActive(false);
            Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "开始学习";
        }
        Introduce.text = Global_Data.Instance.Training_Section_List[0].remark;

        for (int i = 0; i < Section_Toggle_List.Count; i++)
        {
            Toggle toggle = Section_Toggle_List[i];
            toggle.gameObject.name = i.ToString();
            toggle.onValueChanged.AddListener((value) => { OnToggleClick(toggle, value); });
        }
        Global_Data.Instance.Now_Section_Index = -1;


        // This call reaches UpdateExercises, whose successful reply sets isExercisesCallBack;
        // together with the flag raised above, that arms the completion check in Update.
        OnToggleClick(Section_Toggle_List[0], true);
        Section_Toggle_List[0].isOn = true;
        Section_Toggle_View.horizontalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Reacts to a section toggle. On selection it records the index, redraws the course page from
    /// the active list and refetches exercises; on deselection it only greys the label. Reselecting
    /// the current index returns early, which absorbs the extra event fired when code sets isOn
    /// right after calling this directly.
    /// </summary>
    public void OnToggleClick(Toggle to, bool value)
    {
        if (Global_Data.Instance.Now_Section_Index == int.Parse(to.name) && value) { return; }
        if (value)
        {
            // The toggle's name is its list index, assigned when the toggles were built.
            Global_Data.Instance.Now_Section_Index = int.Parse(to.name);

            if (Global_Data.Instance.isTraning_Section)
            {
                if (!string.IsNullOrEmpty(Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse))
                {
                    //读取并设置课程显示
                    if (int.Parse(Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse) > 0)
                    {
                        Finish.gameObject.SetActive(true);
                        Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "再次学习";
                    }
                    else {
                        Finish.gameObject.SetActive(false);
                        Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "开始学习";
                    }
                }
                else {
                    Finish.gameObject.SetActive(false);
                    Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "开始学习";
                }
                Introduce.text = Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].remark;

                // The selected label turns blue; the deselect branch below restores the grey.
                to.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181f6");
                // path1 picks the background and text art, shifted from one-based to zero-based
                // (path1 = 3 loads the _2 variants), while the middle picture is chosen by
                // sectionId. SetNativeSize resizes each image to its new sprite.
                Introduce_Kuang.sprite = ResourcesMgr.GetInstance().getSpriteByAb("button_course_advertising_" + (Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].path1 - 1));
                Introduce_Kuang.transform.GetChild(1).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "image_section_" + Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].sectionId);
                Introduce_Kuang.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
                Introduce_Kuang.transform.GetChild(2).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "text_course_advertising_" + (Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].path1 - 1));
                Introduce_Kuang.transform.GetChild(2).GetComponent<Image>().SetNativeSize();

                // Each var value is counted in halves: var1 = 7 gives 3 full icons, a half icon at
                // index 3 and an empty one at index 4. Values of 10 or more show five full icons.
                int h1all = Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].var1 / 2;
                int h1half = Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].var1 % 2;
                int h2all = Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].var2 / 2;
                int h2half = Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].var2 % 2;
                int h3all = Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].var3 / 2;
                int h3half = Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].var3 % 2;
                for (int i = 0; i < 5; i++)
                {
                    if (i < h1all)
                    {
                        H1[i].fillAmount = 1.0f;
                    }
                    else if (i == h1all && h1half > 0)
                    {
                        H1[i].fillAmount = 0.5f;
                    }
                    else
                    {
                        H1[i].fillAmount = 0f;
                    }

                    if (i < h2all)
                    {
                        H2[i].fillAmount = 1.0f;
                    }
                    else if (i == h2all && h2half > 0)
                    {
                        H2[i].fillAmount = 0.5f;
                    }
                    else
                    {
                        H2[i].fillAmount = 0f;
                    }

                    if (i < h3all)
                    {
                        H3[i].fillAmount = 1.0f;
                    }
                    else if (i == h3all && h3half > 0)
                    {
                        H3[i].fillAmount = 0.5f;
                    }
                    else
                    {
                        H3[i].fillAmount = 0f;
                    }
                }
                // Exercises are refetched for the new section, and the view returns to the course
                // tab if the exercise tab was showing.
                UpdateExercises();
                if (NowIndex != 0)
                {
                    onBarBtnClick(0);
                }
            }
            else
            {
                // Only outside training is the choice remembered per chapter; onStudyChapter reads
                // it back to restore the selection.
                Global_Data.Instance.Chapter_touch_Section_List[Global_Data.Instance.chapterIndex].IndexSection = Global_Data.Instance.Now_Section_Index;

                if (!string.IsNullOrEmpty(Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse))
                {
                    //读取并设置课程显示
                    if (int.Parse(Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse) > 0)
                    {
                        Finish.gameObject.SetActive(true);
                        Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "再次学习";
                    }
                    else {
                        Finish.gameObject.SetActive(false);
                        Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "开始学习";
                    }
                }
                else {
                    Finish.gameObject.SetActive(false);
                    Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "开始学习";
                }
                Introduce.text = Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].remark;

                to.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181f6");
                Introduce_Kuang.sprite = ResourcesMgr.GetInstance().getSpriteByAb("button_course_advertising_" + (Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].path1 - 1));
                Introduce_Kuang.transform.GetChild(1).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "image_section_" + Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].sectionId);
                Introduce_Kuang.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
                Introduce_Kuang.transform.GetChild(2).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "text_course_advertising_" + (Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].path1 - 1));
                Introduce_Kuang.transform.GetChild(2).GetComponent<Image>().SetNativeSize();

                int h1all = Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].var1 / 2;
                int h1half = Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].var1 % 2;
                int h2all = Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].var2 / 2;
                int h2half = Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].var2 % 2;
                int h3all = Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].var3 / 2;
                int h3half = Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].var3 % 2;
                for (int i = 0; i < 5; i++)
                {
                    if (i < h1all)
                    {
                        H1[i].fillAmount = 1.0f;
                    }
                    else if (i == h1all && h1half > 0)
                    {
                        H1[i].fillAmount = 0.5f;
                    }
                    else
                    {
                        H1[i].fillAmount = 0f;
                    }

                    if (i < h2all)
                    {
                        H2[i].fillAmount = 1.0f;
                    }
                    else if (i == h2all && h2half > 0)
                    {
                        H2[i].fillAmount = 0.5f;
                    }
                    else
                    {
                        H2[i].fillAmount = 0f;
                    }

                    if (i < h3all)
                    {
                        H3[i].fillAmount = 1.0f;
                    }
                    else if (i == h3all && h3half > 0)
                    {
                        H3[i].fillAmount = 0.5f;
                    }
                    else
                    {
                        H3[i].fillAmount = 0f;
                    }
                }
                UpdateExercises();
                if (NowIndex != 0)
                {
                    onBarBtnClick(0);
                }
            }
        }
        else
        {
            // Deselection, including the one the ToggleGroup fires for the previous toggle, only
            // greys the label; the page contents stay until the new toggle's true event redraws
            // them.
            to.transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8a9199");
        }
    }


    /// <summary>
    /// Requests the exercises for the current selection and rebuilds the exercise page from the
    /// reply. It also scrolls the section strip to keep the selected toggle in view, using the same
    /// edge rule as the chapter handlers. isExercisesCallBack is cleared before the request and set
    /// again only when a success reply with data arrives.
    /// </summary>
    void UpdateExercises()
    {


        Dictionary<string, object> param = new Dictionary<string, object>();
        if (Global_Data.Instance.isTraning_Section)
        {
            Debuger.Log("训练过来的");
            // Training asks for every training section at once as a comma-joined id list (ids a, b
            // and c give "a,b,c"); the returned exercises are filtered to the selected section
            // further down.
            string bufff = "";
            for (int i = 0; i < Global_Data.Instance.Training_Section_List.Count; i++)
            {
                if (i == 0)
                {
                    bufff += Global_Data.Instance.Training_Section_List[i].sectionId;
                }
                else
                {
                    bufff = bufff + "," + Global_Data.Instance.Training_Section_List[i].sectionId;
                }
            }
            param.Add("sectionIds", bufff);

            float width = 1f / (Global_Data.Instance.Training_Section_List.Count - 1);
            if (Global_Data.Instance.Now_Section_Index < 2)
            {
                Section_Toggle_View.horizontalNormalizedPosition = 0f;
            }
            else if (Global_Data.Instance.Now_Section_Index >= Global_Data.Instance.Training_Section_List.Count - 2)
            {
                Section_Toggle_View.horizontalNormalizedPosition = 1f;
            }
            else
            {
                Section_Toggle_View.horizontalNormalizedPosition = Global_Data.Instance.Now_Section_Index * width;
            }
        }
        else
        {
            // Outside training a single sectionId is sent, so every returned exercise is shown.
            param.Add("sectionId", Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].sectionId);

            float width = 1f / (Global_Data.Instance.Section_List.Count - 1);
            if (Global_Data.Instance.Now_Section_Index < 2)
            {
                Section_Toggle_View.horizontalNormalizedPosition = 0f;
            }
            else if (Global_Data.Instance.Now_Section_Index >= Global_Data.Instance.Section_List.Count - 2)
            {
                Section_Toggle_View.horizontalNormalizedPosition = 1f;
            }
            else
            {
                Section_Toggle_View.horizontalNormalizedPosition = Global_Data.Instance.Now_Section_Index * width;
            }
        }

        isExercisesCallBack = false;
        CourseService.getCourseSectionExercise(this, param, (obj) =>
        {
            // This is reset before the status check, so a failed reply leaves the total at 0.
            Global_Data.Instance.ALL_finishExerciseNum = 0;

            if ("success" == CommonUtil.getStatus(obj))
            {
                if (obj == null) { return; }
                JsonData data = (JsonData)obj;
                if (data == null) { return; }
                Debuger.Log(data.ToJson());

                isExercisesCallBack = true;

                // The sum of exerciseId across all sectionUsers entries is taken as the number of
                // finished exercises; entries of 3 and 2 give 5.
                if (CommonUtil.hasKey(data, "sectionUsers"))
                {
                    int n = data["sectionUsers"].Count;
                    for (int i = 0; i < n; i++)
                    {
                        if (CommonUtil.hasKey(data["sectionUsers"][i], "exerciseId"))
                        {
                            Global_Data.Instance.ALL_finishExerciseNum += int.Parse(data["sectionUsers"][i]["exerciseId"].ToString());
                        }

                    }
                }


                // Previous buttons and the shared Exercises_List are cleared only on success, so a
                // failed reply keeps the old page.
                Global_Data.Instance.Exercises_List.Clear();
                for (int i = 0; i < Exercise_Button_List.Count; i++)
                {
                    Destroy(Exercise_Button_List[i].gameObject);
                }
                Exercise_Button_List.Clear();
                // Finish_Exercise is the number of exercises done in the selected section. In
                // training it comes from the sectionUsers entry whose sectionId matches; outside
                // training it comes from the single sectionUser object. With no entry it stays 0.
                if (Global_Data.Instance.isTraning_Section)
                {
                    Global_Data.Instance.Finish_Exercise = 0;

                    if (CommonUtil.hasKey(data, "sectionUsers"))
                    {
                        int n = data["sectionUsers"].Count;

                        for (int i = 0; i < n; i++)
                        {
                            if (CommonUtil.hasKey(data["sectionUsers"][i], "exerciseId") && CommonUtil.hasKey(data["sectionUsers"][i], "sectionId"))
                            {
                                if (data["sectionUsers"][i]["sectionId"].ToString().Equals(Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].sectionId))
                                {
                                    Global_Data.Instance.Finish_Exercise = int.Parse(data["sectionUsers"][i]["exerciseId"].ToString());
                                }
                            }
                        }
                    }


                }
                else
                {
                    Global_Data.Instance.Finish_Exercise = 0;

                    if (CommonUtil.hasKey(data, "sectionUser"))
                    {

                        if (CommonUtil.hasKey(data["sectionUser"], "exerciseId"))
                        {
                            Global_Data.Instance.Finish_Exercise = int.Parse(data["sectionUser"]["exerciseId"].ToString());
                        }
                    }
                }


                // show_n counts only the exercises kept for this section. It gives the one-based
                // number in each exercise name and, minus one, the zero-based button name and
                // number sprite.
                int n1 = data["exercises"].Count;
                //获取本章下关联的Section

                int show_n = 0;
                for (int i = 0; i < n1; i++)
                {
                    if (Global_Data.Instance.isTraning_Section)
                    {
                        if (!data["exercises"][i]["sectionId"].ToString().Equals(Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].sectionId))
                        {
                            continue;
                        }
                    }
                    show_n++;
                    Exercises exercise_buffer = new Exercises();
                    exercise_buffer.sudokuInfo = data["exercises"][i]["sudokuInfo"].ToString();
                    if (CommonUtil.hasKey(data["exercises"][i], "remark"))
                    {
                        exercise_buffer.remark = data["exercises"][i]["remark"].ToString();
                    }
                    if (CommonUtil.hasKey(data["exercises"][i], "title"))
                    {
                        exercise_buffer.title = data["exercises"][i]["title"].ToString();
                    }

                    exercise_buffer.sectionId = data["exercises"][i]["sectionId"].ToString();
                    if (Global_Data.Instance.isTraning_Section)
                    {
                        exercise_buffer.Name = Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].name + "习题" + show_n;
                    }
                    else {
                        exercise_buffer.Name = Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].name + "习题" + show_n;
                    }

                    if (CommonUtil.hasKey(data["exercises"][i], "level"))
                    {
                        exercise_buffer.level = int.Parse(data["exercises"][i]["level"].ToString());
                    }

                    Global_Data.Instance.Exercises_List.Add(exercise_buffer);

                    //生成按钮
                    Button bb = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Exercise_Button"), Exercise_View.content).GetComponent<Button>();
                    bb.name = (show_n - 1).ToString();
                    bb.transform.localScale = new Vector3(1, 1, 1);
                    bb.transform.GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "image_courseexercises_num_" + (show_n - 1));
                    // Button state against Finish_Exercise: with Finish_Exercise = 2, buttons 0
                    // and 1 show child 1 and the normal sprite, button 2 shows only the normal
                    // sprite, and buttons 3 onward are greyed with child 2 shown.
                    if (show_n - 1 > Global_Data.Instance.Finish_Exercise)
                    {
                        bb.transform.GetChild(2).gameObject.SetActive(true);
                        bb.image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_courseexercises_gray");
                    }
                    else
                    {
                        if (show_n - 1 < Global_Data.Instance.Finish_Exercise)
                        {
                            bb.transform.GetChild(1).gameObject.SetActive(true);
                        }
                        bb.image.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_courseexercises_normal");
                    }
                    // The handler reads the index back from the button's name, which
                    // onExerciseBtnClick then checks against Finish_Exercise.
                    bb.onClick.AddListener(() => { onExerciseBtnClick(int.Parse(bb.name)); });

                    // sudokuInfo is a comma-separated list of colon-separated fields. An entry
                    // whose second field is 2 and whose third field starts with "2" before any '!'
                    // marks the exercise, and child 3 then gets the select sprite. Each entry
                    // needs a numeric first and second field, plus a third field when the second
                    // is 2, or parsing throws.
                    string[] values_buffer_all = exercise_buffer.sudokuInfo.Split(',');
                    bool haveAnswer = false;
                    for (int j = 0; j < values_buffer_all.Length; j++)
                    {
                        string[] values_buffer = values_buffer_all[j].Split(':');
                        int buff_index = int.Parse(values_buffer[0]);
                        int buff_type = int.Parse(values_buffer[1]);
                        if (buff_type == 2 && values_buffer[2].Split('!')[0] == "2")
                        {
                            haveAnswer = true;
                            break;
                        }
                    }
                    if (haveAnswer)
                    {
                        bb.transform.GetChild(3).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "image_courseexercises_select");
                    }
                    Exercise_Button_List.Add(bb);
                }

                // The list grows by 220 units per shown exercise, and the tab caption shows done
                // over total, for example 习题(2/5).
                Exercise_View.content.sizeDelta = new Vector2(0, 220 * show_n);
                Bar_Btn[1].transform.GetChild(0).GetComponent<Text>().text = "习题(" + Global_Data.Instance.Finish_Exercise + "/" + show_n + ")";
            }
            else
            {
                UIManager.instance.ShowTips("获取失败");
                Debuger.Log("获取失败");
            }
        });
    }

    /// <summary>
    /// Gates opening an exercise. The section's course must be finished, meaning hadFinishCourse is
    /// non-empty and above 0, and i may be at most Finish_Exercise. With Finish_Exercise = 2,
    /// tapping button 4 shows a tip naming exercise 3, the next one in one-based numbering. When
    /// allowed, Exercises_Panel is shown and then given the index through EXERCISES.
    /// </summary>
    void onExerciseBtnClick(int i)
    {
        if (Global_Data.Instance.isTraning_Section)
        {
            if (string.IsNullOrEmpty(Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse))
            {
                UIManager.instance.ShowTips("请先完成本节教程");
                return;
            }
            if (int.Parse(Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse) <= 0)
            {
                UIManager.instance.ShowTips("请先完成本节教程");
                return;
            }
            if (i > Global_Data.Instance.Finish_Exercise)
            {
                UIManager.instance.ShowTips("请先完成习题" + (Global_Data.Instance.Finish_Exercise + 1));
                return;
            }
            else {
                UIManager.instance.ShowUI("Exercises_Panel");
                EventCenter.Broadcast<int>(eEventType.EXERCISES, i);
            }
        }
        else
        {
            if (string.IsNullOrEmpty(Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse))
            {
                UIManager.instance.ShowTips("请先完成本节教程");
                return;
            }
            if (int.Parse(Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse) <= 0)
            {
                UIManager.instance.ShowTips("请先完成本节教程");
                return;
            }
            if (i > Global_Data.Instance.Finish_Exercise)
            {
                UIManager.instance.ShowTips("请先完成习题" + (Global_Data.Instance.Finish_Exercise + 1));
                return;
            }
            else {
                UIManager.instance.ShowUI("Exercises_Panel");
                EventCenter.Broadcast<int>(eEventType.EXERCISES, i);
            }
        }
    }

    /// <summary>
    /// Switches tabs by swapping the two buttons' sprites, so the selected look moves to the active
    /// tab. The early return for the current tab matters because a second swap would move the looks
    /// back onto the wrong buttons. The active tab becomes 110 tall with blue text, the other 100
    /// tall with white text.
    /// </summary>
    public void onBarBtnClick(int i)
    {
        if (NowIndex == i) { return; }
        NowIndex = i;
        //交换图片
        Sprite sp_buffer = Bar_Btn[(i + 1) % 2].image.sprite;
        Bar_Btn[(i + 1) % 2].image.sprite = Bar_Btn[i].image.sprite;
        Bar_Btn[i].image.sprite = sp_buffer;
        Bar_Btn[(i + 1) % 2].GetComponent<RectTransform>().sizeDelta = new Vector2(510, 100);
        Bar_Btn[i].GetComponent<RectTransform>().sizeDelta = new Vector2(510, 110);

        Bar_Btn[i].transform.GetChild(0).GetComponent<Text>().color = Color_Table.GetColor("#3181f6");
        Bar_Btn[(i + 1) % 2].transform.GetChild(0).GetComponent<Text>().color = Color.white;

        if (i == 0)
        {
            Course_Page.gameObject.SetActive(true);
            Exercise_Page.gameObject.SetActive(false);

        }
        else {
            Course_Page.gameObject.SetActive(false);
            Exercise_Page.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Handler for STUDY_TO_EXERISES: switches to the exercise tab.
    /// </summary>
    void onToExerises()
    {
        onBarBtnClick(1);
    }

    /// <summary>
    /// Acts only on ON_UPDATE messages addressed to this class by its type name. It sets the
    /// current section's hadFinishCourse to "1" so the stamp, the caption and the exercise gate
    /// agree without a reload. Returns from the exercise panels also refetch exercises to refresh
    /// the counts and button states.
    /// </summary>
    void OnUpdate(string pageName, string comePageName)
    {
        if (pageName == GetType().ToString())
        {
            Debuger.Log("收到了刷新信息" + pageName + "--" + comePageName);
            if (comePageName == "Course_Finish_Panel")
            {
                //更新课程完成情况
                if (Global_Data.Instance.isTraning_Section)
                {
                    Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse = "1";
                    Finish.gameObject.SetActive(true);
                    Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "再次学习";

                }
                else
                {
                    Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse = "1";
                    Finish.gameObject.SetActive(true);
                    Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "再次学习";
                }

            }
            else if (comePageName == "Purchase_Panel")
            {
                Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse = "1";
                Finish.gameObject.SetActive(true);
                Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "再次学习";
            }
            else if (comePageName == "ExercisesResultsPanel" || comePageName == "Exercises_Panel")
            {
                //更新课后练习完成情况
                if (Global_Data.Instance.isTraning_Section)
                {
                    Global_Data.Instance.Training_Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse = "1";
                    Finish.gameObject.SetActive(true);
                    Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "再次学习";
                }
                else
                {
                    Global_Data.Instance.Section_List[Global_Data.Instance.Now_Section_Index].hadFinishCourse = "1";
                    Finish.gameObject.SetActive(true);
                    Begin_Button.transform.GetChild(0).GetComponent<Text>().text = "再次学习";
                }
                UpdateExercises();
            }
        }
    }

    /// <summary>
    /// Once per training event, after both flags are up, this refetches exercises for all training
    /// sections. If the summed finished counts reach the number of exercises returned, it saves the
    /// plan task as finished and then calls isShowTouZi. With two sections reporting 3 and 2
    /// finished and 5 exercises returned, 5 &gt;= 5 passes.
    /// </summary>
    public void Update()
    {         //都有才去发送，解决两个信息不同步的问题
        if (isOnTraningCallBack && isExercisesCallBack)
        {
            // Both flags are cleared before the request, so later exercise replies alone do not
            // repeat the check.
            isOnTraningCallBack = false;
            isExercisesCallBack = false;
            Dictionary<string, object> param = new Dictionary<string, object>();
            string bufff = "";
            for (int i = 0; i < Global_Data.Instance.Training_Section_List.Count; i++)
            {
                if (i == 0)
                {
                    bufff += Global_Data.Instance.Training_Section_List[i].sectionId;
                }
                else
                {
                    bufff = bufff + "," + Global_Data.Instance.Training_Section_List[i].sectionId;
                }
            }
            param.Add("sectionIds", bufff);
            CourseService.getCourseSectionExercise(this, param, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData data = (JsonData)obj;
                    Debuger.Log(data.ToJson());

                    Global_Data.Instance.ALL_finishExerciseNum = 0;

                    if (CommonUtil.hasKey(data, "sectionUsers"))
                    {
                        int n = data["sectionUsers"].Count;
                        for (int i = 0; i < n; i++)
                        {
                            if (CommonUtil.hasKey(data["sectionUsers"][i], "exerciseId"))
                            {
                                Global_Data.Instance.ALL_finishExerciseNum += int.Parse(data["sectionUsers"][i]["exerciseId"].ToString());
                            }
                        }
                    }

                    Debuger.Log("一共要完成多少题  " + data["exercises"].Count + "====" + Global_Data.Instance.ALL_finishExerciseNum);


                    if (data != null && Global_Data.Instance.ALL_finishExerciseNum >= data["exercises"].Count)
                    {
                        Dictionary<string, object> param1 = new Dictionary<string, object>();
                        // The task id and value come from Global_Data's training fields, and
                        // finish is sent as 1.
                        param1.Add("planTaskInfoId", Global_Data.Instance.Training_planTaskInfoId);
                        param1.Add("value", Global_Data.Instance.Training_value);
                        param1.Add("finish", 1);
                        PlanService.savePlanTaskInfoUser(this, param1, (obj2) =>
                        {
                            if ("success" == CommonUtil.getStatus(obj2))
                            {
                                Debuger.Log(((JsonData)obj2).ToJson());

                                //询问是否投资
                                isShowTouZi();
                                //询问完毕
                            }

                        });
                    }



                }
            });
        }

        // The Android back key closes through onClose only, so in training mode it does not send
        // the Training_Panel notice that the return button adds.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            onClose();
        }
    }
    /// <summary>
    /// Decides which popup follows a completed training task. It reads the first row of the local
    /// TrainingTouzi table into Global_Data; noShow = 1, exStar &gt; 0 or a non-empty t1 means a
    /// choice was already made. An empty table gets a default row, and a missing table is created
    /// first. Pop3 is requested only when no choice exists and the training date is today;
    /// otherwise Pop4 reports the reward.
    /// </summary>
    private void isShowTouZi()
    {
        //遍历搜索今天有没有任何信息，有就不询问是否投资 SQL.TrainingTouzi保存时间
        haveTouzi = false;

        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {
            IDataReader reader = DBManager.Instance.ReadFullTable("TrainingTouzi");
            if (reader != null)
            {
                bool haveData = false;
                // Only the first row is used; the break stops after it.
                while (reader.Read())
                {
                    Debuger.Log("有数据");
                    Global_Data.Instance.touziTime = DateTime.Parse(reader.GetString(reader.GetOrdinal("Time")));
                    Global_Data.Instance.noShow = reader.GetInt32(reader.GetOrdinal("noShow"));
                    Global_Data.Instance.exStar = reader.GetInt32(reader.GetOrdinal("exStar"));
                    Global_Data.Instance.myStar = reader.GetInt32(reader.GetOrdinal("myStar"));
                    Global_Data.Instance.shaoHou = reader.GetString(reader.GetOrdinal("t1"));
                    Debuger.Log(Global_Data.Instance.touziTime + "---" + Global_Data.Instance.noShow + "---" + Global_Data.Instance.exStar + "---");
                    if (Global_Data.Instance.noShow == 1 || Global_Data.Instance.exStar > 0 || !string.IsNullOrEmpty(Global_Data.Instance.shaoHou))
                    {
                        haveTouzi = true;
                    }
                    haveData = true;
                    break;
                }
                // Defaults for an empty table: noShow 0, exStar 0, myStar equal to the current
                // myXingBi and an empty t1. The inserted row follows the column order Time,
                // noShow, exStar, myStar, t1, t2.
                if (!haveData)
                {
                    Debuger.Log("有表，没数据");
                    Global_Data.Instance.noShow = 0;
                    Global_Data.Instance.exStar = 0;
                    Global_Data.Instance.myStar = Global_Data.Instance.myXingBi;
                    Global_Data.Instance.shaoHou = "";
                    if (!Global_Data.Instance.useTextTime)
                    {
                        Global_Data.Instance.touziTime = System.DateTime.Now;
                        DBManager.Instance.InsertValues("TrainingTouzi", new string[] { "'" + System.DateTime.Now.ToString("yyy-MM-dd") + "'", "0", "0", Global_Data.Instance.myXingBi.ToString(), "''", "''" });
                    }
                    else {
                        Global_Data.Instance.touziTime = Global_Data.Instance.TestTime;
                        DBManager.Instance.InsertValues("TrainingTouzi", new string[] { "'" + Global_Data.Instance.TestTime.ToString("yyy-MM-dd") + "'", "0", "0", Global_Data.Instance.myXingBi.ToString(), "''", "''" });
                    }

                }
            }
            else
            {
                // A null reader leads to creating the table; the column list here fixes the order
                // that InsertValues relies on.
                Debuger.Log("创建投资表");
                Global_Data.Instance.noShow = 0;
                Global_Data.Instance.exStar = 0;
                Global_Data.Instance.myStar = Global_Data.Instance.myXingBi;
                Global_Data.Instance.shaoHou = "";
                if (!Global_Data.Instance.useTextTime)
                {
                    Global_Data.Instance.touziTime = System.DateTime.Now;
                    DBManager.Instance.CreateTable("TrainingTouzi", new string[] { "Time", "noShow", "exStar", "myStar", "t1", "t2" }, new string[] { "TEXT", "INTEGER", "INTEGER", "INTEGER", "TEXT", "TEXT" });
                    reader = DBManager.Instance.InsertValues("TrainingTouzi", new string[] { "'" + System.DateTime.Now.ToString("yyy-MM-dd") + "'", "0", "0", Global_Data.Instance.myXingBi.ToString(), "''", "''" });
                }
                else {
                    Global_Data.Instance.touziTime = Global_Data.Instance.TestTime;
                    DBManager.Instance.CreateTable("TrainingTouzi", new string[] { "Time", "noShow", "exStar", "myStar", "t1", "t2" }, new string[] { "TEXT", "INTEGER", "INTEGER", "INTEGER", "TEXT", "TEXT" });
                    reader = DBManager.Instance.InsertValues("TrainingTouzi", new string[] { "'" + System.DateTime.Now.ToString("yyy-MM-dd") + "'", "0", "0", Global_Data.Instance.myXingBi.ToString(), "''", "''" });
                }
            }
            DBManager.Instance.CloseConnection();
            Debuger.Log("-----------------" + System.DateTime.Now.ToString("yyy-MM-dd"));
        }

        Debuger.Log("询问是否投资" + haveTouzi.ToString());

        // Same-day rule: the date received with the training event must equal today, or TestTime's
        // date when useTextTime is set; only the date parts are compared.
        bool condittion_now_buy = false;
        if (!Global_Data.Instance.useTextTime)
        {
            if (ballCreateTime.Date == System.DateTime.Now.Date)
            {
                condittion_now_buy = true;
            }
            else
            {
                condittion_now_buy = false;
            }
        }
        else
        {
            if (ballCreateTime.Date == Global_Data.Instance.TestTime.Date)
            {
                condittion_now_buy = true;
            }
            else
            {
                condittion_now_buy = false;
            }
        }
        //询问是否投资
        if (!haveTouzi && Global_Data.Instance.noShow == 0 && string.IsNullOrEmpty(Global_Data.Instance.shaoHou) &&  condittion_now_buy  )
        {
            // Reached only when no choice is stored and the dates match. A reply carrying
            // balanceInvest ends here with no popup.
            PlanService.getPlanInvest(this, null, (obj) =>
            {
                JsonData data = (JsonData)obj;
                Debuger.Log(data.ToJson());
               
                if ("success" == CommonUtil.getStatus(obj))
                {
                    if (CommonUtil.hasKey(data, "balanceInvest"))
                    {
                        haveTouzi = true;
                        return;
                    }
                    int lastValue = int.Parse(data["lastValue"].ToString());                  
                    investValue = int.Parse(data["investValue"].ToString());               
                    addValue = int.Parse(data["addValue"].ToString());                

                    Global_Data.Instance.exStar_buffer = addValue;
                    Debuger.Log(lastValue + "---" + investValue + "---" + Global_Data.Instance.myStar);


                    // Pop3 appears only when lastValue covers investValue and is above the stored
                    // myStar. For example, lastValue 120, investValue 50 and myStar 100 show it,
                    // while myStar 120 does not, and then no popup appears.
                    if ((lastValue >= investValue && lastValue > Global_Data.Instance.myStar) )
                    {
                        //询问
                        BG2.SetActive(true);
                        Pop3.SetActive(true);
                        Pop4.SetActive(false);
                        TalkingdataManager.Instance.PageBegin("Training_Panel_ShareMoney_Course");
                        // Text goes into fixed child positions of Pop3: child 1 holds the prompt,
                        // child 3 the balance, and child 4's first child the button caption. The
                        // prefab must keep that order.
                        Pop3.transform.GetChild(1).GetComponent<Text>().text = "今天课程内容您已学过，获得" + Global_Data.Instance.Training_value + "星币\n\n请问愿意分享" + investValue + "星币吗？分享后明天上线即可双倍领取！";
                        Pop3.transform.GetChild(3).GetComponent<Text>().text = "我的星币：" + lastValue;
                        Pop3.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = "分享" + investValue + "星币";
                    }
                }
                else
                {
                    if ("amount_error" == CommonUtil.getStatus(obj))
                    {

                    }
                }
            });
        }
        else
        {
            // Any failed condition, such as a stored choice or a different day, shows Pop4 with
            // the earned Training_value.
            BG2.SetActive(true);
            Pop3.SetActive(false);
            Pop4.SetActive(true);
            Pop4.transform.GetChild(1).GetComponent<Text>().text = "系统监测道您之前已经把今天课程完成了，获得" + Global_Data.Instance.Training_value + "星币";
        }

    }
    /// <summary>
    /// No cleanup is needed here: event listeners are removed in OnDisable, which Unity calls
    /// before destroying an active object.
    /// </summary>
    public void OnDestroy()
    {
    }
}
