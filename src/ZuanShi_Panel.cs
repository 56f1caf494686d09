/*
 * A pop-up that shows the user's progress toward reward goals in five categories and lets the user
 * jump to the page where each is earned. It opens when ON_UPDATE names this class. Coming from
 * Main_Panel, it fetches and shows the progress view at once; from anywhere else, it first shows a
 * confirmation view whose confirm button does the same. Progress comes from AnswerService into ten
 * get/sum counters, and OpenPage turns them into a text, a ring fill and a star per button. The
 * panel also drives a banner ad: OnUpdate requests it, Update shows it once loaded, and every
 * close path hides or disposes it.
 */
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class ZuanShi_Panel : BaseUI
{
    /// <summary>
    /// 0-每日目标     1-练习模式    2-观看广告     3-关卡模式     4-每日挑战
    /// </summary>
    Button[] MoveToBTn = new Button[5];
    /// <summary>
    /// On each button, child 0 is the label, child 1 is the ring whose fillAmount shows get/sum,
    /// and child 2 is the star for a completed goal.
    /// </summary>
    Image[] BtnQuan = new Image[5];
    Text[] BtnText = new Text[5];
    Image[] BtnStar = new Image[5];

    GameObject BG1;
    GameObject BG2;
    Button yes;
    Button no;
    Text AllZuanshiNum;
    Button BG3Btn;
    /// <summary>
    /// Counters keep their last values between fetches, starting from 0. A key missing from a later
    /// reply leaves the previous number in place.
    /// </summary>
    int rewardsDaily_get = 0;
    int rewardsDaily_sum=0;
    int rewardsExercise_get = 0;
    int rewardsExercise_sum = 0;
    int rewardsAdmob_get = 0;
    int rewardsAdmob_sum = 0;
    int awardsLevel_get = 0;
    int awardsLevel_sum = 0;
    int awardsMonth_get = 0;
    int awardsMonth_sum = 0;
    public void Awake()
    {
        currentUIType.type = UIFormType.PopUp;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        // WriteBG is the progress view and BZBG the confirmation view; the code shows them one at
        // a time.
        BG1 = UnityHelper.Find(this.transform, "WriteBG").gameObject;
        BG2 = UnityHelper.Find(this.transform, "BZBG").gameObject;
        yes = UnityHelper.Find(this.transform, "BZBG/Sure").GetComponent<Button>();
        yes.onClick.AddListener(delegate {
            GetPage();
            BG1.SetActive(true);
            BG2.SetActive(false);
        });
        no = UnityHelper.Find(this.transform, "BZBG/Exit").GetComponent<Button>();
        no.onClick.AddListener(delegate {
            CloseUI();
            // When the Android-side banner is in use, the activity's hideBanner is called through
            // JNI; otherwise ADManager disposes its own banner. Every close path repeats this
            // choice.
            if ((ADManager.Instance.isShanhuBanner) && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject AndroidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidObj.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
        });
        BG3Btn = UnityHelper.Find(this.transform, "BGBtn").GetComponent<Button>();
        // A tap on the backdrop closes the panel the same way as the exit button.
        BG3Btn.onClick.AddListener(delegate {
            CloseUI();
            if ((ADManager.Instance.isShanhuBanner) && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject AndroidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidObj.Call("hideBanner");
            }
            else {
                ADManager.Instance.DisposeBanner();
            }
        });
        AllZuanshiNum = transform.Find("WriteBG/Kuang/ZuanshiNum").GetComponent<Text>();
        
        for (int i = 0; i < 5; i++)
        {
            if (i <= 2)
            {
                MoveToBTn[i] = UnityHelper.Find(this.transform, "WriteBG/AllBtn").GetChild(i).GetComponent<Button>();
            }
            else {
                MoveToBTn[i] = UnityHelper.Find(this.transform, "WriteBG/AllBtn2").GetChild(i-3).GetComponent<Button>();
            }
            // A per-iteration copy is needed because the for variable is shared across iterations,
            // so capturing i directly would pass 5 to every click handler.
            int which1 = i;
            MoveToBTn[i].onClick.AddListener(delegate { ZuanshiMoveTo(which1); });
            BtnText[i] = MoveToBTn[i].transform.GetChild(0).GetComponent<Text>();
            BtnQuan[i] = MoveToBTn[i].transform.GetChild(1).GetComponent<Image>();
            BtnStar[i] = MoveToBTn[i].transform.GetChild(2).GetComponent<Image>();
            BtnStar[i].gameObject.SetActive(false);
        }
        // Subscribed once in Awake, while OnEnable and OnDisable do nothing.
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
    }
    private void OnEnable()
    {
        
    }
    private void OnDisable()
    {
    }
    void OnUpdate(string pageName, string comePageName)
    {
        // GetType().ToString() gives ZuanShi_Panel, since the class sits in no namespace, so only
        // broadcasts naming this panel are handled.
        if ((pageName).Equals(GetType().ToString()))
        {
            // Arriving from Main_Panel skips the confirmation view and fetches at once. Any other
            // source shows the confirmation view first and fetches only after Sure is pressed.
            if (comePageName != "Main_Panel")
            {
                BG1.SetActive(false);
                BG2.SetActive(true);
            }
            else {
                GetPage();
                BG1.SetActive(true);
                BG2.SetActive(false);
            }
            
            System.DateTime dateTime;
            // The banner is requested only when the user is neither VIP nor reported by
            // haveOutBannerTime.
            if (!(Global_Data.Instance.getUserisVIP() || Global_Data.Instance.haveOutBannerTime(out dateTime)))
            {
                if ((ADManager.Instance.isShanhuBanner) && Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject AndroidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    // The Android activity receives this object's name and 0. The other path loads
                    // an express banner, which Update shows once ADManager sets canShowBanner.
                    AndroidObj.Call("onBanner", this.name, 0);
                }
                else {
                    ADManager.Instance.LoadExpressBannerAd(0);
                }
            }
        }
    }

    void OpenPage() {
        // A goal earns its star only when at least one reward is collected and get reaches sum.
        // For example, 3/3 shows the star with a full ring, 1/4 shows no star and a quarter ring,
        // and 0/0 shows no star because get is 0.
        if (rewardsDaily_get > 0 && rewardsDaily_get >= rewardsDaily_sum)
        {
            BtnStar[0].gameObject.SetActive(true);
        }
        else {
            BtnStar[0].gameObject.SetActive(false);
        }
        BtnText[0].text = "每日目标\n" + rewardsDaily_get + "/" + rewardsDaily_sum;
        // The ring fill is get divided by sum in floating point; the factor 1 leaves it unchanged.
        BtnQuan[0].fillAmount =((float)rewardsDaily_get/(float)rewardsDaily_sum)*1;

        if (rewardsExercise_get > 0 && rewardsExercise_get >= rewardsExercise_sum)
        {
            BtnStar[1].gameObject.SetActive(true);
        }
        else
        {
            BtnStar[1].gameObject.SetActive(false);
        }
        BtnText[1].text = "练习模式\n" + rewardsExercise_get + "/" + rewardsExercise_sum;
        BtnQuan[1].fillAmount = ((float)rewardsExercise_get/(float)rewardsExercise_sum)*1;

        if (rewardsAdmob_get > 0 && rewardsAdmob_get >= rewardsAdmob_sum)
        {
            BtnStar[2].gameObject.SetActive(true);
        }
        else
        {
            BtnStar[2].gameObject.SetActive(false);
        }
        BtnText[2].text = "观看广告\n" + rewardsAdmob_get + "/" + rewardsAdmob_sum;
        BtnQuan[2].fillAmount = ((float)rewardsAdmob_get/(float)rewardsAdmob_sum)*1;

        if (awardsLevel_get > 0 && awardsLevel_get >= awardsLevel_sum)
        {
            BtnStar[3].gameObject.SetActive(true);
        }
        else
        {
            BtnStar[3].gameObject.SetActive(false);
        }
        BtnText[3].text = "关卡模式\n" + awardsLevel_get + "/" + awardsLevel_sum;
        BtnQuan[3].fillAmount = ((float)awardsLevel_get / (float)awardsLevel_sum) * 1;

        if (awardsMonth_get > 0 && awardsMonth_get >= awardsMonth_sum)
        {
            BtnStar[4].gameObject.SetActive(true);
        }
        else
        {
            BtnStar[4].gameObject.SetActive(false);
        }
        BtnText[4].text = "每日挑战\n" + awardsMonth_get + "/" + awardsMonth_sum;
        BtnQuan[4].fillAmount = ((float)awardsMonth_get/(float)awardsMonth_sum)*1;
    }

    private void GetPage() {
        AnswerService.getRewardsSumDaily(this, new Dictionary<string, object>(),
           delegate (object obj) {
               //数据获取成功
               var status = CommonUtil.getStatus(obj);
               if (status == "success")
               {
                   JsonData data = (JsonData)obj;
                   int len = data.Count;
                   if (CommonUtil.hasKey(data, "rewardsDaily"))
                   {
                       // Each value is read only if present and is parsed with int.Parse, which
                       // throws if the JSON value's text is not an integer.
                       if (CommonUtil.hasKey(data["rewardsDaily"], "get"))
                       {
                           rewardsDaily_get = int.Parse((data["rewardsDaily"]["get"]).ToString());
                       }
                       if (CommonUtil.hasKey(data["rewardsDaily"], "sum"))
                       {
                           rewardsDaily_sum = int.Parse((data["rewardsDaily"]["sum"]).ToString());
                       }
                   }
                   if (CommonUtil.hasKey(data, "rewardsExercise"))
                   {
                       if (CommonUtil.hasKey(data["rewardsExercise"], "get"))
                       {
                           rewardsExercise_get = int.Parse((data["rewardsExercise"]["get"]).ToString());
                       }
                       if (CommonUtil.hasKey(data["rewardsExercise"], "sum"))
                       {
                           rewardsExercise_sum = int.Parse((data["rewardsExercise"]["sum"]).ToString());
                       }
                   }
                   if (CommonUtil.hasKey(data, "rewardsAdmob"))
                   {
                       if (CommonUtil.hasKey(data["rewardsAdmob"], "get"))
                       {
                           rewardsAdmob_get = int.Parse((data["rewardsAdmob"]["get"]).ToString());
                       }
                       if (CommonUtil.hasKey(data["rewardsAdmob"], "sum"))
                       {
                           rewardsAdmob_sum = int.Parse((data["rewardsAdmob"]["sum"]).ToString());
                       }
                   }
                   if (CommonUtil.hasKey(data, "awardsLevel"))
                   {
                       if (CommonUtil.hasKey(data["awardsLevel"], "get"))
                       {
                           awardsLevel_get = int.Parse((data["awardsLevel"]["get"]).ToString());
                       }
                       if (CommonUtil.hasKey(data["awardsLevel"], "sum"))
                       {
                           awardsLevel_sum = int.Parse((data["awardsLevel"]["sum"]).ToString());
                       }
                   }
                   if (CommonUtil.hasKey(data, "awardsMonth"))
                   {
                       if (CommonUtil.hasKey(data["awardsMonth"], "get"))
                       {
                           awardsMonth_get = int.Parse((data["awardsMonth"]["get"]).ToString());
                       }
                       if (CommonUtil.hasKey(data["awardsMonth"], "sum"))
                       {
                           awardsMonth_sum = int.Parse((data["awardsMonth"]["sum"]).ToString());
                       }
                   }
                   // The header total adds only the daily, exercise and ad categories, e.g. gets
                   // of 2, 1 and 0 over sums of 5, 3 and 2 read 3/10. Level and challenge progress
                   // are not part of it.
                   AllZuanshiNum.text = (rewardsDaily_get + rewardsExercise_get + rewardsAdmob_get) + "/" + (rewardsDaily_sum + rewardsExercise_sum + rewardsAdmob_sum);

                   // OpenPage runs only after a successful reply, so on failure the buttons keep
                   // what they showed before and only a log line is written.
                   OpenPage();
               }
               else
               {
                   Debuger.Log("加载失败");
               }
           }
       );
    }

    /// <summary>
    /// Where is the button index. The panel closes and its banner goes away before the target page
    /// opens.
    /// </summary>
    void ZuanshiMoveTo(int Where) {
        CloseUI();
        if ((ADManager.Instance.isShanhuBanner) && Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject AndroidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidObj.Call("hideBanner");
        }
        else
        {
            ADManager.Instance.DisposeBanner();
        }

        switch (Where)
        {
            // Cases 0 and 2 both return to Main_Panel with this panel as the source. Cases 1 and 3
            // open Answer_Select_Panel through ON_UPDATE_INDEX with index 1 and 0 respectively.
            // Case 4 opens DailyChallenge_Panel, and any other value only closes the panel.
            case 0:
                UIManager.instance.ShowUI("Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "ZuanShi_Panel");
                break;
            case 1:
                UIManager.instance.ShowUI("Answer_Select_Panel", "Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE_INDEX, "Answer_Select_Panel", "Main_Panel", 1);
                break;
            case 2://广告位
                UIManager.instance.ShowUI("Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "ZuanShi_Panel");
                break;
            case 3:
                UIManager.instance.ShowUI("Answer_Select_Panel", "Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE_INDEX, "Answer_Select_Panel", "Main_Panel", 0);
                break;
            case 4:
                UIManager.instance.ShowUI("DailyChallenge_Panel", "Main_Panel");
                EventCenter.Broadcast(eEventType.ON_UPDATE, "DailyChallenge_Panel", "Main_Panel");
                break;
        }
    }

    void Update()
    {
        //当可以播放的时候调用播放功能
        if (ADManager.Instance.canShowBanner)
        {
            Debuger.Log("加载完毕，调用banner广告");
            //设置回原来
            ADManager.Instance.canShowBanner = false;
            // The flag is cleared before the show call, so each completed load leads to one show
            // call.
            ADManager.Instance.ShowExpressBannerAd(delegate (int i) { });
        }
        //通用安卓返回按钮
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            // Unlike the plain back-key close in the other panels, this one also hides or disposes
            // the banner.
            CloseUI();
            if ((ADManager.Instance.isShanhuBanner) && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject AndroidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidObj.Call("hideBanner");
            }
            else
            {
                ADManager.Instance.DisposeBanner();
            }
        }
    }
}
