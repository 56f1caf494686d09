/*
 * Shows one daily challenge row. Awake finds the row's child parts, and since Awake runs inside
 * AddComponent on an active object, Target can set the texts, sprite and dailyAwardId right after
 * adding it. Clicking the button claims dailyAwardId from the server.
 */
using System.Collections.Generic;
using Soduko.Service;
using UnityEngine;
using UnityEngine.UI;
using Soduko.Tool;
using UIFrameWork;

public class Target_Prefor : MonoBehaviour
{
    public Image DailyLogo;
    public Text TipsText;
    public Text Money;
    public Image DailyChallengeStatusYilingqu;
    public Button DailyChallengeStatusButton;
    public int dailyAwardId;

    void Awake()
    {
        DailyLogo = transform.Find("DailyLogo").GetComponent<Image>();
        TipsText = transform.Find("TipsText").GetComponent<Text>();
        Money = transform.Find("TipsText/Money").GetComponent<Text>();
        DailyChallengeStatusYilingqu = transform.Find("DailyChallengeStatusYilingqu").GetComponent<Image>();
        DailyChallengeStatusButton = transform.Find("DailyChallengeStatusButton").GetComponent<Button>();
        DailyChallengeStatusButton.onClick.AddListener(click);
    }

    /// <summary>
    /// On success the button is swapped for the claimed image, so it cannot be pressed again. On
    /// failure the row stays as it was and only a tip appears.
    /// </summary>
    void click()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("dailyAwardId", dailyAwardId);
        AnswerService.receiveRewardDaily(this, dic,(object obj)=> {
            if(CommonUtil.getStatus(obj) == "success")
            {
                DailyChallengeStatusYilingqu.gameObject.SetActive(true);
                DailyChallengeStatusButton.gameObject.SetActive(false);
                 UIManager.instance.ShowTips("领取成功", 0, 0, 0, true);
            }
            else
            {
                UIManager.instance.ShowTips("领取失败", 0, 0, 0, true);
            }
            Debuger.Log("领取");
        });
    }
}
