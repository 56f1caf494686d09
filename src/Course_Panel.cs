/*
 * Plays a course section step by step on a Sudoku board and hands off to the result panel at the
 * end. GET_SECTION_STEP sets the current section and title, and when step data comes with it,
 * rebuilds the shared Global_Data Step_List and draws step 0. The up and down tip buttons move
 * StepIndex by -1 and +1 through OnClick. Stepping past the last step clears the board's line
 * objects, opens Course_Finish_Panel and broadcasts SECTION_FINISH with the current section.
 * STUDY_SECTION_AGAIN redraws from step 0, and OnEnable reapplies the board colors each time the
 * panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using UIFrameWork;
using Soduko.Service;

public class Course_Panel : BaseUI
{
    Sudoku_Checkerboard_Course sudoku_Checkerboard_Course;
    Text Ttile_Name;
    /// <summary>
    /// Set by onGetSectionStep; OnClick reads it to choose the finish panel's return target and to
    /// send SECTION_FINISH.
    /// </summary>
    Section nowSection;
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        RigisterBtnOnClick("Titel/return_Button", delegate (PointerEventData go) { CloseUI(); });
        // The board component is added at runtime to the Sudoku_Checkerboard_Course child, so the
        // panel always drives a fresh instance of it.
        sudoku_Checkerboard_Course = UnityHelper.Find(transform, "Sudoku_Checkerboard_Course").gameObject.AddComponent<Sudoku_Checkerboard_Course>();
        Ttile_Name = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();

        // Both listeners are removed in OnDestroy.
        EventCenter.AddListener<Section, object>(eEventType.GET_SECTION_STEP, onGetSectionStep);
        EventCenter.AddListener(eEventType.STUDY_SECTION_AGAIN, onAgain);
    }
    private void Update()
    {
    }
    private void OnEnable()
    {
        // Runs on every enable, so the Color_Table values are reset to this palette whenever the
        // panel is shown.
        Global_Data.Instance.SkinTypeChange = true;
        Debug.Log("设置颜色值");
        Color_Table.DEFAULT = "#FFFFFF";
        Color_Table.PITCH_ON = "#66b1ff";
        Color_Table.PITCH_ON_NEXT = "#d1eeff";
        Color_Table.PITCH_ALIKE = "#81cdf8";
        Color_Table.PITCH_ERROR = "#ff6775";
        Color_Table.SMALL_LINE = "#5F5F5F";
        Color_Table.BIG_LINE = "#434343";
        Color_Table.TEXT_CORRECT = "#0000FF";
        Color_Table.TEXT_ANSWER = "#646e7b";
        Color_Table.CANDIDATE_NORMAL = "#000000";
        Color_Table.TEXT_CCCCC = "#fc7101";
        MusicManager.instance.unlock();
    }
    // Use this for initialization
    void Start()
    {
        // Up steps back (-1) and Down steps forward (+1), both through OnClick.
        sudoku_Checkerboard_Course.Tips_ButtonUp.onClick.AddListener(delegate
        {
            OnClick(-1);
        });

        sudoku_Checkerboard_Course.Tips_ButtonDown.onClick.AddListener(delegate
        {
            OnClick(1);
        });
    }

    /// <summary>
    /// With 5 steps and StepIndex 4, +1 gives 5 &gt;= 5: the section finishes and StepIndex returns
    /// to 4. At StepIndex 0, -1 gives -1, which is clamped to 0 and step 0 is redrawn.
    /// </summary>
    public void OnClick(int direction)
    {
        sudoku_Checkerboard_Course.StepIndex = sudoku_Checkerboard_Course.StepIndex + direction;
        if (sudoku_Checkerboard_Course.StepIndex >= Global_Data.Instance.Step_List.Count)
        {
            for (int i = 0; i < sudoku_Checkerboard_Course.LR_List.Count; i++)
            {
                // Line objects are destroyed before the list is cleared, so no drawing is left on
                // the board when the section ends.
                Destroy(sudoku_Checkerboard_Course.LR_List[i].gameObject);
            }
            sudoku_Checkerboard_Course.LR_List.Clear();
            sudoku_Checkerboard_Course.StepIndex = Global_Data.Instance.Step_List.Count - 1;
            MusicManager.instance.StopLock();
            // The panel Course_Finish_Panel returns to depends on how the section was opened:
            // Main_Panel for advertised trials, Purchase_Panel for other trials,
            // Course_Select_Panel otherwise.
            if (nowSection.isTry)
            {
                if (nowSection.isAdvertising)
                {
                    UIFrameWork.UIManager.instance.ShowUI("Course_Finish_Panel", "Main_Panel");
                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowUI("Course_Finish_Panel", "Purchase_Panel");
                }
            }
            else
            {
                UIFrameWork.UIManager.instance.ShowUI("Course_Finish_Panel", "Course_Select_Panel");
            }

            // Broadcast after ShowUI, since Course_Finish_Panel subscribes to SECTION_FINISH in
            // its Awake.
            EventCenter.Broadcast(eEventType.SECTION_FINISH, nowSection);
            Debuger.Log("完成");
        }
        else
        {
            if (sudoku_Checkerboard_Course.StepIndex <= 0)
            {
                sudoku_Checkerboard_Course.StepIndex = 0;
            }
            sudoku_Checkerboard_Course.Draw(sudoku_Checkerboard_Course.StepIndex);
        }
    }
    /// <summary>
    /// 改变按钮样式上
    /// </summary>
    /// <param name="btn"></param>
    public void ButtonUpChange(Transform btn)
    {
        btn.GetChild(0).GetComponent<Text>().color = Color_Table.GetColor(Color_Table.BUTTON_GREEN);
    }
    public void ButtonDownChange(Transform btn)
    {
        btn.GetChild(0).GetComponent<Text>().color = Color_Table.GetColor(Color_Table.BUTTON_WRITE);
    }

    void onAgain()
    {
        MusicManager.instance.unlock();
        sudoku_Checkerboard_Course.Draw(0);
    }

    /// <summary>
    /// The section and title are updated even without step data; a null payload leaves the previous
    /// Step_List and board as they are.
    /// </summary>
    void onGetSectionStep(Section section, object obj)
    {
        nowSection = section;
        Ttile_Name.text = section.name;
        if (obj == null)
        {
            return;
        }

        LitJson.JsonData json = (LitJson.JsonData)obj;
        if (json == null)
        {
            return;
        }
        // The shared list is cleared first so steps from an earlier section never mix with the new
        // ones.
        Global_Data.Instance.Step_List.Clear();
        int usize = json["steps"].Count;
        for (int j = 0; j < usize; j++)
        {
            Step step = new Step();
            step.showInfo = json["steps"][j]["showInfo"].ToString();
            step.stepId = json["steps"][j]["stepId"].ToString();
            step.remark = json["steps"][j]["remark"].ToString();
            // "read" is the only optional step field; the others are read directly.
            if (Soduko.Tool.CommonUtil.hasKey(json["steps"][j], "read"))
            {
                step.read = json["steps"][j]["read"].ToString();
            }
            step.sectionId = json["steps"][j]["sectionId"].ToString();
            step.title = json["steps"][j]["title"].ToString();
            step.order = int.Parse(json["steps"][j]["order"].ToString());
            step.status = json["steps"][j]["status"].ToString();
            Global_Data.Instance.Step_List.Add(step);
        }
        MusicManager.instance.unlock();
        // Sections whose name contains 入门 show the scaleplate; all others hide it.
        if (section.name.Contains("入门"))
        {
            sudoku_Checkerboard_Course.ShwoScaleplate(true);
        }
        else
        {
            sudoku_Checkerboard_Course.ShwoScaleplate(false);
        }
        sudoku_Checkerboard_Course.Draw(0);
    }
    public void OnDestroy()
    {
        EventCenter.RemoveListener<Section, object>(eEventType.GET_SECTION_STEP, onGetSectionStep);
        EventCenter.RemoveListener(eEventType.STUDY_SECTION_AGAIN, onAgain);
    }
}
