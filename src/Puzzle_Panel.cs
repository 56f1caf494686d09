/*
 * Runs a shared picture-puzzle map: it fetches the map list, the region data and the picture,
 * paints one tile per cell on a stack of tilemaps, and lets the player tap regions, start the
 * puzzle that unlocks a region, claim rewards, watch ads for action points and guess the picture.
 * Loading runs from GetMapId to GetPhoto and GetMapData side by side, each setting a finish or
 * failed flag, and then to InitKey, which waits on those flags. InitKey rebuilds the grid through
 * InitData and InitData2 when asked, then maps each region's cells and colors them with Contour.
 * War_Button_List is rebuilt in cell-id order because every later step indexes it by cell id.
 * Update runs the refresh cooldown, the activity clock, the loading animation and camera pan and
 * zoom, while onWarMapTouch turns a screen point into a cell, highlights its region and opens the
 * region's panel through onTouchAnswer.
 */
using DG.Tweening;
using LitJson;
using Soduko.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using static Global_Data;
/// <summary>
/// 拼图类
/// </summary>
public class Puzzle_Panel : BaseUI
{
    #region 变量*******************************************************************
    #region 地图交互
    //地图交互
    private Puzzle_Map_Touch WarMapTouch;
    //地图格子集合
    public List<Puzzle_Button> War_Button_List = new List<Puzzle_Button>();
    #endregion
    #region 网络数据
    /// <summary>
    /// Regions parsed from mapCellList by GetMapData and rebuilt on every successful reply; InitKey
    /// fills each region's WB_Id_List with the cell ids listed in its l string and points those
    /// cells' WBD back at the region.
    /// </summary>
    private List<War_Button_Data> War_Button_Data_List = new List<War_Button_Data>();
    /// <summary>
    /// Region ids (the i field) from userMapCellList; OnWarUpdate outlines these regions with the
    /// picture's colors and isNearCell tests neighbors against them.
    /// </summary>
    private List<string> War_My_Data_List = new List<string>();

    /// <summary>
    /// Region ids from userVisitCellList, refilled by GetMapData and OnWarUpdate.
    /// </summary>
    private List<string> War_My_Open_Data_List = new List<string>();

    /// <summary>
    /// Region ids from firstUserCellList, refilled by GetMapData and OnWarUpdate.
    /// </summary>
    private List<string> War_Frist_Data_List = new List<string>();

    /// <summary>
    /// Holds firstUserId from the last GetMapData reply and stays unchanged when a reply lacks that
    /// key.
    /// </summary>
    private string fristUserID = "";
    #endregion
    #region 加载界面
    //加载界面
    private GameObject LoadingBG;
    //加载动画
    private Transform Loading_Ani;
    //判断加载状态
    private bool isLoading = false;
    #endregion
    #region 游戏规则
    //游戏规则
    private GameObject BG;
    #endregion
    #region 问题界面
    //问题界面
    private GameObject BG2;
    //问题类型
    private Text Answer_Type;
    //问题来源（玩家名）
    private Text Answer_Who;
    //挑战按钮
    private Button StarBtn;
    /// <summary>
    /// Shows the action-point cost of a challenge; onTouchAnswer sets it to 1 point only when it
    /// takes the StarBtn branch and hides its parent otherwise.
    /// </summary>
    private Text WillUse;
    /// <summary>
    /// Hidden on every tap by onTouchAnswer.
    /// </summary>
    private Text ExceedNum;
    //领取赠送
    private Button GiftBtn;
    /// <summary>
    /// Shown instead of GiftBtn when the region's reward has already been claimed; pressing it only
    /// shows a tip.
    /// </summary>
    private Button exGiftBtn;


    /// <summary>
    /// Shown when the server reports isFighted as 1 for a cell with no owner name; pressing it only
    /// shows a tip.
    /// </summary>
    private Button LoseBtn;


    /// <summary>
    /// Hidden on every tap by onTouchAnswer; its listener only shows a tip.
    /// </summary>
    private Button ZhanBtn;
    #endregion
    #region 获取体力界面
    //获取体力界面
    private GameObject BG3;
    /// <summary>
    /// Plays a rewarded ad with ADType 1, after which onADClose asks the server to restore action
    /// points.
    /// </summary>
    private Button ADBtn;
    /// <summary>
    /// Made visible by onStarBtn only on non-iPhone builds where both ADManager flags hold;
    /// completion of the task is handled in onDownloadActivated.
    /// </summary>
    private Button DownloadBtn;
    #endregion
    #region 地图界面数据
    //地图界面数据
    //玩家能量值
    private Text Power;
    //贡献度
    private Text WinNum;
    //剩余时间
    private Text TimeNum;
    //更新按钮
    private Button UpdateBtn;
    //更新按钮文本
    private Text UpdateBtnText;

    /// <summary>
    /// Opens the guess panel; its listener picks which submit buttons and toggle states show, from
    /// OverTipsNum and useranswer.
    /// </summary>
    private Button GuessBtn;

    /// <summary>
    /// The guess panel itself; clicking its own surface hides it.
    /// </summary>
    private Button Guess;

    /// <summary>
    /// The four answer options; the selected index plus one (1 to 4) is what the server receives,
    /// and GetMapId writes question1 to question4 into their labels.
    /// </summary>
    private Toggle[] GuessToggle = new Toggle[4];

    /// <summary>
    /// Free submit that sends isAd 0; after a success it is swapped for GuessYesAD.
    /// </summary>
    private Button GuessYes;

    /// <summary>
    /// Submits after a rewarded ad: it sets ADType 2 so onADClose sends the answer with isAd 1.
    /// </summary>
    private Button GuessYesAD;

    /// <summary>
    /// The player's saved choice as "1" to "4", or empty when none; GuessBtn parses it back into a
    /// toggle index, so "3" selects toggle 2.
    /// </summary>
    private string useranswer = "";

    /// <summary>
    /// Shows the map's completion percent taken from mapUserFinishRate.
    /// </summary>
    private Text OverTips;

    /// <summary>
    /// Shown only when completion is above 50, the case where neither submit button is offered.
    /// </summary>
    private Text Cannot;

    /// <summary>
    /// Completion percent from mapUserFinishRate, 0 when the key is missing; GuessBtn compares it
    /// with 20 and 50.
    /// </summary>
    private int OverTipsNum;
    #endregion

    #region 地图动态更新数据
    /// <summary>
    /// The scene's PuzzleGrid, shown and hidden together with this panel in OnEnable and OnDisable.
    /// </summary>
    private Grid MyGrid;
    // 地图数据
    private Tilemap[] tilemap = new Tilemap[5];
    /// <summary>
    /// Highlight layers for the tapped region, in the same left, top, right, bottom order as
    /// tilemap[1] to tilemap[4]; onWarMapTouch writes tilemap_HeightLIne[j] wherever tilemap[j+1]
    /// shows a border.
    /// </summary>
    private Tilemap[] tilemap_HeightLIne = new Tilemap[4];
    /// <summary>
    /// Sprites loaded from WarMap/0 to WarMap/4: index 0 fills cells, 1 to 4 draw the four edges
    /// and are reused for the highlight layers.
    /// </summary>
    private Sprite[] tmp = new Sprite[5];
    /// <summary>
    /// Tenth child of PuzzleGrid, covered over every cell by InitData2 and emptied region by region
    /// in Contour.
    /// </summary>
    private Tilemap qimap;
    /// <summary>
    /// Loaded by InitData2 from WarMap/qi.
    /// </summary>
    private Sprite qi_sprite;
    /// <summary>
    /// Placeholder white; Awake replaces all three colors from Color_Table before any tile is
    /// drawn.
    /// </summary>
    private Color PuzzleNormalColor = Color.white;
    private Color PuzzleLineNormalColor = Color.white;
    private Color PuzzleLineHeightColor = Color.white;
    #endregion

    #region 结束界面
    /// <summary>
    /// Opens Book_Panel and broadcasts ON_UPDATE naming that panel and this one.
    /// </summary>
    private Button Book;
    #endregion


    #region 摄像机与地图信息
    /// <summary>
    /// Found by name as UICamera in InitData, so it stays unset until the first full load; Update
    /// pans and zooms it and onWarMapTouch converts touches through it.
    /// </summary>
    public Camera camera;
    /// <summary>
    /// The title's name text doubles as a button that opens the map list; it is ignored while a
    /// load runs.
    /// </summary>
    private Button mapListBtn;
    //开始时间
    private DateTime StarTime = System.DateTime.Now;
    //结束时间
    private DateTime EndTime = System.DateTime.Now;
    //是否是第一次进入游戏加载；
    private bool isFrist = false;

    /// <summary>
    /// Picture fetched by GetPhoto; InitData2 copies its pixels into SP_Color.
    /// </summary>
    private Texture2D PixelPhoth;

    /// <summary>
    /// Pixel colors of PixelPhoth; Contour paints cell id n with SP_Color[Length - 1 - n], and
    /// cells whose id reaches Length keep the plain color.
    /// </summary>
    private Color[] SP_Color;
    #endregion

    #region 红点
    /// <summary>
    /// Red dot on the ranking button, shown by Update while the map is finished and its reward is
    /// unclaimed.
    /// </summary>
    private GameObject redball;
    #endregion

    #region 结束提示
    /// <summary>
    /// Covers the map before the activity starts or after it ends; Update toggles it, and the
    /// refresh and guess buttons refuse to act while it shows.
    /// </summary>
    private GameObject OverBG;

    private Text overTimeName;

    /// <summary>
    /// Active only in the not-started case, which is how the refresh and guess buttons choose
    /// between their two messages.
    /// </summary>
    private Text overTimeNum;
    #endregion
    #region 游戏类型
    private int ADType = 0;//0为解锁奖励，1为行动力 2为答案
    #endregion

    //解析格子数据完成
    private bool GetMapDataFinish;
    //获取图片数据完成
    private bool GetMapPhotoFinish;
    /// <summary>
    /// Set when the list request, the cell request or the picture download fails, and checked by
    /// InitKey on each frame to abandon the load.
    /// </summary>
    private bool GetMapDataFailed;

    /// <summary>
    /// Button last tapped; onADClose and onStarBtn send its region id (now_WB.WBD.i) to the server.
    /// </summary>
    public Puzzle_Button now_WB;
    /// <summary>
    /// 当前格子答案类型
    /// </summary>
    public int ThisAnswerType = -1;
    /// <summary>
    /// Local copy of the server's action points, compared with challenge costs in onStarBtn and
    /// used to show how many points a recovery added.
    /// </summary>
    private int physical = 0;

    /// <summary>
    /// True from the first pinch frame until every touch and the mouse button are released, which
    /// keeps drag panning off after a pinch.
    /// </summary>
    private bool IsZoom = false;
    /// <summary>
    /// Orthographic size the input code drives, clamped to 7 through 90; smaller values zoom in.
    /// </summary>
    private float Scall = 15;
    private float DoubleTouchCurrDis;
    private float DoubleTouchLastDis;


    /// <summary>
    /// Cell hit by the previous tap, compared with the new cell so highlights change only when the
    /// tapped cell changes.
    /// </summary>
    private Vector3Int cellPosition_Lase = Vector3Int.zero;

    /// <summary>
    /// World point grabbed when a drag starts; Vector3.zero means no drag is running.
    /// </summary>
    private Vector3 a = Vector3.zero;
    /// <summary>
    /// World point under the pointer on the current drag frame.
    /// </summary>
    private Vector3 b = Vector3.zero;
    private float preX;
    private float preY;
    #endregion

    #region Unity帧函数****************************************************************
    /// <summary>
    /// Builds the grid after InitData has found or cleared the layers: it creates one Puzzle_Button
    /// per cell, fills every layer with tiles, centers the camera and resets zoom. Cells are
    /// numbered row by row from the top-left as id = i * col + y and sit at tile (y, row - 1 - i);
    /// with 10 columns and 8 rows, id 23 lies at (3, 5). Because War_Button_List was emptied and is
    /// filled in this order, its index equals the cell id.
    /// </summary>
    void InitData2()
    {

        // GetPixels reads the whole picture into one array, so PixelPhoth must already be loaded,
        // which InitKey waits for.
        SP_Color = PixelPhoth.GetPixels();
        Debug.Log("颜色长度" + SP_Color.Length);
        // Border lines start fully transparent; Contour later sets the normal line color only on
        // region edges.
        Color PuzzleLineNormalColor_Norm = PuzzleLineNormalColor;
        PuzzleLineNormalColor_Norm.a = 0;
        // One Tile instance is reused for every SetTile call here, with its sprite and color
        // changed before each call.
        Tile tile = ScriptableObject.CreateInstance<Tile>();
        // Layer 0 holds the filled cells and layers 1 to 4 the edge lines, each drawn with its own
        // sprite tmp[j].
        for (var j = 0; j < 5; j++)
        {
            for (var i = 0; i < Global_Data.Instance.row_Puzzle; i++)
            {
                for (var y = 0; y < Global_Data.Instance.col_Puzzle; y++)
                {
                    tile.sprite = tmp[j];
                    Vector3Int vi = new Vector3Int(y, Global_Data.Instance.row_Puzzle - 1 - i, 0);
                    if (j == 0)
                    {
                        tile.color = PuzzleNormalColor;
                        // Buttons are made only on the first layer pass, so each cell gets exactly
                        // one.
                        Puzzle_Button wb = new Puzzle_Button();
                        wb.v3i = vi;
                        wb.id = i * Global_Data.Instance.col_Puzzle + y;
                        wb.WP = this;
                        War_Button_List.Add(wb);
                    }
                    else
                    {
                        tile.color = PuzzleLineNormalColor_Norm;
                    }
                    // The color set here is only the starting color; Contour later overrides it
                    // per cell after clearing the tile's flags.
                    tilemap[j].SetTile(vi, tile);
                }

            }
            Debug.Log(tilemap[j].localBounds.size);
        }
        // The highlight layers get sprite-less tiles; onWarMapTouch later swaps in tiles with an
        // edge sprite where a border should glow.
        tile.sprite = null;
        //彩色线条
        for (var j = 0; j < 4; j++)
        {
            for (var i = 0; i < Global_Data.Instance.row_Puzzle; i++)
            {
                for (var y = 0; y < Global_Data.Instance.col_Puzzle; y++)
                {
                    Vector3Int vi = new Vector3Int(y, Global_Data.Instance.row_Puzzle - 1 - i, 0);
                    tile.color = PuzzleLineHeightColor;
                    tilemap_HeightLIne[j].SetTile(vi, tile);
                }

            }
        }
        // Centers the camera on the cell layer's bounds at z -10; bounds of 60 by 40 put it at
        // (30, 20, -10).
        camera.transform.position = new Vector3(tilemap[0].localBounds.size.x / 2, tilemap[0].localBounds.size.y / 2, -10);
        camera.orthographicSize = 15;
        Scall = 15;
        tile.sprite = null;
        qi_sprite = Resources.Load<Sprite>("WarMap/qi");
        for (var i = 0; i < Global_Data.Instance.row_Puzzle; i++)
        {
            for (var y = 0; y < Global_Data.Instance.col_Puzzle; y++)
            {
                Vector3Int vi = new Vector3Int(y, Global_Data.Instance.row_Puzzle - 1 - i, 0);
                // Tilemap.color tints the whole layer, so this assignment is repeated per cell but
                // acts on all of them.
                qimap.color = Color.white;
                // Covers every cell on the qimap layer; Contour removes these tiles region by
                // region.
                qimap.SetTile(vi, tile);
            }

        }
    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    void InitData()
    {

        // The first full load finds the layers by child index under PuzzleGrid and loads their
        // sprites; later loads only clear the layers and reuse what was found.
        if (!isFrist)
        {
            for (var i = 0; i < 5; i++)
            {
                // Children 0 to 4 of PuzzleGrid are the cell layer and the left, top, right and
                // bottom line layers, the order Contour and onWarMapTouch rely on.
                tilemap[i] = GameObject.Find("PuzzleGrid").transform.GetChild(i).GetComponent<Tilemap>();
                tmp[i] = Resources.Load<Sprite>("WarMap/" + i);

            }
            camera = GameObject.Find("UICamera").GetComponent<Camera>();
            Debug.Log(camera == null);
            //彩色线条
            for (var i = 0; i < 4; i++)
            {
                // Children 5 to 8 are the highlight layers.
                tilemap_HeightLIne[i] = GameObject.Find("PuzzleGrid").transform.GetChild(5 + i).GetComponent<Tilemap>();
            }
            qimap = GameObject.Find("PuzzleGrid").transform.GetChild(9).GetComponent<Tilemap>();
            isFrist = true;
        }
        else
        {
            Debug.Log("删除地图！！！！");
            for (var j = 0; j < 5; j++)
            {
                tilemap[j].ClearAllTiles();
            }
            for (var i = 0; i < 4; i++)
            {
                tilemap_HeightLIne[i].ClearAllTiles();
            }
            qimap.ClearAllTiles();
        }
        // Emptied on every call so InitData2 can rebuild the list with its index equal to the cell
        // id.
        War_Button_List.Clear();
    }
    /// <summary>
    /// Finds every control by path under this panel, wires the buttons and subscribes to
    /// ON_PUZZLE_UPDATE; it loads no map data itself.
    /// </summary>
    public void Awake()
    {
        // Registers this panel with the UI framework as a normal, lucent form.
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        // Adds the touch handler to the War_Map_Touch child at runtime and gives it this panel.
        WarMapTouch = UnityHelper.Find(transform, "War_Map_Touch").gameObject.AddComponent<Puzzle_Map_Touch>();
        WarMapTouch.WP = this;
        // Found by name in the scene, not under this panel.
        MyGrid = GameObject.Find("PuzzleGrid").GetComponent<Grid>();
        //地图格子普通色
        PuzzleNormalColor = Color_Table.GetColor("#E2E8F8");
        //地图线条普通色
        PuzzleLineNormalColor = Color_Table.GetColor("#BC9131");
        //地图线条高亮色
        PuzzleLineHeightColor = Color_Table.GetColor("#FF6A00");
        //加载界面
        LoadingBG = UnityHelper.Find(transform, "LoadingBG").gameObject;
        // The first child of the loading background is the icon that Update circles and InitKey
        // enlarges and fades.
        Loading_Ani = LoadingBG.transform.GetChild(0);
        //游戏规则
        BG = UnityHelper.Find(transform, "BG").gameObject;
        // Clicking the rules overlay anywhere closes it.
        BG.transform.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            BG.SetActive(false);
        });
        //问题界面
        BG2 = UnityHelper.Find(transform, "BG2").gameObject;
        BG2.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            BG2.SetActive(false);
        });
        Answer_Type = UnityHelper.Find(transform, "BG2/kuang/Type/Text").GetComponent<Text>();
        Answer_Who = UnityHelper.Find(transform, "BG2/kuang/Who/Text").GetComponent<Text>();
        // Shown only by onTouchAnswer when a cell has no owner name and isFighted is not 1; its
        // handler is onStarBtn.
        StarBtn = UnityHelper.Find(transform, "BG2/kuang/all_button/Btn0").GetComponent<Button>();


        StarBtn.onClick.AddListener(onStarBtn);
        WillUse = UnityHelper.Find(transform, "BG2/kuang/WillUse").GetChild(0).GetComponent<Text>();
        ExceedNum = UnityHelper.Find(transform, "BG2/kuang/ExceedNum").GetComponent<Text>();
        ZhanBtn = UnityHelper.Find(transform, "BG2/kuang/all_button/Btn3").GetComponent<Button>();
        ZhanBtn.onClick.AddListener(delegate ()
        {
            UIManager.instance.ShowTips("已占领！");
        });
        // Claims a finished region's reward after a rewarded ad, setting ADType 0 so onADClose
        // sends the reward request.
        GiftBtn = UnityHelper.Find(transform, "BG2/kuang/all_button/Btn1").GetComponent<Button>();
        GiftBtn.onClick.AddListener(delegate ()
        {
            ADType = 0;
            // In the Windows editor no ad plays and the success path runs at once.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
                return;
            }
            TalkingdataManager.Instance.Event("WarGame_gift");
            // On non-iPhone builds with isShanhu set, the ad goes through the current Android
            // activity's onAD method, given this GameObject's name and 0; this branch does not
            // call onADClose here.
            if ((ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer))
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", this.name, 0);
            }
            else
            {
                // Otherwise ADManager plays the ad and reports success or failure, which routes to
                // onADClose or onADFailed.
                ADManager.Instance.Play((succ) =>
                {
                    //播放成功
                    if (succ)
                    {
                        onADClose("");

                    }
                    //播放失败
                    else
                    {
                        onADFailed("");
                    }
                });
            }
        });
        exGiftBtn = UnityHelper.Find(transform, "BG2/kuang/all_button/Btn4").GetComponent<Button>();
        exGiftBtn.onClick.AddListener(delegate ()
        {
            UIManager.instance.ShowTips("宝箱奖励已领取");
        });
        LoseBtn = UnityHelper.Find(transform, "BG2/kuang/all_button/Btn2").GetComponent<Button>();
        LoseBtn.onClick.AddListener(delegate ()
        {
            UIManager.instance.ShowTips("您已在此区域挑战过，但失败了");
        });

        //返回按钮
        RigisterBtnOnClick("Titel/RetBtn", (go) => OnClose());
        //榜单按钮
        RigisterBtnOnClick("Titel/Bang", (go) => Bang());
        //攻略按钮
        RigisterBtnOnClick("Titel/Help", (go) => Help());
        // The red dot is the second child of the ranking button.
        redball = UnityHelper.Find(transform, "Titel/Bang").GetChild(1).gameObject;
        //获取玩家体力
        Power = UnityHelper.Find(transform, "Bar/Bar/Power").GetComponent<Text>();
        //获取胜场
        WinNum = UnityHelper.Find(transform, "Bar/Bar/Win").GetComponent<Text>();
        //获取剩余时间
        TimeNum = UnityHelper.Find(transform, "Bar/Bar/Time").GetComponent<Text>();
        //获取更新按钮
        UpdateBtn = UnityHelper.Find(transform, "Bar/Bar/UpdateBtn").GetComponent<Button>();
        // Reloads the current map, at most once per cooldown period.
        UpdateBtn.onClick.AddListener(delegate ()
        {
            // While the overlay shows, overTimeNum is active only before the start, so its state
            // picks the message.
            if (OverBG.activeSelf)
            {
                if (overTimeNum.gameObject.activeSelf)
                {
                    UIManager.instance.ShowTips("活动尚未开始");
                }
                else
                {
                    UIManager.instance.ShowTips("活动已结束");
                }
                return;
            }
            // The cooldown counts down in Update and rests at 0 when expired; InitKey is started
            // without true, so the grid is kept and only the camera is reset.
            if (Global_Data.Instance.WarTimeUpdateIndex_Puzzle <= 0)
            {
                LoadingBG.gameObject.SetActive(true);
                LoadingBG.GetComponent<Image>().fillAmount = 1;
                Loading_Ani.localScale = new Vector3(1, 1, 1);
                Color color = Loading_Ani.GetComponent<Image>().color;
                color.a = 1;
                Loading_Ani.GetComponent<Image>().color = color;
                isLoading = true;
                // Restarts the 30-second cooldown that Update shows on the button; 12.7 seconds
                // left reads 12秒.
                Global_Data.Instance.WarTimeUpdateIndex_Puzzle = 30f;
                GetMapId();
                StartCoroutine(InitKey());
            }
            else
            {
                UIManager.instance.ShowTips("刷新频繁，请稍后");
            }
        });
        // The label under the button's first child's first child, where Update writes the
        // countdown or 刷新.
        UpdateBtnText = UpdateBtn.transform.GetChild(0).GetChild(0).GetComponent<Text>();


        Guess = UnityHelper.Find(transform, "Guess").GetComponent<Button>();
        Guess.onClick.AddListener(delegate ()
        {
            Guess.gameObject.SetActive(false);
        });
        for (var i = 0; i < 4; i++)
        {
            // The toggles are the four children of the panel's second child's second child.
            GuessToggle[i] = Guess.transform.GetChild(1).GetChild(1).GetChild(i).GetComponent<Toggle>();
        }
        GuessYes = UnityHelper.Find(transform, "GuessYes").GetComponent<Button>();
        GuessYes.onClick.AddListener(delegate ()
        {
            //提交答案
            int answer_index = 0;
            // Takes the last toggle that is on; with none on the index stays 0, so answer 1 is
            // sent.
            for (var i = 0; i < 4; i++)
            {
                if (GuessToggle[i].isOn)
                {
                    answer_index = i;
                }
            }

            Dictionary<string, object> myMap = new Dictionary<string, object>();
            myMap.Add("mapId", Global_Data.Instance.mapId_Puzzle);
            myMap.Add("answer", answer_index + 1);
            myMap.Add("isAd", 0);
            // Free submission with isAd 0; the answer is stored locally only after the server
            // accepts it.
            War_Service.puzzlecooperateSelectMapBattleAnswer(this, myMap, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData json = (JsonData)obj;
                    useranswer = answer_index + 1 + "";
                    Debug.Log("-------------" + json.ToJson());
                    UIManager.instance.ShowTips("答案已提交！");
                    GuessYes.gameObject.SetActive(false);
                    // After a free submission the answer can only be sent again through the ad
                    // button.
                    GuessYesAD.gameObject.SetActive(true);
                }
                else
                {
                    UIManager.instance.ShowTips("提交失败，可能完成度已超过50%");
                }
            });
        });
        // Sends the same request as the free submit, but from onADClose after an ad, using ADType
        // 2.
        GuessYesAD = UnityHelper.Find(transform, "GuessYesAD").GetComponent<Button>();
        GuessYesAD.onClick.AddListener(delegate ()
        {
            ADType = 2;

            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
                return;
            }
            TalkingdataManager.Instance.Event("WarGame_gift");
            if ((ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer))
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", this.name, 0);
            }
            else
            {
                ADManager.Instance.Play((succ) =>
                {
                    //播放成功
                    if (succ)
                    {
                        onADClose("");

                    }
                    //播放失败
                    else
                    {
                        onADFailed("");
                    }
                });
            }
        });
        OverTips = UnityHelper.Find(transform, "Over").GetComponent<Text>();
        Cannot = UnityHelper.Find(transform, "Cannot").GetComponent<Text>();
        GuessBtn = UnityHelper.Find(transform, "Bar/Bar/GuessBtn").GetComponent<Button>();
        // Chooses the guess panel's state from the completion percent: up to 20 a free submit is
        // possible while no answer is saved, from 21 to 50 only the ad submit shows, and above 50
        // nothing can be sent.
        GuessBtn.onClick.AddListener(delegate ()
        {
            // Same overlay check as the refresh button.
            if (OverBG.activeSelf)
            {
                if (overTimeNum.gameObject.activeSelf)
                {
                    UIManager.instance.ShowTips("活动尚未开始");
                }
                else
                {
                    UIManager.instance.ShowTips("活动已结束");
                }
                return;
            }
            //提交猜测
            Guess.gameObject.SetActive(true);
            // With completion 15 and no saved answer the toggles are cleared and the free submit
            // shows; with an answer saved its toggle is checked and only the ad submit shows.
            if (OverTipsNum <= 20)
            {
                if (string.IsNullOrEmpty(useranswer))
                {

                    GuessYes.gameObject.SetActive(true);
                    GuessYesAD.gameObject.SetActive(false);
                    for (var i = 0; i < 4; i++)
                    {
                        GuessToggle[i].isOn = false;
                    }
                }
                else
                {
                    // useranswer holds 1 to 4, so subtracting 1 gives the toggle index.
                    int answer = int.Parse(useranswer) - 1;
                    for (var i = 0; i < 4; i++)
                    {
                        if (i == answer)
                        {
                            GuessToggle[i].isOn = true;
                        }
                        else
                        {
                            GuessToggle[i].isOn = false;
                        }
                    }
                    GuessYes.gameObject.SetActive(false);
                    GuessYesAD.gameObject.SetActive(true);
                }
                Cannot.gameObject.SetActive(false);
            }
            else if (OverTipsNum <= 50)
            {
                if (string.IsNullOrEmpty(useranswer))
                {
                    for (var i = 0; i < 4; i++)
                    {
                        GuessToggle[i].isOn = false;
                    }
                }
                else
                {
                    int answer = int.Parse(useranswer) - 1;
                    for (var i = 0; i < 4; i++)
                    {
                        if (i == answer)
                        {
                            GuessToggle[i].isOn = true;
                        }
                        else
                        {
                            GuessToggle[i].isOn = false;
                        }
                    }
                }
                // Between 21 and 50 the ad submit shows whether or not an answer was saved.
                GuessYes.gameObject.SetActive(false);
                GuessYesAD.gameObject.SetActive(true);
                Cannot.gameObject.SetActive(false);
            }
            else
            {
                if (string.IsNullOrEmpty(useranswer))
                {
                    for (var i = 0; i < 4; i++)
                    {
                        GuessToggle[i].isOn = false;
                    }
                }
                else
                {
                    int answer = int.Parse(useranswer) - 1;
                    for (var i = 0; i < 4; i++)
                    {
                        if (i == answer)
                        {
                            GuessToggle[i].isOn = true;
                        }
                        else
                        {
                            GuessToggle[i].isOn = false;
                        }
                    }
                }
                GuessYes.gameObject.SetActive(false);
                GuessYesAD.gameObject.SetActive(false);
                // Above 50 both submits hide and the Cannot text shows; the toggles still reflect
                // any saved answer.
                Cannot.gameObject.SetActive(true);
            }
        });
        //获取体力界面
        BG3 = UnityHelper.Find(transform, "BG3").gameObject;
        // The first child of the action point overlay closes it.
        BG3.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            BG3.SetActive(false);
        });
        ADBtn = UnityHelper.Find(transform, "BG3/kuang/AllButton/Btn0").GetComponent<Button>();
        ADBtn.onClick.AddListener(delegate ()
        {
            ADType = 1;

            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onADClose("");
                return;
            }
            TalkingdataManager.Instance.Event("WarGame_physical");
            if ((ADManager.Instance.isShanhu && Application.platform != RuntimePlatform.IPhonePlayer))
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onAD", this.name, 0);
            }
            else
            {
                ADManager.Instance.Play((succ) =>
                {
                    //播放成功
                    if (succ)
                    {
                        onADClose("");

                    }
                    //播放失败
                    else
                    {
                        onADFailed("");
                    }
                });
            }
        });
        DownloadBtn = UnityHelper.Find(transform, "BG3/kuang/AllButton/Btn1").GetComponent<Button>();
        DownloadBtn.onClick.AddListener(delegate ()
        {
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                onDownloadActivated("");
                return;
            }
            TalkingdataManager.Instance.Event("PuzzleGameDownload_physical");
            // The download offer acts only on non-iPhone builds with both isShanhu and
            // isAddDownloadTask set; it calls the activity's onDownload with this name and false
            // and does nothing more here.
            if ((Application.platform != RuntimePlatform.IPhonePlayer && ADManager.Instance.isShanhu && ADManager.Instance.isAddDownloadTask))
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onDownload", this.name, false);
            }
        });
        OverBG = UnityHelper.Find(transform, "OverBG").gameObject;
        overTimeName = UnityHelper.Find(transform, "OverBG/OverName").GetComponent<Text>();
        overTimeNum = UnityHelper.Find(transform, "OverBG/OverTime").GetComponent<Text>();

        mapListBtn = UnityHelper.Find(transform, "Titel/Name").GetComponent<Button>();
        mapListBtn.onClick.AddListener(delegate ()
        {
            // The map list does not open while a load runs, so the map cannot change mid-load.
            if (isLoading)
            {
                return;
            }
            // Opens the list panel with this panel's type name as its source and broadcasts
            // ON_WARMAPLIST_UPDATE with 1.
            UIManager.instance.ShowUI("WarMapList_Panel", this.GetType().ToString());
            EventCenter.Broadcast(eEventType.ON_WARMAPLIST_UPDATE, 1);
        });

        Book = UnityHelper.Find(transform, "Titel/Book").GetComponent<Button>();
        Book.onClick.AddListener(delegate ()
        {
            UIManager.instance.ShowUI("Book_Panel", this.GetType().ToString());
            EventCenter.Broadcast(eEventType.ON_UPDATE, "Book_Panel", this.GetType().ToString());
        });
        //地图数据监听
        EventCenter.AddListener<string, string>(eEventType.ON_PUZZLE_UPDATE, OnWarUpdate);

    }


    /// <summary>
    /// 更新界面信息地图信息
    /// </summary>
    /// <param name="Index"></param>
    private void OnWarMapUpdate(int Index)
    {
        // Choosing the map already shown does nothing; any other index reloads from the map list
        // and rebuilds the grid.
        if (Index == Global_Data.Instance.mapListIndex_Puzzle)
        {
            return;
        }
        // Resets the loading cover to full and the icon to normal scale and opacity, because
        // InitKey's closing tweens leave them drained, enlarged and faded.
        LoadingBG.gameObject.SetActive(true);
        LoadingBG.GetComponent<Image>().fillAmount = 1;
        Loading_Ani.localScale = new Vector3(1, 1, 1);
        Color color1 = Loading_Ani.GetComponent<Image>().color;
        color1.a = 1;
        Loading_Ani.GetComponent<Image>().color = color1;
        isLoading = true;
        // Stored before GetMapId reads it to pick the entry from the list.
        Global_Data.Instance.mapListIndex_Puzzle = Index;
        // isChange forces a new list request even though a map id is already stored.
        GetMapId(true);
        StartCoroutine(InitKey(true));
    }
    /// <summary>
    /// 更新界面信息地图信息
    /// </summary>
    /// <param name="pageName"></param>
    /// <param name="comePageName"></param>
    private void OnWarUpdate(string pageName, string comePageName)
    {
        // Only events addressed to this panel's type name are handled.
        if (pageName == this.GetType().ToString())
        {
            //主地图到城市房间地图
            if (comePageName == "Main_Panel")
            {
                // An empty button list means the grid was never built: load fully, reusing a
                // stored map id if there is one, and build the grid.
                if (War_Button_List.Count == 0)
                {
                    LoadingBG.gameObject.SetActive(true);
                    LoadingBG.GetComponent<Image>().fillAmount = 1;
                    Loading_Ani.localScale = new Vector3(1, 1, 1);
                    Color color1 = Loading_Ani.GetComponent<Image>().color;
                    color1.a = 1;
                    Loading_Ani.GetComponent<Image>().color = color1;
                    isLoading = true;
                    GetMapId();
                    StartCoroutine(InitKey(true));
                }
                else if (Global_Data.Instance.WarTimeUpdateIndex_Puzzle <= 0)
                {
                    LoadingBG.gameObject.SetActive(true);
                    LoadingBG.GetComponent<Image>().fillAmount = 1;
                    Loading_Ani.localScale = new Vector3(1, 1, 1);
                    Color color1 = Loading_Ani.GetComponent<Image>().color;
                    color1.a = 1;
                    Loading_Ani.GetComponent<Image>().color = color1;
                    isLoading = true;
                    // Otherwise reload only when the refresh cooldown has run out, keeping the
                    // grid; while the cooldown runs nothing is fetched.
                    Global_Data.Instance.WarTimeUpdateIndex_Puzzle = 30f;
                    GetMapId();
                    StartCoroutine(InitKey());
                }

            }
            else
            {
                // Coming back from any other page fetches only the player's state, with no map
                // info or cell layout, so the grid and region data stay as they are.
                Dictionary<string, object> myMap = new Dictionary<string, object>();
                myMap.Add("mapId", Global_Data.Instance.mapId_Puzzle);
                myMap.Add("hasUserCellInfo", 1);
                myMap.Add("hasUserMapInfo", 1);
                myMap.Add("hasUserVisitCellInfo", 1);
                myMap.Add("hasFirstUserId", 1);
                War_Service.puzzlecooperateGetMapBattleInfo(this, myMap, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData json = (JsonData)obj;
                        Debug.Log("-------------" + json.ToJson());
                        //获取用户信息
                        if (CommonUtil.hasKey(json, "userMapCellList"))
                        {
                            // Each list is replaced only when its key is present, unlike
                            // GetMapData, which clears them first.
                            War_My_Data_List.Clear();
                            for (int i = 0; i < json["userMapCellList"].Count; i++)
                            {
                                War_My_Data_List.Add(json["userMapCellList"][i]["i"] + "");
                            }
                        }
                        if (CommonUtil.hasKey(json, "userVisitCellList"))
                        {
                            War_My_Open_Data_List.Clear();
                            for (int i = 0; i < json["userVisitCellList"].Count; i++)
                            {
                                War_My_Open_Data_List.Add(json["userVisitCellList"][i]["i"] + "");
                            }
                        }
                        if (CommonUtil.hasKey(json, "firstUserCellList"))
                        {
                            War_Frist_Data_List.Clear();
                            for (int i = 0; i < json["firstUserCellList"].Count; i++)
                            {
                                War_Frist_Data_List.Add(json["firstUserCellList"][i]["i"] + "");
                            }
                        }
                        // Paints each region the player holds with the picture's colors, so a
                        // region just won shows its part of the picture without a full reload.
                        int index = 0;
                        while (index < War_My_Data_List.Count)
                        {
                            // Matches by region id against the regions from the last full
                            // GetMapData.
                            War_Button_Data Data = War_Button_Data_List.Find(a => a.i == War_My_Data_List[index]);
                            Contour(Data.WB_Id_List, true);
                            index++;
                        }
                        if (CommonUtil.hasKey(json, "userMapInfo"))
                        {
                            if (CommonUtil.hasKey(json["userMapInfo"], "physical"))
                            {
                                Power.text = "行动力：" + json["userMapInfo"]["physical"];
                                // Kept as a number so challenge costs and recovery gains can be
                                // computed.
                                physical = int.Parse(json["userMapInfo"]["physical"] + "");
                            }
                            if (CommonUtil.hasKey(json["userMapInfo"], "cellNum"))
                            {
                                WinNum.text = "贡献度：" + json["userMapInfo"]["cellNum"] + "格";
                            }
                            else
                            {
                                WinNum.text = "贡献度：0格";
                            }
                            if (CommonUtil.hasKey(json["userMapInfo"], "isGetReward"))
                            {
                                // Read by Update to decide the red dot.
                                Global_Data.Instance.isWarGameGift_Puzzle = int.Parse(json["userMapInfo"]["isGetReward"] + "");
                            }
                            else
                            {
                                Global_Data.Instance.isWarGameGift_Puzzle = 0;
                            }
                        }
                    }
                });
            }
        }
    }
    /// <summary>
    /// 关闭回调
    /// </summary>
    /// <param name="transactionId"></param>
    void onADClose(string transactionId)
    {
        // Runs after a rewarded ad succeeds, or at once in the editor; ADType, set by whichever
        // button started the ad, decides what the reward is.
        Debug.Log("关闭回调");
        Debuger.Log("rewardVideoAd close");
        if (ADType == 0)
        {
            Dictionary<string, object> myMap = new Dictionary<string, object>();
            // Claims the reward of the region last tapped; now_WB is set in onTouchAnswer.
            myMap.Add("cellId", now_WB.WBD.i);
            Debug.Log(now_WB.WBD.i);
            War_Service.puzzlecooperateReceiveCellReward(this, myMap, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    BG2.gameObject.SetActive(false);
                    JsonData json = (JsonData)obj;
                    Debug.Log("-------------" + json.ToJson());
                    if (CommonUtil.hasKey(json, "dropType"))
                    {
                        // dropType 1 to 4 each show a tip and only type 2 changes local state; any
                        // other value shows nothing.
                        switch (int.Parse(json["dropType"] + ""))
                        {
                            case 1:
                                UIManager.instance.ShowTips("获得" + json["dropValue"] + "钻石");
                                break;
                            case 2:
                                UIManager.instance.ShowTips("获得" + json["dropValue"] + "行动力");
                                // The dropped amount is added to the local count and the label.
                                physical += int.Parse(json["dropValue"] + "");
                                Power.text = "行动力：" + physical;
                                break;
                            case 3:
                                UIManager.instance.ShowTips("获得" + json["dropValue"] + "星币");
                                break;
                            case 4:
                                UIManager.instance.ShowTips("获得VIP券，请前往卡包查收");
                                break;
                        }
                    }
                }
            });
        }
        else if (ADType == 1)
        {
            Dictionary<string, object> myMap = new Dictionary<string, object>();
            myMap.Add("mapId", Global_Data.Instance.mapId_Puzzle);
            War_Service.puzzlecooperateRecoverUserPhysical(this, myMap, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData json = (JsonData)obj;
                    if (CommonUtil.hasKey(json, "physical"))
                    {
                        Power.text = "行动力：" + json["physical"];
                        // The tip shows the gain as new value minus old, so 2 before and 7
                        // returned shows 行动力+5; physical is updated afterwards so the difference
                        // uses the old value.
                        UIManager.instance.ShowTips("行动力+" + (int.Parse(json["physical"] + "") - physical));
                        physical = int.Parse(json["physical"] + "");
                    }
                    BG3.gameObject.SetActive(false);
                }
            });
        }
        else
        {
            //提交答案
            int answer_index = 0;
            // Same choice as the free submit: the last checked toggle, or 0 when none is on.
            for (var i = 0; i < 4; i++)
            {
                if (GuessToggle[i].isOn)
                {
                    answer_index = i;
                }
            }

            Dictionary<string, object> myMap = new Dictionary<string, object>();
            myMap.Add("mapId", Global_Data.Instance.mapId_Puzzle);
            myMap.Add("answer", answer_index + 1);
            myMap.Add("isAd", 1);
            War_Service.puzzlecooperateSelectMapBattleAnswer(this, myMap, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData json = (JsonData)obj;
                    Debug.Log("-------------" + json.ToJson());
                    useranswer = answer_index + 1 + "";
                    UIManager.instance.ShowTips("答案已提交！");
                }
                else
                {
                    UIManager.instance.ShowTips("提交失败，可能完成度已超过50%");
                }
            });
        }
        // Loads the next ad after any ADType is handled.
        ADManager.Instance.LoadAD();
    }
    /// <summary>
    /// 播放播放完成回调后部函数
    /// </summary>
    /// <param name="transactionId"></param>
    void ADFinish(string transactionId)
    {
        Debug.Log("播放完成回调");
    }

    /// <summary>
    /// 播放错误回调
    /// </summary>
    /// <param name="transactionId"></param>
    void onADFailed(string transactionId)
    {
        // Shows a tip and logs; no reward request is sent and ADType keeps its value.
        Debug.Log("播放错误");
        UIManager.instance.ShowTips("收到Failed回调");
        Debuger.Log("rewardVideoAd error");
    }
    /// <summary>
    /// 下载任务完成
    /// </summary>
    /// <param name="transactionId"></param>
    void onDownloadActivated(string transactionId)
    {
        // Completing the download task gives the same action point recovery as ADType 1 in
        // onADClose, with the same gain tip.
        UIManager.instance.ShowTips("任务完成");

        Dictionary<string, object> myMap = new Dictionary<string, object>();
        myMap.Add("mapId", Global_Data.Instance.mapId_Puzzle);
        War_Service.puzzlecooperateRecoverUserPhysical(this, myMap, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData json = (JsonData)obj;
                if (CommonUtil.hasKey(json, "physical"))
                {
                    Power.text = "行动力：" + json["physical"];
                    UIManager.instance.ShowTips("行动力+" + (int.Parse(json["physical"] + "") - physical));
                    physical = int.Parse(json["physical"] + "");
                }
                BG3.gameObject.SetActive(false);
            }
        });
    }

    #region 按钮执行********************************************************
    /// <summary>
    /// 返回主页面
    /// </summary>
    public void OnClose()
    {
        // Closing, the ranking and the help are all ignored while isLoading is set, so a load
        // cannot be left half done.
        if (isLoading)
        {
            return;
        }
        CloseUI();
    }
    /// <summary>
    /// 排行榜界面
    /// </summary>
    private void Bang()
    {
        if (isLoading)
        {
            return;
        }
        UIManager.instance.ShowUI("WarList_Panel", this.GetType().ToString());
        EventCenter.Broadcast(eEventType.ON_WARLIST_UPDATE, 1);
    }
    /// <summary>
    /// 帮助页面
    /// </summary>
    private void Help()
    {
        if (isLoading)
        {
            return;
        }
        BG.gameObject.SetActive(true);
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    private void OnEnable()
    {
        // Preloads an ad each time the panel is shown.
        ADManager.Instance.LoadAD();
        // PuzzleGrid sits outside this panel and is found by name, so it is shown and hidden along
        // with the panel. The map-list choice is heard only while shown: the war's list sends it too.
        MyGrid.gameObject.SetActive(true);
        EventCenter.AddListener<int>(eEventType.CHANGE_WARMAP, OnWarMapUpdate);
    }
    public void OnDisable()
    {
        // Pairs with the subscription in OnEnable, so the handler does not run while the panel is
        // hidden.
        EventCenter.RemoveListener<int>(eEventType.CHANGE_WARMAP, OnWarMapUpdate);
        // Unity's null check also covers a grid that was destroyed.
        if (MyGrid != null)
        {
            MyGrid.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 初始化地图
    /// </summary>
    void GetMapId(bool isChange = false)
    {
        // Clearing the three flags first makes InitKey wait on this load instead of a previous
        // one.
        GetMapDataFinish = false;
        GetMapPhotoFinish = false;
        GetMapDataFailed = false;
        // A new list request is made when a map change is asked for or no map id is stored;
        // otherwise the stored id and URLs are reused.
        if (isChange || string.IsNullOrEmpty(Global_Data.Instance.mapId_Puzzle))
        {
            Dictionary<string, object> myMap = new Dictionary<string, object>();
            // Asks for the list with status 1 and isNewMap 1.
            myMap.Add("status", 1);
            myMap.Add("isNewMap", 1);
            War_Service.puzzlecooperateGetMapBattleInfoList(this, myMap, (obj) =>
            {
                // Set before parsing so that a failed status, a missing mapList or a missing mapId
                // all leave the flag set and InitKey ends the load; it is cleared just before the
                // two downloads start.
                GetMapDataFailed = true;
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData json = (JsonData)obj;
                    Debug.Log("-------------" + json.ToJson());
                    if (CommonUtil.hasKey(json, "mapList"))
                    {
                        // If the stored index is past the end of the list, neither request starts
                        // and InitKey stops waiting.
                        if (Global_Data.Instance.mapListIndex_Puzzle < json["mapList"].Count)
                        {
                            if (CommonUtil.hasKey(json["mapList"][Global_Data.Instance.mapListIndex_Puzzle], "mapId"))
                            {
                                // The chosen entry's id, size and picture URLs are stored in
                                // Global_Data, so later loads can skip the list request.
                                Global_Data.Instance.mapId_Puzzle = json["mapList"][Global_Data.Instance.mapListIndex_Puzzle]["mapId"] + "";
                                Global_Data.Instance.col_Puzzle = int.Parse(json["mapList"][Global_Data.Instance.mapListIndex_Puzzle]["col"] + "");
                                Global_Data.Instance.row_Puzzle = int.Parse(json["mapList"][Global_Data.Instance.mapListIndex_Puzzle]["row"] + "");
                                Global_Data.Instance.puzzlePhotoUrl = json["mapList"][Global_Data.Instance.mapListIndex_Puzzle]["puzzlePhotoUrl"] + "";
                                Global_Data.Instance.puzzleMapUrl = json["mapList"][Global_Data.Instance.mapListIndex_Puzzle]["puzzleMapUrl"] + "";
                                GetMapDataFailed = false;
                                // The picture download and the cell request run side by side, each
                                // setting its own finish flag.
                                StartCoroutine(GetPhoto(Global_Data.Instance.puzzleMapUrl));
                                GetMapData(Global_Data.Instance.mapId_Puzzle, 1, 1, 1, 1, 1, 1);
                            }
                        }
                        // Fills the guess options' labels from question1 to question4 of the
                        // chosen entry.
                        for (var i = 0; i < 4; i++)
                        {
                            GuessToggle[i].transform.GetChild(1).GetComponent<Text>().text = json["mapList"][Global_Data.Instance.mapListIndex_Puzzle]["question" + (i + 1)] + "";
                        }
                    }
                }

            });
        }
        else
        {

            // Reuses the stored map without asking for the list.
            StartCoroutine(GetPhoto(Global_Data.Instance.puzzleMapUrl));
            GetMapData(Global_Data.Instance.mapId_Puzzle, 1, 1, 1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Requests one map's data with the six int flags sent as given; callers here pass 1 for all.
    /// On success it rebuilds the region and player lists and sets GetMapDataFinish, and on failure
    /// it sets GetMapDataFailed.
    /// </summary>
    void GetMapData(string mapId, int haveMapInfo, int hasCellInfo, int hasUserCellInfo, int hasUserMapInfo, int hasUserVisitCellInfo, int hasFirstUserId)
    {
        Dictionary<string, object> myMap = new Dictionary<string, object>();
        myMap.Add("mapId", mapId);
        myMap.Add("hasMapInfo", haveMapInfo);
        myMap.Add("hasCellInfo", hasCellInfo);
        myMap.Add("hasUserCellInfo", hasUserCellInfo);
        myMap.Add("hasUserMapInfo", hasUserMapInfo);
        myMap.Add("hasUserVisitCellInfo", hasUserVisitCellInfo);
        myMap.Add("hasFirstUserId", hasFirstUserId);
        War_Service.puzzlecooperateGetMapBattleInfo(this, myMap, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData json = (JsonData)obj;
                Debug.Log("-------------" + json.ToJson());
                // A missing finish rate counts as 0, which keeps the free guess available.
                if (CommonUtil.hasKey(json, "mapUserFinishRate"))
                {
                    OverTips.text = "拼图完成度:" + json["mapUserFinishRate"] + "%";
                    OverTipsNum = int.Parse(json["mapUserFinishRate"] + "");
                }
                else
                {
                    OverTips.text = "拼图完成度:0%";
                    OverTipsNum = 0;
                }
                //获取地图格子信息
                War_Button_Data_List.Clear();
                // Each entry gives d (tested against 1 before a reward is offered), u (1 paints
                // the region with the picture in InitKey), i the region id and l its cell list.
                if (CommonUtil.hasKey(json, "mapCellList"))
                {
                    for (var i = 0; i < json["mapCellList"].Count; i++)
                    {
                        War_Button_Data WD = new War_Button_Data();

                        WD.d = int.Parse(json["mapCellList"][i]["d"] + "");
                        WD.u = int.Parse(json["mapCellList"][i]["u"] + "");
                        WD.i = json["mapCellList"][i]["i"] + "";
                        WD.l = json["mapCellList"][i]["l"] + "";
                        War_Button_Data_List.Add(WD);
                    }
                }
                //获取用户信息
                War_My_Data_List.Clear();
                if (CommonUtil.hasKey(json, "userMapCellList"))
                {
                    for (int i = 0; i < json["userMapCellList"].Count; i++)
                    {
                        War_My_Data_List.Add(json["userMapCellList"][i]["i"] + "");
                    }
                }
                War_My_Open_Data_List.Clear();
                if (CommonUtil.hasKey(json, "userVisitCellList"))
                {
                    for (int i = 0; i < json["userVisitCellList"].Count; i++)
                    {
                        War_My_Open_Data_List.Add(json["userVisitCellList"][i]["i"] + "");
                    }
                }
                if (CommonUtil.hasKey(json, "firstUserId"))
                {
                    fristUserID = json["firstUserId"] + "";
                }
                War_Frist_Data_List.Clear();
                if (CommonUtil.hasKey(json, "firstUserCellList"))
                {
                    for (int i = 0; i < json["firstUserCellList"].Count; i++)
                    {
                        War_Frist_Data_List.Add(json["firstUserCellList"][i]["i"] + "");
                    }
                }
                // Set before mapInfo is parsed; Update starts running the activity clock once it
                // is true.
                GetMapDataFinish = true;
                if (CommonUtil.hasKey(json, "mapInfo"))
                {
                    if (CommonUtil.hasKey(json["mapInfo"], "startTime"))
                    {
                        // Times arrive as long values and CommonUtil turns them into DateTime;
                        // Update compares them with the adjusted current time.
                        StarTime = CommonUtil.convertLongDateTime(long.Parse(json["mapInfo"]["startTime"] + ""));
                    }
                    if (CommonUtil.hasKey(json["mapInfo"], "endTime"))
                    {
                        EndTime = CommonUtil.convertLongDateTime(long.Parse(json["mapInfo"]["endTime"] + ""));
                    }
                    if (CommonUtil.hasKey(json["mapInfo"], "isFinished"))
                    {
                        Global_Data.Instance.isWarGameFinish_Puzzle = int.Parse(json["mapInfo"]["isFinished"] + "");
                    }
                    if (CommonUtil.hasKey(json["mapInfo"], "name"))
                    {
                        UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>().text = json["mapInfo"]["name"] + "";
                        // Moves the button's first child beside the centered title: its x is half
                        // the text's preferred width plus 60, so a 200-wide title puts it at 160.
                        mapListBtn.transform.GetChild(0).localPosition = new Vector3(UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>().preferredWidth / 2 + 60, 0, 0);
                    }
                }
                if (CommonUtil.hasKey(json, "userMapInfo"))
                {
                    if (CommonUtil.hasKey(json["userMapInfo"], "answer"))
                    {
                        // A missing answer clears the saved one, so GuessBtn shows empty options.
                        useranswer = json["userMapInfo"]["answer"] + "";
                    }
                    else
                    {
                        useranswer = "";
                    }
                    if (CommonUtil.hasKey(json["userMapInfo"], "physical"))
                    {
                        Power.text = "行动力：" + json["userMapInfo"]["physical"];
                        physical = int.Parse(json["userMapInfo"]["physical"] + "");
                    }
                    if (CommonUtil.hasKey(json["userMapInfo"], "cellNum"))
                    {
                        WinNum.text = "贡献度：" + json["userMapInfo"]["cellNum"] + "格";
                    }
                    else
                    {
                        WinNum.text = "贡献度：0格";
                    }
                    if (CommonUtil.hasKey(json["userMapInfo"], "isGetReward"))
                    {
                        Global_Data.Instance.isWarGameGift_Puzzle = int.Parse(json["userMapInfo"]["isGetReward"] + "");
                    }
                    else
                    {
                        Global_Data.Instance.isWarGameGift_Puzzle = 0;
                    }
                }
                Debug.Log(11111);
            }
            else
            {
                // A failed status stops InitKey's wait and hides the loading cover.
                GetMapDataFailed = true;
            }
        });
    }
    /// <summary>
    /// With isFirst the grid is rebuilt through InitData and InitData2; without it the old grid is
    /// kept and only the camera is centered again. Either way it then links cells to regions,
    /// paints them and plays the closing animation.
    /// </summary>
    IEnumerator InitKey(bool isFirst = false)
    {
        // Waits until both the cell data request and the picture download have set their flags.
        // GetMapId resets both to false before starting them. If a request fails, the wait and the
        // loading screen end.
        while (!GetMapDataFinish || !GetMapPhotoFinish)
        {
            if (GetMapDataFailed)
            {
                LoadingBG.gameObject.SetActive(false);
                isLoading = false;
                yield break;
            }
            yield return 1;
        }
        //是否第一次加载
        if (isFirst)
        {
            InitData();
            // One frame passes between finding or clearing the layers and refilling them.
            yield return 1;
            InitData2();
        }
        else
        {
            //将镜头归零
            camera.transform.position = new Vector3(tilemap[0].localBounds.size.x / 2, tilemap[0].localBounds.size.y / 2, -10);
        }
        camera.orthographicSize = 15;
        Scall = 15;

        Debug.Log(11111);
        Global_Data.Instance.getUserID();
        for (int i = 0; i < War_Button_Data_List.Count; i++)
        {
            // l lists cells as "row:col," pairs with a trailing comma, so stopping at Length - 1
            // skips the empty last piece from Split.
            string[] ss = War_Button_Data_List[i].l.Split(',');
            for (int j = 0; j < ss.Length - 1; j++)
            {
                string[] ss1 = ss[j].Split(':');
                // The row in l counts from the bottom, like the tile y; with 8 rows and 10
                // columns, "2:3" gives (8 - 1 - 2) * 10 + 3 = 53, the button at tile (3, 2).
                int num = (Global_Data.Instance.row_Puzzle - 1 - int.Parse(ss1[0] + "")) * Global_Data.Instance.col_Puzzle + int.Parse(ss1[1] + "");
                War_Button_Data_List[i].WB_Id_List.Add(num);
                // Links each cell to its region so a tap on any cell finds the whole region.
                War_Button_List[num].WBD = War_Button_Data_List[i];
            }
            // u of 1 paints the region with the picture, any other value with the plain color;
            // both draw its border.
            if (War_Button_Data_List[i].u == 1)
            {
                Contour(War_Button_Data_List[i].WB_Id_List, true);
            }
            else
            {
                Contour(War_Button_Data_List[i].WB_Id_List, false);
            }
            // Yields every 50 regions, starting with the first, so a large map is spread over
            // several frames.
            if (i % 50 == 0)
            {
                yield return 1;
            }
        }

        // The icon grows 20 times and fades over 1 second while the cover drains in 0.5 seconds;
        // only when the drain completes are the cover hidden and isLoading cleared.
        Loading_Ani.DOScale(20f, 1f);
        Loading_Ani.GetComponent<Image>().DOFade(0, 1);
        LoadingBG.GetComponent<Image>().DOFillAmount(0, 0.5f).OnComplete(() =>
        {
            LoadingBG.gameObject.SetActive(false);
            isLoading = false;
        });
    }
    /// <summary>
    /// 勾勒轮廓
    /// </summary>
    /// <param name="t"></param>
    /// <param name="isOpen"></param>
    public void Contour(List<int> t, bool isOpen)
    {
        // Sorts the id list in place into ascending order by swapping whenever t[i] is less than
        // t[j]; this changes the caller's list, such as a region's WB_Id_List.
        for (int i = 0; i < t.Count; i++)
        {
            for (int j = 0; j < t.Count; j++)
            {
                if (t[i] < t[j])
                {
                    int aa = t[i];
                    t[i] = t[j];
                    t[j] = aa;
                }
            }
        }
        Tile tile = ScriptableObject.CreateInstance<Tile>();
        for (int i = 0; i < t.Count; i++)
        {
            // A Tile made with default flags locks its color, so the flags are cleared before
            // SetColor can change it.
            tilemap[0].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
            if (isOpen)
            {
                if (t[i] < SP_Color.Length)
                {
                    // With a 10 by 10 picture (Length 100), cell 0 takes pixel 99 and cell 99
                    // takes pixel 0.
                    tilemap[0].SetColor(War_Button_List[t[i]].v3i, SP_Color[SP_Color.Length - t[i] - 1]);
                }
                else
                {
                    // Cells past the picture's pixel count fall back to the plain color.
                    tilemap[0].SetColor(War_Button_List[t[i]].v3i, PuzzleNormalColor);
                }
            }
            else
            {
                tilemap[0].SetColor(War_Button_List[t[i]].v3i, PuzzleNormalColor);
            }
            tile = null;
            // Setting a null tile removes the qimap tile from each cell of the region.
            qimap.SetTile(War_Button_List[t[i]].v3i, tile);
            //左边和上一个数值不相邻 或者 数值对于列数求余为0
            if (t.IndexOf(t[i] - 1) == -1)
            {
                // A cell gets a left edge when its left neighbor is outside the region, or when it
                // is in column 0, where id - 1 is the last cell of the row above; with 10 columns,
                // cell 20 always gets one.
                tilemap[1].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[1].SetColor(War_Button_List[t[i]].v3i, PuzzleLineNormalColor);
            }
            else if (t[i] % Global_Data.Instance.col_Puzzle == 0)
            {
                tilemap[1].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[1].SetColor(War_Button_List[t[i]].v3i, PuzzleLineNormalColor);
            }
            //上
            if (t.IndexOf(t[i] - Global_Data.Instance.col_Puzzle) == -1)
            {
                // Top edge when the cell one row up (id - col) is outside the region.
                tilemap[2].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[2].SetColor(War_Button_List[t[i]].v3i, PuzzleLineNormalColor);
            }
            //右
            if (t.IndexOf(t[i] + 1) == -1)
            {
                // Right edge when id + 1 is outside the region, or when the cell is in the last
                // column, where id + 1 wraps to the next row; with 10 columns, cell 29.
                tilemap[3].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[3].SetColor(War_Button_List[t[i]].v3i, PuzzleLineNormalColor);
            }
            else if (t[i] % Global_Data.Instance.col_Puzzle == Global_Data.Instance.col_Puzzle - 1)
            {
                tilemap[3].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[3].SetColor(War_Button_List[t[i]].v3i, PuzzleLineNormalColor);
            }
            //下
            if (t.IndexOf(t[i] + Global_Data.Instance.col_Puzzle) == -1)
            {
                // Bottom edge when the cell one row down (id + col) is outside the region.
                tilemap[4].SetTileFlags(War_Button_List[t[i]].v3i, TileFlags.None);
                tilemap[4].SetColor(War_Button_List[t[i]].v3i, PuzzleLineNormalColor);
            }
        }
    }
    #endregion


    //地图坐标点击信息
    public void onWarMapTouch(Vector3 touchup)
    {
        #region TIlemap
        // Turns a screen point into a cell, moves the border highlight from the previous region to
        // the tapped one and opens the tapped region's panel.
        Vector3 touch_up = touchup;

        Vector3 worldPosition = camera.ScreenToWorldPoint(touch_up);
        Vector3Int cellPosition = tilemap[0].WorldToCell(worldPosition);

        // The cell used comes from a ray through the current mouse position; GetPoint(-origin.z /
        // direction.z) is where it meets z 0, so origin z -10 and direction z 1 give distance 10.
        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        cellPosition = tilemap[0].WorldToCell(ray.GetPoint(-ray.origin.z / ray.direction.z));
        Debug.Log(cellPosition);

        // A tap outside the grid finds no button and does nothing.
        Puzzle_Button Tdata = War_Button_List.Find(a => a.v3i == cellPosition);

        if (Tdata != null)
        {
            if (cellPosition_Lase != cellPosition)
            {
                Puzzle_Button Tdata1 = War_Button_List.Find(a => a.v3i == cellPosition_Lase);
                // The old highlight is cleared only when the previous cell lay in a different
                // region.
                if (Tdata1 != null && Tdata1.WBD.i != Tdata.WBD.i)
                {
                    for (int i = 0; i < Tdata1.WBD.WB_Id_List.Count; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            // A nonzero alpha on line layer j + 1 marks a border edge, and only
                            // those highlight tiles were set, so only those are made transparent.
                            if (tilemap[j + 1].GetColor(War_Button_List[Tdata1.WBD.WB_Id_List[i]].v3i).a != 0)
                            {
                                tilemap_HeightLIne[j].SetTileFlags(War_Button_List[Tdata1.WBD.WB_Id_List[i]].v3i, TileFlags.None);
                                tilemap_HeightLIne[j].SetColor(War_Button_List[Tdata1.WBD.WB_Id_List[i]].v3i, new Color(1, 1, 1, 0));
                            }
                        }
                    }
                }

                Tile tile = ScriptableObject.CreateInstance<Tile>();
                // Drawn only when the tapped region differs from the one last opened; now_WB still
                // holds the previous button here, since onTouchAnswer sets it afterwards.
                if (now_WB == null || (now_WB != null && now_WB.WBD.i != Tdata.WBD.i))
                {
                    for (int i = 0; i < Tdata.WBD.WB_Id_List.Count; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            //线条不为透明则代表边缘不相邻
                            if (tilemap[j + 1].GetColor(War_Button_List[Tdata.WBD.WB_Id_List[i]].v3i).a != 0)
                            {
                                // Highlight tiles use the same edge sprite as the matching line
                                // layer, in the highlight color.
                                tile.sprite = tmp[j + 1];
                                tile.color = PuzzleLineHeightColor;
                                tilemap_HeightLIne[j].SetTileFlags(War_Button_List[Tdata.WBD.WB_Id_List[i]].v3i, TileFlags.None);
                                tilemap_HeightLIne[j].SetTile(War_Button_List[Tdata.WBD.WB_Id_List[i]].v3i, tile);
                            }
                        }
                    }
                }
            }
            // The panel opens on every tap of a grid cell, including the same cell again.
            onTouchAnswer(Tdata);
            cellPosition_Lase = cellPosition;
        }
        #endregion
    }
    /// <summary>
    /// 进入问题界面
    /// </summary>
    /// <param name="WB"></param>
    public void onTouchAnswer(Puzzle_Button WB)
    {
        // Clears the panel to placeholders and hidden buttons before the reply, so nothing from
        // the previous cell stays on screen while waiting.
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
        Dictionary<string, object> myMap = new Dictionary<string, object>();
        myMap.Add("mapId", Global_Data.Instance.mapId_Puzzle);
        myMap.Add("cellId", now_WB.WBD.i);

        // The reply decides which action shows: owner name, the lose button, the challenge button,
        // or a reward button.
        War_Service.puzzlecooperateGetMapBattleCellInfo(this, myMap, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData json = (JsonData)obj;
                Debug.Log("-------------" + json.ToJson());
                if (CommonUtil.hasKey(json, "cellInfo"))
                {
                    if (CommonUtil.hasKey(json["cellInfo"], "gameType"))
                    {
                        AnswerType type;
                        // gameType maps onto AnswerType: 10, 13, 14, 37, 38 and 39 name their
                        // members directly, other values of 15 or more shift up by one and lower
                        // ones shift down by one, so 1 becomes member 0 and 20 becomes member 21.
                        // onStarBtn uses the same mapping.
                        if (int.Parse(json["cellInfo"]["gameType"] + "") == 10)
                        {
                            type = AnswerType.SPECIAL_SIX;
                        }
                        else if (int.Parse(json["cellInfo"]["gameType"] + "") == 13)
                        {
                            type = AnswerType.SPECIAL_KILLER;
                        }
                        else if (int.Parse(json["cellInfo"]["gameType"] + "") == 14)
                        {
                            type = AnswerType.SPECIAL_GREATERTHAN;
                        }
                        else if (int.Parse(json["cellInfo"]["gameType"] + "") == 37)
                        {
                            type = AnswerType.SPECIAL_CONTINUE_FOUR;
                        }
                        else if (int.Parse(json["cellInfo"]["gameType"] + "") == 38)
                        {
                            type = AnswerType.SPECIAL_CONTINUE_SIX;
                        }
                        else if (int.Parse(json["cellInfo"]["gameType"] + "") == 39)
                        {
                            type = AnswerType.SPECIAL_CONTINUE_NINE;
                        }
                        else if (int.Parse(json["cellInfo"]["gameType"] + "") >= 15)
                        {
                            type = (AnswerType)(int.Parse(json["cellInfo"]["gameType"] + "") + 1);
                        }
                        else
                        {
                            type = (AnswerType)(int.Parse(json["cellInfo"]["gameType"] + "") - 1);
                        }
                        // AnswerTypeNmae is indexed by the mapped member.
                        Answer_Type.text = Global_Data.Instance.AnswerTypeNmae[(int)type];
                    }
                    if (CommonUtil.hasKey(json["cellInfo"], "name"))
                    {
                        // With a name present neither the challenge nor the lose button shows, and
                        // ThisAnswerType keeps its earlier value.
                        Answer_Who.text = json["cellInfo"]["name"] + "";
                    }
                    else
                    {
                        if (CommonUtil.hasKey(json, "isFighted"))
                        {
                            if ((json["isFighted"] + "") == "1")
                            {
                                LoseBtn.gameObject.SetActive(true);
                                // -2 makes onStarBtn do nothing.
                                ThisAnswerType = -2;
                            }
                            else
                            {
                                StarBtn.gameObject.SetActive(true);
                                // Tier 0, which onStarBtn lets through with 1 action point.
                                ThisAnswerType = 0;
                                WillUse.transform.parent.gameObject.SetActive(true);
                                WillUse.text = "1点行动力";
                            }
                        }
                    }
                    // A reward button appears only for a finished region whose d is 1; isGetReward
                    // 1 shows the claimed button instead, and a reply without isGetReward is
                    // treated as unclaimed.
                    if (CommonUtil.hasKey(json, "isFinished"))
                    {
                        if (CommonUtil.hasKey(json, "isGetReward"))
                        {
                            if ((json["isGetReward"] + "") == "0" && now_WB.WBD.d == 1 && (json["isFinished"] + "") == "1")
                            {
                                GiftBtn.gameObject.SetActive(true);
                            }
                            else if ((json["isGetReward"] + "") == "1" && now_WB.WBD.d == 1 && (json["isFinished"] + "") == "1")
                            {
                                exGiftBtn.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (now_WB.WBD.d == 1 && (json["isFinished"] + "") == "1")
                            {
                                GiftBtn.gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
        });
    }
    /// <summary>
    /// 判断与我的地图区域是否相邻
    /// </summary>
    /// <returns></returns>
    private bool isNearCell()
    {
        // With no regions held, any region counts as adjacent.
        if (War_My_Data_List.Count == 0)
        {
            return true;
        }
        // Collects every button of the current region, then checks each one's four neighbors; a
        // neighbor whose region is held returns true.
        List<Puzzle_Button> button_lis = War_Button_List.FindAll(a => a.WBD.i == now_WB.WBD.i);
        for (int i = 0; i < button_lis.Count; i++)
        {
            // Left neighbor skipped in column 0; with 10 columns, id 20 has none.
            if (button_lis[i].id - 1 >= 0 && button_lis[i].id % Global_Data.Instance.col_Puzzle != 0)
            {
                if (War_My_Data_List.Contains(War_Button_List[button_lis[i].id - 1].WBD.i))
                {
                    return true;
                }
            }
            // Right neighbor skipped in the last column: with 10 columns, id 29 gives 30 % 10 = 0.
            if ((button_lis[i].id + 1) % Global_Data.Instance.col_Puzzle != 0)
            {
                if (War_My_Data_List.Contains(War_Button_List[button_lis[i].id + 1].WBD.i))
                {
                    return true;
                }
            }
            // Upper neighbor skipped on the top row, where id - col is below 0.
            if (button_lis[i].id - Global_Data.Instance.col_Puzzle >= 0)
            {
                if (War_My_Data_List.Contains(War_Button_List[button_lis[i].id - Global_Data.Instance.col_Puzzle].WBD.i))
                {
                    return true;
                }
            }
            // Lower neighbor skipped on the bottom row, where id + col passes col * row - 1.
            if (button_lis[i].id + Global_Data.Instance.col_Puzzle <= Global_Data.Instance.col_Puzzle * Global_Data.Instance.row_Puzzle - 1)
            {
                if (War_My_Data_List.Contains(War_Button_List[button_lis[i].id + Global_Data.Instance.col_Puzzle].WBD.i))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 获取行动力
    /// </summary>
    private void getPower()
    {
        // Fetches only the action points for the current map and updates the label and physical.
        Dictionary<string, object> myMap = new Dictionary<string, object>();
        myMap.Add("mapId", Global_Data.Instance.mapId_Puzzle);
        War_Service.puzzlecooperateGetUserPhysical(this, myMap, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData json = (JsonData)obj;
                if (CommonUtil.hasKey(json, "physical"))
                {
                    Power.text = "行动力：" + json["physical"];
                    physical = int.Parse(json["physical"] + "");
                }
            }
        });
    }

    private void Start()
    {

    }
    /// <summary>
    /// Runs each frame: red dot, refresh cooldown, loading icon, activity clock, then pinch, drag
    /// and wheel input for the camera.
    /// </summary>
    private void Update()
    {
        // The red dot shows while the map is finished and the reward flag is 0.
        if (Global_Data.Instance.isWarGameFinish_Puzzle == 1 && Global_Data.Instance.isWarGameGift_Puzzle == 0)
        {
            redball.SetActive(true);
        }
        else
        {
            redball.SetActive(false);
        }
        // Counts the cooldown down by frame time and shows whole seconds; at 0 or below it is
        // pinned to 0 and the button reads 刷新.
        if (Global_Data.Instance.WarTimeUpdateIndex_Puzzle > 0f)
        {
            Global_Data.Instance.WarTimeUpdateIndex_Puzzle -= Time.deltaTime;
            UpdateBtnText.text = (int)Global_Data.Instance.WarTimeUpdateIndex_Puzzle + "秒";
        }
        else
        {
            Global_Data.Instance.WarTimeUpdateIndex_Puzzle = 0f;
            UpdateBtnText.text = "刷新";
        }
        if (isLoading)
        {
            // Circles the loading icon at radius 100 around a point 150 above its parent's origin,
            // one turn every 2π seconds.
            Loading_Ani.transform.localPosition = new Vector3(Mathf.Cos(Time.time), Mathf.Sin(Time.time), 0) * 100 + new Vector3(0, 150, 0);
            if (!Loading_Ani.gameObject.activeSelf)
            {
                Loading_Ani.gameObject.SetActive(true);
            }
        }

        // The clock runs only after map data arrived, since StarTime and EndTime come from it.
        if (GetMapDataFinish)
        {
            // When no time offset is stored yet (both values 0), CommonUtil.GetDTime is asked for
            // one.
            if (CommonUtil.Timestamp == 0 && CommonUtil.betweenTimestamp == 0)
            {
                CommonUtil.GetDTime();
            }
            long nowTimestamp = CommonUtil.toTimestamp(DateTime.Now);
            // The shown time is Timestamp plus the local time elapsed since betweenTimestamp;
            // Timestamp 1000 with 30 elapsed gives 1030 in CommonUtil's units.
            DateTime showTime = CommonUtil.convertLongDateTime(CommonUtil.Timestamp + (nowTimestamp - CommonUtil.betweenTimestamp));
            // Global_Data.canLogic skips both the ended and the not-started states and goes
            // straight to the remaining-time branch.
            if (EndTime < showTime && !Global_Data.Instance.canLogic)
            {
                // The overlay stays hidden during a load so it does not sit over the loading
                // cover; the labels still update.
                if (!isLoading)
                {
                    OverBG.gameObject.SetActive(true);
                    overTimeName.text = "活动已结束";
                    overTimeNum.gameObject.SetActive(false);
                }
                TimeNum.text = "剩余时间：" + "00:00:00";
            }
            else if (showTime < StarTime && !Global_Data.Instance.canLogic)
            {
                if (!isLoading)
                {
                    OverBG.gameObject.SetActive(true);
                    overTimeName.text = "活动将在" + StarTime.ToString("yyyy - MM - dd HH: mm:ss") + "开启";
                    overTimeNum.gameObject.SetActive(true);
                }
                TimeSpan timeSpan = StarTime - showTime;
                // Hours are total hours, not wrapped at 24, so 26 hours 5 minutes 9 seconds reads
                // 26:05:09.
                overTimeNum.text = "倒计时：" + ((int)timeSpan.TotalHours) + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
            }
            else
            {
                // Inside the window the overlay hides and the bar shows the time left until
                // EndTime.
                OverBG.gameObject.SetActive(false);
                TimeSpan timeSpan = EndTime - showTime;
                TimeNum.text = "剩余时间：" + ((int)timeSpan.TotalHours) + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
            }
        }
        #region 移动端的拖拽 
        // Pinch zoom: two touches with either one moving.
        if ((Input.touchCount > 1 && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)))
        {
            Debug.Log(111111111);
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);
            DoubleTouchCurrDis = Vector2.Distance(touch1.position, touch2.position);
            // On the first pinch frame the previous distance is set to the current one, so zoom
            // starts from zero change instead of jumping.
            if (IsZoom == false)
            {
                DoubleTouchLastDis = DoubleTouchCurrDis;
                IsZoom = true;
            }
            float dis = DoubleTouchCurrDis - DoubleTouchLastDis;
            // Fingers spreading make dis positive and lower the size, zooming in; 30 pixels in a
            // 0.02 second frame lowers Scall by 0.6 before the clamp to 7 through 90.
            Scall -= dis * Time.deltaTime;
            if (Scall >= 90)
            {
                Scall = 90;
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
            // Drag pan with one touch, or the mouse in the editor, but not during a pinch or after
            // one until release.
            if (a == Vector3.zero)
            {
                //获取摄像机此刻点击的位置
                a = this.camera.ScreenToWorldPoint(Input.mousePosition);
            }
            else
            {
                b = camera.ScreenToWorldPoint(Input.mousePosition);
                if (Vector3.Distance(a, b) < 10)
                {
                    // Moving the camera by a - b brings point a back under the pointer, so a stays
                    // the anchor for the whole drag; jumps of 10 or more world units are ignored.
                    camera.transform.position = camera.transform.position + (a - b);
                }
            }
            float pos_x = camera.transform.position.x;
            float pos_y = camera.transform.position.y;
            // Keeps the camera within margins that scale with zoom: at size 20, x stays between 6
            // and col - 4 and y between 12 and row - 10.
            if (pos_x < 6 * camera.orthographicSize / 20)
            {
                pos_x = 6 * camera.orthographicSize / 20;
            }
            if (pos_y < 12 * camera.orthographicSize / 20)
            {
                pos_y = 12 * camera.orthographicSize / 20;
            }
            if (pos_x > Global_Data.Instance.col_Puzzle - 4 * (camera.orthographicSize / 20))
            {
                pos_x = Global_Data.Instance.col_Puzzle - 4 * (camera.orthographicSize / 20);
            }
            if (pos_y > Global_Data.Instance.row_Puzzle - 10 * (camera.orthographicSize / 20))
            {
                pos_y = Global_Data.Instance.row_Puzzle - 10 * (camera.orthographicSize / 20);
            }
            camera.transform.position = new Vector3(pos_x, pos_y, camera.transform.position.z);
        }
        else
        {
            // Releasing ends both the drag and the pinch.
            a = Vector3.zero;
            IsZoom = false;
        }
        #endregion
        // Wheel down lowers the size by 1 (zoom in) and wheel up raises it by 1; both clamp to 7
        // through 90.
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            Scall = Scall + (-1);
            if (Scall >= 90)
            {
                Scall = 90;
            }
            if (Scall <= 7)
            {
                Scall = 7;
            }

            camera.orthographicSize = Scall;
        }
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            Scall++;
            if (Scall >= 90)
            {
                Scall = 90;
            }
            if (Scall <= 7)
            {
                Scall = 7;
            }
            camera.orthographicSize = Scall;
        }
    }
    /// <summary>
    /// 进入问题
    /// </summary>
    private void onStarBtn()
    {
        // -1 is ThisAnswerType's starting value; it shows a tip and stops.
        if (ThisAnswerType == -1)
        {
            UIManager.instance.ShowTips("您已挑战成功");
            return;
        }
        // Negative values other than -1, such as -2 after a lost try, do nothing.
        if (ThisAnswerType >= 0)
        {
            // Offers the download task in the action point panel only where the download button
            // can act.
            if ((Application.platform != RuntimePlatform.IPhonePlayer && ADManager.Instance.isShanhu && ADManager.Instance.isAddDownloadTask))
            {
                DownloadBtn.gameObject.SetActive(true);
            }
            else
            {
                DownloadBtn.gameObject.SetActive(false);
            }
            // Tiers 0, 1 and 2 need 1, 2 and 3 action points; short of that, the question panel is
            // swapped for the action point panel and no request is sent.
            if (ThisAnswerType == 0 && physical < 1)
            {
                BG2.gameObject.SetActive(false);
                BG3.gameObject.SetActive(true);
                return;
            }
            else if (ThisAnswerType == 1 && physical < 2)
            {
                BG2.gameObject.SetActive(false);
                BG3.gameObject.SetActive(true);
                return;
            }
            else if (ThisAnswerType == 2 && physical < 3)
            {
                BG2.gameObject.SetActive(false);
                BG3.gameObject.SetActive(true);
                return;
            }
            Dictionary<string, object> myMap = new Dictionary<string, object>();
            myMap.Add("mapId", Global_Data.Instance.mapId_Puzzle);
            myMap.Add("cellId", now_WB.WBD.i);
            // type is sent as the string "0".
            myMap.Add("type", "0");
            War_Service.puzzlecooperateChallengeMapBattleCell(this, myMap, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {

                    JsonData json = (JsonData)obj;
                    Debug.Log("-------------" + json.ToJson());
                    // Everything that follows reads from gameInfo.
                    json = json["gameInfo"];
                    AnswerType type;
                    // Same gameType mapping as onTouchAnswer.
                    if (int.Parse(json["gameType"] + "") == 10)
                    {
                        type = AnswerType.SPECIAL_SIX;
                    }
                    else if (int.Parse(json["gameType"] + "") == 13)
                    {
                        type = AnswerType.SPECIAL_KILLER;
                    }
                    else if (int.Parse(json["gameType"] + "") == 14)
                    {
                        type = AnswerType.SPECIAL_GREATERTHAN;
                    }
                    else if (int.Parse(json["gameType"] + "") == 37)
                    {
                        type = AnswerType.SPECIAL_CONTINUE_FOUR;
                    }
                    else if (int.Parse(json["gameType"] + "") == 38)
                    {
                        type = AnswerType.SPECIAL_CONTINUE_SIX;
                    }
                    else if (int.Parse(json["gameType"] + "") == 39)
                    {
                        type = AnswerType.SPECIAL_CONTINUE_NINE;
                    }
                    else if (int.Parse(json["gameType"] + "") >= 15)
                    {
                        type = (AnswerType)(int.Parse(json["gameType"] + "") + 1);
                    }
                    else
                    {
                        type = (AnswerType)(int.Parse(json["gameType"] + "") - 1);
                    }
                    // The puzzle is written into record_Answer for its type, with data emptied and
                    // buttonIndex "0", before any puzzle panel opens.
                    Global_Data.Instance.record_Answer[(int)type].libraryId = json["libraryId"] + "";
                    string sudokuAnswer = json["sudokuAnswer"] + "";
                    string sudokuInfo = json["sudokuInfo"] + "";
                    Global_Data.Instance.record_Answer[(int)type].sudokuAnswer = sudokuAnswer;
                    Global_Data.Instance.record_Answer[(int)type].sudokuInfo = sudokuInfo;
                    Global_Data.Instance.record_Answer[(int)type].level = int.Parse(json["level"] + "");
                    Global_Data.Instance.record_Answer[(int)type].data = "";
                    Global_Data.Instance.record_Answer[(int)type].buttonIndex = "0";
                    // Opens the panel for the type's family and broadcasts GAME_PHOTO_INFO with
                    // the type, its name, the region id and true; a type matching no branch opens
                    // nothing and leaves the question panel up.
                    if (type == AnswerType.SPECIAL_SIX || type == AnswerType.SPECIAL_CONTINUE_SIX || type == AnswerType.SPECIAL_SIX_DIAGONAL
                        || type == AnswerType.SPECIAL_SIX_KILLER || type == AnswerType.SPECIAL_SIX_PARITY || type == AnswerType.SPECIAL_SIX_GREATERTHAN)
                    {
                        BG2.SetActive(false);
                        UIManager.instance.ShowUI("SixPanel", this.GetType().ToString());
                        EventCenter.Broadcast(eEventType.GAME_PHOTO_INFO, type, Global_Data.Instance.AnswerTypeNmae[(int)type], now_WB.WBD.i, true);
                    }
                    else if (type == AnswerType.SPECIAL_FOUR || type == AnswerType.SPECIAL_CONTINUE_FOUR || type == AnswerType.SPECIAL_FOUR_DIAGONAL
                        || type == AnswerType.SPECIAL_FOUR_KILLER || type == AnswerType.SPECIAL_FOUR_PARITY || type == AnswerType.SPECIAL_FOUR_GREATERTHAN)
                    {
                        BG2.SetActive(false);
                        UIManager.instance.ShowUI("FourPanel", this.GetType().ToString());
                        EventCenter.Broadcast(eEventType.GAME_PHOTO_INFO, type, Global_Data.Instance.AnswerTypeNmae[(int)type], now_WB.WBD.i, true);
                    }
                    else if (type == AnswerType.CLASSIC)
                    {
                        BG2.SetActive(false);
                        UIManager.instance.ShowUI("Answer_Panel", this.GetType().ToString());
                        EventCenter.Broadcast(eEventType.GAME_PHOTO_INFO, type, Global_Data.Instance.AnswerTypeNmae[(int)type], now_WB.WBD.i, true);
                    }
                    else if (type == AnswerType.SPECIAL_CONTINUE_NINE)
                    {
                        BG2.SetActive(false);
                        UIManager.instance.ShowUI("ContinuePanel", this.GetType().ToString());
                        EventCenter.Broadcast(eEventType.GAME_PHOTO_INFO, type, Global_Data.Instance.AnswerTypeNmae[(int)type], now_WB.WBD.i, true);
                    }
                    else if (type == AnswerType.SPECIAL_DIAGONAL)
                    {
                        BG2.SetActive(false);
                        UIManager.instance.ShowUI("DiagonalPanel", this.GetType().ToString());
                        EventCenter.Broadcast(eEventType.GAME_PHOTO_INFO, type, Global_Data.Instance.AnswerTypeNmae[(int)type], now_WB.WBD.i, true);
                    }
                    else if (type == AnswerType.SPECIAL_KILLER)
                    {
                        BG2.SetActive(false);
                        UIManager.instance.ShowUI("KillerPanel", this.GetType().ToString());
                        EventCenter.Broadcast(eEventType.GAME_PHOTO_INFO, type, Global_Data.Instance.AnswerTypeNmae[(int)type], now_WB.WBD.i, true);
                    }
                    else if (type == AnswerType.SPECIAL_PARITY)
                    {
                        BG2.SetActive(false);
                        UIManager.instance.ShowUI("ParityPanel", this.GetType().ToString());
                        EventCenter.Broadcast(eEventType.GAME_PHOTO_INFO, type, Global_Data.Instance.AnswerTypeNmae[(int)type], now_WB.WBD.i, true);
                    }
                    else if (type == AnswerType.SPECIAL_GREATERTHAN)
                    {
                        BG2.SetActive(false);
                        UIManager.instance.ShowUI("GreaterthanPanel", this.GetType().ToString());
                        EventCenter.Broadcast(eEventType.GAME_PHOTO_INFO, type, Global_Data.Instance.AnswerTypeNmae[(int)type], now_WB.WBD.i, true);
                    }
                }
            });
        }
    }
    #endregion
    /// <summary>
    /// Loads the map picture from a local copy when one exists, otherwise from the URL and then
    /// saves it; sets GetMapPhotoFinish on success and GetMapDataFailed on error.
    /// </summary>
    IEnumerator GetPhoto(string url)
    {

        // The cache file name is the 32-character MD5 of the URL, so each URL maps to one file
        // under persistentDataPath.
        string name = CommonUtil.md5Encrypt(url, 32);
        string DataPath = Application.persistentDataPath
            + string.Format("/{0:G}.png", name);
        //判断文件路径是否存在
        if (System.IO.File.Exists(DataPath))
        {
            Debuger.Log("存在文件" + DataPath);
            string url1 = "file:///";
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                url1 = "file://";
            }
            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url1 + DataPath))
            {
                yield return www.SendWebRequest();
                if (www.isHttpError || www.isNetworkError)
                {
                    Debuger.Log("加载错误" + www.error);
                    GetMapDataFailed = true;
                }
                else
                {
                    //设置目标图片显示图片  
                    PixelPhoth = DownloadHandlerTexture.GetContent(www);
                    // The finish flag is set as soon as the texture is assigned, so InitKey can go
                    // on before the short wait and unload.
                    GetMapPhotoFinish = true;
                    yield return new WaitForSeconds(0.01f);
                    // Releases assets that are no longer referenced.
                    Resources.UnloadUnusedAssets();
                }
            }
        }
        else
        {
            using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
            {
                yield return www.SendWebRequest();
                if (www.isHttpError || www.isNetworkError)
                {
                    Debuger.Log(www.error);
                    GetMapDataFailed = true;
                }
                else
                {
                    //设置目标图片显示图片  
                    PixelPhoth = DownloadHandlerTexture.GetContent(www);
                    // Set before saving, so the grid build does not wait for the file write.
                    GetMapPhotoFinish = true;
                    yield return new WaitForSeconds(0.01f);
                    // Saves the download under the MD5 path for the next load.
                    Global_Data.Instance.SaveNetImage(PixelPhoth, DataPath);
                    yield return new WaitForSeconds(0.01f);
                    Resources.UnloadUnusedAssets();
                }
            }
        }
    }
}
