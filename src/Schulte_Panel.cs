/*
 * Runs one Schulte table round: a square grid of 3x3 up to 9x9 buttons shows the numbers 1..N in
 * shuffled order, and the player must tap them in ascending order against a running clock. A level
 * arrives as an int from 0 to 6, either through the SCHULTE_LEVEL event or the replay button, and
 * onType lays out the grid for it. Play then shuffles that level's number array and writes it onto
 * the buttons. onClick checks each tap against TouchIndex and builds the progress text. After the
 * last number it stops the clock and calls WinAni, which reports the level and whole seconds to
 * the statistics service and plays the win animation. Update redraws the clock and handles
 * banner-ad bookkeeping.
 */
using System.Collections.Generic;
using UnityEngine;
using UIFrameWork;
using Soduko.Service;
using Soduko.Tool;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using System;

/// <summary>
/// 数字舒尔特页面
/// </summary>
public class Schulte_Panel : BaseUI
{
    private Text TitleName;
    private GridLayoutGroup GLG;
    /// <summary>
    /// Grid cell edge per level, indexed by nowLevel 0–6. Cells shrink as the side grows from 3 to
    /// 9; for example, level 2 (5x5) uses 208.
    /// </summary>
    private int[] CellSize = { 348,260,208,173,148,128,114 };
    /// <summary>
    /// Button label font size per level, with the same 0–6 indexing as CellSize.
    /// </summary>
    private int[] FountSize = {150,120,100,80,70,60,50 };
    /// <summary>
    /// Seven board overlays, one per level; onType activates only the one that matches the current
    /// level.
    /// </summary>
    private GameObject[] Line = new GameObject[7];
    /// <summary>
    /// Sized for the largest 9x9 grid. Smaller levels use the first side² entries and hide the
    /// rest.
    /// </summary>
    private Button[] TouchButton = new Button[81];
    private Text[] TouchText = new Text[81];
    private int[] ButtonNum = new int[81];

    // 9 16 25 36 49 64 81
    // 3 4 5 6 7 8 9
    private int[] Num9 = new int[9];
    /// <summary>
    /// After Awake, each NumN array holds 1..N. Play shuffles the array for the current level in
    /// place and onClick reads it, so index i in the array is the number shown on button i.
    /// </summary>
    private int[] Num16 = new int[16];
    private int[] Num25 = new int[25];
    private int[] Num36 = new int[36];
    private int[] Num49 = new int[49];
    private int[] Num64 = new int[64];
    private int[] Num81 = new int[81];
    private Button BeginBtn;
    private GameObject PlayBar;
    private Button RePlayBtn;
    private Text TextLine;
    private Text TextLine_Big;
    private Text GameTime;
    /// <summary>
    /// True only between Play and either a win or a new onType call. It gates both the clock in
    /// Update and taps in onClick.
    /// </summary>
    private bool playing = false;
    /// <summary>
    /// Count of numbers tapped correctly so far; the next expected number is TouchIndex + 1.
    /// </summary>
    private int TouchIndex = 0;
    /// <summary>
    /// Elapsed seconds of the round, fractional. Only Play resets it, so after a win or a level
    /// change it keeps its last value on screen.
    /// </summary>
    private float gameTimeIndex = 0;
    /// <summary>
    /// Current level 0–6; the grid side length is nowLevel + 3.
    /// </summary>
    private int nowLevel = 0;
    private string[] Name = {"3x3","4x4","5x5","6x6","7x7","8x8","9x9"};
    private GameObject WinBG;
    private Image WinL;
    private Image WinR;
    private Image WinCup;
    private Image WinName;
    /// <summary>
    /// Set on the final correct tap and cleared by Play. It blocks further taps so a finished round
    /// cannot be completed twice.
    /// </summary>
    private bool isWin = false;
    /// <summary>
    /// True after a wrong tap until the next correct one. A run of wrong taps therefore adds the
    /// last correct number to the trail only once, and the following correct tap does not add it
    /// again.
    /// </summary>
    private bool isError = false;
    /// <summary>
    /// Looks up every child once and wires the listeners; all later methods assume these references
    /// are set. The layout is fixed: the grid is child 0 of the board's lower object, the seven
    /// overlays are children 1–7, and the grid needs at least 81 button children, each with a Text
    /// as child 0.
    /// </summary>
    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        TitleName = UnityHelper.Find(this.gameObject.transform,"Titel/Name").GetComponent<Text>();
        GLG = UnityHelper.Find(this.gameObject.transform, "Sudoku_Checkerboard/Sudoku_Checkerboard_Down").GetChild(0).GetComponent<GridLayoutGroup>();
       
        // The back button closes the panel and then hides the banner. It uses the Android
        // activity's hideBanner when isShanhuBanner is set on Android, and ADManager otherwise.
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

        for (int i = 0; i < 7; i++)
        {
            // The offset of one skips child 0, which is the grid itself, so overlay i matches
            // level i.
            Line[i] = UnityHelper.Find(this.transform, "Sudoku_Checkerboard/Sudoku_Checkerboard_Down").GetChild(i+1).gameObject;
        }

        for (int i = 0; i < 81; i++)
        {
            TouchButton[i] = GLG.transform.GetChild(i).GetComponent<Button>();
            // A per-iteration copy, so each listener passes its own button index rather than the
            // loop variable's final value.
            int index = i;
            TouchButton[i].onClick.AddListener(() => {
                onClick(index);
            });
            TouchText[i] = TouchButton[i].transform.GetChild(0).GetComponent<Text>();
        }

        // Fills each NumN array with 1..N in order. From here on Play only permutes them, so every
        // array stays a permutation of 1..N.
        for (int i = 0; i < 81; i++)
        {
            if (i < 9) { Num9[i] = i + 1; }
            if (i < 16) { Num16[i] = i + 1; }
            if (i < 25) { Num25[i] = i + 1; }
            if (i < 36) { Num36[i] = i + 1; }
            if (i < 49) { Num49[i] = i + 1; }
            if (i < 64) { Num64[i] = i + 1; }
            Num81[i] = i + 1;
        }

        BeginBtn = UnityHelper.Find(this.transform, "BeginBtn").GetComponent<Button>();
        BeginBtn.onClick.AddListener(() => {
            Play();
        });
        PlayBar = UnityHelper.Find(this.transform, "PlayBar").gameObject;
        RePlayBtn = UnityHelper.Find(this.transform, "RePlayBtn").GetComponent<Button>();
        // Replay re-runs onType for the same level. That clears the labels and brings back the
        // begin button instead of starting a round at once.
        RePlayBtn.onClick.AddListener(() => {
            onType(nowLevel);
        });
        GameTime = UnityHelper.Find(this.transform, "PlayBar/Time/Time").GetComponent<Text>();
        TextLine = UnityHelper.Find(this.transform, "PlayBar/TextLine").GetComponent<Text>();
        TextLine_Big = UnityHelper.Find(this.transform, "PlayBar/TextLine_Big").GetComponent<Text>();

        // Child 1 of the win layer holds, in order, the left fill, right fill, cup and name images
        // used by WinAni.
        WinBG = UnityHelper.Find(this.transform, "Sudoku_Checkerboard/Sudoku_Checkerboard_Win").gameObject;
        WinL = WinBG.transform.GetChild(1).GetChild(0).GetComponent<Image>();
        WinR = WinBG.transform.GetChild(1).GetChild(1).GetComponent<Image>();
        WinCup = WinBG.transform.GetChild(1).GetChild(2).GetComponent<Image>();
        WinName = WinBG.transform.GetChild(1).GetChild(3).GetComponent<Image>();
    }

    /// <summary>
    /// The level listener exists only while the panel is enabled, so a level broadcast sent while
    /// the panel is hidden is not received.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener<int>(eEventType.SCHULTE_LEVEL, onType);

        DateTime timeout;
        // A banner is requested only for non-VIP users when haveOutBannerTime returns false; the
        // out timeout is not used afterwards.
        if (!Global_Data.Instance.getUserisVIP() && !Global_Data.Instance.haveOutBannerTime(out timeout))
        {
            if (ADManager.Instance.isShanhuBanner && UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc_nad = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo_nad = jc_nad.GetStatic<AndroidJavaObject>("currentActivity");
                // The banner argument is chosen by screen shape: height less 80, divided by width,
                // is compared with 1.7777778. The non-Android branch also compares full height
                // over width with a second threshold. For example, a 1080x1920 screen gives
                // 1840/1080 ≈ 1.70 and takes the first branch.
                if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                {
                    jo_nad.Call("onBanner", new object[] { base.name, 120 });
                }
                else
                {
                    jo_nad.Call("onBanner", new object[] { base.name, 0 });
                }
            }
            else
            {
                if ((float)(Screen.height - 80) / (float)Screen.width <= 1.7777778f)
                {
                    ADManager.Instance.LoadExpressBannerAd(40);
                }
                else if ((float)(Screen.height) / (float)Screen.width < 2.0925925925925925925925925925926f)
                {
                    ADManager.Instance.LoadExpressBannerAd(60);
                }
                else
                {
                    ADManager.Instance.LoadExpressBannerAd(0);
                }
            }
        }
    }

    private void OnDisable()
    {
        // Pairs with the AddListener in OnEnable so a disabled panel stops reacting to level
        // events.
        EventCenter.RemoveListener<int>(eEventType.SCHULTE_LEVEL, onType);
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    private void Play()
    {
        TextLine.text = "";
        TextLine_Big.text = "";
        TouchIndex = 0;
        gameTimeIndex = 0;
        BeginBtn.gameObject.SetActive(false);
        PlayBar.gameObject.SetActive(true);
        isWin = false;
        isError = false;
        playing = true;
        switch (nowLevel)
        {
            case 0:
                Reshuffle(ref Num9);
                for (int i = 0; i < 9; i++)
                {
                    TouchText[i].text = Num9[i] + "";
                }
                break;
            case 1:
                Reshuffle(ref Num16);
                for (int i = 0; i < 16; i++)
                {
                    TouchText[i].text = Num16[i] + "";
                }
                break;
            case 2:
                Reshuffle(ref Num25);
                for (int i = 0; i < 25; i++)
                {
                    TouchText[i].text = Num25[i] + "";
                }
                break;
            case 3:
                Reshuffle(ref Num36);
                for (int i = 0; i < 36; i++)
                {
                    TouchText[i].text = Num36[i] + "";
                }
                break;
            case 4:
                Reshuffle(ref Num49);
                for (int i = 0; i < 49; i++)
                {
                    TouchText[i].text = Num49[i] + "";
                }
                break;
            case 5:
                Reshuffle(ref Num64);
                for (int i = 0; i < 64; i++)
                {
                    TouchText[i].text = Num64[i] + "";
                }
                break;
            case 6:
                Reshuffle(ref Num81);
                for (int i = 0; i < 81; i++)
                {
                    TouchText[i].text = Num81[i] + "";
                }
                break;
            default:

                break;
        }
    }

    /// <summary>
    /// 胜利动画
    /// </summary>
    private void WinAni()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        // Type 28 is the same code the selection panel queries with. The level is sent 1-based,
        // which is how that panel maps entries back to its rows. The time is truncated to whole
        // seconds, so 37.9 becomes 37.
        dict.Add("type", 28);
        dict.Add("level", nowLevel+1);
        dict.Add("time", (int)gameTimeIndex);

        // The result callback is empty, so a failed save is not shown to the player.
        Soduko.Service.AnswerService.saveOrUpdateGameStatistics(this, dict, delegate (object obj)
        {

        });

        MusicManager.instance.playEffect("win");
        WinBG.gameObject.SetActive(true);
        WinL.fillAmount = 0;
        WinR.fillAmount = 0;
        // The cup starts flattened on Y and the name starts hidden, so the animation below always
        // begins from the same state.
        WinCup.transform.localScale = new Vector3(1, 0, 1);
        WinName.gameObject.SetActive(false);

        // Chained steps: the cup springs to full size over 1 s. Then the name appears at 3x and
        // shrinks to 1x over 0.5 s. Finally both side images fill over 1 s at the same time.
        WinCup.transform.DOScale(Vector3.one, 1).SetEase(Ease.OutElastic).OnComplete(() =>{
            WinName.gameObject.SetActive(true);
            WinName.transform.localScale = new Vector3(3, 3, 3);
            WinName.transform.DOScale(Vector3.one, 0.5f).OnComplete(() => {
                WinL.DOFillAmount(1, 1);
                WinR.DOFillAmount(1, 1);
            });
        }); 

        // iMax is the number of buttons in use and maxDelay is the side length of the current
        // grid.
        int iMax = (nowLevel + 3) * (nowLevel + 3);
        int maxDelay = nowLevel + 3;
        for (int i = 0; i < iMax; i++)
        {
            int index = i;
            // Each button tints to the finish colour and back, using two yoyo loops of 0.2 s.
            // Integer division gives the row index, so rows start 0.1 s apart; on a 4x4 grid,
            // button 9 is in row 2 and starts after 0.2 s.
            TouchButton[index].image.DOColor(Color_Table.GetColor(Color_Table.FINISH_COLOR), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay((i/maxDelay) * 0.1f).OnComplete(() =>
            {
            });
        }
    }

    /// <summary>
    /// 类型选择
    /// </summary>
    private void onType(int Level)
    {
        playing = false;
        nowLevel = Level;
        WinBG.SetActive(false);
        TitleName.text = Name[Level];
        for (int i=0;i<7; i++)
        {
            if (i == Level)
            {
                Line[i].gameObject.SetActive(true);
            }
            else
            {
                Line[i].gameObject.SetActive(false);
            }
        }
        // The cell size and column constraint make the grid side x side; for example, Level 3
        // gives 6 columns of cell size 173.
        GLG.cellSize = new Vector2(CellSize[Level], CellSize[Level]);
        GLG.constraintCount = Level + 3;
        for (int i = 0; i < 81; i++)
        {
            // Only the first side² buttons stay active, with their labels cleared until Play fills
            // them. For example, Level 0 keeps 9 of the 81 buttons.
            if (i < (Level + 3) * (Level + 3))
            {
                TouchButton[i].gameObject.SetActive(true);
                TouchText[i].text = "";
                TouchText[i].fontSize = FountSize[Level];
            }
            else
            {
                TouchButton[i].gameObject.SetActive(false);
            }
        }
        PlayBar.SetActive(false);
        BeginBtn.gameObject.SetActive(true);     
    }

    /// <summary>
    /// 洗牌
    /// </summary>
    /// <param name="cards"></param>
    public void Reshuffle(ref int[] cards)
    {
        int rand, temp;
        for (int i = 0; i < cards.Length; i++)
        {
            //在尚未洗过的前 cards.Length - i 个位置中随机选取一个
            rand = UnityEngine.Random.Range(0, cards.Length - i);

            //将随机位置的值和末尾未洗位置的值相交换，洗牌(关键)
            temp = cards[rand];
            cards[rand] = cards[cards.Length - 1 - i];
            cards[cards.Length - 1 - i] = temp;
        }
    }

    private void Start()
    {
      
    }

    /// <summary>
    /// Runs every frame whether or not a round is active. It redraws the clock, advances it only
    /// while playing, repositions the large label, services the banner flags and handles the
    /// Android back key.
    /// </summary>
    private void Update()
    {
        int GameTimeInt = (int)gameTimeIndex;
        // The clock shows zero-padded minutes and seconds of the whole-second count; for example,
        // 125.4 s shows as 02:05.
        GameTime.text = (GameTimeInt / 60).ToString().PadLeft(2, '0') + ":" + (GameTimeInt % 60).ToString().PadLeft(2, '0');
        if (playing)
        {
            gameTimeIndex += Time.deltaTime;
        }

        // Shifts the large label left by half the preferred width of the trail text, so it moves
        // as the trail grows. The clamp below stops it at x = -450 and also sets its y to 0.
        TextLine_Big.transform.localPosition = new Vector2(-TextLine.preferredWidth / 2, TextLine_Big.transform.localPosition.y);

        if (TextLine_Big.transform.localPosition.x <= -450)
        {
            TextLine_Big.transform.localPosition = new Vector3(-450, 0);
        }

        // canShowBanner is a one-shot flag. Clearing it here means the banner is shown once each
        // time the flag is set.
        if (ADManager.Instance.canShowBanner)
        {
            Debuger.Log("加载完毕，调用banner广告");
            ADManager.Instance.canShowBanner = false;
            ADManager.Instance.ShowExpressBannerAd(delegate (int i)
            {
            });
        }

        // While a banner shows, its render time accumulates. On reaching RePlayTime it resets to 0
        // and the banner is replayed.
        if (ADManager.Instance.isShowing)
        {
            ADManager.Instance.renderTime += Time.deltaTime;
            if (ADManager.Instance.renderTime >= ADManager.Instance.RePlayTime)
            {
                ADManager.Instance.renderTime = 0;
                ADManager.Instance.RePlayBanner();
            }
        }

        // The Android back key closes the panel with the same banner handling as the back button.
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

    /// <summary>
    /// Handles a tap on button what; taps are ignored after a win or outside a round. A tap is
    /// correct when the button's number equals TouchIndex + 1. TextLine is a trail built by
    /// prepending, so it reads newest first, and TextLine_Big shows the number just tapped, blue if
    /// right and red if wrong. Trace on 3x3: tapping 1 then 2 gives Big 2 and trail ",1". A wrong 5
    /// prepends ",2" and sets isError. Tapping 3 adds nothing, and tapping 4 prepends ",3", giving
    /// ",3,2,1".
    /// </summary>
    private void onClick(int what)
    {
        if (isWin)
        {
            return;
        }
        if(!playing)
        {
            return;
        }
        switch (nowLevel)
        {
            // The seven cases repeat the same logic, each with its own level's array and its own
            // count N for completion.
            case 0:
                if (TouchIndex + 1 == Num9[what])
                {
                    MusicManager.instance.playEffect("yes");
                    if (TouchIndex == 0)
                    {
                        // The first correct number goes only to the big label; it joins the trail
                        // on the next correct tap.
                        TextLine_Big.text = Num9[what] + "";
                        TextLine_Big.color = Color.blue;
                    }
                    else
                    {
                        TextLine_Big.text = Num9[what] + "";
                        TextLine_Big.color = Color.blue;
                        if (!isError)
                        {
                            // Adds the previous number (this one minus 1), which is the one
                            // leaving the big label. It is skipped after an error because the
                            // wrong-tap branch has already added it.
                            TextLine.text = "," + (Num9[what] - 1).ToString() + TextLine.text;
                        }                       
                    }
                    isError = false;
                    TouchIndex++;
                    
                    // After N correct taps the round ends: clearing playing stops the clock, and
                    // isWin blocks further taps before the win animation starts.
                    if (TouchIndex >= 9)
                    {
                        isWin = true;
                        playing = false;
                        WinAni();
                    }
                }
                else
                {
                    MusicManager.instance.playEffect("no");
                    // A wrong tap before any correct one adds nothing. Otherwise the last correct
                    // number, which equals TouchIndex, is moved into the trail once.
                    if (TouchIndex > 0 && !isError)
                    {
                        isError = true;
                        TextLine.text = "," + TouchIndex.ToString() + TextLine.text;
                    }
                    TextLine_Big.text = Num9[what] + "";
                    TextLine_Big.color = Color.red;
                }
                break;
            case 1:
                if (TouchIndex + 1 == Num16[what])
                {
                    MusicManager.instance.playEffect("yes");
                    if (TouchIndex == 0)
                    {
                        TextLine_Big.text = Num16[what] + "";
                        TextLine_Big.color = Color.blue;
                    }
                    else
                    {
                        TextLine_Big.text = Num16[what] + "";
                        TextLine_Big.color = Color.blue;
                        if (!isError)
                        {
                            TextLine.text = "," + (Num16[what] - 1).ToString() + TextLine.text;
                        }                           
                    }
                    isError = false;
                    TouchIndex++;
                    
                    if (TouchIndex >= 16)
                    {
                        isWin = true;
                        playing = false;
                        WinAni();
                    }
                }
                else
                {
                    MusicManager.instance.playEffect("no");
                    if (TouchIndex > 0 && !isError)
                    {
                        isError = true;
                        TextLine.text = "," + TouchIndex.ToString() + TextLine.text;
                    }
                    TextLine_Big.text = Num16[what] + "";
                    TextLine_Big.color = Color.red;
                }
                break;
            case 2:
                if (TouchIndex + 1 == Num25[what])
                {
                    MusicManager.instance.playEffect("yes");
                    if (TouchIndex == 0)
                    {
                        TextLine_Big.text = Num25[what] + "";
                        TextLine_Big.color = Color.blue;                       
                    }
                    else
                    {
                        TextLine_Big.text = Num25[what] + "";
                        TextLine_Big.color = Color.blue;
                        if (!isError)
                        {
                            TextLine.text = "," + (Num25[what] - 1).ToString() + TextLine.text;
                        }                           
                    }
                        isError = false;
                        TouchIndex++;

                    if (TouchIndex >= 25)
                    {
                        isWin = true;
                        playing = false;
                        WinAni();
                    }
                }
                else
                {
                    MusicManager.instance.playEffect("no");
                    if (TouchIndex > 0 && !isError)
                    {
                        isError = true;
                        TextLine.text = "," + TouchIndex.ToString() + TextLine.text;
                    }
                    TextLine_Big.text = Num25[what] + "";
                    TextLine_Big.color = Color.red;
                }
                break;
            case 3:
                if (TouchIndex + 1 == Num36[what])
                {
                    MusicManager.instance.playEffect("yes");
                    if (TouchIndex == 0)
                    {
                        TextLine_Big.text = Num36[what] + "";
                        TextLine_Big.color = Color.blue;                       
                    }
                    else
                    {
                        TextLine_Big.text = Num36[what] + "";
                        TextLine_Big.color = Color.blue;
                        if (!isError)
                        {
                            TextLine.text = "," + (Num36[what] - 1).ToString() + TextLine.text;
                        }
                            
                    }
                    isError = false;
                    TouchIndex++;
                    
                    if (TouchIndex >= 36)
                    {
                        isWin = true;
                        playing = false;
                        WinAni();
                    }
                }
                else
                {
                    MusicManager.instance.playEffect("no");
                    if (TouchIndex > 0 && !isError)
                    {
                        isError = true;
                        TextLine.text = "," + TouchIndex.ToString() + TextLine.text;
                    }
                    TextLine_Big.text = Num36[what] + "";
                    TextLine_Big.color = Color.red;
                }
                break;
            case 4:
                if (TouchIndex + 1 == Num49[what])
                {
                    MusicManager.instance.playEffect("yes");
                    if (TouchIndex == 0)
                    {
                        TextLine_Big.text = Num49[what] + "";
                        TextLine_Big.color = Color.blue;                       
                    }
                    else
                    {
                        TextLine_Big.text = Num49[what] + "";
                        TextLine_Big.color = Color.blue;
                        if (!isError)
                        {
                            TextLine.text = "," + (Num49[what] - 1).ToString() + TextLine.text;
                        }                           
                    }
                    isError = false;
                    TouchIndex++;
                   
                    if (TouchIndex >= 49)
                    {
                        isWin = true;
                        playing = false;
                        WinAni();
                    }
                }
                else
                {
                    MusicManager.instance.playEffect("no");
                    if (TouchIndex > 0 && !isError)
                    {
                        isError = true;
                        TextLine.text = "," + TouchIndex.ToString() + TextLine.text;
                    }
                    TextLine_Big.text = Num49[what] + "";
                    TextLine_Big.color = Color.red;
                }
                break;
            case 5:
                if (TouchIndex + 1 == Num64[what])
                {
                    MusicManager.instance.playEffect("yes");
                    if (TouchIndex == 0)
                    {
                        TextLine_Big.text = Num64[what] + "";
                        TextLine_Big.color = Color.blue;                       
                    }
                    else
                    {
                        TextLine_Big.text = Num64[what] + "";
                        TextLine_Big.color = Color.blue;
                        if (!isError)
                        {
                            TextLine.text = "," + (Num64[what] - 1).ToString() + TextLine.text;
                        }                           
                    }
                    isError = false;
                    TouchIndex++;
                    
                    if (TouchIndex >= 64)
                    {
                        isWin = true;
                        playing = false;
                        WinAni();
                    }
                }
                else
                {
                    MusicManager.instance.playEffect("no");
                    if (TouchIndex > 0 && !isError)
                    {
                        isError = true;
                        TextLine.text = "," + TouchIndex.ToString() + TextLine.text;
                    }
                    TextLine_Big.text = Num64[what] + "";
                    TextLine_Big.color = Color.red;
                }
                break;
            case 6:
                if (TouchIndex + 1 == Num81[what])
                {
                   
                    MusicManager.instance.playEffect("yes");
                    if (TouchIndex == 0)
                    {
                        TextLine_Big.text = Num81[what] + "";
                        TextLine_Big.color = Color.blue;                       
                    }
                    else
                    {
                        TextLine_Big.text = Num81[what] + "";
                        TextLine_Big.color = Color.blue;
                        if (!isError)
                        {
                            TextLine.text = "," + (Num81[what] - 1).ToString() + TextLine.text;
                        }                           
                    }
                    isError = false;
                    TouchIndex++;
                    
                    if (TouchIndex >= 81)
                    {
                        isWin = true;
                        playing = false;
                        WinAni();
                    }
                }
                else
                {
                    MusicManager.instance.playEffect("no");
                    if (TouchIndex > 0 && !isError)
                    {
                        isError = true;
                        TextLine.text = "," + TouchIndex.ToString() + TextLine.text;
                    }
                    TextLine_Big.text = Num81[what] + "";
                    TextLine_Big.color = Color.red;
                }
                break;
            default:

                break;
        }
    }
}
