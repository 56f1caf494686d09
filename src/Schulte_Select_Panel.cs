/*
 * Lists the seven Schulte grid sizes and shows each one's completion count, average time and
 * fastest time from the statistics service, then opens the game panel for the chosen size. Awake
 * binds each of the seven buttons under ButtonList to its Num, Fast and Pingjun labels and to its
 * own index. OnEnable requests the statistics every time the panel is shown and fills the labels
 * when the reply arrives. A button press shows Schulte_Panel and then broadcasts the index 0–6 as
 * the level.
 */
using System.Collections.Generic;
using UnityEngine;
using UIFrameWork;
using Soduko.Service;
using Soduko.Tool;
using LitJson;
using UnityEngine.UI;

/// <summary>
/// 数字舒尔特页面选择
/// </summary>
public class Schulte_Select_Panel : BaseUI
{
    /// <summary>
    /// Index i of these arrays is level i, the same 0–6 value that is broadcast to the game panel.
    /// </summary>
    private Button[] GameButton = new Button[7];
    private Text[] TiaoZhanNum = new Text[7];
    private Text[] TiaoZhanFast = new Text[7];
    private Text[] TiaoZhanPingjun = new Text[7];
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        RigisterBtnOnClick("Titel/return_Button", delegate
        {
            CloseUI();
            if (ADManager.Instance.isShanhuBanner && UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc_nad = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo_nad = jc_nad.GetStatic<AndroidJavaObject>("currentActivity");
                jo_nad.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
        });
        for(int i=0;i< 7; i++)
        {
            GameButton[i] = UnityHelper.Find(this.transform, "ButtonList").GetChild(i).GetComponent<Button>();
            TiaoZhanNum[i] = UnityHelper.Find(GameButton[i].transform, "Num").GetComponent<Text>();
            TiaoZhanFast[i] = UnityHelper.Find(GameButton[i].transform, "Fast").GetComponent<Text>();
            TiaoZhanPingjun[i] = UnityHelper.Find(GameButton[i].transform, "Pingjun").GetComponent<Text>();
            // A per-iteration copy, so each button reports its own index.
            int index = i;
            GameButton[i].onClick.AddListener(() =>
            {
                onClick(index);
            });
        }
    }

    private void OnEnable()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("type", 28);

        // The request completes asynchronously; the labels keep their previous text until the
        // callback fills them.
        Soduko.Service.AnswerService.getGameStatisticsByTypeLevel(this, dict, delegate (object obj)
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData dataList = (JsonData)obj;
                Debuger.Log(dataList.ToJson());
                // Without a statistics key the labels are left as they were.
                if (CommonUtil.hasKey(dataList, "statistics"))
                {
                    for (int i = 0; i < 7; i++)
                    {
                        bool haveInfo = false;
                        for (int j = 0; j < dataList["statistics"].Count; j++)
                        {                          
                            // Server levels are 1-based, matching the game panel's win report, so
                            // level 1 fills row 0. The first matching entry is used, and the break
                            // skips any later ones.
                            if (CommonUtil.hasKey(dataList["statistics"][j], "level") && int.Parse(dataList["statistics"][j]["level"].ToString())-1 == i){
                                haveInfo = true;
                                if (CommonUtil.hasKey(dataList["statistics"][j], "finishNum"))
                                {
                                    TiaoZhanNum[i].text = dataList["statistics"][j]["finishNum"].ToString();
                                    if (CommonUtil.hasKey(dataList["statistics"][j], "allTime"))
                                    {
                                        int timeInt = int.Parse(dataList["statistics"][j]["allTime"].ToString());
                                        int finishNum = int.Parse(dataList["statistics"][j]["finishNum"].ToString());
                                        if (finishNum > 0)
                                        {
                                            // The average is integer seconds per finish: allTime
                                            // 250 over 3 finishes gives 83, shown as 01:23. A zero
                                            // count shows 00:00 and avoids a division by zero.
                                            timeInt = timeInt / finishNum;
                                            TiaoZhanPingjun[i].text = (timeInt / 60).ToString().PadLeft(2, '0') + ":" + (timeInt % 60).ToString().PadLeft(2, '0');
                                        }
                                        else
                                        {
                                            TiaoZhanPingjun[i].text = "00:00";
                                        }                                      
                                    }
                                    else
                                    {
                                        TiaoZhanPingjun[i].text = "00:00";
                                    }
                                }
                                else
                                {
                                    TiaoZhanNum[i].text = "0";
                                    TiaoZhanPingjun[i].text = "00:00";
                                }
                                if (CommonUtil.hasKey(dataList["statistics"][j], "fastestTime"))
                                {
                                    int fastInt = int.Parse(dataList["statistics"][j]["fastestTime"].ToString());
                                    TiaoZhanFast[i].text = (fastInt / 60).ToString().PadLeft(2, '0') + ":" + (fastInt % 60).ToString().PadLeft(2, '0');
                                }
                                else
                                {
                                    TiaoZhanFast[i].text = "00:00";
                                }

                                break;
                            }                             
                        }
                        // Levels with no matching entry show zero finishes and 00:00 times.
                        if (!haveInfo)
                        {
                            TiaoZhanNum[i].text = "0";
                            TiaoZhanFast[i].text = "00:00";
                            TiaoZhanPingjun[i].text = "00:00";
                        }
                    }
                }
            }
            else
            {
                // Any status other than success shows a failure tip and leaves the labels
                // unchanged.
                UIManager.instance.ShowTips("获取失败");
                Debuger.Log("获取失败");
            }
        });
    }

    private void onClick(int Type)
    {
        // The game panel hears the broadcast only while it is enabled, because it adds its
        // listener in OnEnable. The broadcast therefore comes after the ShowUI call that opens it.
        TalkingdataManager.Instance.Event("Schulte_Select_touch_" + Type);
        UIManager.instance.ShowUI("Schulte_Panel");
        EventCenter.Broadcast<int>(eEventType.SCHULTE_LEVEL, Type);
    }

    private void  Start()
    {


    }

    // Update is called once per frame
    private void Update()
    {
        // The Android back key closes the panel with the same banner handling as the return
        // button.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
                if (ADManager.Instance.isShanhuBanner)
                {
                    AndroidJavaClass jc_nad = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo_nad = jc_nad.GetStatic<AndroidJavaObject>("currentActivity");
                    jo_nad.Call("hideBanner");
                }
                else
                {
                    ADManager.Instance.DisposeBanner();
                }
            }
        }
    }
}
