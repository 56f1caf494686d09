/*
 * Shows three star-count reward tiers for the calendar's selected month. ReceiveStatus fetches the
 * player's star total and, for each tier, its threshold, reward, name and optional receiveDate. It
 * then sets each star's look, the finish and canTouch flags, and the progress bar, and makes the
 * reward box bounce when any tier can be claimed. Clicking a star claims its tier through
 * receiveReward and then calls ReceiveStatus to refresh. Awake must have filled the arrays before
 * ReceiveStatus runs.
 */
using DG.Tweening;
using LitJson;
using Soduko;
using Soduko.Tool;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class StarReward : MonoBehaviour {
    /// <summary>
    /// The tier arrays are indexed 0 to 2 and match the children star0..star2, l0..l2 and the
    /// children of "zuanshi".
    /// </summary>
    private Button[] star = new Button[3];
    private Text[] starNum = new Text[3];
    private bool[] finish = new bool[3];
    private Text TitleText;
    private Image progressBar;
    public Transform RewardBtn;

    private Image[] littleImage ;
    private Text[] zuanshiText;
    private Tween[] fadeTween;
    /// <summary>
    /// Number of tiers that were reached but not yet claimed at the last refresh.
    /// </summary>
    public int haveGift;
    private Tween boxTween;

    /// <summary>
    /// Each tier's name from the server, shown as a tip when that tier is clicked before it is
    /// reached.
    /// </summary>
    private string[] starInfo;

    /// <summary>
    /// Reset to true on every successful refresh and set to false only for tiers the star total has
    /// not reached.
    /// </summary>
    private bool[] canTouch ;

    private void Awake()
    {
        littleImage = new Image[3];
        zuanshiText = new Text[3];
        fadeTween = new Tween[3];
        starInfo = new string[3];
        canTouch = new bool[3];

        TitleText = transform.Find("TitleText").GetComponent<Text>();
        progressBar = transform.Find("progress/bar").GetComponent<Image>();
        for (int i = 0; i < 3; i++)
        {
            star[i] = transform.Find("progress/star"+i).GetComponent<Button>();
            // Each closure needs its own copy of the index, because capturing i would make every
            // star call onTuchStar(3).
            int ii = i;
            star[i].onClick.AddListener(()=> {
                onTuchStar(ii);
            });
            starNum[i] = star[i].transform.GetChild(0).GetComponent<Text>();
            littleImage[i] = transform.Find("progress/l" + i).GetComponent<Image>();
            zuanshiText[i] = transform.Find("zuanshi").GetChild(i).GetChild(0).GetComponent<Text>();
        }
    }

    public void OnEnable() {
    }

    /// <summary>
    /// finish is checked first, so a claimed tier shows "already received" even though its canTouch
    /// is true.
    /// </summary>
    private void onTuchStar(int who) {
        if (finish[who] == true) {
            UIManager.instance.ShowTips("奖励已领取");
            return;
        }
        if (canTouch[who] == true)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("month", GenerateCalendar.SelectYear + "-" + GenerateCalendar.SelectMonth);
            // The server's order is one-based, so star0 claims order 1.
            dict.Add("order", who + 1);
            Soduko.Service.AnswerService.receiveReward(this, dict, (obj) => {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    ReceiveStatus();
                    UIManager.instance.ShowTips("领取成功");
                    // canSendApp is moved from 1 to 2 and saved before the rating prompt opens, so
                    // the next successful claim skips the prompt.
                    if (Global_Data.Instance.canSendApp == 1)
                    {
                        Global_Data.Instance.canSendApp = 2;
                        Global_Data.Instance.SaveGrade();
                        UIManager.instance.ShowAppGrade();
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("领取失败");
                }
            });
        }
        else
        {
            UIManager.instance.ShowTips(starInfo[who]);
        }
    }



    /// <summary>
    /// 领取情况
    /// </summary>
    public void ReceiveStatus()
    {
        haveGift = 0;
        TitleText.text = "本月（" + GenerateCalendar.SelectMonth + "月）星星奖励";
        Dictionary<string, object> dict = new Dictionary<string, object>();
        string month = GenerateCalendar.SelectYear + "-" + GenerateCalendar.SelectMonth;
        dict.Add("month", month);
        Soduko.Service.AnswerService.getMonthAward(RewardBtn.GetComponent<MonoBehaviour>(), dict, (obj) =>
        {
            // Only the first unreached tier shows "total/threshold" at full scale, and later
            // unreached tiers show only their threshold at 0.6 scale. With a total of 12 and
            // thresholds 10, 20 and 30, tier 0 can be claimed, tier 1 shows "12/20", and tier 2
            // shows "30".
            int count = 0;
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData reward = (JsonData)obj;
                Debuger.Log(reward.ToJson());
                int value = int.Parse(reward["number"].ToString());

                for (int i = 0; i < 3; i++)
                {
                    canTouch[i] = true;
                    if (CommonUtil.hasKey(reward["award"][i], "receiveDate"))
                    {
                        int starLv = int.Parse(reward["award"][i]["rewardNumber"].ToString());
                        star[i].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                        starNum[i].text = "" + starLv;
                        littleImage[i].gameObject.SetActive(true);
                        littleImage[i].color = Color.white;
                        // The running fade is killed before the claimed sprite is set, so the tick
                        // stays fully visible.
                        if (fadeTween[i] != null)
                        {
                            fadeTween[i].Kill();
                        }
                        littleImage[i].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_dailychallenges_yes");
                        finish[i] = true;
                    }
                    else
                    {
                        finish[i] = false;
                        int starLv = int.Parse(reward["award"][i]["rewardNumber"].ToString());
                        if (value >= starLv)
                        {
                            star[i].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                            starNum[i].text = "" + starLv;
                            littleImage[i].gameObject.SetActive(true);
                            littleImage[i].color = Color.white;

                            if (fadeTween[i] != null)
                            {
                                fadeTween[i].Kill();
                            }
                            // An infinite yoyo fade with a 0.4-second half-cycle makes a claimable
                            // tier's marker blink. Any earlier tween is killed first, so loops
                            // don't stack across refreshes.
                            fadeTween[i] = littleImage[i].DOFade(0f, .4f).SetLoops(-1,LoopType.Yoyo);
                            littleImage[i].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/DailyChallenges", "image_dailychallenges_tanhao");
                            haveGift++;
                        }
                        else
                        {
                            if (count < 1)
                            {
                                count++;
                                starNum[i].text = value + "/" + starLv;
                                star[i].transform.localScale = new Vector3(1, 1, 1);
                            }
                            else
                            {
                                starNum[i].text =  starLv+"";
                                star[i].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                            }
                            littleImage[i].gameObject.SetActive(false);
                            canTouch[i] = false;
                            
                        }
                        
                    }
                    zuanshiText[i].text = reward["award"][i]["reward"].ToString();
                    starInfo[i] = reward["award"][i]["name"].ToString();
                    // This is overwritten on every pass, so the final fill uses the third tier's
                    // threshold. A total of 12 against a threshold of 30 gives 0.4.
                    progressBar.fillAmount = (float)value / (float)int.Parse(reward["award"][i]["rewardNumber"].ToString());                    
                }
                // The old bounce is always stopped. A new endless jump of 10 units every 0.5
                // seconds starts only while at least one tier can be claimed.
                if (boxTween != null) { 
                    boxTween.Kill();
                }
                if (haveGift > 0)
                {
                    boxTween = (RewardBtn.GetChild(0).DOJump(RewardBtn.GetChild(0).position, 10, 1, 0.5f)).SetLoops(-1);
                }
            }
            else
            {
                UIManager.instance.ShowTips("获取失败");
            }
        });
    }
}
