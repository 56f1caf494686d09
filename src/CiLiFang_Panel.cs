/*
 * Runs a four-tab panel that shows server-supplied product lists, a paged banner strip and a help
 * overlay. Awake wires every button and toggle once and subscribes OnUpdate to the ON_UPDATE
 * event. When another screen reports this panel, OnUpdate switches on a tab, and that toggle's
 * change runs OnToggleClick. OnToggleClick shows the chosen page and fills it from AnswerService
 * the first time it is empty. The Page and Comm arrays, the toggles and the AllView content height
 * are state shared by all four tabs, and GetBanner loads each banner image in a coroutine through
 * a local file cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using Soduko.Service;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CiLiFang_Panel : BaseUI
{
    /// <summary>
    /// Full-screen help overlay: clicking it hides it, the Help button shows it, and on Android the
    /// back key closes it before it closes the panel.
    /// </summary>
    private Button BG;
    private Button Help;
    private ScrollRect AllView;
    private ScrollRect Challenge_Toggle_View;
    /// <summary>
    /// The four tab toggles, taken in order from the children of Challenge_Toggle_View's content;
    /// index i selects Page[i] and Comm[i].
    /// </summary>
    private Toggle[] TopToggle = new Toggle[4];

    /// <summary>
    /// Page[i] is the AllView content child "Page"+i, and Comm[i] is its "Comm" child, which holds
    /// that tab's product entries; a tab's content height is worked out from its Comm child count.
    /// </summary>
    private Transform[] Page = new Transform[4];
    private Transform[] Comm = new Transform[4];

    private PageView pageView;
    private GameObject GoodsBanner;
    private Image GoodsBannerImage;
    private Image BigBanner;

    private Button T130;
    private Button T200;
    private Button ShareBtn;
    // Use this for initialization
    public void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        RigisterBtnOnClick("Titel/RetBtn", (go) =>
        {
            CloseUI();
        });

        BG = UnityHelper.Find(transform, "BG").GetComponent<Button>();
        BG.onClick.AddListener(() =>
        {
            BG.gameObject.SetActive(false);
        });

        Help = UnityHelper.Find(transform, "Titel/Help").GetComponent<Button>();
        Help.onClick.AddListener(() =>
        {
            BG.gameObject.SetActive(true);
        });
        AllView = UnityHelper.Find(transform, "AllView").gameObject.GetComponent<ScrollRect>();
        Challenge_Toggle_View = UnityHelper.Find(transform, "Challenge_Date/Challenge_Toggle_View").gameObject.GetComponent<ScrollRect>();

        // PageView is added at runtime, so it exists only after Awake; OnToggleClick relies on
        // pageView.rect already being set.
        pageView = UnityHelper.Find(AllView.content, "Page0/pageView").gameObject.AddComponent<PageView>();
        pageView.gameObject.AddComponent<ScrollViewLayers>();



        for (int i = 0; i < 4; i++)
        {
            // A per-iteration copy of i, so each listener passes its own tab index; capturing i
            // itself would give every lambda the final value 4.
            int index = i;
            TopToggle[i] = Challenge_Toggle_View.content.GetChild(i).GetComponent<Toggle>();
            TopToggle[i].onValueChanged.AddListener((value) =>
            {
                OnToggleClick(index, value);
            });
            // Turning every toggle off here shows no tab when the panel opens; OnUpdate later
            // picks the tab to show.
            TopToggle[i].isOn = false;
            Page[i] = UnityHelper.Find(AllView.content,"Page" + i);
            Comm[i]= UnityHelper.Find(AllView.content,"Page" + i + "/Comm");
            
        }

        //活的答案按钮
        T130 = Comm[3].GetChild(1).GetComponent<Button>();
        T130.onClick.AddListener(() =>
        {
            UIManager.instance.ShowUI("CiLiFang_Answer_Panel", "CiLiFang_Panel");
            EventCenter.Broadcast<int,int>(eEventType.CLF_ANSWER,0,0);
        });

        T200 = Comm[3].GetChild(0).GetComponent<Button>();
        T200.onClick.AddListener(() =>
        {
            UIManager.instance.ShowUI("CiLiFang_Answer_Panel", "CiLiFang_Panel");
            EventCenter.Broadcast<int, int>(eEventType.CLF_ANSWER, 1, 0);
        });

        ShareBtn = UnityHelper.Find(Page[0],"Share/ShareBtn").GetComponent<Button>();
        ShareBtn.onClick.AddListener(()=>
        {
            OpenUI("ShareUI");
            EventCenter.Broadcast(eEventType.SHARE_CLF);
        });



        // OnUpdate is the only path here that turns on a tab, so the panel shows no page until an
        // ON_UPDATE broadcast names it.
        EventCenter.AddListener<string,string>(eEventType.ON_UPDATE,OnUpdate);

    }
    void Update()
    {
        //安卓上的
        if (Application.platform == RuntimePlatform.Android)
        {
            // One press does a single thing: the return after hiding the overlay stops the same
            // press from also closing the panel.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if(BG.gameObject.activeSelf)
                {
                    BG.gameObject.SetActive(false);
                    return;
                }
                CloseUI();

            }
        }
       
    }

    private void OnUpdate(string pageName,string comePageName)
    {
        // Compares with this class's full type name, so the broadcast must use "CiLiFang_Panel"
        // exactly.
        if (pageName == GetType().ToString())
        {
            // Arriving from Main_Panel opens the first tab, and any other source opens the fourth.
            // Setting isOn raises onValueChanged and so calls OnToggleClick, but only if the
            // toggle was off.
            if (comePageName=="Main_Panel")
            {
                TopToggle[0].isOn = true;
               
            }
            else
            {
                TopToggle[3].isOn = true;
            }
            
        }
    }

   /// <summary>
   /// where is the tab index 0–3 bound in Awake, and value is the toggle's new state. Turning on a
   /// tab highlights its label, scrolls to the top, shows its page, sets its height and loads its
   /// data once; turning it off greys the label and hides the page.
   /// </summary>
   public void OnToggleClick(int where,bool  value)
    {
        if (value)
        {
            //切换文字颜色
            TopToggle[where].transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181f6");
            // A vertical normalized position of 1 is the top of the scroll view, so each tab opens
            // scrolled to its start.
            AllView.verticalNormalizedPosition = 1;
            Page[where].gameObject.SetActive(true);

            if (where==0)
            {
                // Banners are requested only while the page view has no children, so turning the
                // first tab on again does not add a second set.
                if (pageView.rect.content.childCount<=0)
                {
                    //获取Banner图
                    Dictionary<string, object> data1 = new Dictionary<string, object>();
                    data1.Add("type", "clf");
                    // The request runs async, so the banners are built in the callback, possibly
                    // after this method has returned; a response whose status is not "success"
                    // adds nothing.
                    AnswerService.getCommodityBanner(this, data1, (obj) =>
                    {
                        if ("success" == CommonUtil.getStatus(obj))
                        {
                            JsonData json = (JsonData)obj;
                            Debuger.Log(json.ToJson());
                            //为PageView填充数据源
                            for (int i = 0; i < json["commodityBanners"].Count; i++)
                            {
                                string path = json["commodityBanners"][i]["path"].ToString();

                                //添加控件
                                GameObject obj2 = new GameObject();
                                // This local shadows the BigBanner field; each banner gets its own
                                // Image, which GetBanner fills later.
                                Image BigBanner = obj2.AddComponent<Image>();
                                BigBanner.transform.parent = pageView.rect.content;
                                BigBanner.transform.localScale = Vector3.one;
                                // The strip width is 1058 per banner and is worked out again after
                                // each one is added. With three banners it ends at 3 × 1058 =
                                // 3174, and initialize is called again for every width.
                                pageView.rect.content.sizeDelta = new Vector2(pageView.rect.content.childCount*1058,0);
                                pageView.initialize();
                                // The buy link is read from the "bugPath" key; an empty value
                                // makes the banner's click do nothing.
                                string buy_url = json["commodityBanners"][i]["bugPath"].ToString();
                                Button bt = obj2.AddComponent<Button>();
                                // A per-iteration copy, so the analytics event names the banner
                                // that was clicked, e.g. "CLF_touch_BigBanner2" for the third one.
                                int index = i;
                                bt.onClick.AddListener(() => {
                                    //打开推广的链接
                                    if (String.IsNullOrEmpty(buy_url))
                                    {
                                        return;
                                    }
                                    TalkingdataManager.Instance.Event("CLF_touch_BigBanner" + index);
                                    Application.OpenURL(buy_url);
                                });

                                // Image loading runs as a coroutine on this panel, so the banner
                                // stays blank until the texture arrives or stays blank if the
                                // request fails.
                                StartCoroutine(GetBanner(path, BigBanner));
                            }
                        }
                    });
                   
                }

                //第一次加载商品数据
                if (Comm[0].childCount<=0)
                {
                    Dictionary<string, object> data2 = new Dictionary<string, object>();
                    data2.Add("type", "clf");
                    data2.Add("showType","recommend");
                    AnswerService.getCommodity(this, data2, (obj) =>
                    {
                        if ("success" == CommonUtil.getStatus(obj))
                        {
                            JsonData json = (JsonData)obj;
                            Debuger.Log(json.ToJson());
                            //生成商品数据
                            for (int i = 0; i < json["commoditys"].Count; i++)
                            {
                                // Each entry is a GoodsBanner prefab instance placed under
                                // Comm[0], with a GoodsBanner component added; its text fields are
                                // filled here and LoadImage fetches its icon from icon_url.
                                GoodsBanner goodsBanner= (Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/GoodsBanner"),Comm[0])).AddComponent<GoodsBanner>();
                                goodsBanner.icon_url = json["commoditys"][i]["path"].ToString();
                                goodsBanner.buy_url= json["commoditys"][i]["bugPath"].ToString();
                                goodsBanner.Money.text="￥"+ json["commoditys"][i]["money"].ToString();
                                // int.Parse throws if bugNum is not a whole number, which ends the
                                // loop at that entry and skips the height update after it.
                                int sum = int.Parse(json["commoditys"][i]["bugNum"].ToString());

                                //决定付款人数
                                if (sum<=0)
                                {
                                    goodsBanner.fukuan.text = "热销中";
                                }
                                else
                                {
                                    goodsBanner.fukuan.text = sum+"人付款";
                                }

                                goodsBanner.Name.text= json["commoditys"][i]["title"].ToString();
                                goodsBanner.Name2.text= json["commoditys"][i]["info"].ToString();

                                goodsBanner.LoadImage();
                            }
                          // Height after the entries exist: a 1330 header covers the banner area,
                          // plus 420 per entry, so 3 entries give 1330 + 1260 = 2590.
                          AllView.content.sizeDelta = new Vector2(0, 1330 + ((Comm[0].childCount) * 420));

                        }
                    });
                    
                }
               // Runs at once with the current count, which is 0 on first load (height 1330), and
               // the callback above sets it again once the entries are added.
               AllView.content.sizeDelta = new Vector2(0, 1330 + ((Comm[0].childCount) * 420));


            }
            //第二个
            else if (where==1)
            {
                // The second tab sends only the type filter with no showType, and loads once while
                // Comm[1] is empty.
                if (Comm[1].childCount <= 0)
                {
                    Dictionary<string, object> data1 = new Dictionary<string, object>();
                    data1.Add("type", "clf");
                    AnswerService.getCommodity(this, data1, (obj) =>
                    {
                        if ("success" == CommonUtil.getStatus(obj))
                        {
                            JsonData json = (JsonData)obj;
                            Debuger.Log(json.ToJson());
                            //生成商品数据
                            for (int i = 0; i < json["commoditys"].Count; i++)
                            {
                                GoodsBanner goodsBanner = (Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/GoodsBanner"), Comm[1])).AddComponent<GoodsBanner>();
                                goodsBanner.icon_url = json["commoditys"][i]["path"].ToString();
                                goodsBanner.buy_url = json["commoditys"][i]["bugPath"].ToString();
                                goodsBanner.Money.text = "￥" + json["commoditys"][i]["money"].ToString();
                                int sum = int.Parse(json["commoditys"][i]["bugNum"].ToString());

                                //决定付款人数
                                if (sum <= 0)
                                {
                                    goodsBanner.fukuan.text = "热销中";
                                }
                                else
                                {

                                    goodsBanner.fukuan.text = sum + "人付款";
                                }

                                goodsBanner.Name.text = json["commoditys"][i]["title"].ToString();
                                goodsBanner.Name2.text = json["commoditys"][i]["info"].ToString();

                                goodsBanner.LoadImage();
                            }
                            // This tab has no banner area, so the height is 20 + 420 per entry; 4
                            // entries give 1700.
                            AllView.content.sizeDelta = new Vector2(0, 20 + ((Comm[1].childCount) * 420));

                        }
                    });

                }
                AllView.content.sizeDelta = new Vector2(0, 20 + ((Comm[1].childCount) * 420));

            }
            else if (where==2)
            {
                //第三个
               
                    if (Comm[2].childCount <= 0)
                    {
                        Dictionary<string, object> data1 = new Dictionary<string, object>();
                        data1.Add("type", "clf");
                        // The third tab asks for entries marked "isNew".
                        data1.Add("showType", "isNew");
                        AnswerService.getCommodity(this, data1, (obj) =>
                        {
                            if ("success" == CommonUtil.getStatus(obj))
                            {
                                JsonData json = (JsonData)obj;
                                Debuger.Log(json.ToJson());
                            //生成商品数据
                            for (int i = 0; i < json["commoditys"].Count; i++)
                                {
                                    GoodsBanner goodsBanner = (Instantiate(ResourcesMgr.Get_Prefab("ButtonPrefabs/GoodsBanner"), Comm[2])).AddComponent<GoodsBanner>();
                                    goodsBanner.icon_url = json["commoditys"][i]["path"].ToString();
                                    goodsBanner.buy_url = json["commoditys"][i]["bugPath"].ToString();
                                    goodsBanner.Money.text = "￥" + json["commoditys"][i]["money"].ToString();
                                    int sum = int.Parse(json["commoditys"][i]["bugNum"].ToString());

                                //决定付款人数
                                if (sum <= 0)
                                    {
                                        goodsBanner.fukuan.text = "热销中";
                                    }
                                    else
                                    {

                                        goodsBanner.fukuan.text = sum + "人付款";
                                    }

                                    goodsBanner.Name.text = json["commoditys"][i]["title"].ToString();
                                    goodsBanner.Name2.text = json["commoditys"][i]["info"].ToString();

                                    goodsBanner.LoadImage();
                                }
                            AllView.content.sizeDelta = new Vector2(0, 20 + ((Comm[2].childCount) * 420));

                        }
                        });

                    }

                AllView.content.sizeDelta = new Vector2(0, 20 + ((Comm[2].childCount) * 420));

            }
            else if (where==3)
            {
                    // The fourth tab loads nothing and sizes to its fixed children, which include
                    // the two answer buttons: 2 children give 20 + 840 = 860.
                    AllView.content.sizeDelta = new Vector2(0, 20 + ((Comm[3].childCount) * 420));

            }


        }
        else
        {
            //切换文字颜色
            TopToggle[where].transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8a9199");
            // Only the page is hidden; its entries stay under Comm, so turning the tab on again
            // skips the request.
            Page[where].gameObject.SetActive(false);
        }

    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    //加载网络banner的
    IEnumerator GetBanner(string url, Image Banner)
    {
        //存储本地的地址
        string abc = CommonUtil.md5Encrypt(url, 32);
        // The cache file is named by the 32-character MD5 of the URL, so the same URL always maps
        // to the same file in persistentDataPath.
        string DataPath = Application.persistentDataPath + String.Format("/{0:G}.png", abc);

        //如果本地已有存储
        if (File.Exists(DataPath))
        {
            Debuger.Log("存在文件" + DataPath);
            string http = "file:///";
            // The absolute path in the macOS editor already starts with a slash, so two slashes
            // there still give the three-slash file URL.
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                http = "file://";
            }
            // The using block disposes the request when the block ends, including after the error
            // branch.
            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(http + DataPath))
            {
                yield return www.SendWebRequest();
                // On a failed request only the error is logged, and the Image keeps no sprite.
                if (www.isHttpError || www.isNetworkError)
                {
                    Debuger.Log(www.error);
                }
                else
                {
                    Texture2D texture = DownloadHandlerTexture.GetContent(www);
                    yield return new WaitForSeconds(0.01f);
                    // The sprite covers the whole texture with a centre pivot, and SetNativeSize
                    // sizes the Image to the texture's pixel size.
                    var sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    Banner.sprite = sprite;
                    Banner.SetNativeSize();
                    yield return new WaitForSeconds(0.01f);
                }
            }
        }
        else
        {

            // There is no cache file yet, so the image is fetched from the remote URL directly.
            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
            {
                yield return www.SendWebRequest();
                if (www.isHttpError || www.isNetworkError)
                {
                    Debuger.Log(www.error);
                }
                else
                {
                    Texture2D texture = DownloadHandlerTexture.GetContent(www);
                    yield return new WaitForSeconds(0.01f);
                    var sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    Banner.sprite = sprite;
                    Banner.SetNativeSize();
                    yield return new WaitForSeconds(0.01f);
                    // The file is saved only after a good download, so later calls for this URL
                    // take the cached branch above.
                    Global_Data.Instance.SaveNetImage(texture, DataPath);
                    yield return new WaitForSeconds(0.01f);
                }
            }
        }
    }

}
