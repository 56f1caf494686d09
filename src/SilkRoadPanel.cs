/*
 * Shows seven special puzzle types as buttons and fills them from a server reply. Awake adds a
 * Special_Button to each of the first seven children of the scroll content's first child and
 * stores them in Global_Data.Instance.SB_Array. Each time the panel is enabled, it requests unlock
 * info for the type codes in specialType. The reply fills those buttons in order. It also writes
 * per-type tips and flags into the shared Global_Data arrays, indexed by the integer value of each
 * AnswerType. Unity runs Awake before the first OnEnable, so the buttons exist before the first
 * refresh fills them.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Soduko.Service;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Soduko.Tool;

/// <summary>
/// 丝印中心（特殊题）
/// </summary>
public class SilkRoadPanel : BaseUI
{
    /// <summary>
    /// 滚动视口
    /// </summary>
    private ScrollRect Scroll_View;

    /// <summary>
    /// Sets the form's layer, show mode and transparency, and hooks up the title buttons. It also
    /// collects the seven type buttons.
    /// </summary>
    private void Awake()
    {

        //UI层级设置
        currentUIType.type = UIFormType.Normal;
        //窗体传送方式收设置
        currentUIType.mode = UIFormShowMode.Normal;
        //窗体透明度
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        //按钮点击事件
        RigisterBtnOnClick("Titel/return_Button", (PointerEventData go) =>  //触发事件点击时传输对象
        {
            CloseUI();
        });
        //按钮点击事件
        RigisterBtnOnClick("Titel/apply_Button", (PointerEventData go) =>  //触发事件点击时传输对象
        {

            // Opens the privacy page, then broadcasts the contest address on
            // MINE_PRIVACY_SOMEVIEW.
            OpenUI("PrivacyUI");
            EventCenter.Broadcast(eEventType.MINE_PRIVACY_SOMEVIEW, "http://www.sudoku-contest.example/");
        });
    
      
        Scroll_View = transform.Find("Scroll View").GetComponent<ScrollRect>();
        // Slots 0 to 6 of SB_Array are filled. GetChild throws if the first child of the content
        // has fewer than seven children.
        for (int i = 0; i < 7; i++)
        {
           Global_Data. Instance.SB_Array[i]= Scroll_View.content.GetChild(0).GetChild(i).gameObject.AddComponent<Special_Button>();
            
        }
    }
    
    //获取类型列表
    public void UpdateCharacteristicsInfo()
    {
      
        Dictionary<string, object> data = new Dictionary<string, object>();
        //​ types - 指定游戏类型，多个以,分隔(例如:40,41,42,... 42.斜边)(所需要所有的类型)
        data.Add("types", specialType);
        // The callback checks the reply status first. Any status other than "success" only shows
        // the "获取失败" tip.
        AnswerService.getGameTypeUnlockInfo(this, data, obj =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {

                //没有返回数据
                if (obj == null)
                {
                    
                    return;
                }
                JsonData jsonData = (JsonData)obj;

                if (jsonData == null)
                {
                    
                    return;
                }

                Debuger.Log(jsonData.ToJson());
                // Entry i is written to button i, so the order of the reply decides which button
                // shows which type, not the type code.
                int count = jsonData["gameType"].Count;
                for (int i = 0; i < count; i++)
                {
                  
                    
                    // Codes 40 to 46 each pick one AnswerType. Any other code keeps this default.
                    AnswerType type = AnswerType.SPECIAL_SILKROAD_NINE;
                    if(int.Parse(jsonData["gameType"][i]["type"].ToString()) == 40)
                    { type = AnswerType.SPECIAL_SILKROAD_NINE; }
                    if(int.Parse(jsonData["gameType"][i]["type"].ToString()) == 41) 
                    { type = AnswerType.SPECIAL_SILKROAD_JC; }
                    if(int.Parse(jsonData["gameType"][i]["type"].ToString()) == 42)
                    { type = AnswerType.SPECIAL_SILKROAD_DIAGONAL; }
                    if(int.Parse(jsonData["gameType"][i]["type"].ToString()) == 43) 
                    { type = AnswerType.SPECIAL_SILKROAD_PARITY; }
                    if(int.Parse(jsonData["gameType"][i]["type"].ToString()) == 44) 
                    { type = AnswerType.SPECIAL_SILKROAD_NOCONTINUE; }
                    if(int.Parse(jsonData["gameType"][i]["type"].ToString()) == 45) 
                    { type = AnswerType.SPECIAL_SILKROAD_BL; }
                    if(int.Parse(jsonData["gameType"][i]["type"].ToString()) == 46)
                    { type = AnswerType.SPECIAL_SILKROAD_KILLER; }
                    Special_Button special_Button = Global_Data.Instance.SB_Array[i];
                    special_Button.answerType = type;
                    special_Button.Names.text = jsonData["gameType"][i]["name"].ToString();
                    special_Button.EgName.text = jsonData["gameType"][i]["enName"].ToString();
                    // k is the user's count and j the total. Their ratio becomes the completion
                    // text.
                    int k =int.Parse(jsonData["gameType"][i]["userNumber"].ToString());
                    int j =int.Parse(jsonData["gameType"][i]["sumNumber"].ToString());

                    if (j!= 0)
                    {
                        // A ratio of 100 or more uses default formatting: k=4, j=4 gives "100%".
                        // Below that, two decimals are used: k=3, j=4 gives "75.00%".
                        if ((k * 100f) / j >= 100f)
                        {
                            special_Button.CompleteDegree.text = ((k * 100f) / j).ToString() + "%";
                        }
                        else
                        {
                            special_Button.CompleteDegree.text = ((k * 100f) / j).ToString("0.00") + "%";
                        }
                    }
                    else
                    {
                        // When the total is zero, no division happens, and the text is "0.00%".
                        special_Button.CompleteDegree.text = (j).ToString("0.00") + "%";
                    }

                    special_Button. info = jsonData["gameType"][i]["info"].ToString();
                    // The tip is stored under the type's integer value so it can be looked up by
                    // AnswerType.
                    Global_Data.Instance.SpecialTips[(int)special_Button.answerType] = special_Button.info;
                    special_Button. people = jsonData["gameType"][i]["consumptionNum"].ToString()+"人已购买";
                    
                    special_Button. numdiamond = jsonData["gameType"][i]["unLockWay"].ToString();
                    special_Button. exnumdiamond = jsonData["gameType"][i]["unLockWayShow"].ToString();
                    // The flag is reset to false for every type in the reply on each refresh.
                    Global_Data.Instance.isFunPlay[(int)special_Button.answerType] = false;
                    // "1" hides the lock image and clears islock. Any other value shows the lock
                    // and sets islock.
                    if (jsonData["gameType"][i]["unLock"].ToString().Equals("1"))
                    {
                        special_Button.Unlock_img.gameObject.SetActive(false);
                        special_Button.islock = false;
                    }
                    else
                    {
                        special_Button.Unlock_img.gameObject.SetActive(true);
                        special_Button.islock = true;
                    }



                }
      
            


            }
            else
            {

                UIManager.instance.ShowTips("获取失败");
            }
        });
    }

    /// <summary>
    /// Re-requests the list every time the panel is shown, so unlock state and progress are
    /// refreshed.
    /// </summary>
    private void OnEnable()
    {
        UpdateCharacteristicsInfo();
    }

    void Start()
    {
      
    }
    /// <summary>
    /// On Android, the back key closes the panel just like the return button.
    /// </summary>
    private void Update()
    {
        
        //Android返回键处理
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            }
        }



    }

    /// <summary>
    /// These are the type codes sent to the server. They are the same seven codes the loop maps to
    /// AnswerType values.
    /// </summary>
    string specialType = "40,41,42,43,44,45,46";
}
