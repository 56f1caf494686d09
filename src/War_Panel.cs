/*
 * Runs the territory-war map: server regions are drawn on tilemaps, colored by who holds them, and
 * tapped to open a region panel that starts challenges or claims rewards. Loading goes through
 * GetMapId, optionally fetching the map list for mapId, row and col, then GetMapData, which fills
 * the region and ownership lists and sets GetMapDataFinish. The InitKey coroutine waits on that
 * flag, rebuilds the tilemaps with InitData and InitData2 when asked, binds tiles to regions and
 * paints them with Contour. Taps reach onWarMapTouch through War_Map_Touch, and onTouchAnswer sets
 * ThisAnswerType for onStarBtn. Update drives the cooldown, event clock, loading animation and
 * camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Soduko.Tool;
using System;
using LitJson;
using UnityEngine.Tilemaps;

public class War_Panel : UIFrameWork.BaseUI
{
    #region 组件
    /// <summary>
    /// One entry per grid tile, added by InitData2 in id order (id = row index * col + column, rows
    /// counted from the top), so War_Button_List[id] finds a tile by id throughout this class.
    /// </summary>
    public List<War_Button> War_Button_List = new List<War_Button>();
    /// <summary>
    /// Regions from mapCellList, recreated on each GetMapData, so their WB_Id_List starts empty on
    /// every load.
    /// </summary>
    private List<War_Button_Data> War_Button_Data_List = new List<War_Button_Data>();
    /// <summary>
    /// These three lists hold region ids (the i field) from userMapCellList, userVisitCellList and
    /// firstUserCellList; InitKey and OnWarUpdate pick each region's color by membership in them.
    /// </summary>
    private List<string> War_My_Data_List = new List<string>();
    private List<string> War_My_Open_Data_List = new List<string>();
    private List<string> War_Frist_Data_List = new List<string>();
    /// <summary>
    /// Compared with the current user id; the first user's regions are highlighted only when that
    /// user is someone else.
    /// </summary>
    private string fristUserID = "";
    private War_Map_Touch WarMapTouch;
    /// <summary>
    /// All white until Awake sets them from Color_Table.
    /// </summary>
    private Color OtherColor = Color.white;
    private Color LoseColor = Color.white;
    private Color WinColor = Color.white;
    private Color NormalColor = Color.white;
    private Color FirstColor = Color.white;
    private Color LineNormalColor = Color.white;
    private Color LineHeightColor = Color.white;
    private GameObject LoadingBG;
    private Transform Loading_Ani;
    /// <summary>
    /// True from the start of a load until the loading screen finishes hiding; while set, closing,
    /// the ranking list, help and the map list are refused.
    /// </summary>
    private bool isLoading = false;
    private GameObject BG;
    private GameObject BG2;
    /// <summary>
    /// Layer 0 carries region fill colors and layers 1 to 4 the left, top, right and bottom border
    /// lines that Contour colors. tilemap_HeightLIne holds the selection highlight in that same
    /// side order, and tmp the sprites WarMap/0 to WarMap/4, one per main layer.
    /// </summary>
    private Tilemap[] tilemap = new Tilemap[5];
    private Tilemap[] tilemap_HeightLIne = new Tilemap[4];
    private Sprite[] tmp = new Sprite[5];
    private Button StarBtn;
    private Text WillUse;
    private Text ExceedNum;
    private Button GiftBtn;
    private Button exGiftBtn;
    private Button LoseBtn;
    private Button ZhanBtn;
    private Text Answer_Type;
    private Text Answer_Who;
    private GameObject BG3;
    private Button ADBtn;
    private Text Power;
    private Text WinNum;
    private Text TimeNum;
    private Button UpdateBtn;
    private Text UpdateBtnText;
    private Grid MyGrid;
    private Tilemap qimap;
    private Sprite qi_sprite;
    /// <summary>
    /// StarTime and EndTime bound the event; Update compares them with the synced clock to show the
    /// countdown or the overlay.
    /// </summary>
    private DateTime StarTime = DateTime.Now;
    private DateTime EndTime = DateTime.Now;
    public Camera camera;
    private Button mapListBtn;
    /// <summary>
    /// False until InitData has looked up the tilemaps; after that InitData only clears them.
    /// </summary>
    private bool isFrist = false;
    private GameObject redball;
    /// <summary>
    /// OverBG covers the map outside the event window; overTimeNum is visible only before the
    /// start, which UpdateBtn reads to pick its message.
    /// </summary>
    private GameObject OverBG;
    private Text overTimeName;
    private Text overTimeNum;
    /// <summary>
    /// Set by onTouchAnswer for the selected region: -1 finished and held, -2 fought and lost, -3
    /// finished but not held, 0 to 2 the challenge tier costing 1 to 3 action points.
    /// </summary>
    public int ThisAnswerType = -1;
    /// <summary>
    /// Chooses onADClose's branch: 0 claims the region reward, 1 refills action points.
    /// </summary>
    private int ADType = 0;
    /// <summary>
    /// Handshake with InitKey: GetMapId clears both, GetMapData sets Finish, and a failed request
    /// sets Failed, which ends the wait.
    /// </summary>
    private bool GetMapDataFinish = false;
    private bool GetMapDataFailed = false;
    /// <summary>
    /// The tile last passed to onTouchAnswer; its region is the target of challenges and reward
    /// claims.
    /// </summary>
    public War_Button now_WB;
    /// <summary>
    /// Local copy of action points, kept in step with the Power label and used by onStarBtn's cost
    /// checks.
    /// </summary>
    private int physical;
    #endregion
    #region 私有方法

    /// <summary>
    /// 初始化数据;
    /// </summary>
    private void InitData2()
    {
        // Border layers start with the line color at alpha 0, so every border is invisible until
        // Contour gives it a visible color.
        Color c = LineNormalColor;
        c.a = 0;
        // One Tile instance serves every SetTile call here, with its sprite and color set before
        // each.
        Tile tile = ScriptableObject.CreateInstance<Tile>();
        for (int j = 0; j < 5; j++)
        {
            for (int i = 0; i < Global_Data.Instance.row; i++)
            {
                for (int k = 0; k < Global_Data.Instance.col; k++)
                {
                    tile.sprite = tmp[j];
                    // Rows are flipped: row i sits at y = row - 1 - i, so row 0 is at the top.
                    // With row 20 and col 10, i 0 and k 3 give position (3, 19) and id 3.
                    Vector3Int p3 = new Vector3Int(k, Global_Data.Instance.row - 1 - i, 0);
                    // Only layer 0 creates War_Button entries, so there is exactly one per tile,
                    // in id order.
                    if (j != 0) {
                        tile.color = c;
                    } else {
                        tile.color = NormalColor;
                        War_Button WB = new War_Button();
                        WB.v3i = p3;
                        WB.id = i * Global_Data.Instance.col + k;
                        WB.WP = this;
                        War_Button_List.Add(WB);
                    }
                    tilemap[j].SetTile(p3, tile);
                }
            }
            Debug.Log(tilemap[j].localBounds.size);
        }

        tile.sprite = null;
        // Highlight layers get a sprite-less tile at every position; onWarMapTouch later sets
        // sprites on them for the selected region.
        for (int j = 0; j < 4; j++)
        {
            for (int i = 0; i < Global_Data.Instance.row; i++)
            {
                for (int k = 0; k < Global_Data.Instance.col; k++)
                {
                    Vector3Int p3 = new Vector3Int(k, Global_Data.Instance.row - 1 - i, 0);
                    tile.color = LineHeightColor;
                    tilemap_HeightLIne[j].SetTile(p3, tile);
                }
            }
        }

        // Centers the camera on the fill layer's bounds and resets zoom to 15, the same size Scall
        // holds.
        camera.transform.position = new Vector3(tilemap[0].localBounds.size.x / 2, tilemap[0].localBounds.size.y / 2, -10);
        camera.orthographicSize = 15;
        Scall = 15f;

        tile.sprite = null;
        qi_sprite = Resources.Load<Sprite>("WarMap/qi");
        // The flag layer qimap is filled with the sprite-less tile; Contour swaps in qi_sprite for
        // held regions.
        for (int i = 0; i < Global_Data.Instance.row; i++)
        {
            for (int k = 0; k < Global_Data.Instance.col; k++)
            {
                Vector3Int p3 = new Vector3Int(k, Global_Data.Instance.row - 1 - i, 0);
                qimap.color = Color.white;
                qimap.SetTile(p3, tile);
            }
        }
    }
    private void InitData()
    {

        // The first call looks up the Grid's children by index: 0 to 4 are the main layers, 5 to 8
        // the highlight layers and 9 the flag layer, so the Grid's child order must match. Later
        // calls only clear the tiles of those same maps.
        if (!isFrist)
        {
            for (int j = 0; j < 5; j++)
            {
                tilemap[j] = GameObject.Find("Grid").transform.GetChild(j).GetComponent<Tilemap>();
                tmp[j] = Resources.Load<Sprite>("WarMap/" + j);
            }

            camera = GameObject.Find("UICamera").GetComponent<Camera>();
            for (int j = 0; j < 4; j++)
            {
                tilemap_HeightLIne[j] = GameObject.Find("Grid").transform.GetChild(5 + j).GetComponent<Tilemap>();
            }

            qimap = GameObject.Find("Grid").transform.GetChild(9).GetComponent<Tilemap>();
            isFrist = true;
        }
        else {
            Debug.Log("删除地图！！！！");
            for (int j = 0; j < 5; j++)
            {
                tilemap[j].ClearAllTiles();
            }

            for (int j = 0; j < 4; j++)
            {
                tilemap_HeightLIne[j].ClearAllTiles();
            }

            qimap.ClearAllTiles();
        }
        // Emptied every time so InitData2 can rebuild it with ids starting at 0.
        War_Button_List.Clear();
    }

    public void Awake()
    {
        base.currentUIType.type = UIFrameWork.UIFormType.Normal;
        base.currentUIType.mode = UIFrameWork.UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFrameWork.UIFormLucenyType.Lucency;
        // The touch component is added at runtime and pointed back at this panel, so taps on the
        // map object reach onWarMapTouch.
        WarMapTouch = UIFrameWork.UnityHelper.Find(transform, "War_Map_Touch").gameObject.AddComponent<War_Map_Touch>();
        WarMapTouch.WP = this;
        MyGrid = GameObject.Find("Grid").GetComponent<Grid>();
        OtherColor = Color_Table.GetColor("#d6d6d6");
        LoseColor = Color_Table.GetColor("#fd7f7f");
        WinColor = Color_Table.GetColor("#abcafe");
        NormalColor = Color.white;
        FirstColor = Color_Table.GetColor("#FFCC00");
        LineNormalColor = Color_Table.GetColor("#5796FE");
        LineHeightColor = Color_Table.GetColor("#FF6A00");
        LoadingBG = UIFrameWork.UnityHelper.Find(transform, "LoadingBG").gameObject;
        Loading_Ani = LoadingBG.transform.GetChild(0);

        BG = UIFrameWork.UnityHelper.Find(transform, "BG").gameObject;
        // BG is the help view opened by Help, BG2 the region panel opened by onTouchAnswer and BG3
        // the action point refill view; each closes from its own button.
        BG.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            BG.SetActive(false);
        });

        BG2 = UIFrameWork.UnityHelper.Find(transform, "BG2").gameObject;
        BG2.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            BG2.SetActive(false);
        });

        Answer_Type = UIFrameWork.UnityHelper.Find(transform, "BG2/kuang/Type/Text").GetComponent<Text>();
        Answer_Who = UIFrameWork.UnityHelper.Find(transform, "BG2/kuang/Who/Text").GetComponent<Text>();
        StarBtn = UIFrameWork.UnityHelper.Find(transform, "BG2/kuang/all_button/Btn0").GetComponent<Button>();
        StarBtn.onClick.AddListener(onStarBtn);
        WillUse = UIFrameWork.UnityHelper.Find(transform, "BG2/kuang/WillUse").GetChild(0).GetComponent<Text>();
        ExceedNum = UIFrameWork.UnityHelper.Find(transform, "BG2/kuang/ExceedNum").GetComponent<Text>();
        ZhanBtn = UIFrameWork.UnityHelper.Find(transform, "BG2/kuang/all_button/Btn3").GetComponent<Button>();
        ZhanBtn.onClick.AddListener(delegate ()
        {
            UIFrameWork.UIManager.instance.ShowTips("已占领！", 0, 0, 0, true);
        });
        GiftBtn = UIFrameWork.UnityHelper.Find(transform, "BG2/kuang/all_button/Btn1").GetComponent<Button>();
        // ADType is set before any path so that onADClose, reached directly in the editor or
        // through the ad callback, claims the region reward. The Shanhu path calls the Java onAD
        // method with this object's name and returns without waiting.
        GiftBtn.onClick.AddListener(delegate ()
        {
            ADType = 0;
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
                return;
            }
            TalkingdataManager.Instance.Event("WarGame_gift");
            if (ADManager.Instance.isShanhu   && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", this.name, 0);
                return;
            }
            ADManager.Instance.Play((succ) =>
            {
                if (succ)
                {
                    onADClose("");
                }
                else
                {
                    onADFailed("");
                }
            });
        });
        exGiftBtn = UIFrameWork.UnityHelper.Find(transform, "BG2/kuang/all_button/Btn4").GetComponent<Button>();
        exGiftBtn.onClick.AddListener(delegate ()
        {
            UIFrameWork.UIManager.instance.ShowTips("宝箱奖励已领取", 0, 0, 0, true);
        });
        LoseBtn = UIFrameWork.UnityHelper.Find(transform, "BG2/kuang/all_button/Btn2").GetComponent<Button>();
        LoseBtn.onClick.AddListener(delegate ()
        {
            UIFrameWork.UIManager.instance.ShowTips("您已在此区域挑战过，但失败了", 0, 0, 0, true);
        });
        
        RigisterBtnOnClick("Titel/RetBtn", (PointerEventData go) =>
        {
            OnClose();
        });
        RigisterBtnOnClick("Titel/Bang", (PointerEventData go) =>
        {
            Bang();
        });
        RigisterBtnOnClick("Titel/Help", (PointerEventData go) =>
        {
            Help();
        });
        
        redball = UIFrameWork.UnityHelper.Find(transform, "Titel/Bang").GetChild(1).gameObject;

        Power = UIFrameWork.UnityHelper.Find(transform, "Bar/Bar/Power").GetComponent<Text>();
        WinNum = UIFrameWork.UnityHelper.Find(transform, "Bar/Bar/Win").GetComponent<Text>();
        TimeNum = UIFrameWork.UnityHelper.Find(transform, "Bar/Bar/Time").GetComponent<Text>();
        UpdateBtn = UIFrameWork.UnityHelper.Find(transform, "Bar/Bar/UpdateBtn").GetComponent<Button>();
        // The refresh button first explains an inactive event: overTimeNum is visible only before
        // the start, so its state tells the two messages apart. Otherwise a refresh is allowed
        // only once the 30-second cooldown in WarTimeUpdateIndex, counted down by Update, has
        // reached 0.
        UpdateBtn.onClick.AddListener(delegate ()
        {
            if (OverBG.activeSelf)
            {
                if (overTimeNum.gameObject.activeSelf)
                {
                    UIFrameWork.UIManager.instance.ShowTips("活动尚未开始", 0, 0, 0, true);
                }
                else
                {
                    UIFrameWork.UIManager.instance.ShowTips("活动已结束", 0, 0, 0, true);
                }
                return;
            }

            if (Global_Data.Instance.WarTimeUpdateIndex <= 0)
            {
                LoadingBG.gameObject.SetActive(true);
                LoadingBG.GetComponent<Image>().fillAmount = 1f;
                Loading_Ani.localScale = new Vector3(1, 1, 1);
                Color c = Loading_Ani.GetComponent<Image>().color;
                c.a = 1;
                Loading_Ani.GetComponent<Image>().color = c;
                isLoading = true;
                Global_Data.Instance.WarTimeUpdateIndex = 30f;
                // A refresh reloads with the current mapId and calls InitKey without isFirst, so
                // the tilemaps are kept and only recolored.
                GetMapId();
                StartCoroutine(InitKey());

            }
            else
            {
                UIFrameWork.UIManager.instance.ShowTips("刷新频繁，请稍后", 0, 0, 0, true);
            }
        });
        
        UpdateBtnText = UpdateBtn.transform.GetChild(0).GetChild(0).GetComponent<Text>();

        BG3 = UIFrameWork.UnityHelper.Find(transform, "BG3").gameObject;
        BG3.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            BG3.SetActive(false);
        });
        ADBtn = UIFrameWork.UnityHelper.Find(transform, "BG3/kuang/Btn0").GetComponent<Button>();
        // Same ad flow as the gift button, but ADType 1 makes onADClose request an action point
        // refill.
        ADBtn.onClick.AddListener(delegate ()
        {
            ADType = 1;
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
                return;
            }
            TalkingdataManager.Instance.Event("WarGame_physical");
            if (ADManager.Instance.isShanhu   && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", this.name, 0);
                return;
            }

            ADManager.Instance.Play((succ) =>
            {
                if (succ)
                {
                    onADClose("");
                }
                else
                {
                    onADFailed("");
                }
            });
        });

        OverBG = UIFrameWork.UnityHelper.Find(transform, "OverBG").gameObject;
        overTimeName = UIFrameWork.UnityHelper.Find(transform, "OverBG/OverName").GetComponent<Text>();
        overTimeNum = UIFrameWork.UnityHelper.Find(transform, "OverBG/OverTime").GetComponent<Text>();

        mapListBtn = UIFrameWork.UnityHelper.Find(transform, "Titel/Name").GetComponent<Button>();
        // Ignored during a load; otherwise opens the map list and broadcasts ON_WARMAPLIST_UPDATE
        // with 0.
        mapListBtn.onClick.AddListener(delegate () {
            if (isLoading)
            {
                return;
            }
            UIFrameWork.UIManager.instance.ShowUI("WarMapList_Panel", "War_Panel");
            EventCenter.Broadcast<int>(eEventType.ON_WARMAPLIST_UPDATE, 0);
        });
        // Registered in Awake and not in OnEnable, so page updates are heard even while this panel
        // is hidden.
        EventCenter.AddListener<string, string>(eEventType.ON_WAR_UPDATE, OnWarUpdate);
    }

    /// <summary>
    /// Reacts to a map chosen from the list only when the index differs. It stores the index,
    /// forces a fresh map list with GetMapId(true) and rebuilds the tilemaps with InitKey(true),
    /// since the new map can have another size.
    /// </summary>
    private void OnWarMapUpdate(int Index){
        if (Index != Global_Data.Instance.mapListIndex)
        {
            LoadingBG.gameObject.SetActive(true);
            LoadingBG.GetComponent<Image>().fillAmount = 1f;
            Loading_Ani.localScale = new Vector3(1, 1, 1);
            Color c = Loading_Ani.GetComponent<Image>().color;
            c.a = 1;
            Loading_Ani.GetComponent<Image>().color = c;
            isLoading = true;

            Global_Data.Instance.mapListIndex = Index;
            GetMapId(true);
            StartCoroutine(InitKey(true));
        }
    }

    /// <summary>
    /// Only handles updates addressed to this class by name. Coming from Main_Panel it builds the
    /// map on first entry (empty War_Button_List) or refreshes once the cooldown has ended, and
    /// otherwise does nothing. From any other page it fetches only ownership and user data and
    /// recolors the affected regions.
    /// </summary>
    private void OnWarUpdate(string pageName, string comePageName)
    {
        if (pageName == this.GetType().ToString())
        {
            if (comePageName == "Main_Panel")
            {
                if (War_Button_List.Count == 0)
                {
                    LoadingBG.gameObject.SetActive(true);
                    LoadingBG.GetComponent<Image>().fillAmount = 1f;
                    Loading_Ani.localScale = new Vector3(1, 1, 1);
                    Color c = Loading_Ani.GetComponent<Image>().color;
                    c.a = 1;
                    Loading_Ani.GetComponent<Image>().color = c;
                    isLoading = true;
                    GetMapId();
                    StartCoroutine(InitKey(true));
                    return;
                }
                if (Global_Data.Instance.WarTimeUpdateIndex <= 0)
                {
                    LoadingBG.gameObject.SetActive(true);
                    LoadingBG.GetComponent<Image>().fillAmount = 1f;
                    Loading_Ani.localScale = new Vector3(1, 1, 1);
                    Color c = Loading_Ani.GetComponent<Image>().color;
                    c.a = 1;
                    Loading_Ani.GetComponent<Image>().color = c;
                    isLoading = true;
                    Global_Data.Instance.WarTimeUpdateIndex = 30f;
                    GetMapId();
                    StartCoroutine(InitKey());
                    return;
                }
            }
            else {
                Dictionary<string, object> map = new Dictionary<string, object>();
                map.Add("mapId", Global_Data.Instance.mapId);
                map.Add("hasUserCellInfo", 1);
                map.Add("hasUserMapInfo", 1);
                map.Add("hasUserVisitCellInfo", 1);
                map.Add("hasFirstUserId", 1);
                War_Service.getMapBattleInfo(this, map, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData data = (JsonData)obj;
                        Debug.Log("-------------" + data.ToJson());
                        if (CommonUtil.hasKey(data, "userMapCellList"))
                        {
                            // The held list is replaced only when the reply includes
                            // userMapCellList.
                            War_My_Data_List.Clear();
                            for (int i = 0; i < data["userMapCellList"].Count; i++)
                            {

                                War_My_Data_List.Add(data["userMapCellList"][i]["i"].ToString());

                            }
                        }

                        // Regions in the old visited list go back to the normal color before that
                        // list is replaced, so a region that left it does not keep its old color.
                        for (int i = 0; i < War_My_Open_Data_List.Count; i++)
                        {
                            War_Button_Data List = War_Button_Data_List.Find(delegate (War_Button_Data a)
                            {
                                return a.i == War_My_Open_Data_List[i];
                            });
                            Contour(List.WB_Id_List, NormalColor);
                        }

                        if (CommonUtil.hasKey(data, "userVisitCellList"))
                        {
                            War_My_Open_Data_List.Clear();
                            for (int i = 0; i < data["userVisitCellList"].Count; i++)
                            {
                                War_My_Open_Data_List.Add(data["userVisitCellList"][i]["i"].ToString());
                            }
                        }

                        // Repainting runs in a fixed order, each later Contour overriding the
                        // earlier: visited regions in LoseColor, the first user's in FirstColor
                        // when that user is someone else, and held regions in WinColor last.
                        for (int i = 0; i < War_My_Open_Data_List.Count; i++)
                        {
                            War_Button_Data List = War_Button_Data_List.Find(delegate (War_Button_Data a)
                            {
                                return a.i == War_My_Open_Data_List[i];
                            });
                            Contour(List.WB_Id_List, LoseColor);
                        }

                        if (CommonUtil.hasKey(data, "firstUserCellList"))
                        {
                            War_Frist_Data_List.Clear();
                            for (int i = 0; i < data["firstUserCellList"].Count; i++)
                            {
                                War_Frist_Data_List.Add(data["firstUserCellList"][i]["i"].ToString());
                            }
                        }

                        if (fristUserID != Global_Data.Instance.getUserID())
                        {
                            for (int i = 0; i < War_Frist_Data_List.Count; i++)
                            {
                                War_Button_Data List = War_Button_Data_List.Find(delegate (War_Button_Data a)
                                {
                                    return a.i == War_Frist_Data_List[i];
                                });
                                Contour(List.WB_Id_List, FirstColor);
                            }
                        }

                        for (int i = 0; i < War_My_Data_List.Count; i++)
                        {
                            War_Button_Data List = War_Button_Data_List.Find(delegate (War_Button_Data a)
                            {
                                return a.i == War_My_Data_List[i];
                            });
                            Contour(List.WB_Id_List, WinColor);
                        }


                        if (CommonUtil.hasKey(data, "userMapInfo"))
                        {

                            if (CommonUtil.hasKey(data["userMapInfo"], "physical"))
                            {
                                Power.text = "行动力：" + data["userMapInfo"]["physical"];
                                physical = int.Parse(data["userMapInfo"]["physical"].ToString());
                            }

                            if (CommonUtil.hasKey(data["userMapInfo"], "cellNum"))
                            {
                                WinNum.text = "战绩：" + data["userMapInfo"]["cellNum"] + "格";
                            }
                            else
                            {
                                WinNum.text = "战绩：0格";
                            }

                            if (CommonUtil.hasKey(data["userMapInfo"], "isGetReward"))
                            {
                                Global_Data.Instance.isWarGameGift = int.Parse(data["userMapInfo"]["isGetReward"].ToString());
                            }
                            else
                            {
                                Global_Data.Instance.isWarGameGift = 0;
                            }
                        }
                    }
                });
            }
        }
    }
    /// <summary>
    /// Both branches send their request and then LoadAD runs at once, before any reply, to preload
    /// the next ad.
    /// </summary>
    void onADClose(string transactionId)
    {
        Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        if (ADType == 0)
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            // The claim targets now_WB's region, the one whose panel was opened last.
            map.Add("cellId", now_WB.WBD.i);

            Debug.Log(now_WB.WBD.i);
            War_Service.receiveCellReward(this, map, (obj) =>
           {
               if ("success" == CommonUtil.getStatus(obj))
               {
                   // BG2 closes on success. dropType 2 also raises the local action points by
                   // dropValue: 3 points plus a dropValue of 5 shows 8 in the Power label.
                   BG2.gameObject.SetActive(false);
                   JsonData data = (JsonData)obj;
                   Debug.Log("-------------" + data.ToJson());
                   if (CommonUtil.hasKey(data, "dropType"))
                   {
                       switch (int.Parse(data["dropType"].ToString()))
                       {
                           case 1:
                               UIFrameWork.UIManager.instance.ShowTips("获得" + data["dropValue"].ToString() + "钻石", 0, 0, 0, true);
                               break;
                           case 2:
                               UIFrameWork.UIManager.instance.ShowTips("获得" + data["dropValue"].ToString() + "行动力", 0, 0, 0, true);
                               physical += int.Parse(data["dropValue"].ToString());
                               Power.text = "行动力：" + physical;
                               break;
                           case 3:
                               UIFrameWork.UIManager.instance.ShowTips("获得" + data["dropValue"].ToString() + "星币", 0, 0, 0, true);
                               break;
                           case 4:
                               UIFrameWork.UIManager.instance.ShowTips("获得VIP券，请前往卡包查收", 0, 0, 0, true);
                               break;
                       }
                   }
               }

           });
        }
        else
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            map.Add("mapId", Global_Data.Instance.mapId);
            War_Service.recoverUserPhysical(this, map, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData data = (JsonData)obj;
                    // The reply carries the new total; the tip shows the gain against the old
                    // local value, e.g. 2 to 10 shows +8, and only then is physical overwritten.
                    if (CommonUtil.hasKey(data, "physical"))
                    {
                        Power.text = "行动力：" + data["physical"];
                        UIFrameWork.UIManager.instance.ShowTips("行动力+" + (int.Parse(data["physical"].ToString()) - physical), 0, 0, 0, true);
                        physical = int.Parse(data["physical"].ToString());
                    }
                    BG3.SetActive(false);
                }

            });
        }
        ADManager.Instance.LoadAD();
    }

    void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");
    }

    void onADFailed(string transactionId)
    {
        Debug.Log("播放错误");
        UIFrameWork.UIManager.instance.ShowTips("收到Failed回调", 0, 0, 0, true);
        Debuger.Log("rewardVideoAd error");
    }

    /// <summary>
    /// OnClose, Bang and Help refuse to act while a load is running.
    /// </summary>
    public void OnClose()
    {
        if (isLoading)
        {
            return;
        }
        base.CloseUI();
    }
    private void Bang()
    {
        if (isLoading)
        {
            return;
        }
        UIFrameWork.UIManager.instance.ShowUI("WarList_Panel", "War_Panel");
        EventCenter.Broadcast<int>(eEventType.ON_WARLIST_UPDATE, 0);
    }
    private void Help()
    {
        if (isLoading)
        {
            return;
        }
        BG.gameObject.SetActive(true);
    }

    /// <summary>
    /// The Grid holding the tilemaps is found outside this panel, so it is shown and hidden along
    /// with the panel. The map-list choice is heard only while shown: the puzzle's list sends it too.
    /// </summary>
    private void OnEnable()
    {
        ADManager.Instance.LoadAD();
        MyGrid.gameObject.SetActive(true);
        EventCenter.AddListener<int>(eEventType.CHANGE_WARMAP, OnWarMapUpdate);
    }

    public void OnDisable()
    {
        EventCenter.RemoveListener<int>(eEventType.CHANGE_WARMAP, OnWarMapUpdate);
        if (MyGrid != null)
        {
            MyGrid.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears GetMapDataFinish first, so a coroutine waiting on it only continues on new data. The
    /// map list is fetched when forced or when no mapId is known. The entry at mapListIndex
    /// supplies mapId, row and col, which must be set before InitData2 builds the grid. If the list
    /// has no such entry or a request fails, GetMapDataFailed is set instead.
    /// </summary>
    private void GetMapId(bool isChange = false)
    {
        GetMapDataFinish = false;
        GetMapDataFailed = false;
        if (isChange || string.IsNullOrEmpty(Global_Data.Instance.mapId))
        {
            Dictionary<string, object> map = new Dictionary<string, object>();
            map.Add("status", 1);
            map.Add("isNewMap", 1);
            War_Service.getMapBattleInfoList(this, map, (obj) =>
            {
                // Set to failed before the status is checked and cleared only after the entry's
                // mapId, col and row are stored, so any other outcome, such as mapListIndex 2 on a
                // two-entry list, ends InitKey's wait.
                GetMapDataFailed = true;
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData data = (JsonData)obj;
                    Debug.Log("-------------" + data.ToJson());
                    if (CommonUtil.hasKey(data, "mapList") && Global_Data.Instance.mapListIndex < data["mapList"].Count)
                    {
                        if (CommonUtil.hasKey(data["mapList"][Global_Data.Instance.mapListIndex], "mapId"))
                        {
                            Global_Data.Instance.mapId = data["mapList"][Global_Data.Instance.mapListIndex]["mapId"].ToString();
                            Global_Data.Instance.col = int.Parse(data["mapList"][Global_Data.Instance.mapListIndex]["col"].ToString());
                            Global_Data.Instance.row = int.Parse(data["mapList"][Global_Data.Instance.mapListIndex]["row"].ToString());
                            GetMapDataFailed = false;

                            GetMapData(Global_Data.Instance.mapId, 1, 1, 1, 1, 1, 1);
                        }
                    }
                }
            });
        }
        else
        {
            // With a known mapId and no change requested, the list request is skipped and row and
            // col keep their earlier values.
            GetMapData(Global_Data.Instance.mapId, 1, 1, 1, 1, 1, 1);
        }
        
    }

    /// <summary>
    /// The six flags, 1 for yes, ask the server to include each section. Each list is cleared
    /// before its section is read, so a missing key leaves it empty; fristUserID keeps its earlier
    /// value when firstUserId is absent.
    /// </summary>
    private void GetMapData(string mapId, int haveMapInfo, int hasCellInfo, int hasUserCellInfo, int hasUserMapInfo, int hasUserVisitCellInfo, int hasFirstUserId) {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("mapId", mapId);
        map.Add("hasMapInfo", haveMapInfo);
        map.Add("hasCellInfo", hasCellInfo);
        map.Add("hasUserCellInfo", hasUserCellInfo);
        map.Add("hasUserMapInfo", hasUserMapInfo);
        map.Add("hasUserVisitCellInfo", hasUserVisitCellInfo);
        map.Add("hasFirstUserId", hasFirstUserId);
        War_Service.getMapBattleInfo(this, map, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData data = (JsonData)obj;
                Debug.Log("-------------" + data.ToJson());


                War_Button_Data_List.Clear();
                if (CommonUtil.hasKey(data, "mapCellList"))
                {
                    for (int i = 0; i < data["mapCellList"].Count; i++)
                    {
                        War_Button_Data List = new War_Button_Data();
                        List.d = int.Parse(data["mapCellList"][i]["d"].ToString());
                        List.u = int.Parse(data["mapCellList"][i]["u"].ToString());
                        List.i = data["mapCellList"][i]["i"].ToString();
                        List.l = data["mapCellList"][i]["l"].ToString();
                        War_Button_Data_List.Add(List);
                    }
                }

                War_My_Data_List.Clear();
                if (CommonUtil.hasKey(data, "userMapCellList"))
                {
                    for (int i = 0; i < data["userMapCellList"].Count; i++)
                    {
                        War_My_Data_List.Add(data["userMapCellList"][i]["i"].ToString());
                    }
                }

                War_My_Open_Data_List.Clear();
                if (CommonUtil.hasKey(data, "userVisitCellList"))
                {
                    for (int i = 0; i < data["userVisitCellList"].Count; i++)
                    {
                        War_My_Open_Data_List.Add(data["userVisitCellList"][i]["i"].ToString());
                    }
                }
                if (CommonUtil.hasKey(data, "firstUserId"))
                {
                    fristUserID = data["firstUserId"].ToString();
                }

                War_Frist_Data_List.Clear();
                if (CommonUtil.hasKey(data, "firstUserCellList"))
                {
                    for (int i = 0; i < data["firstUserCellList"].Count; i++)
                    {
                        War_Frist_Data_List.Add(data["firstUserCellList"][i]["i"].ToString());
                    }
                }
                // Set before the rest of this callback parses mapInfo and userMapInfo; InitKey and
                // Update only read it on a later frame, after this callback has finished, so those
                // values are already in place.
                GetMapDataFinish = true;
                if (CommonUtil.hasKey(data, "mapInfo"))
                {
                    if (CommonUtil.hasKey(data["mapInfo"], "startTime"))
                    {
                        StarTime = CommonUtil.convertLongDateTime(long.Parse(data["mapInfo"]["startTime"].ToString()));
                    }

                    if (CommonUtil.hasKey(data["mapInfo"], "endTime"))
                    {
                        EndTime = CommonUtil.convertLongDateTime(long.Parse(data["mapInfo"]["endTime"].ToString()));
                    }

                    if (CommonUtil.hasKey(data["mapInfo"], "isFinished"))
                    {
                        //0：未完成，1：已完成
                        Global_Data.Instance.isWarGameFinish = int.Parse(data["mapInfo"]["isFinished"].ToString());
                    }

                    if (CommonUtil.hasKey(data["mapInfo"], "name"))
                    {
                        UIFrameWork.UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>().text = data["mapInfo"]["name"].ToString();
                        // Places the title's first child just past the text: half the text's
                        // preferred width plus 60 to the right of center, e.g. a width of 200
                        // gives x 160.
                        mapListBtn.transform.GetChild(0).localPosition = new Vector3(UIFrameWork.UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>().preferredWidth / 2 + 60, 0, 0);
                    }
                }

                if (CommonUtil.hasKey(data, "userMapInfo"))
                {
                    if (CommonUtil.hasKey(data["userMapInfo"], "physical"))
                    {
                        Power.text = "行动力：" + data["userMapInfo"]["physical"];
                        physical = int.Parse(data["userMapInfo"]["physical"].ToString());
                    }

                    if (CommonUtil.hasKey(data["userMapInfo"], "cellNum"))
                    {
                        WinNum.text = "战绩：" + data["userMapInfo"]["cellNum"] + "格";
                    }
                    else
                    {
                        WinNum.text = "战绩：0格";
                    }

                    // A missing isGetReward counts as not yet claimed; Update uses it with
                    // isWarGameFinish to show the red dot.
                    if (CommonUtil.hasKey(data["userMapInfo"], "isGetReward"))
                    {
                        Global_Data.Instance.isWarGameGift = int.Parse(data["userMapInfo"]["isGetReward"].ToString());
                    }
                    else
                    {
                        Global_Data.Instance.isWarGameGift = 0;
                    }
                }
                Debug.Log(11111);
            }
            else
            {
                // Ends InitKey's wait; the loading screen closes and the map stays as it was.
                GetMapDataFailed = true;
            }
        });
    }


    private IEnumerator InitKey(bool isFirst = false)
    {
        // Waits for GetMapData. Every caller runs GetMapId first, which clears GetMapDataFinish,
        // so this never continues on the previous map's data. A failed load ends the wait and the
        // loading screen.
        while (!GetMapDataFinish)
        {
            if (GetMapDataFailed)
            {
                LoadingBG.gameObject.SetActive(false);
                isLoading = false;
                yield break;
            }
            yield return 1;
        }

        // A rebuild clears the tilemaps, waits one frame, then builds the new grid.
        if (isFirst)
        {
            InitData();
            yield return 1;
            InitData2();
        }

        camera.orthographicSize = 15;
        Scall = 15f;

        Debug.Log(11111);
        string userid = Global_Data.Instance.getUserID();
        for (int i = 0; i < War_Button_Data_List.Count; i++)
        {
            // A region's l field lists tiles as comma-separated pairs ending in a comma, so the
            // last, empty piece is skipped. Each pair is y:x with y counted from the bottom; with
            // row 20 and col 10, 0:3 gives (20 - 1 - 0) * 10 + 3 = 193, the tile at (3, 0).
            string[] List = War_Button_Data_List[i].l.Split(',');
            for (int j = 0; j < List.Length - 1; j++)
            {
                string[] uu = List[j].Split(':');
                int index = (Global_Data.Instance.row - 1 - int.Parse(uu[0].ToString())) * Global_Data.Instance.col + int.Parse(uu[1].ToString());
                War_Button_Data_List[i].WB_Id_List.Add(index);
                // Each tile points back at its region, which onWarMapTouch and isNearCell read
                // through WBD.
                War_Button_List[index].WBD = War_Button_Data_List[i];
            }
            // Color priority per region: another user's first-place region, then visited but not
            // held, then held, then u equal to 1, then normal.
            if (userid != fristUserID && War_Frist_Data_List.Contains(War_Button_Data_List[i].i)) {
                Contour(War_Button_Data_List[i].WB_Id_List, FirstColor);
            }
            else if (War_My_Open_Data_List.Contains(War_Button_Data_List[i].i) && !War_My_Data_List.Contains(War_Button_Data_List[i].i))
            {
                Contour(War_Button_Data_List[i].WB_Id_List, LoseColor);
            }
            else if (War_My_Data_List.Contains(War_Button_Data_List[i].i))
            {
                Contour(War_Button_Data_List[i].WB_Id_List, WinColor);
            }
            else if (War_Button_Data_List[i].u == 1)
            {
                Contour(War_Button_Data_List[i].WB_Id_List, OtherColor);
            }
            else
            {
                Contour(War_Button_Data_List[i].WB_Id_List, NormalColor);
            }
            // Yields a frame after regions 0, 50, 100 and so on, spreading the work over several
            // frames.
            if (i % 50 == 0)
            {
                yield return 1;
            }
        }
        // Held regions are painted again after all others. Contour sorts WB_Id_List ascending, so
        // on a first build the camera moves to the lowest id of the first held region, a tile in
        // its top row, and is then clamped.
        for (int i = 0; i < War_My_Data_List.Count; i++)
        {
            War_Button_Data List = War_Button_Data_List.Find(delegate (War_Button_Data a)
            {
                return a.i == War_My_Data_List[i];
            });
            Debug.Log(List.i);
            Contour(List.WB_Id_List, WinColor);
            if (i == 0 & isFirst)
            {
                camera.transform.position = new Vector3(War_Button_List[List.WB_Id_List[0]].v3i.x, War_Button_List[List.WB_Id_List[0]].v3i.y, -10);
                float vector3X = camera.transform.position.x;
                float vector3Y = camera.transform.position.y;
                // Camera limits scale with zoom: at size 15, x stays between 4.5 and col - 3 and y
                // between 9 and row - 7.5; Update applies the same limits while panning.
                if (vector3X < 6 * camera.orthographicSize / 20)
                {
                    vector3X = 6 * camera.orthographicSize / 20;
                }
                if (vector3Y < 12 * camera.orthographicSize / 20)
                {
                    vector3Y = 12 * camera.orthographicSize / 20;
                }


                if (vector3X > Global_Data.Instance.col - 4 * (camera.orthographicSize / 20))
                {
                    vector3X = Global_Data.Instance.col - 4 * (camera.orthographicSize / 20);
                }

                if (vector3Y > Global_Data.Instance.row - 10 * (camera.orthographicSize / 20))
                {
                    vector3Y = Global_Data.Instance.row - 10 * (camera.orthographicSize / 20);
                }

                camera.transform.position = new Vector3(vector3X, vector3Y, camera.transform.position.z);
            }
        }


        // The loading ring grows to 20x while fading out over 1s and the backdrop unfills in 0.5s;
        // only when that fill ends are the screen hidden and isLoading cleared.
        Loading_Ani.DOScale(20f, 1f);
        Loading_Ani.GetComponent<Image>().DOFade(0f, 1f);
        LoadingBG.GetComponent<Image>().DOFillAmount(0, 0.5f).OnComplete(delegate ()
        {
            LoadingBG.gameObject.SetActive(false);
            isLoading = false;
        });
    }
    public void Contour(List<int> t, Color color)
    {
        // Sorts t ascending in place, which reorders the caller's list, such as a region's
        // WB_Id_List.
        for (int i = 0; i < t.Count; i++)
        {
            for (int j = 0; j < t.Count; j++)
            {
                if (t[i] < t[j])
                {
                    int temp = t[i];
                    t[i] = t[j];
                    t[j] = temp;
                }
            }
        }
        Tile tile = ScriptableObject.CreateInstance<Tile>();
        for (int i = 0; i < t.Count; i++)
        {
            // A side gets a visible border when its neighbor is not in the region: id - 1 left, id
            // - col above, id + 1 right, id + col below. Left and right also draw at the grid's
            // first and last column, where id - 1 or id + 1 is a tile at the far end of the next
            // row; with col 10, tiles 19 and 20 can share a region and 20 still gets a left
            // border.
            tilemap[0].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
            tilemap[0].SetColor(War_Button_List[t[i]].v3i, color);


            // WinColor regions get the flag sprite on qimap; any other color removes the flag from
            // those tiles.
            if (color == WinColor)
            {
                tile.sprite = qi_sprite;
                qimap.SetTile(War_Button_List[t[i]].v3i, tile);
            }
            else
            {
                tile = null;
                qimap.SetTile(War_Button_List[t[i]].v3i, tile);
            }

            //7, 左格线
            if (t.IndexOf(t[i] - 1) == -1)
            {
                tilemap[1].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[1].SetColor(War_Button_List[t[i]].v3i, LineNormalColor);
            }else if(t[i] % Global_Data.Instance.col == 0)
            {
                tilemap[1].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[1].SetColor(War_Button_List[t[i]].v3i, LineNormalColor);
            }

            //6, 上格线
            if (t.IndexOf(t[i] - Global_Data.Instance.col) == -1)
            {
                tilemap[2].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[2].SetColor(War_Button_List[t[i]].v3i, LineNormalColor);
            }


            //9，右格线
            if (t.IndexOf(t[i] + 1) == -1)
            {
                tilemap[3].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[3].SetColor(War_Button_List[t[i]].v3i, LineNormalColor);
            }else if (t[i] % Global_Data.Instance.col == Global_Data.Instance.col -1)
            {
                tilemap[3].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[3].SetColor(War_Button_List[t[i]].v3i, LineNormalColor);
            }


            //8, 下格线
            if (t.IndexOf(t[i] + Global_Data.Instance.col) == -1)
            {
                tilemap[4].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[4].SetColor(War_Button_List[t[i]].v3i, LineNormalColor);
            }
        }
    }

    public void onWarMapTouch(Vector3 touchup)
    {
        Vector3 p2 = touchup;
        Vector3 p02 = camera.ScreenToWorldPoint(p2);
        Vector3Int cellPosition = tilemap[0].WorldToCell(p02);

        // The tile is found by casting a ray through the current mouse position to where it meets
        // z = 0: an origin at z -10 with direction z 1 gives t = 10.
        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        //利用改性后的方法ScreenPointToRay，将原屏幕坐标转为为局部坐标

        cellPosition = tilemap[0].WorldToCell(ray.GetPoint(-ray.origin.z / ray.direction.z));
        Debug.Log(cellPosition);

        // A position outside the grid has no War_Button, and the tap is ignored.
        War_Button WB = War_Button_List.Find(delegate (War_Button a)
        {
            return a.v3i == cellPosition;
        });
        if (WB != null)
        {


            // Highlights change only when a different tile is tapped. The previous region's
            // highlight is hidden (alpha 0) on each side whose border layer is visible, unless
            // both tiles share a region.
            if (cellPosition_Lase != cellPosition)
            {
                War_Button WB_last = War_Button_List.Find(delegate (War_Button a)
                {
                    return a.v3i == cellPosition_Lase;
                });
                if (WB_last != null) {
                    if (WB_last.WBD.i != WB.WBD.i) {
                        for (int i = 0; i < WB_last.WBD.WB_Id_List.Count; i++) {
                            for (int k = 0; k < 4; k++)
                            {
                                if (tilemap[k + 1].GetColor(War_Button_List[WB_last.WBD.WB_Id_List[i]].v3i).a != 0)
                                {
                                    tilemap_HeightLIne[k].SetTileFlags(War_Button_List[WB_last.WBD.WB_Id_List[i]].v3i, TileFlags.None);
                                    tilemap_HeightLIne[k].SetColor(War_Button_List[WB_last.WBD.WB_Id_List[i]].v3i, new Color(1, 1, 1, 0));
                                }
                            }
                        }
                    }
                }

                Tile tile = ScriptableObject.CreateInstance<Tile>();
                // The new region's highlight sides copy its visible borders with the matching
                // sprite tmp[k + 1]; this is skipped when the panel already showed this region.
                if (now_WB == null || (now_WB != null && now_WB.WBD.i != WB.WBD.i))
                {
                    for (int i = 0; i < WB.WBD.WB_Id_List.Count; i++)
                    {
                        for (int k = 0; k < 4; k++)
                        {
                            if (tilemap[k + 1].GetColor(War_Button_List[WB.WBD.WB_Id_List[i]].v3i).a != 0)
                            {
                                tile.sprite = tmp[k + 1];
                                tile.color = LineHeightColor;
                                tilemap_HeightLIne[k].SetTileFlags(War_Button_List[WB.WBD.WB_Id_List[i]].v3i, TileFlags.None);
                                tilemap_HeightLIne[k].SetTile(War_Button_List[WB.WBD.WB_Id_List[i]].v3i, tile);
                            }
                        }
                    }
                }
            }

            onTouchAnswer(WB);
            // Remembered for the next tap; it starts at (0, 0, 0).
            cellPosition_Lase = cellPosition;
        }
    }

    public void onTouchAnswer(War_Button WB) {
        // Resets the region panel to dashes with all action buttons hidden, then fills it from
        // getMapBattleCellInfo when the reply arrives.
        now_WB = WB;
        BG2.gameObject.SetActive(true);
        Answer_Type.text = "--";
        Answer_Who.text = "--";
        WillUse.text = "--";
        ZhanBtn.gameObject.SetActive(false);
        StarBtn.gameObject.SetActive(false);
        LoseBtn.gameObject.SetActive(false);
        GiftBtn.gameObject.SetActive(false);
        exGiftBtn.gameObject.SetActive(false);


        WillUse.transform.parent.gameObject.SetActive(false);
        ExceedNum.gameObject.SetActive(false);
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("mapId", Global_Data.Instance.mapId);
        map.Add("cellId", now_WB.WBD.i);
        War_Service.getMapBattleCellInfo(this, map, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData data = (JsonData)obj;
                Debug.Log("-------------" + data.ToJson());
                if (CommonUtil.hasKey(data, "cellInfo"))
                {
                    if (CommonUtil.hasKey(data["cellInfo"], "gameType"))
                    {
                        // gameType maps to AnswerType: 10, 13, 14, 37, 38 and 39 have fixed
                        // values; other values from 15 up are shifted by +1 and lower ones by -1,
                        // e.g. 1 gives AnswerType 0 and 16 gives 17. onStarBtn repeats the same
                        // mapping.
                        AnswerType answerType;
                        //盲狩
                        if (int.Parse(data["cellInfo"]["gameType"].ToString()) == 10)
                        {
                            answerType = AnswerType.SPECIAL_SIX;
                            //杀手
                        }
                        else if (int.Parse(data["cellInfo"]["gameType"].ToString()) == 13)
                        {
                            answerType = AnswerType.SPECIAL_KILLER;
                            //不等
                        }
                        else if (int.Parse(data["cellInfo"]["gameType"].ToString()) == 14)
                        {
                            answerType = AnswerType.SPECIAL_GREATERTHAN;
                        }
                        else if (int.Parse(data["cellInfo"]["gameType"].ToString()) == 37)
                        {
                            answerType = AnswerType.SPECIAL_CONTINUE_FOUR;
                        }
                        else if (int.Parse(data["cellInfo"]["gameType"].ToString()) == 38)
                        {
                            answerType = AnswerType.SPECIAL_CONTINUE_SIX;
                        }
                        else if (int.Parse(data["cellInfo"]["gameType"].ToString()) == 39)
                        {
                            answerType = AnswerType.SPECIAL_CONTINUE_NINE;
                        }
                        else if (int.Parse(data["cellInfo"]["gameType"].ToString()) >= 15)
                        {
                            answerType = (AnswerType)(int.Parse(data["cellInfo"]["gameType"].ToString()) + 1);
                        }
                        else
                        {
                            answerType = (AnswerType)(int.Parse(data["cellInfo"]["gameType"].ToString()) - 1);
                        }
                        Answer_Type.text = Global_Data.Instance.AnswerTypeNmae[(int)answerType];
                    }

                    if (CommonUtil.hasKey(data["cellInfo"], "name"))
                    {
                        Answer_Who.text = data["cellInfo"]["name"].ToString();
                    }
                }

                // Reward buttons appear only for regions with d equal to 1 once the cell is
                // finished: isGetReward 0 or missing shows GiftBtn, 1 shows exGiftBtn.
                if (CommonUtil.hasKey(data, "isFinished"))
                {
                    if (CommonUtil.hasKey(data, "isGetReward"))
                    {
                        if (data["isGetReward"].ToString() == "0" && now_WB.WBD.d == 1 && data["isFinished"].ToString() == "1")
                        {
                            GiftBtn.gameObject.SetActive(true);
                        }
                        else if (data["isGetReward"].ToString() == "1" && now_WB.WBD.d == 1 && data["isFinished"].ToString() == "1")
                        {
                            exGiftBtn.gameObject.SetActive(true);
                        }
                    }
                    else {
                        if (now_WB.WBD.d == 1 && data["isFinished"].ToString() == "1")
                        {
                            GiftBtn.gameObject.SetActive(true);
                        }
                    }

                    // A finished cell is either held (ZhanBtn, -1) or not held (LoseBtn, -3). An
                    // unfinished cell already fought shows LoseBtn with -2, and a missing
                    // isFighted shows no action button.
                    if (data["isFinished"].ToString() == "1")
                    {
                        ThisAnswerType = -1;
                        if (War_My_Data_List.Contains(now_WB.WBD.i))
                        {
                            ZhanBtn.gameObject.SetActive(true);
                        }
                        else {
                            ThisAnswerType = -3;
                            LoseBtn.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (CommonUtil.hasKey(data, "isFighted"))
                        {
                            if (data["isFighted"].ToString() == "1")
                            {
                                LoseBtn.gameObject.SetActive(true);
                                ThisAnswerType = -2;
                            }
                            else
                            {
                                StarBtn.gameObject.SetActive(true);
                                WillUse.transform.parent.gameObject.SetActive(true);
                                if (CommonUtil.hasKey(data, "afterRate"))
                                {
                                    ExceedNum.gameObject.SetActive(true);
                                    // afterRate is capped at 0.99 and truncated to a percent:
                                    // 0.456 shows 45, 1.2 shows 99.
                                    float afterRate = float.Parse(data["afterRate"].ToString());
                                    if (afterRate >= 1)
                                    {
                                        afterRate = 0.99f;
                                    }
                                    ExceedNum.text = "挑战成功后，排名将超过<size=40>" + (int)(afterRate * 100) + "%</size>的玩家";
                                }
                                // Cost tier: next to a held region, or when holding none yet, a
                                // cell with no owner name in the reply costs 1 and an owned one
                                // costs 2; a cell away from held regions costs 3.
                                if (isNearCell())
                                {
                                    if (Answer_Who.text == "--")
                                    {
                                        ThisAnswerType = 0;
                                        WillUse.text = "1点行动力";
                                    }
                                    else
                                    {
                                        ThisAnswerType = 1;
                                        WillUse.text = "2点行动力";
                                    }
                                }
                                else
                                {
                                    ThisAnswerType = 2;
                                    WillUse.text = "3点行动力";
                                }

                            }
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// 上下左右相邻是否存在已占领格子
    /// </summary>
    /// <returns></returns>
    private bool isNearCell()
    {
        // With no held regions every cell counts as adjacent, so the first challenge can be
        // anywhere.
        if (War_My_Data_List.Count == 0) {
            return true;
        }

        List<War_Button> War_Button_List_temp = War_Button_List.FindAll(delegate (War_Button a)
        {
            return a.WBD.i == now_WB.WBD.i;
        });
        for (int i = 0; i < War_Button_List_temp.Count; i++) {
            // Checks the four neighbors of every tile in the selected region. Left is skipped in
            // column 0 and right when id + 1 starts a new row (with col 10, id 19 has no right
            // neighbor); up needs id - col >= 0 and down id + col <= col * row - 1.
            if (War_Button_List_temp[i].id - 1 >= 0 && War_Button_List_temp[i].id % Global_Data.Instance.col != 0 && War_My_Data_List.Contains(War_Button_List[War_Button_List_temp[i].id - 1].WBD.i))
            {
                return true;
            }

            if ((War_Button_List_temp[i].id + 1) % Global_Data.Instance.col != 0 && War_My_Data_List.Contains(War_Button_List[War_Button_List_temp[i].id + 1].WBD.i))
            {
                return true;
            }

            if (War_Button_List_temp[i].id - Global_Data.Instance.col >= 0 && War_My_Data_List.Contains(War_Button_List[War_Button_List_temp[i].id - Global_Data.Instance.col].WBD.i))
            {
                return true;
            }

            if (War_Button_List_temp[i].id + Global_Data.Instance.col <= (Global_Data.Instance.col * Global_Data.Instance.row -1) && War_My_Data_List.Contains(War_Button_List[War_Button_List_temp[i].id + Global_Data.Instance.col].WBD.i))
            {
                return true;
            }

        }

        return false;
    }

    /// <summary>
    /// Replaces the local action points and the Power label with getUserPhysical's value.
    /// </summary>
    private void getPower()
    {
        Dictionary<string, object> map = new Dictionary<string, object>();
        map.Add("mapId", Global_Data.Instance.mapId);
        War_Service.getUserPhysical(this, map, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData data = (JsonData)obj;
                if (CommonUtil.hasKey(data, "physical"))
                {
                    Power.text = "行动力：" + data["physical"];
                    physical = int.Parse(data["physical"].ToString());
                }
            }
        });
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The red dot shows while the event is finished and its reward is unclaimed.
        if (Global_Data.Instance.isWarGameFinish == 1 && Global_Data.Instance.isWarGameGift == 0)
        {
            redball.SetActive(true);
        }
        else
        {
            redball.SetActive(false);
        }
        // The cooldown counts down by frame time and the label shows whole seconds, so 29.6 shows
        // 29. At or below zero it is pinned to 0 and the label returns to its idle text.
        if (Global_Data.Instance.WarTimeUpdateIndex > 0)
        {
            Global_Data.Instance.WarTimeUpdateIndex -= Time.deltaTime;
            UpdateBtnText.text = ((int)Global_Data.Instance.WarTimeUpdateIndex) + "秒";
        }
        else
        {
            Global_Data.Instance.WarTimeUpdateIndex = 0;
            UpdateBtnText.text = "刷新";
        }

        if (isLoading)
        {
            // While loading, the ring circles (0, 150) at a radius of 100 units, one radian per
            // second.
            Loading_Ani.transform.localPosition = new Vector3(Mathf.Cos(Time.time), Mathf.Sin(Time.time), 0) * 100 + new Vector3(0, 150, 0);
            if (!Loading_Ani.gameObject.activeSelf)
            {
                Loading_Ani.gameObject.SetActive(true);
            }
        }

        if (GetMapDataFinish)
        {
            // newTime is CommonUtil.Timestamp advanced by newTimestamp minus betweenTimestamp;
            // GetDTime runs while both are still 0. Global_Data.canLogic skips both the end and
            // the start gate.
            if (CommonUtil.Timestamp == 0 && CommonUtil.betweenTimestamp == 0)
            {
                CommonUtil.GetDTime();
            }
            long newTimestamp = CommonUtil.toTimestamp(DateTime.Now);
            DateTime newTime = CommonUtil.convertLongDateTime(CommonUtil.Timestamp + (newTimestamp - CommonUtil.betweenTimestamp));
            if (EndTime < newTime && !Global_Data.Instance.canLogic)
            {
                // The overlay is not shown while loading, so it cannot cover the loading screen;
                // the time label still updates.
                if (!isLoading)
                {
                    OverBG.gameObject.SetActive(true);
                    overTimeName.text = "活动已结束";
                    overTimeNum.gameObject.SetActive(false);
                }
                
                TimeNum.text = "剩余时间：00:00:00";
            }
            else if (newTime < StarTime && !Global_Data.Instance.canLogic)
            {
                if (!isLoading)
                {
                    OverBG.gameObject.SetActive(true);
                    overTimeName.text = "活动将在" + StarTime.ToString("yyyy - MM - dd HH: mm:ss") + "开启";
                    overTimeNum.gameObject.SetActive(true);
                }
                TimeSpan ts = StarTime - newTime;

                // Hours are TotalHours, not wrapped at 24: 1 day, 2 hours, 3 minutes and 4 seconds
                // shows 26:03:04.
                overTimeNum.text = "倒计时：" +
                    (int)ts.TotalHours + ":" +
                    ts.Minutes.ToString().PadLeft(2, '0') + ":" +
                    ts.Seconds.ToString().PadLeft(2, '0');
            }
            else
            {
                OverBG.gameObject.SetActive(false);
                TimeSpan ts = EndTime - newTime;
                TimeNum.text = "剩余时间：" +
                    (int)ts.TotalHours + ":" +
                    ts.Minutes.ToString().PadLeft(2, '0') + ":" +
                    ts.Seconds.ToString().PadLeft(2, '0');
            }
        }

        // Pinch zoom needs two touches with at least one moving. The first frame copies the
        // current distance into the last one so nothing jumps; afterwards the size falls by the
        // change in distance times frame time, e.g. fingers spreading 60 pixels in a 0.016 s frame
        // lower Scall by about 0.96, clamped to 7 to 20.
        if (Input.touchCount > 1 && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved))
        {
            Debug.Log(111111111);
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);
            DoubleTouchCurrDis = Vector2.Distance(touch1.position, touch2.position);
            if (!IsZoom)
            {
                DoubleTouchLastDis = DoubleTouchCurrDis;
                IsZoom = true;
            }   
            float deviationValue = DoubleTouchCurrDis - DoubleTouchLastDis;
            Scall -= deviationValue * Time.deltaTime;
            

            if (Scall >= 20)
            {
                Scall = 20;
            }
            if (Scall <= 7)
            {
                Scall = 7;
            }

            DoubleTouchLastDis = DoubleTouchCurrDis;
            camera.orthographicSize = Scall;
        }
        else if ((Input.touchCount == 1 || Application.platform == RuntimePlatform.WindowsEditor) && Input.GetMouseButton(0) && !IsZoom)
        {
            // Drag pan: the first frame stores the world point under the pointer. Later frames
            // move the camera by that point minus the current world point, which puts the stored
            // point back under the pointer unless clamped, so lastPosition can stay fixed; a jump
            // of 10 or more units is ignored.
            if (lastPosition == Vector3.zero)
            {
                lastPosition = camera.ScreenToWorldPoint(Input.mousePosition);

            }
            else
            {
                currentPosition = camera.ScreenToWorldPoint(Input.mousePosition);
                if (Vector3.Distance(lastPosition, currentPosition) < 10)
                {
                    camera.transform.position += (lastPosition - currentPosition);
                }
            }

            float cameraX = camera.transform.position.x;
            float cameraY = camera.transform.position.y;
            if (cameraX < 6 * camera.orthographicSize / 20)
            {
                cameraX = 6 * camera.orthographicSize / 20;
            }
            if (cameraY < 12 * camera.orthographicSize / 20)
            {
                cameraY = 12 * camera.orthographicSize / 20;
            }


            if (cameraX > Global_Data.Instance.col - 4 * (camera.orthographicSize / 20))
            {
                cameraX = Global_Data.Instance.col - 4 * (camera.orthographicSize / 20);
            }

            if (cameraY > Global_Data.Instance.row - 10 * (camera.orthographicSize / 20))
            {
                cameraY = Global_Data.Instance.row - 10 * (camera.orthographicSize / 20);
            }

            camera.transform.position = new Vector3(cameraX, cameraY, camera.transform.position.z);
        }
        else
        {
            // Any frame that is neither a pinch nor a pan clears the pan anchor and IsZoom; a
            // finger left after a pinch passes here once, so the pan that follows starts from a
            // fresh anchor.
            lastPosition = Vector3.zero;
            IsZoom = false;
        }

        //滑轮滑动
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            // Each wheel frame changes the size by 1 within 7 to 20; a negative axis lowers it and
            // a positive one raises it.
            Scall += -1;
            if (Scall >= 20)
            {
                Scall = 20;
            }
            if (Scall <= 7)
            {
                Scall = 7;
            }
            camera.orthographicSize = Scall;
        }
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            Scall += 1;
            if (Scall >= 20)
            {
                Scall = 20;
            }
            if (Scall <= 7)
            {
                Scall = 7;
            }
            camera.orthographicSize = Scall;
        }
    }

    private float DoubleTouchCurrDis = 0;//双指当前距离
    private float DoubleTouchLastDis = 0;//双指触碰最后的距离
    /// <summary>
    /// Target orthographic size, kept between 7 and 20 by every zoom path.
    /// </summary>
    private float Scall = 15f;
    private bool IsZoom = false;
    /// <summary>
    /// Last tapped cell, used by onWarMapTouch to skip re-highlighting.
    /// </summary>
    private Vector3Int cellPosition_Lase = Vector3Int.zero;
    private Vector3 lastPosition = Vector3.zero;
    private Vector3 currentPosition = Vector3.zero;


    private void onStarBtn()
    {
        // Only tiers 0 to 2 start a challenge; -1 shows a tip and -2 or -3 do nothing here.
        if (ThisAnswerType == -1)
        {
            UIFrameWork.UIManager.instance.ShowTips("您已挑战成功", 0, 0, 0, true);
            return;
        }
        if (ThisAnswerType >= 0) {
            // Each tier needs 1, 2 or 3 action points; short of that, the region panel closes and
            // the refill panel opens instead.
            if (ThisAnswerType == 0 && physical < 1)
            {
                BG2.gameObject.SetActive(false);
                BG3.gameObject.SetActive(true);
                return;
            }
            if (ThisAnswerType == 1 && physical < 2)
            {
                BG2.gameObject.SetActive(false);
                BG3.gameObject.SetActive(true);
                return;
            }
            if (ThisAnswerType == 2 && physical < 3)
            {
                BG2.gameObject.SetActive(false);
                BG3.gameObject.SetActive(true);
                return;
            }

            Dictionary<string, object> map = new Dictionary<string, object>();
            map.Add("mapId", Global_Data.Instance.mapId);
            map.Add("cellId", now_WB.WBD.i);
            // type sends the cost tier, not the game type.
            map.Add("type", ThisAnswerType);
            War_Service.challengeMapBattleCell(this, map, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData data = (JsonData)obj;
                    Debug.Log("-------------" + data.ToJson());
                    data = data["gameInfo"];

                    //盲狩
                    AnswerType answerType;
                    if (int.Parse(data["gameType"].ToString()) == 10)
                    {
                        answerType = AnswerType.SPECIAL_SIX;
                        //杀手
                    }
                    else if (int.Parse(data["gameType"].ToString()) == 13)
                    {
                        answerType = AnswerType.SPECIAL_KILLER;
                        //不等
                    }
                    else if (int.Parse(data["gameType"].ToString()) == 14)
                    {
                        answerType = AnswerType.SPECIAL_GREATERTHAN;
                    }
                    else if (int.Parse(data["gameType"].ToString()) == 37)
                    {
                        answerType = AnswerType.SPECIAL_CONTINUE_FOUR;
                    }
                    else if (int.Parse(data["gameType"].ToString()) == 38)
                    {
                        answerType = AnswerType.SPECIAL_CONTINUE_SIX;
                    }
                    else if (int.Parse(data["gameType"].ToString()) == 39)
                    {
                        answerType = AnswerType.SPECIAL_CONTINUE_NINE;
                    }
                    else if (int.Parse(data["gameType"].ToString()) >= 15)
                    {
                        answerType = (AnswerType)(int.Parse(data["gameType"].ToString()) + 1);
                    }
                    else
                    {
                        answerType = (AnswerType)(int.Parse(data["gameType"].ToString()) - 1);
                    }
                    // The returned puzzle replaces the record_Answer slot for its type, with data
                    // emptied and buttonIndex reset to "0" before the game panel opens.
                    Global_Data.Instance.record_Answer[(int)answerType].libraryId = data["libraryId"].ToString();
                    string sudokuAnswer = data["sudokuAnswer"].ToString();
                    string sudokuInfo = data["sudokuInfo"].ToString();
                    Global_Data.Instance.record_Answer[(int)answerType].sudokuAnswer = sudokuAnswer;
                    Global_Data.Instance.record_Answer[(int)answerType].sudokuInfo = sudokuInfo;
                    Global_Data.Instance.record_Answer[(int)answerType].level = int.Parse(data["level"].ToString());
                    Global_Data.Instance.record_Answer[(int)answerType].data = "";
                    Global_Data.Instance.record_Answer[(int)answerType].buttonIndex = "0";


                    // The panel follows the type: the listed SPECIAL_SIX and SPECIAL_FOUR family
                    // types share SixPanel and FourPanel, and the rest are matched one by one in
                    // default. A type with no match opens nothing and BG2 stays open. Every opened
                    // panel gets GAME_WAR_INFO with the type, its name, the region id and true.
                    switch (answerType)
                    {
                        case AnswerType.SPECIAL_SIX:
                        case AnswerType.SPECIAL_CONTINUE_SIX:
                        case AnswerType.SPECIAL_SIX_DIAGONAL:
                        case AnswerType.SPECIAL_SIX_KILLER:
                        case AnswerType.SPECIAL_SIX_PARITY:
                        case AnswerType.SPECIAL_SIX_GREATERTHAN:

                            BG2.SetActive(false);
                            UIFrameWork.UIManager.instance.ShowUI("SixPanel", "War_Panel");
                            EventCenter.Broadcast(eEventType.GAME_WAR_INFO, answerType, Global_Data.Instance.AnswerTypeNmae[(int)answerType], now_WB.WBD.i, true);
                            break;
                        case AnswerType.SPECIAL_FOUR:
                        case AnswerType.SPECIAL_CONTINUE_FOUR:
                        case AnswerType.SPECIAL_FOUR_DIAGONAL:
                        case AnswerType.SPECIAL_FOUR_KILLER:
                        case AnswerType.SPECIAL_FOUR_PARITY:
                        case AnswerType.SPECIAL_FOUR_GREATERTHAN:

                            BG2.SetActive(false);
                            UIFrameWork.UIManager.instance.ShowUI("FourPanel", "War_Panel");
                            EventCenter.Broadcast(eEventType.GAME_WAR_INFO, answerType, Global_Data.Instance.AnswerTypeNmae[(int)answerType], now_WB.WBD.i, true);
                            break;
                        default:
                            if (answerType == AnswerType.SPECIAL)
                            {
                                BG2.SetActive(false);
                                UIFrameWork.UIManager.instance.ShowUI("Answer_Panel", "War_Panel");
                                EventCenter.Broadcast(eEventType.GAME_WAR_INFO, answerType, Global_Data.Instance.AnswerTypeNmae[(int)answerType], now_WB.WBD.i, true);
                            }
                            else if (answerType == AnswerType.SPECIAL_CONTINUE_NINE)
                            {
                                BG2.SetActive(false);
                                UIFrameWork.UIManager.instance.ShowUI("ContinuePanel", "War_Panel");
                                EventCenter.Broadcast(eEventType.GAME_WAR_INFO, answerType, Global_Data.Instance.AnswerTypeNmae[(int)answerType], now_WB.WBD.i, true);
                            }
                            else if (answerType == AnswerType.SPECIAL_DIAGONAL)
                            {
                                BG2.SetActive(false);
                                UIFrameWork.UIManager.instance.ShowUI("DiagonalPanel", "War_Panel");
                                EventCenter.Broadcast(eEventType.GAME_WAR_INFO, answerType, Global_Data.Instance.AnswerTypeNmae[(int)answerType], now_WB.WBD.i, true);
                            }
                            else if (answerType == AnswerType.SPECIAL_KILLER)
                            {
                                BG2.SetActive(false);
                                UIFrameWork.UIManager.instance.ShowUI("KillerPanel", "War_Panel");
                                EventCenter.Broadcast(eEventType.GAME_WAR_INFO, answerType, Global_Data.Instance.AnswerTypeNmae[(int)answerType], now_WB.WBD.i, true);
                            }
                            else if (answerType == AnswerType.SPECIAL_PARITY)
                            {
                                BG2.SetActive(false);
                                UIFrameWork.UIManager.instance.ShowUI("ParityPanel", "War_Panel");
                                EventCenter.Broadcast(eEventType.GAME_WAR_INFO, answerType, Global_Data.Instance.AnswerTypeNmae[(int)answerType], now_WB.WBD.i, true);
                            }
                            else if (answerType == AnswerType.SPECIAL_GREATERTHAN)
                            {
                                BG2.SetActive(false);
                                UIFrameWork.UIManager.instance.ShowUI("GreaterthanPanel", "War_Panel");
                                EventCenter.Broadcast(eEventType.GAME_WAR_INFO, answerType, Global_Data.Instance.AnswerTypeNmae[(int)answerType], now_WB.WBD.i, true);
                            }

                            break;
                    }
                }
            });
        }
    }
    #endregion
}
