/*
 * Controls one row of a monthly reward list. Awake finds the row's texts and its claim button. A
 * click splits the month field into year and month and sends it with order to receiveReward. On
 * success, the row hides the button and shows a green claimed label. On failure, only a tip is
 * shown and the row is unchanged, so the claim can be retried.
 */
using LitJson;
using Soduko;
using Soduko.Tool;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class Monthbonus : MonoBehaviour
{
    public Text NameTask;      // 任务名
    public Text Numberdiamonds;// 钻石 
    public Text Sorting;       // 排序
    public Text CompleteDegree;//完成度 或者已领取
    public Button StatusButton;//领取按钮
    public int monthAwardUserId;//领取Id
    public string order;//排序
    public string month;//月份

    public void Awake()
    {
        NameTask = transform.Find("NameTask").GetComponent<Text>();
        Numberdiamonds = transform.Find("Numberdiamonds").GetComponent<Text>();
        Sorting = transform.Find("Image/Sorting").GetComponent<Text>();
        StatusButton = transform.Find("Status/Button").GetComponent<Button>();
        CompleteDegree = transform.Find("Text").GetComponent<Text>();
        StatusButton.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        Debuger.Log(month);
        // month is expected as a year of four characters followed by a month of two. For a value
        // of the form YYYYMM, the request gets "YYYY-MM". A value shorter than six characters
        // makes Substring throw.
        string finalYear = month.Substring(0, 4);
        string monthYear = month.Substring(4, 2);
        Debuger.Log(finalYear + monthYear);
        // The month is zero-padded if the input is, unlike the unpadded "year-month" that
        // StarReward and GenerateCalendar build.
        dict.Add("month", finalYear+"-"+ monthYear);
        dict.Add("order", order);
      
        Debuger.Log("&&&&&&&&&&&&&&&&&&&&&&&&&"+ order + "****"+ month);
        Soduko.Service.AnswerService.receiveReward(this, dict, (obj) => {
            if ("success" == CommonUtil.getStatus(obj))
            {
                CompleteDegree.gameObject.SetActive(true);
                StatusButton.gameObject.SetActive(false);
                CompleteDegree.text = "已领取";
                CompleteDegree.color = Color.green;
                UIManager.instance.ShowTips("领取成功");
            }
            else
            {
                UIManager.instance.ShowTips("领取失败");
            }
        });
    }
    private void Start()
    {
    }
    private void Update()
    {
    }
}
