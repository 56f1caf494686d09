/*
 * Builds a shareable picture for one of four panels and hands it to ShareSDK or the photo gallery.
 * The panels are a solved-puzzle card, a friend invite, a "blue sky" unlock card and a "CiLiFang"
 * card. An EventCenter event picks the panel, which is filled with the puzzle digits, time, player
 * name, avatar and invite code from the local SQLite "user" table. The panel is zoomed in, then
 * captured to ScreenShot.jpg, which sets canShare. The share buttons read that file. The SDK
 * result callback checks which panel is still active to decide which server reward call to make.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using DG.Tweening;
using Soduko;
using Soduko.Sql;
using Soduko.Service;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;

public class ShareUI : BaseUI
{
    ShareSDK shareSDK;

    Image AnswerShareBG;
    Image PlayerHead;
    Text PlayerName;
    /// <summary>
    /// One Image per puzzle cell, filled in Awake from the first child of AnswerShareBG in child
    /// order. Index i matches character i of the 81-character puzzle string used in OnShare.
    /// </summary>
    Image[] SudokuKey = new Image[81];
    Text Time;
    Button qqButton;
    Button weixinButton;
    Button weixinFButton;
    Button baseButton;

    Image ShareFriendBG;
    Text FPlayerName;
    Text FShareCode;
    /// <summary>
    /// Assigned nowhere in the shown code; the blue-sky case is detected by BlueSkyShareBG being
    /// active, not by this flag.
    /// </summary>
    private bool isShareBlueSky;
    Image BlueSkyShareBG;
    /// <summary>
    /// Remembered by OnShareBlueSky so OnShareResultHandler can choose the unlock type after the
    /// SDK reports success.
    /// </summary>
    private AnswerType nowAnserType;
    Text FPlayerName_Blue;
    Text FShareCode_Blue;
    Image ShareCiLiFang;

    //适配用
    float SceenC = 1;
    /// <summary>
    /// True when the screen is at least as wide as 9:16. getScreenTexture then crops width instead
    /// of height.
    /// </summary>
    bool isPad;
    /// <summary>
    /// False from the moment a panel is requested until getScreenTexture has written the JPG.
    /// TouchShare refuses to share while it is false.
    /// </summary>
    bool canShare;

    private void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        #region 适配
        // Computes SceenC as the screen's aspect divided by the 1080x1920 reference, or its
        // inverse, so it is always at least 1. For 1080x2340 (ratio 0.46 < 0.5625), SceenC =
        // (2340/1920)/(1080/1080) = 1.21875 and isPad is false. For 1536x2048 (ratio 0.75), SceenC
        // = (1536/1080)/(2048/1920) = 1.333 and isPad is true. An exact 9:16 screen leaves bS at
        // 0, giving isPad true and SceenC 1.
        float currentRatio = (float)Screen.width / Screen.height;
        float COrA = 9f / 16f;
        float bS = 0f;
        if (currentRatio < COrA) bS = COrA / currentRatio;
        if (bS == 0)
        {
            SceenC = ((float)Screen.width / (float)1080) / ((float)Screen.height / (float)1920);
            isPad = true;
        }
        else
        {
            SceenC = ((float)Screen.height / (float)1920) / ((float)Screen.width / (float)1080);
            isPad = false;
        }
        #endregion
        #region 界面控件
        RigisterBtnOnClick("Titel/return_Button", (go) =>
        {
            CloseUI();
        });

        AnswerShareBG = UnityHelper.Find(transform, "AnswerShareBG").GetComponent<Image>();
        // Expects the first child of AnswerShareBG to have at least 81 children; fewer would throw
        // here.
        for (int i = 0; i < 81; i++)
        {
            SudokuKey[i] = AnswerShareBG.transform.GetChild(0).GetChild(i).GetComponent<Image>();
        }
        PlayerHead = UnityHelper.Find(AnswerShareBG.transform, "PlayerHead").GetComponent<Image>();
        PlayerName = UnityHelper.Find(AnswerShareBG.transform, "PlayerName").GetComponent<Text>();
        Time = UnityHelper.Find(AnswerShareBG.transform, "Time").GetComponent<Text>();

        ShareFriendBG = UnityHelper.Find(transform, "ShareFriend").GetComponent<Image>();
        FPlayerName = UnityHelper.Find(ShareFriendBG.transform, "writeDown/PlayerName").GetComponent<Text>();
        FShareCode = UnityHelper.Find(ShareFriendBG.transform, "writeDown/YaoQing").GetComponent<Text>();
        weixinButton = UnityHelper.Find(transform, "AllButton/weixin").GetComponent<Button>();

        // Each button passes its ShareType to TouchShare, which only acts on iOS and Android.
        weixinButton.onClick.AddListener(() =>
        {
            TouchShare(ShareType.WEIXIN);
        });
        qqButton = UnityHelper.Find(transform, "AllButton/qq").GetComponent<Button>();
        qqButton.onClick.AddListener(() =>
        {
            TouchShare(ShareType.QQ);
        });
        weixinFButton = UnityHelper.Find(transform, "AllButton/weixin_f").GetComponent<Button>();
        weixinFButton.onClick.AddListener(() =>
        {
            TouchShare(ShareType.WEIXIN_F);
        });
        baseButton = UnityHelper.Find(transform, "AllButton/base").GetComponent<Button>();
        baseButton.onClick.AddListener(() =>
        {
            TouchShare(ShareType.BASE);
        });

        BlueSkyShareBG = UnityHelper.Find(transform, "ShareBlueSky").GetComponent<Image>();
        FPlayerName_Blue = UnityHelper.Find(BlueSkyShareBG.transform, "writeDown/PlayerName").GetComponent<Text>();
        FShareCode_Blue = UnityHelper.Find(BlueSkyShareBG.transform, "writeDown/YaoQing").GetComponent<Text>();

        ShareCiLiFang = UnityHelper.Find(transform, "ShareCiLiFang").GetComponent<Image>();

        //事件监听
        #endregion

        EventCenter.AddListener<AnswerType, string, int>(eEventType.SHARE, OnShare);
        EventCenter.AddListener<string>(eEventType.SHAREFRIEND, OnShareFriend);
        EventCenter.AddListener<AnswerType>(eEventType.SHAREBLUE, OnShareBlueSky);
        EventCenter.AddListener(eEventType.SHARE_CLF, OnShareCilifang);
    }
    /// <summary>
    /// On other platforms the press does nothing. On mobile it only logs until the current capture
    /// has finished.
    /// </summary>
    private void TouchShare(ShareType shareType)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (!canShare)
            {
                Debuger.Log("图片未生成完毕");
            }
            else
            {
                Debuger.Log("调用shareSDK");
                StartCoroutine(this.ShowShareSDK(shareType));
            }
        }
    }

    /// <summary>
    /// The half-second wait comes before the file check. If ScreenShot.jpg is missing, the
    /// coroutine ends silently. On iOS the SDK's content editor is shown; on Android the text is
    /// blanked and the content is sent directly. The result arrives later in OnShareResultHandler.
    /// </summary>
    IEnumerator ShowShareSDK(ShareType shareType)
    {
        yield return new WaitForSeconds(0.5f);
        if (System.IO.File.Exists(Application.persistentDataPath + "/ScreenShot.jpg"))
        {
            Debuger.Log("文件存在");
            ShareContent content = new ShareContent();

            // The numeric content and share types are passed to the SDK as they stand.
            content.SetContentType(2);
            content.SetShareType(2);
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                content.SetImagePath(Application.persistentDataPath + "/ScreenShot.jpg");
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                content.SetImagePath(Application.persistentDataPath + "/ScreenShot.jpg");
            }
            if (shareType == ShareType.WEIXIN)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    shareSDK.ShowShareContentEditor(PlatformType.WeChat, content);

                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    content.SetText("");
                    shareSDK.ShareContent(PlatformType.WeChat, content);
                }
            }
            else if (shareType == ShareType.QQ)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    shareSDK.ShowShareContentEditor(PlatformType.QQ, content);
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    content.SetText("");
                    shareSDK.ShareContent(PlatformType.QQ, content);
                }
            }
            else if (shareType == ShareType.WEIXIN_F)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    shareSDK.ShowShareContentEditor(PlatformType.WeChatMoments, content);

                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    content.SetText("");
                    shareSDK.ShareContent(PlatformType.WeChatMoments, content);
                }
            }
            else if (shareType == ShareType.BASE)
            {
                // BASE bypasses ShareSDK entirely: the picture is copied into the "Sudoku" album
                // under a timestamped name. Only the gallery callback reports the outcome, so
                // OnShareResultHandler is not involved.
                NativeGallery.SaveImageToGallery(Application.persistentDataPath + "/ScreenShot.jpg", "Sudoku", "MySudoku" + DateTime.Now.ToString("yyyy-MM-dd-HH:mm:ss:ffff") + ".jpg", (error) =>
                {
                    if (string.IsNullOrEmpty(error))
                    {
                        UIManager.instance.ShowTips("分享图已保存在本地相册");
                    }
                    else
                    {
                        UIManager.instance.ShowTips("保存失败");
                    }
                });
            }
        }
    }

    /// <summary>
    /// An empty Info falls back to the stored record for nowType, so a record must exist for that
    /// index. The string needs at least 81 characters: '0' hides a cell, and any other character
    /// picks the sprite "image_share_num_" plus that character. winUseTime is in seconds; 125
    /// becomes "02:05", while 6000 gives "100:00" because padding only ensures two digits.
    /// </summary>
    private void OnShare(AnswerType nowType, string Info, int winUseTime)
    {
        canShare = false;
        string number = string.Empty;
        if (string.IsNullOrEmpty(Info))
        {
            number = Global_Data.Instance.record_Answer[(int)nowType].sudokuInfo;
        }
        else
        {
            number = Info;
        }
        for (int x = 0; x < 81; x++)
        {
            if(number[x].ToString().Equals("0"))
            {
                SudokuKey[x].gameObject.SetActive(false);
            }else
            {
                SudokuKey[x].gameObject.SetActive(true);
                SudokuKey[x].sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Common", "image_share_num_" + number[x].ToString());
            }
        }

        int minute = winUseTime / 60;
        int second = winUseTime % 60;
        Time.text = minute.ToString().PadLeft(2, '0') + ":" + second.ToString().PadLeft(2, '0');

        UpdateUserFromDb();
        // Only one panel may be active, because both the capture and OnShareResultHandler rely on
        // which one is showing.
        BlueSkyShareBG.gameObject.SetActive(false);
        ShareFriendBG.gameObject.SetActive(false);
        ShareCiLiFang.gameObject.SetActive(false);


        AnswerShareBG.gameObject.SetActive(true);
        // The panel starts at 1.5x and shrinks linearly to 1x over one second. The capture starts
        // only when the tween completes, so the picture shows the panel at full size.
        AnswerShareBG.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        AnswerShareBG.transform.DOScale(new Vector3(1f, 1f, 1), 1).SetEase(Ease.Linear).OnComplete(() =>
        {
            RectTransform rectT = AnswerShareBG.transform.GetComponent<RectTransform>();
            Debuger.Log(rectT.rect.x + "--" + rectT.rect.y + "--" + rectT.rect.xMin + "--" + rectT.rect.xMax + "--" + rectT.rect.yMin + "--" + rectT.rect.yMax + "--");
            StartCoroutine(getScreenTexture(rectT));
        });
    }

    /// <summary>
    /// Repeats the OnShare display sequence for the blue-sky card without touching the puzzle
    /// cells.
    /// </summary>
    private void OnShareBlueSky(AnswerType answerType)
    {
        canShare = false;
        UpdateUserFromDb();
        nowAnserType = answerType;
        canShare = false;
        BlueSkyShareBG.gameObject.SetActive(true);
        ShareFriendBG.gameObject.SetActive(false);
        AnswerShareBG.gameObject.SetActive(false);
        ShareCiLiFang.gameObject.SetActive(false);


        BlueSkyShareBG.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        BlueSkyShareBG.transform.DOScale(new Vector3(1f, 1f, 1), 1).SetEase(Ease.Linear).OnComplete(() =>
        {
            RectTransform rectT = BlueSkyShareBG.transform.GetComponent<RectTransform>();
            Debuger.Log(rectT.rect.x + "--" + rectT.rect.y + "--" + rectT.rect.xMin + "--" + rectT.rect.xMax + "--" + rectT.rect.yMin + "--" + rectT.rect.yMax + "--");
            StartCoroutine(getScreenTexture(rectT));
        });
    }
    /// <summary>
    /// UpdateUserFromDb runs first, so the Code argument here replaces any invite code from the
    /// database on the friend panel. The blue-sky panel keeps the database code.
    /// </summary>
    private void OnShareFriend(string Code)
    {
        canShare = false;
        UpdateUserFromDb();
        FShareCode.text = "邀请码：" + Code;

        BlueSkyShareBG.gameObject.SetActive(false);
        AnswerShareBG.gameObject.SetActive(false);
        ShareCiLiFang.gameObject.SetActive(false);
        ShareFriendBG.gameObject.SetActive(true);


        ShareFriendBG.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        ShareFriendBG.transform.DOScale(new Vector3(1f, 1f, 1), 1).SetEase(Ease.Linear).OnComplete(() =>
        {
            RectTransform rectT = ShareFriendBG.transform.GetComponent<RectTransform>();
            Debuger.Log(rectT.rect.x + "--" + rectT.rect.y + "--" + rectT.rect.xMin + "--" + rectT.rect.xMax + "--" + rectT.rect.yMin + "--" + rectT.rect.yMax + "--");
            StartCoroutine(getScreenTexture(rectT));
        });
    }

    /// <summary>
    /// Unlike the other handlers, it neither clears canShare nor reloads user data; only the panel
    /// swap and the capture run.
    /// </summary>
    private void OnShareCilifang()
    {
        BlueSkyShareBG.gameObject.SetActive(false);
        ShareFriendBG.gameObject.SetActive(false);
        AnswerShareBG.gameObject.SetActive(false);
        ShareCiLiFang.gameObject.SetActive(true);

        ShareCiLiFang.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        ShareCiLiFang.transform.DOScale(new Vector3(1f, 1f, 1), 1).SetEase(Ease.Linear).OnComplete(() =>
        {
            RectTransform rectT = ShareCiLiFang.transform.GetComponent<RectTransform>();
            Debuger.Log(rectT.rect.x + "--" + rectT.rect.y + "--" + rectT.rect.xMin + "--" + rectT.rect.xMax + "--" + rectT.rect.yMin + "--" + rectT.rect.yMax + "--");
            StartCoroutine(getScreenTexture(rectT));
        });
    }

    /// <summary>
    /// Only the first row of "user" is used, because every path through the loop ends in break. An
    /// empty userInfo stops before any label changes. Without a "name" key the previous names stay.
    /// Without "iconPath" the default avatar is used. Without "unionCode" the invite labels keep
    /// their previous text. The connection is closed only when opening succeeded.
    /// </summary>
    private void UpdateUserFromDb()
    {
        bool b_status = DBManager.Instance.OpenSQLite("sqlite4unity");
        JsonData jsonData = null;
        if (b_status)//如果数据库连接成功则执行一下代码
        {
            var reader = DBManager.Instance.ReadFullTable("user");
            if (reader != null)
            {
                while (reader.Read())
                {
                    String userInfo = reader.GetString(reader.GetOrdinal("userInfo")); // 用户信息
                    if (string.IsNullOrEmpty(userInfo))
                    {
                        break;
                    }
                    jsonData = JsonMapper.ToObject(userInfo);
                    if (CommonUtil.hasKey(jsonData, "name"))
                    {
                        PlayerName.text = jsonData["name"].ToString();
                        FPlayerName.text = jsonData["name"].ToString();
                        FPlayerName_Blue.text = jsonData["name"].ToString();

                    }
                    if (CommonUtil.hasKey(jsonData, "iconPath"))
                    {
                        PlayerHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", jsonData["iconPath"].ToString());
                    }
                    else
                    {
                        PlayerHead.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Mine", "image_mine_dedault");
                    }
                    if (!CommonUtil.hasKey(jsonData, "unionCode"))
                    {
                        break;
                    }
                    FShareCode.text = "邀请码：" + jsonData["unionCode"].ToString().ToUpper();
                    FShareCode_Blue.text = "邀请码：" + jsonData["unionCode"].ToString().ToUpper();

                    break;
                }
            }
            DBManager.Instance.CloseConnection();
        }
    }

    /// <summary>
    /// Waiting for end of frame lets ReadPixels read the fully rendered frame. The capture is the
    /// centred 9:16 region of the screen. On 1536x2048, x = 1/1.333 = 0.75, giving a 1152x2048
    /// rectangle starting at _x = 192. On 1080x2340, y = 0.8205, giving 1080x1920 starting at _y =
    /// 210.
    /// </summary>
    IEnumerator getScreenTexture(RectTransform rectT)
    {
        yield return new WaitForEndOfFrame();
        float x = 1f;
        float y = 1f;
        if (isPad)
        {
            x = x / SceenC;
        }
        else
        {
            y = y / SceenC;
        }
        Texture2D screenShot = new Texture2D((int)(Screen.width * x), (int)(Screen.height * y), TextureFormat.RGBA32, true);
        var _x = (Screen.width * (1 - x) / 2);
        var _y = (Screen.height * (1 - y) / 2);
        Rect aRect = new Rect(_x, _y, Screen.width * x, Screen.height * y);
        screenShot.ReadPixels(aRect, 0, 0, false);
        screenShot.Apply();
        // After capturing, every panel is scaled to 0.75x, including hidden ones, so the visible
        // panel settles at its on-screen size.
        BlueSkyShareBG.transform.DOScale(new Vector3(0.75f, 0.75f, 1), 1).SetEase(Ease.Linear);
        AnswerShareBG.transform.DOScale(new Vector3(0.75f, 0.75f, 1), 1).SetEase(Ease.Linear);
        ShareFriendBG.transform.DOScale(new Vector3(0.75f, 0.75f, 1), 1).SetEase(Ease.Linear);
        ShareCiLiFang.transform.DOScale(new Vector3(0.75f, 0.75f, 1), 1).SetEase(Ease.Linear);


        var bytes = screenShot.EncodeToJPG();
        // The texture is destroyed once its JPG bytes are held, so it is not kept beyond this
        // capture.
        Destroy(screenShot);
        // Mobile builds write to persistentDataPath, the same path ShowShareSDK reads. Other
        // platforms use streamingAssetsPath.
        string pathName = Application.streamingAssetsPath + "/ScreenShot.jpg";
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            pathName = Application.persistentDataPath + "/ScreenShot.jpg";
        }
        Debuger.Log("保存图片");
        using (System.IO.FileStream fs = new System.IO.FileStream(pathName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite))
        {
            fs.Write(bytes, 0, bytes.Length);
            fs.Flush();
            fs.Close();
            Debuger.Log("保存" + pathName);
        }
        // Set only after the file is written and closed, so a share button press cannot read a
        // half-written image.
        canShare = true;
    }

    /// <summary>
    /// Success is routed by the active panel. Blue sky sends an unlock request whose type is 11 for
    /// BlUESKY_SIX or 12 for BlUESKY_NINE, with no type for other answer types. CiLiFang claims the
    /// novice reward, and its tip shows the "receive" value from the reply. The answer and friend
    /// panels both report a plain share. Fail and Cancel only show tips and print.
    /// </summary>
    private void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {

        if (state == ResponseState.Success)
        {
            if (BlueSkyShareBG.IsActive())
            {
                Dictionary<string, object> parma = new Dictionary<string, object>();
                if (this.nowAnserType == AnswerType.BlUESKY_SIX)
                {
                    parma.Add("type", 11);
                }
                else if (this.nowAnserType == AnswerType.BlUESKY_NINE)
                {
                    parma.Add("type", 12);
                }
                AnswerService.saveGameTypeUnlock(this, parma, (obj) =>
                {
                    if ("success".Equals(CommonUtil.getStatus(obj)))
                    {
                        UIManager.instance.ShowTips("分享成功！解锁成功！");
                        // Stores the answer type as an int so other code can tell which blue-sky
                        // mode was unlocked.
                        Global_Data.Instance.ShareBlueSky = (int)nowAnserType;
                    }
                    else
                    {
                        Debuger.Log("解锁失败");
                    }
                });
            }
            else if (ShareCiLiFang.IsActive())
            {
                Dictionary<string, object> parma = new Dictionary<string, object>();
                parma.Add("type", "share_cilifang");
                AchieveService.receiveNoviceReward(this, parma, (obj) =>
                {
                    if ("success".Equals(CommonUtil.getStatus(obj)))
                    {
                        JsonData resp = (JsonData)obj;
                        UIManager.instance.ShowTips("领取成功获得" + resp["receive"].ToString() + "钻石");
                    }
                    else
                    {
                        UIManager.instance.ShowTips("已分享");
                    }
                });
            }
            else
            {
                UserService.shareInfo(this, null, (obj) =>
                {
                    if ("success".Equals(CommonUtil.getStatus(obj)))
                    {
                        UIManager.instance.ShowTips("分享成功！");
                    }
                    else
                    {
                        UIManager.instance.ShowTips("分享失败");
                    }
                });

            }



        }
        else if (state == ResponseState.Fail)
        {
            UIManager.instance.ShowTips("分享失败");
            print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            UIManager.instance.ShowTips("取消分享");
            print("cancel !");
        }
    }

    /// <summary>
    /// Unity calls OnEnable before Start on first activation, when shareSDK is still null, so Start
    /// makes the first binding. Later re-enables rebind the handler here, since another screen may
    /// have replaced it in the meantime.
    /// </summary>
    void OnEnable()
    {
        if (this.shareSDK != null)
        {
            this.shareSDK.shareHandler = OnShareResultHandler;
        }
    }
    /// <summary>
    /// shareSDK is taken from UIManager only on iOS and Android and stays null elsewhere.
    /// TouchShare never reaches it on other platforms.
    /// </summary>
    private void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            Debuger.Log("挂载SDK");
            if (this.shareSDK == null)
            {
                shareSDK = UIManager.instance.ssdk;
            }
            shareSDK.shareHandler = OnShareResultHandler;
        }
    }
    private void Update()
    {
        // On Android the hardware back key maps to Escape and closes this screen, like the title
        // return button.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            }
        }

    }

    /// <summary>
    /// Values match the four buttons wired in Awake. BASE means saving to the gallery rather than
    /// sending to a platform.
    /// </summary>
    public enum ShareType
    {
        QQ = 0,
        WEIXIN = 1,
        WEIXIN_F = 2,
        BASE = 3,
    }
}
