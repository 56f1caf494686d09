/*
 * Shows the result screen after a course section is finished and decides where the player goes
 * next. Awake wires the buttons and subscribes to SECTION_FINISH. onSectionFinish then stores the
 * section in finish_Section and plays the win animation. It may also show a guide overlay, marks
 * the section finished in the local lists, and saves completion to the server unless the section
 * is a trial. When the section points to another section, it fetches that chapter's sections to
 * build the recommendation button, filling toSection and SectionsObj inside the request callback.
 * Next, Restart, Share and the recommendation click all read these fields, so they only work after
 * a SECTION_FINISH event and, for the recommendation, after that request has returned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UIFrameWork;
using Soduko.Service;
using System;
using LitJson;
using Soduko.Tool;
using System.Collections.Generic;

public class Course_Finish_Panel : BaseUI
{
    /// <summary>
    /// Assigned in onSectionFinish and read by onNext, Restart, Share and onYindaoBakc; it stays
    /// null until the first SECTION_FINISH event.
    /// </summary>
    Section finish_Section;                     //刚完成的关卡
    Transform Win;
    private Image WinL;                         //完成的表情
    private Image WinR;
    private Image WinCup;
    private Image WinName;

    /// <summary>
    /// Awake fetches these images from Lose and animates LoseName, but onSectionFinish only hides
    /// the Lose group.
    /// </summary>
    Transform Lose;                            //失败小杯
    private Image LoseL;                        //不开心的表情
    private Image LoseR;
    private Image LoseCup;
    private Image LoseName;

    Button CouresAdvertising_Button;            //推荐关卡
    /// <summary>
    /// Built from the server response in onSectionFinish; the recommendation click reads its
    /// chapterId, name, isTry and sectionId.
    /// </summary>
    Section toSection;
    /// <summary>
    /// Holds the raw section-list response only when the recommended section lies in a different
    /// chapter, otherwise null; it is passed on with STUDY_CHAPTER_TO_SECTION.
    /// </summary>
    object SectionsObj;
    GameObject share;                            //分享按钮
    GameObject TipsLine;                         //引导
    private Button BackBtn;

    GameObject yindaoBG;                         //新手引导
    Text yindaoTalk;
    Button yindaoBackBtn;
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        // The Share object is looked up separately because onSectionFinish toggles its visibility
        // by trial state.
        RigisterBtnOnClick("Bar/Share", delegate (PointerEventData go) { Share(); });
        share = UnityHelper.Find(transform, "Bar/Share").gameObject;
        RigisterBtnOnClick("Bar/Restart", delegate (PointerEventData go) { Restart(); });
        BackBtn = UnityHelper.Find(transform, "Bar/Back").GetComponent<Button>();
        RigisterBtnOnClick("Bar/Back", delegate (PointerEventData go) { onBack(); });
        RigisterBtnOnClick("Next", delegate (PointerEventData go) { onNext(); });
        // This subscription is the panel's only data entry point; every field that depends on a
        // finished section is filled from here.
        EventCenter.AddListener<Section>(eEventType.SECTION_FINISH, onSectionFinish);

        Win = UnityHelper.Find(gameObject.transform, "Win");
        // Win and Lose must keep their children in this order: left face, right face, cup, name
        // image at indexes 0 to 3.
        WinL = Win.GetChild(0).GetComponent<Image>();
        WinR = Win.GetChild(1).GetComponent<Image>();
        WinCup = Win.GetChild(2).GetComponent<Image>();
        WinName = Win.GetChild(3).GetComponent<Image>();

        Lose = UnityHelper.Find(gameObject.transform, "Lose");
        LoseL = Lose.GetChild(0).GetComponent<Image>();
        LoseR = Lose.GetChild(1).GetComponent<Image>();
        LoseCup = Lose.GetChild(2).GetComponent<Image>();
        LoseName = Lose.GetChild(3).GetComponent<Image>();
        // Rotates the lose name to 10 degrees on z over one second and back, forever (-1 loops,
        // Yoyo); it starts once here, not on each finish.
        LoseName.transform.DORotate(new Vector3(0, 0, 10), 1).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);


        CouresAdvertising_Button = UnityHelper.Find(transform, "CouresAdvertising_Button").GetComponent<Button>();
        CouresAdvertising_Button.onClick.AddListener(delegate
        {
            // chapterId is an int on Chapter but a string on Section, hence the int.Parse before
            // comparing.
            Chapter chapter = Global_Data.Instance.Chapter_List.Find(delegate (Chapter a) { return a.chapterId.Equals(int.Parse(toSection.chapterId)); });
            TalkingdataManager.Instance.Event("Course_Finish_Panel_" + toSection.name);
            // A locked chapter sends the player to TryCourseUI; toSection.isTry picks TRY_COURSE_1
            // or TRY_COURSE_2, and the event name gets "_try_" or "_notry_" plus this object's
            // name without "(Clone)".
            if (chapter.unLock == 0)     //没有解锁，跳往试用课程
            {
                if (toSection.isTry)    //如果是试用过关，往下一关跳到关卡是试用课程
                {
                    UIManager.instance.ShowUI("TryCourseUI", null);
                    EventCenter.Broadcast<CouresAdvertising_Button, Section>(eEventType.TRY_COURSE_1, null, toSection);
                    TalkingdataManager.Instance.Event("Course_" + toSection.name + "_try_" + gameObject.name.Replace("(Clone)", ""));
                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowUI("TryCourseUI", null);
                    EventCenter.Broadcast<CouresAdvertising_Button, Section>(eEventType.TRY_COURSE_2, null, toSection);
                    TalkingdataManager.Instance.Event("Course_" + toSection.name + "_notry_" + gameObject.name.Replace("(Clone)", ""));
                }
            }
            else
            {
                // With the chapter unlocked, the selection panel opens over Main_Panel and
                // receives the chapter, the cached section list and the target section id.
                UIFrameWork.UIManager.instance.ShowUI("Course_Select_Panel", "Main_Panel");
                EventCenter.Broadcast(eEventType.STUDY_CHAPTER_TO_SECTION, chapter, SectionsObj, toSection.sectionId);
            }
        });
        // TipsLine is shown only while a recommendation applies; onSectionFinish hides it first
        // and re-enables it for the lookup.
        TipsLine = UnityHelper.Find(transform, "TipsLine").gameObject;

        yindaoBG = UnityHelper.Find(transform, "yindaoBG").gameObject;
        // The guide's close button must be the first child of the first child of yindaoBG.
        yindaoBackBtn = yindaoBG.transform.GetChild(0).GetChild(0).GetComponent<Button>();
        yindaoBackBtn.onClick.AddListener(onYindaoBakc);

        yindaoTalk = UnityHelper.Find(transform, "yindaoBG/Talk/Talk").GetComponent<Text>();


    }

    /// <summary>
    /// Also triggered by the Android Escape key in Update; it closes this panel and broadcasts
    /// ON_UPDATE with the target and source panel names.
    /// </summary>
    void onBack()
    {
        CloseUI();
        EventCenter.Broadcast(eEventType.ON_UPDATE, "Course_Select_Panel", "Course_Finish_Panel");
    }

    void onNext()
    {
        // Trial sections continue in TryCourseUI with the finished section; others open the
        // exercise panel and broadcast EXERCISES with 0.
        if (finish_Section.isTry)
        {
            UIManager.instance.ShowUI("TryCourseUI", null);
            EventCenter.Broadcast(eEventType.TRY_COURSE_3, finish_Section);
        }
        else
        {
            UIFrameWork.UIManager.instance.ShowUI("Exercises_Panel", "Course_Select_Panel");
            EventCenter.Broadcast(eEventType.EXERCISES, 0);
        }
    }
    /// <summary>
    /// Closing the guide overlay also acts as Next. While FinishGuide is not 3 and guide type 6 is
    /// not yet recorded, it saves type 6 to the server.
    /// </summary>
    void onYindaoBakc()
    {
        yindaoBG.SetActive(false);
        onNext();
        if ((Global_Data.Instance.FinishGuide != 3))
        {
            if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 6; }))
            {
                TalkingdataManager.Instance.Event("新手引导_新手_习题引导");
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("type", 6);
                UserService.saveGuideSchedule(this, data, delegate (object obj)
                {
                    if ("success".Equals(CommonUtil.getStatus(obj)))
                    {
                        JsonData json = (JsonData)obj;
                        Debuger.Log("---------------" + json.ToJson());
                        // Checked again inside the callback so the list gets at most one 6 even if
                        // it was added between the request and the reply.
                        if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 6; }))
                        {
                            // The local list changes only on a "success" status; a failed save
                            // leaves type 6 unrecorded so the save can be tried again.
                            Global_Data.Instance.GuideType.Add(6);
                        }
                        Debuger.Log("完成任务个数---------------" + Global_Data.Instance.GuideType.Count);
                    }
                });
            }
        }
        // Runs whatever the server replies, clearing the guide plan value 95 that onSectionFinish
        // set when it opened the overlay.
        Global_Data.Instance.SaveGuidePlan(0);
    }
    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            onBack();
        }
    }

    /// <summary>
    /// Handles SECTION_FINISH: guide check, local completion flag, win animation, rating prompt,
    /// recommendation lookup, then the server save for non-trial sections.
    /// </summary>
    void onSectionFinish(Section section)
    {
        TalkingdataManager.Instance.PageBegin("Course_Finish_Panel_" + section.name);
        //引导功能
        Debuger.Log("----------------" + Global_Data.Instance.GuideType.Count + "-------" + Global_Data.Instance.FinishGuide);
        // The guide overlay opens only when every nested condition holds: the section name
        // contains 单元限定, FinishGuide is 1, guide type 1 is recorded and type 6 is not.
        if (section.name.Contains("单元限定"))
        {
            if (Global_Data.Instance.FinishGuide == 1)
            {
                if (Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 1; }))
                {
                    if (!Global_Data.Instance.GuideType.Exists(delegate (int a) { return a == 6; }))
                    {
                        if (Global_Data.Instance.GuideType.Count >= 1)
                        {
                            Debuger.Log("九宫数独引导");
                            yindaoBG.SetActive(true);
                            yindaoTalk.text = "试试做一下单元限定法的习题，看看掌握的如何？";
                            Global_Data.Instance.SaveGuidePlan(95);
                        }
                    }
                }
            }
        }
        // Trial sections hide Share and are not marked locally. Others set hadFinishCourse to the
        // string "1" in Training_Section_List or Section_List, depending on isTraning_Section.
        if (section.isTry)
        {
            share.SetActive(false);
        }
        else
        {
            
            if (Global_Data.Instance.isTraning_Section)
            {
                share.SetActive(true);
                int index = Global_Data.Instance.Training_Section_List.FindIndex(delegate (Section a) { return a.sectionId.Equals(section.sectionId); });
                Global_Data.Instance.Training_Section_List[index].hadFinishCourse = "1";
            }
            else
            {
                share.SetActive(true);
                int index = Global_Data.Instance.Section_List.FindIndex(delegate (Section a) { return a.sectionId.Equals(section.sectionId); });
                Debuger.Log(section.sectionId + "---" + index+"---"+ Global_Data.Instance.Section_List[index].sectionId);
                Global_Data.Instance.Section_List[index].hadFinishCourse = "1";
            }
        }
        MusicManager.instance.playEffect("win");
        Win.gameObject.SetActive(true);
        Lose.gameObject.SetActive(false);
        Win.gameObject.SetActive(true);
        // Resets the start state so each finish replays the animation: empty face fills, cup
        // flattened to zero height and name hidden.
        WinL.fillAmount = 0;
        WinR.fillAmount = 0;
        WinCup.transform.localScale = new Vector3(1, 0, 1);
        WinName.gameObject.SetActive(false);

        // Chained tweens: the cup grows for 1 s with an elastic ease, then the name drops from 3x
        // to 1x in 0.5 s, then both faces fill over 1 s, about 2.5 s in total.
        WinCup.transform.DOScale(Vector3.one, 1).SetEase(Ease.OutElastic).OnComplete(delegate
        {
            WinName.gameObject.SetActive(true);
            WinName.transform.localScale = new Vector3(3, 3, 3);
            WinName.transform.DOScale(Vector3.one, 0.5f).OnComplete(delegate
            {
                WinL.DOFillAmount(1, 1);
                WinR.DOFillAmount(1, 1);
            });
        });

        // Assigned here, before the trial check below and before any callback fires, so the
        // buttons see the new section at once.
        finish_Section = section;
        // Moving canSendApp from 1 to 2 and saving it means this path opens the rating prompt only
        // once.
        if (Global_Data.Instance.canSendApp == 1)
        {
            Global_Data.Instance.canSendApp = 2;
            Global_Data.Instance.SaveGrade();
            UIManager.instance.ShowAppGrade();
        }
        TipsLine.SetActive(false);
        // The recommendation button stays hidden unless the lookup below finds the target section
        // in the response.
        CouresAdvertising_Button.gameObject.SetActive(false);
        // Recommendations are skipped for training sections and for sections without a
        // toChapterId.
        if (!string.IsNullOrEmpty(section.toChapterId) && !Global_Data.Instance.isTraning_Section)
        {
            TipsLine.SetActive(true);
            Debuger.Log(section.toChapterId);
            // The chapter found here supplies the id sent to getCourseSection.
            Chapter chapter = Global_Data.Instance.Chapter_List.Find(delegate (Chapter a) { return a.chapterId.Equals(int.Parse(section.toChapterId)); });
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("chapterId", chapter.chapterId);
            CourseService.getCourseSection(this, data, delegate (object obj)
            {
                if ("success".Equals(CommonUtil.getStatus(obj)))
                {
                    JsonData json = (JsonData)obj;
                    if (!section.toChapterId.Equals(section.chapterId))
                    {
                        SectionsObj = obj;
                    }
                    else
                    {
                        SectionsObj = null;
                    }
                    // Scans the returned sections for the first one whose sectionId equals
                    // toSectionId, then stops at the break.
                    int sectionsSize = json["sections"].Count;
                    for (int i = 0; i < sectionsSize; i++)
                    {
                        if (json["sections"][i]["sectionId"].Equals(section.toSectionId))
                        {
                            toSection = new Section();
                            // level, remark, sectionId, hadFinishExercise, chapterId, name and
                            // courseId are read without a hasKey check; the other fields keep
                            // their defaults when absent.
                            toSection.level = int.Parse(json["sections"][i]["level"].ToString());
                            toSection.remark = json["sections"][i]["remark"].ToString();
                            toSection.sectionId = json["sections"][i]["sectionId"].ToString();
                            if (CommonUtil.hasKey(json["sections"][i], "lockType"))
                            {
                                toSection.lockType = json["sections"][i]["lockType"].ToString();
                            }
                            if (CommonUtil.hasKey(json["sections"][i], "hadFinishCourse"))
                            {
                                toSection.hadFinishCourse = json["sections"][i]["hadFinishCourse"].ToString();
                            }
                            toSection.hadFinishExercise = json["sections"][i]["hadFinishExercise"].ToString();
                            toSection.chapterId = json["sections"][i]["chapterId"].ToString();
                            toSection.name = json["sections"][i]["name"].ToString();
                            toSection.courseId = json["sections"][i]["courseId"].ToString();
                            if (CommonUtil.hasKey(json["sections"][i], "path1"))
                            {
                                toSection.path1 = int.Parse(json["sections"][i]["path1"].ToString());
                            }
                            if (CommonUtil.hasKey(json["sections"][i], "var1"))
                            {
                                toSection.var1 = int.Parse(json["sections"][i]["var1"].ToString());
                            }
                            if (CommonUtil.hasKey(json["sections"][i], "var2"))
                            {
                                toSection.var2 = int.Parse(json["sections"][i]["var2"].ToString());
                            }
                            if (CommonUtil.hasKey(json["sections"][i], "var3"))
                            {
                                toSection.var3 = int.Parse(json["sections"][i]["var3"].ToString());
                            }
                            if (CommonUtil.hasKey(json["sections"][i], "toChapterId"))
                            {
                                toSection.toChapterId = json["sections"][i]["toChapterId"].ToString();
                            }
                            if (CommonUtil.hasKey(json["sections"][i], "toSectionId"))
                            {
                                toSection.toSectionId = json["sections"][i]["toSectionId"].ToString();
                            }
                            if (CommonUtil.hasKey(json["sections"][i], "unLockWay"))
                            {
                                toSection.unLockWay = int.Parse(json["sections"][i]["unLockWay"].ToString());
                            }
                            #region 改过的代码
                            // Any positive unLockWay marks the recommended section as a trial.
                            if (toSection.unLockWay > 0)
                            {
                                toSection.isTry = true;
                            }
                            // Child 2 of the button is shown under the same condition the click
                            // handler uses for TRY_COURSE_1: locked chapter and trial section.
                            if (Global_Data.Instance.Chapter_List.Find(delegate (Chapter a) { return a.chapterId.Equals(int.Parse(toSection.chapterId)); }).unLock == 0 && toSection.isTry)
                            {
                                CouresAdvertising_Button.transform.GetChild(2).gameObject.SetActive(true);
                            }
                            else
                            {
                                CouresAdvertising_Button.transform.GetChild(2).gameObject.SetActive(false);
                            }
                            #endregion
                            CouresAdvertising_Button.gameObject.SetActive(true);
                            // Sprite names use path1 - 1, so path1 = 3 loads
                            // "button_course_advertising_2"; the section picture is chosen by
                            // sectionId.
                            CouresAdvertising_Button.image.sprite = ResourcesMgr.GetInstance().getSpriteByAb("button_course_advertising_" + (toSection.path1 - 1));
                            CouresAdvertising_Button.transform.GetChild(0).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "image_section_" + toSection.sectionId);
                            // SetNativeSize resizes each image to its new sprite, since sprites
                            // differ per section and path.
                            CouresAdvertising_Button.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
                            CouresAdvertising_Button.transform.GetChild(1).GetComponent<Image>().sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/CouresAdvertising", "text_course_advertising_" + (toSection.path1 - 1));
                            CouresAdvertising_Button.transform.GetChild(1).GetComponent<Image>().SetNativeSize();
                            break;
                        }
                    }
                }
                else
                {
                    Debuger.Log("底下推荐获取失败");
                }
            });
        }
        // Trial sections end here and are never reported to the server.
        if (finish_Section.isTry)
        {
            return;
        }
        Dictionary<string, object> data2 = new Dictionary<string, object>();
        data2.Add("sectionId", finish_Section.sectionId);
        data2.Add("hadFinishCourse", 1);
        // Reports hadFinishCourse = 1 for the finished section; only a non-success status is
        // handled, with a tip and a log line.
        CourseService.saveOrupdateCourseSectionUser(this, data2, delegate (object obj)
        {
            if (!"success".Equals(CommonUtil.getStatus(obj)))
            {
                UIFrameWork.UIManager.instance.ShowTips("获取失败");
                Debuger.Log("获取失败");
            }
        });
    }

    void Restart()
    {
        // Trial sections restart through TryCourseUI with TRY_COURSE_1. Others reopen Course_Panel
        // and broadcast STUDY_SECTION_AGAIN, which Course_Panel.onAgain answers by redrawing from
        // step 0.
        if (finish_Section.isTry)
        {
            UIManager.instance.ShowUI("TryCourseUI", null);
            EventCenter.Broadcast<CouresAdvertising_Button, Section>(eEventType.TRY_COURSE_1, null, finish_Section);
            TalkingdataManager.Instance.Event("Course_" + finish_Section.name + "_try_" + gameObject.name.Replace("(Clone)", ""));
        }
        else
        {
            UIFrameWork.UIManager.instance.ShowUI("Course_Panel", "Course_Select_Panel");
            EventCenter.Broadcast(eEventType.STUDY_SECTION_AGAIN);
            TalkingdataManager.Instance.Event("Course_" + finish_Section.name + "_notry_" + gameObject.name.Replace("(Clone)", ""));
        }
    }

    void Share()
    {
        Debuger.Log("分享");
        // The share panel is opened before the broadcast so it can receive the finished section.
        OpenUI("ShareCourseUI");
        EventCenter.Broadcast(eEventType.SHARE_SECTION, finish_Section);
    }
}
