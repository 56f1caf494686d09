using System;
using System.Collections.Generic;

/// <summary>
/// 全局数据: what the course screens (chapters, sections, exercises) and the training course
/// pages keep between screens.
/// </summary>
public partial class Global_Data
{
    #region 课程小节

    /// <summary>
    /// 小节列表: the sections of the chapter on show in Course_Select_Panel (getCourseSection's
    /// sections, in its order).
    /// </summary>
    public List<Section> Section_List = new List<Section>();
    /// <summary>
    /// 训练小节列表: the sections a training day's course task opened (TRAINING_TO_COURSE).
    /// </summary>
    public List<Section> Training_Section_List = new List<Section>();
    /// <summary>
    /// 是否训练小节: Course_Select_Panel shows Training_Section_List (true) or Section_List.
    /// </summary>
    public bool isTraning_Section = false;
    /// <summary>
    /// 当前小节: the index of the section chosen in Course_Select_Panel's list (-1 while a new
    /// list is being set up).
    /// </summary>
    public int Now_Section_Index = 0;
    /// <summary>
    /// 当前章节: Chapter_List's index of the chapter on show in Course_Select_Panel.
    /// </summary>
    public int chapterIndex = 0;

    #endregion

    #region 课后习题

    /// <summary>
    /// 习题列表: the exercises of the section chosen in Course_Select_Panel.
    /// </summary>
    public List<Exercises> Exercises_List = new List<Exercises>();
    /// <summary>
    /// 已完成习题数: how many of the chosen section's exercises are done (sectionUser.exerciseId);
    /// exercise i opens when i ≤ this.
    /// </summary>
    public int Finish_Exercise = 0;
    /// <summary>
    /// 训练习题总完成数: the sum of the training sections' exerciseId.
    /// </summary>
    public int ALL_finishExerciseNum = 0;

    #endregion

    #region 训练营课程任务

    /// <summary>
    /// 训练任务: the planTaskInfoId of the training day's task being played.
    /// </summary>
    public string Training_planTaskInfoId = "";
    /// <summary>
    /// 训练奖励: the star coins the training day's task gives.
    /// </summary>
    public int Training_value = 0;
    /// <summary>
    /// 我的星币: the star coin balance (getPlanBalance's balance.lastValue).
    /// </summary>
    public int myXingBi = 0;
    /// <summary>
    /// 投资记录 (table TrainingTouzi): its date, noShow (1: never ask again), exStar (the stake's
    /// return, &gt; 0 once invested), myStar (the balance when the row was made) and shaoHou
    /// (t1, "later" chosen).
    /// </summary>
    public DateTime touziTime = DateTime.Now;
    public int noShow = 0;
    public int exStar = 0;
    public int myStar = 0;
    public string shaoHou = "";
    /// <summary>
    /// 待定投资收益: getPlanInvest's addValue, moved into exStar once savePlanInvest succeeds.
    /// </summary>
    public int exStar_buffer = 0;

    #endregion

    #region 图鉴

    /// <summary>
    /// 图鉴列表: the photo book's entries (Book_Panel fills it, ScrollIndexCallback3 shows them).
    /// </summary>
    public List<Book_Button> BookButtonList = new List<Book_Button>();

    #endregion
}
