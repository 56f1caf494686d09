/*
 * Fills a scroll list with one button per entry of a task's planTaskInfos, and keeps
 * Global_Data.Instance.TraningAnswer_List in the same order so that a button's index picks its
 * puzzle there. Data arrive in two ways: the TRAINING_ANSWER_DATE event, which also stores the
 * planTaskId, or an ON_UPDATE naming this page, which asks getPlanTaskInfoUser again with that id.
 * Both go through ShowAnswers, which rebuilds the list. A click fetches the puzzle with getGame,
 * records the chosen index in Global_Data and hands the reply to Exercises_Panel. Closing
 * broadcasts a refresh for Training_Panel.
 */
using System.Collections.Generic;
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 训练营综合小测: a training day's game task (Training_Panel sends TRAINING_ANSWER_DATE with
/// getPlanTaskInfoUser's reply). It lists the task's puzzles with the stars each has won; a puzzle
/// opens in Exercises_Panel (TRAINING_ANSWER), and ExercisesResultsPanel goes on to the next.
/// </summary>
public class Training_AnswerSelect_Panel : BaseUI
{
    private Text TitleName;
    private ScrollRect AnswerScroll;
    private List<Button> AnswerBtn = new List<Button>();
    /// <summary>
    /// Stays empty until TRAINING_ANSWER_DATE arrives, and OnUpdate ignores refreshes while it is
    /// empty.
    /// </summary>
    private string planTaskId = "";

    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        TitleName = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();
        AnswerScroll = UnityHelper.Find(transform, "Answer_View").GetComponent<ScrollRect>();
        RigisterBtnOnClick("Titel/return_Button", (PointerEventData go) =>
        {
            onClose();
        });
        // Paired with the removals in OnDestroy, so that the handlers do not outlive the page.
        EventCenter.AddListener<JsonData, string, string>(eEventType.TRAINING_ANSWER_DATE, onAnswerDate);
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<JsonData, string, string>(eEventType.TRAINING_ANSWER_DATE, onAnswerDate);
        EventCenter.RemoveListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
    }

    /// <summary>
    /// 返回训练营: the map is loaded again, so a day done here shows.
    /// </summary>
    private void onClose()
    {
        CloseUI();
        // This page's own OnUpdate also receives this broadcast, but it returns at once because
        // the first argument is not its class name.
        EventCenter.Broadcast<string, string>(eEventType.ON_UPDATE, "Training_Panel", "Training_AnswerSelect_Panel");
    }

    /// <summary>
    /// 训练题数据: the task's puzzles (planTaskInfos), the day's title and its planTaskId.
    /// </summary>
    private void onAnswerDate(JsonData json, string title, string taskId)
    {
        TitleName.text = title;
        planTaskId = taskId;
        ShowAnswers(json);
    }

    /// <summary>
    /// Back from a puzzle (Exercises_Panel, ExercisesResultsPanel): the stars are asked again.
    /// </summary>
    private void OnUpdate(string pageName, string comePageName)
    {
        // GetType().ToString() gives "Training_AnswerSelect_Panel" because the class has no
        // namespace, so only broadcasts naming this page pass.
        if (pageName != GetType().ToString() || string.IsNullOrEmpty(planTaskId))
        {
            return;
        }
        Dictionary<string, object> args = new Dictionary<string, object>();
        args.Add("planTaskId", planTaskId);
        PlanService.getPlanTaskInfoUser(this, args, (object obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                // A reply that is not a success leaves the current list and the title as they are.
                ShowAnswers((JsonData)obj);
            }
        });
    }

    private void ShowAnswers(JsonData json)
    {
        // Old buttons and the shared list are cleared first, so a refresh replaces the entries
        // rather than appending to them, and list indexes keep matching button indexes.
        for (int i = 0; i < AnswerBtn.Count; i++)
        {
            Destroy(AnswerBtn[i].gameObject);
        }
        AnswerBtn.Clear();
        Global_Data.Instance.TraningAnswer_List.Clear();
        JsonData infos = json["planTaskInfos"];
        for (int i = 0; i < infos.Count; i++)
        {
            TraningAnswer answer = new TraningAnswer();
            answer.planTaskInfoId = infos[i]["planTaskInfoId"].ToString();
            answer.libraryId = infos[i]["libraryId"].ToString();
            // int.Parse needs whole-number text in time1 and time2; anything else throws and stops
            // the rebuild partway.
            answer.time1 = int.Parse(infos[i]["time1"].ToString());
            answer.time2 = int.Parse(infos[i]["time2"].ToString());
            Global_Data.Instance.TraningAnswer_List.Add(answer);

            Button btn = Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/Answer_Btn"), AnswerScroll.content).GetComponent<Button>();
            btn.transform.localScale = Vector3.one;
            // Child 1 of the prefab shows the 1-based number: for example i = 2 shows "3".
            btn.transform.GetChild(1).GetComponent<Text>().text = (i + 1).ToString();
            //已得星数
            btn.transform.GetChild(3).GetComponent<Text>().text = CommonUtil.hasKey(infos[i], "value") ? infos[i]["value"] + "星" : "";
            // A copy taken on each pass. The loop's i is a single variable, so capturing it would
            // give every button the final count, for example 5 for five puzzles.
            int index = i;
            btn.onClick.AddListener(() =>
            {
                onAnswer(index);
            });
            AnswerBtn.Add(btn);
        }
        // For example, five puzzles give 5, while the valid indexes run 0 to 4.
        Global_Data.Instance.TraningAnswerMaxIndex = Global_Data.Instance.TraningAnswer_List.Count;
    }

    /// <summary>
    /// 开始一道题: getGame by its libraryId, then Exercises_Panel plays it.
    /// </summary>
    private void onAnswer(int index)
    {
        Dictionary<string, object> send = new Dictionary<string, object>();
        send.Add("libraryId", Global_Data.Instance.TraningAnswer_List[index].libraryId);
        AnswerService.getGame(this, send, (object obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                // Stored only on a successful reply, so a failed fetch leaves the previous choice
                // in place.
                Global_Data.Instance.TraningAnswerTouchIndex = index;
                // The page is shown first and the puzzle is broadcast after it.
                UIManager.instance.ShowUI("Exercises_Panel", "Training_AnswerSelect_Panel");
                EventCenter.Broadcast<JsonData, TraningAnswer>(eEventType.TRAINING_ANSWER, (JsonData)obj, Global_Data.Instance.TraningAnswer_List[index]);
            }
            else
            {
                UIManager.instance.ShowTips("获取失败");
            }
        });
    }

    private void Update()
    {
        // The back key closes this page only on Android.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            onClose();
        }
    }
}
