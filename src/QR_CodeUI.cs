/*
 * Scans QR codes from the device camera and acts on their text. OnEnable starts OpenCamear, which
 * streams the first camera into a rotated RawImage and schedules CheckQRCode every 0.2 seconds.
 * Each CheckQRCode call turns a frame into one byte per pixel and decodes it on a new thread. A
 * hit sets decoding, which stops further scans, and tempDecodeing, which Update polls on the main
 * thread to read dataText. Update sends URL codes to a referral service or opens a panel, and
 * sends JSON codes to an unlock or puzzle request. The dialog button and the failure paths clear
 * the flags so scanning resumes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UIFrameWork;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using System.Threading;
using DG.Tweening;
using Soduko.Controller;
using Soduko.Tool;
using Soduko.Service;
using Soduko.Model;
using Soduko.Sql;
using LitJson;
using System;

public class QR_CodeUI : BaseUI
{
    private RawImage m_cameraTexture;
    private WebCamTexture m_webCameraTexture;
    public Image QRLine;
    public GameObject BG2;
    public Text Info;
    public Button BG2SureBtn;
    /// <summary>
    /// 0 marks a successful claim, and the dialog button then opens CardUI; 1 marks a failed claim,
    /// and the button only resumes scanning.
    /// </summary>
    int BG2Type;

    /// <summary>
    /// Set when no camera device was found, so that OnApplicationPause reopens the camera when the
    /// app resumes.
    /// </summary>
    bool retry = false;

    BarcodeReader m_barcodeRender = new BarcodeReader();

    private float m_delayTime = 0.2f;

    bool camear_is_open = false;

    /// <summary>
    /// Set while a service request for a scanned code is pending, so Update does not start another
    /// one.
    /// </summary>
    bool httpLogic = false;
    /// <summary>
    /// Text of the last decoded code, written by the decode thread and read by Update.
    /// </summary>
    string dataText;

    private void Awake()
    {
        this.currentUIType.type = UIFormType.Normal;
        this.currentUIType.mode = UIFormShowMode.Normal;
        this.currentUIType.lucenyType = UIFormLucenyType.Lucency;

        this.m_cameraTexture = UnityHelper.Find(this.transform, "RawImage").GetComponent<RawImage>();

        // The preview is turned a quarter turn clockwise, so its width is set to the screen height
        // and its height to the screen width. Centered anchors and pivot keep it centered while
        // rotated.
        this.m_cameraTexture.transform.Rotate(new Vector3(0, 0, -90));
        this.m_cameraTexture.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        this.m_cameraTexture.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        this.m_cameraTexture.rectTransform.pivot = new Vector2(0.5f, 0.5f);

        this.m_cameraTexture.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.height);
        this.m_cameraTexture.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.width);

        RigisterBtnOnClick("Titel/return_Button", delegate (UnityEngine.EventSystems.PointerEventData go)
        {
            CloseUI();
        });

        QRLine = UnityHelper.Find(this.transform, "scanframe/scanline").GetComponent<Image>();
        // Moves the scan line to local Y -180 over 3 seconds at a constant speed, bouncing back
        // and forth forever.
        QRLine.transform.DOLocalMoveY(-180, 3).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        BG2 = UnityHelper.Find(this.transform, "BG2").gameObject;
        Info = UnityHelper.Find(this.transform, "BG2/kuang/Info").GetComponent<Text>();
        BG2SureBtn = UnityHelper.Find(this.transform, "BG2/kuang/Sure").GetComponent<Button>();
        BG2SureBtn.onClick.AddListener(delegate ()
        {
            // Clearing all four flags lets CheckQRCode and Update handle the next code after the
            // dialog closes.
            retry = false;
            decoding = false;
            tempDecodeing = false;
            httpLogic = false;
            BG2.SetActive(false);
            if (BG2Type == 0)
            {

                UIManager.instance.ShowUI("CardUI", "Main_Panel");
            }
        });
    }

    private void OnEnable()
    {
        // The flags are reset each time the panel is shown, before the camera starts.
        this.retry = false;
        //扫码次数重置
        this.decoding = false;
        this.tempDecodeing = false;
        this.httpLogic = false;

        StartCoroutine(this.OpenCamear());
    }

    private void OnDisable()
    {
        // The camera texture is null if OpenCamear never created one. Stopping it and cancelling
        // the repeating scan ends capture while the panel is hidden.
        if (this.m_webCameraTexture != null)
        {
            this.m_webCameraTexture.Stop();
        }

        CancelInvoke("CheckQRCode");
    }

    IEnumerator OpenCamear()
    {
        // Waits for the webcam permission prompt to finish before checking whether access was
        // granted.
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            WebCamDevice[] devices = WebCamTexture.devices;

            if (devices.Length > 0)
            {
                camear_is_open = true;
                // Only the first device reported is used.
                string devicename = devices[0].name;
                this.m_cameraTexture.gameObject.SetActive(true);

                // Asks for half the screen resolution at 20 fps; CheckQRCode reads the actual size
                // from the texture on each tick.
                this.m_webCameraTexture = new WebCamTexture(devicename, Screen.width / 2, Screen.height / 2, 20);

                this.m_cameraTexture.texture = this.m_webCameraTexture;

                this.m_webCameraTexture.wrapMode = TextureWrapMode.Repeat;

                this.m_webCameraTexture.Play();

                Debuger.Log("摄像机返回角度" + this.m_webCameraTexture.videoRotationAngle + "显示图像宽高" + this.m_cameraTexture.rectTransform.sizeDelta.x + "-" + this.m_cameraTexture.rectTransform.sizeDelta.y);

                // The first scan runs at once, then every m_delayTime (0.2) seconds until
                // OnDisable cancels it.
                InvokeRepeating("CheckQRCode", 0, m_delayTime);
            }
            else
            {
                // With no device found, retry makes OnApplicationPause try again when the app
                // comes back to the foreground.
                retry = true;
            }
        }
        else
        {
            UIManager.instance.ShowTips("调用摄像头失败", 0);
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Debuger.Log("去相机询问");
        }
        else
        {
            Debuger.Log("相机询问回来");
            // retry is cleared before the coroutine restarts, so each failed attempt brings only
            // one retry on resume.
            if (retry)
            {
                retry = false;
                StartCoroutine(OpenCamear());
            }
        }
    }

    /// <summary>
    /// Starts a new thread on each call and passes the action as the thread's start object;
    /// RunAction casts it back and invokes it.
    /// </summary>
    public static void RunAsync(Action a)
    {
        Thread t = new Thread(RunAction);
        t.Priority = System.Threading.ThreadPriority.Normal;
        t.Start(a);
    }

    static void RunAction(object action)
    {
        ((Action)action)();
    }

    /// <summary>
    /// The frame buffer and its dimensions are kept in fields because the decode thread reads them
    /// after CheckQRCode has returned.
    /// </summary>
    Color32[] m_colorData;
    byte[] targetbyte;
    int W;
    int H;
    int WxH;
    int z;
    /// <summary>
    /// decoding stops new frames from being scanned once a code is found; tempDecodeing is the
    /// one-shot signal telling Update that dataText is ready.
    /// </summary>
    bool decoding = false;
    bool tempDecodeing = false;
    private void CheckQRCode()
    {
        // No frames are captured while a result is being handled.
        if (decoding)
            return;
        m_colorData = m_webCameraTexture.GetPixels32();

        W = m_webCameraTexture.width;
        H = m_webCameraTexture.height;
        WxH = W * H;
        // One byte per pixel, the layout that the Gray8 format expects.
        targetbyte = new byte[WxH];
        z = 0;//for赋值中途用到变量 
        // GetPixels32 returns rows from bottom to top, so rows are copied from last to first to
        // put the top row first. With W 4 and H 2, row 1 fills indices 0 to 3 and row 0 fills
        // indices 4 to 7.
        for (int j = H - 1; j >= 0; j--)
        {
            for (int i = 0; i < W; i++)
            {
                // The cast to byte keeps only the lowest 8 bits of the combined value, which is
                // the blue channel: r 200, g 100, b 50 gives 50.
                targetbyte[z++] = (byte)(((int)(m_colorData[j * W + i].r) << 16) | ((int)(m_colorData[j * W + i].g) << 8) | (m_colorData[j * W + i].b));
            }
        }

        RunAsync(delegate ()
        {
            // Checked again on the worker thread, because an earlier thread may have found a code
            // since this frame was captured.
            if (decoding)
                return;
            try
            {
                // Tries the frame rotated counterclockwise first; if that finds nothing, the else
                // branch tries the unrotated frame.
                var barcodeReader = new BinaryBitmap(new HybridBinarizer(new RGBLuminanceSource(this.targetbyte, this.W, this.H, RGBLuminanceSource.BitmapFormat.Gray8).rotateCounterClockwise()));

                Result result;
                var reader = new MultiFormatReader();
                result = reader.decode(barcodeReader);
                if (result != null)
                {
                    // decoding is set before tempDecodeing, so no further frame is scanned once
                    // Update has been signalled.
                    this.decoding = true;
                    this.dataText = result.Text;
                    this.tempDecodeing = this.decoding;
                }
                else
                {
                    barcodeReader = new BinaryBitmap(new HybridBinarizer(new RGBLuminanceSource((byte[])this.targetbyte, this.W, this.H, RGBLuminanceSource.BitmapFormat.Gray8)));
                    result = reader.decode(barcodeReader);
                    if (result != null)
                    {
                        this.decoding = true;
                        this.dataText = result.Text;
                        this.tempDecodeing = this.decoding;
                    }
                }

            }
            catch (System.Exception ex)
            {
                // A decode error leaves scanning active for the next tick.
                decoding = false;
            }
        });
    }

    /// <summary>
    /// Opens the local SQLite database and creates the AnswerTemporaryData table when reading it
    /// returns null. The connection is closed whether or not opening succeeded.
    /// </summary>
    private bool CheckDB()
    {
        bool a = false;
        if (DBManager.Instance.OpenSQLite("sqlite4unity"))
        {

            if (DBManager.Instance.ReadFullTable("AnswerTemporaryData") == null)
            {
                //题目类型，关卡ID，按钮索引，数独数量，数独结果，数独题目，关卡等级，填写答案，最终答案，配伍玩法, 游戏名, 游戏时间
                Debuger.Log("创建题目缓存表");
                // name and typeName are parallel arrays of 16 entries each: index i gives a column
                // name and its SQLite type.
                string[] name;
                string[] typeName;
                name = new string[]{ "typeId", "libraryId", "buttonIndex", "AnswerNum",
                    "sudokuAnswer", "sudokuInfo", "level", "data", "finaldata",
                    "associationdata", "name", "gametime", "errorindex", "tipsindex",
                    "havetipsindex", "resurgenceIndex"};

                typeName = new string[]{"INTEGER", "TEXT", "INTEGER", "INTEGER",
                    "TEXT", "TEXT", "INTEGER", "TEXT", "TEXT",
                    "TEXT", "TEXT", "INTEGER", "INTEGER", "INTEGER",
                    "INTEGER", "INTEGER"};

                DBManager.Instance.CreateTable("AnswerTemporaryData", name, typeName);
            }
        }
        DBManager.Instance.CloseConnection();
        return a;
    }
    private void Update()
    {
        // Handles a decoded result on the main thread, where the UI and service calls are made.
        // tempDecodeing is cleared first so each result is handled only once.
        if (tempDecodeing)
        {
            tempDecodeing = false;
            if (this.httpLogic)
            {
                return;
            }
            else
            {
                // Text longer than 5 characters whose first 5 characters contain http is treated
                // as a URL; anything else is parsed as JSON further below.
                if (this.dataText.Length > 5 && this.dataText.Substring(0, 5).Contains("http"))
                {
                    if (!this.httpLogic)
                    {
                        this.httpLogic = true;
                    }
                    // The query is everything after the first '?'. Without one, the else branch
                    // resets both flags and scanning continues.
                    string[] strs = this.dataText.Split(new char[] { '?' });
                    if (strs.Length >= 2)
                    {
                        // A query containing code is a referral. The whole query, for example
                        // code=abc, is sent as popularizeNum, but only if splitting it on '='
                        // gives at least two parts.
                        if (strs[1].Contains("code"))
                        {
                            if (strs[1].Split(new char[] { '=' }).Length >= 2)
                            {
                                Dictionary<string, object> dic = new Dictionary<string, object>();
                                dic.Add("popularizeNum", strs[1]);
                                AchieveService.receivePopularizeNum(this, dic, cardInfo => {
                                    JsonData val = cardInfo as JsonData;
                                    Debuger.Log(val.ToJson());
                                    // On success the dialog shows the server's receiveInfo, or a
                                    // default message saying a 100-diamond voucher was sent to the
                                    // card wallet.
                                    if ("success" == CommonUtil.getStatus(cardInfo))
                                    {
                                        BG2.SetActive(true);
                                        BG2Type = 0;
                                        BG2SureBtn.transform.GetChild(0).GetComponent<Text>().text = "确定";
                                        if (CommonUtil.hasKey(val, "receiveInfo"))
                                        {
                                            Info.text = "" + val["receiveInfo"];
                                        }
                                        else
                                        {
                                            Info.text = "扫码成功，100钻石卷已发送至您的卡包";
                                        }
                                    }
                                    else if (CommonUtil.hasKey(val, "status"))
                                    {
                                        // A response carrying a status opens the dialog in rescan
                                        // mode. A specific message is picked only when type is
                                        // invite_user; otherwise Info keeps its current text.
                                        BG2Type = 1;
                                        BG2SureBtn.transform.GetChild(0).GetComponent<Text>().text = "重新扫码";
                                        BG2.SetActive(true);
                                        string status = "" + val["status"];
                                        if (CommonUtil.hasKey(val, "type") && ("" + val["type"]).Equals("invite_user"))
                                        {
                                            switch (status)
                                            {
                                                case "user_error":
                                                    Info.text = "扫码失败，邀请码对应用户不存";
                                                    break;
                                                case "had_receive":
                                                    Info.text = "扫码失败，你已参加此活动，无法重复被邀请";
                                                    break;
                                                case "autherror":
                                                    Info.text = "扫码失败，参数错误";
                                                    break;
                                                case "code_is_null":
                                                    Info.text = "扫码失败，邀请码有误";
                                                    break;
                                                case "user_overtime":
                                                    Info.text = "扫码失败，您注册的时间已经超过7天，无法被邀请";
                                                    break;
                                                case "had_src_invite":
                                                    Info.text = "扫码失败，该用户已被您邀请，你无法成为对方的邀请对象";
                                                    break;
                                                case "same_user_error":
                                                    Info.text = "扫码失败，无法邀请自己";
                                                    break;
                                                default:
                                                    Info.text = "扫码失败，领取失败";
                                                    break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A response with neither success nor a status shows a tip
                                        // and clears both flags so scanning resumes.
                                        UIManager.instance.ShowTips("领取失败", 0);
                                        decoding = false;
                                        httpLogic = false;
                                    }
                                });
                            }
                        }
                        else
                        {
                            // Other queries are split on '&', and each parameter containing obj is
                            // read. After CiLiFang_Answer_Panel is shown, value 1 broadcasts
                            // CLF_ANSWER with 0 and value 2 broadcasts it with 1. For obj=2&x=5,
                            // only obj=2 matches and sends 1.
                            string[] strs1 = strs[1].Split(new char[] { '&' });
                            for (int k = 0; k < strs1.Length; k++)
                            {
                                if (strs1[k].Contains("obj"))
                                {
                                    string[] strs2 = strs1[k].Split(new char[] { '=' });
                                    if (strs2.Length >= 2)
                                    {
                                        if (("" + strs2[1]) == "1")
                                        {
                                            UIManager.instance.ShowUI("CiLiFang_Answer_Panel", "CiLiFang_Panel");
                                            EventCenter.Broadcast(eEventType.CLF_ANSWER, 0, 0);

                                        }
                                        else if (("" + strs2[1]) == "2")
                                        {
                                            UIManager.instance.ShowUI("CiLiFang_Answer_Panel", "CiLiFang_Panel");
                                            EventCenter.Broadcast(eEventType.CLF_ANSWER, 1, 0);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        httpLogic = false;
                        decoding = false;
                    }
                }
                else
                {
                    try
                    {
                        // Text that is not valid JSON ends in the catch below, which shows a tip
                        // and resumes scanning.
                        var result = JsonMapper.ToObject(this.dataText);
                        if (result != null)
                        {
                            if (CommonUtil.hasKey(result, "key"))
                            {
                                // The RED_ZOO key unlocks a game type; the request sends type 7
                                // together with that key.
                                if ("RED_ZOO".Equals("" + result["key"]))
                                {
                                    if (!this.httpLogic)
                                    {
                                        this.httpLogic = true;
                                    }
                                    Dictionary<string, object> di = new Dictionary<string, object>();
                                    di.Add("type", 7);
                                    di.Add("key", "RED_ZOO");
                                    AnswerService.saveGameTypeUnlock(this, di, delegate (object st)
                                    {
                                        // Success, had_unlock and init_unlock are treated alike:
                                        // the unlock tip is shown, the panel closes, and ON_UPDATE
                                        // refreshes Main_Panel.
                                        if ("success" == CommonUtil.getStatus(st))
                                        {
                                            UIManager.instance.ShowTips("火星猪专区已解锁！", 0);
                                            CloseUI();
                                            EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "QR_CodeUI");
                                        }
                                        else
                                        {
                                            Debuger.Log("失败");
                                            JsonData data = st as JsonData;
                                            if (data != null)
                                            {
                                                if (CommonUtil.hasKey(data, "had_unlock"))
                                                {
                                                    UIManager.instance.ShowTips("火星猪专区已解锁！", 0);
                                                    CloseUI();
                                                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "QR_CodeUI");
                                                }
                                                else if (CommonUtil.hasKey(data, "init_unlock"))
                                                {
                                                    UIManager.instance.ShowTips("火星猪专区已解锁！", 0);
                                                    CloseUI();
                                                    EventCenter.Broadcast(eEventType.ON_UPDATE, "Main_Panel", "QR_CodeUI");
                                                }
                                                else if (CommonUtil.hasKey(data, "autherror"))
                                                {
                                                    // autherror and every other failure clear both flags
                                                    // so the next scan can retry.
                                                    UIManager.instance.ShowTips("参数错误", 0);
                                                    decoding = false;
                                                    httpLogic = false;
                                                }
                                                else
                                                {
                                                    UIManager.instance.ShowTips("获取失败", 0);
                                                    Debuger.Log("获取失败");
                                                    decoding = false;
                                                    httpLogic = false;
                                                }
                                            }
                                            else
                                            {
                                                UIManager.instance.ShowTips("获取失败", 0);
                                                Debuger.Log("获取失败");
                                                decoding = false;
                                                httpLogic = false;
                                            }
                                        }
                                    });
                                }
                                else
                                {
                                    // An unrecognized key is shown as a tip. Only decoding is
                                    // cleared, since no request was started.
                                    UIManager.instance.ShowTips(result["key"].ToString(), 0);
                                    this.decoding = false;
                                }
                            }
                            else if (CommonUtil.hasKey(result, "libraryId"))
                            {
                                // A libraryId requests that specific puzzle, with isRandom set to
                                // 0.
                                if (!this.httpLogic)
                                {
                                    this.httpLogic = true;
                                }
                                UIManager.instance.ShowTips("生成题目中", 0);
                                Dictionary<string, object> dic = new Dictionary<string, object>();
                                dic.Add("isRandom", 0);
                                dic.Add("libraryId", result["libraryId"].ToString());
                                AnswerService.getGame(this, dic, delegate (object st)
                                {
                                    if ("success" == CommonUtil.getStatus(st))
                                    {
                                        JsonData data = st as JsonData;
                                        if (data != null)
                                        {
                                            // Slot 9 of record_Answer receives the puzzle's
                                            // library id, answer, puzzle text and level, with data
                                            // emptied so play starts blank.
                                            Global_Data.Instance.record_Answer[9].libraryId = data["gameInfo"]["libraryId"].ToString();
                                            string sudokuAnswer = data["gameInfo"]["sudokuAnswer"].ToString();
                                            string sudokuInfo = data["gameInfo"]["sudokuInfo"].ToString();
                                            Global_Data.Instance.record_Answer[9].sudokuAnswer = sudokuAnswer;
                                            Global_Data.Instance.record_Answer[9].sudokuInfo = sudokuInfo;
                                            Global_Data.Instance.record_Answer[9].level = int.Parse(data["gameInfo"]["level"].ToString());
                                            Global_Data.Instance.record_Answer[9].data = "";
                                            // Makes sure the cache table exists before opening the
                                            // answer panel; GAME_INFO then tells the panel to load
                                            // the puzzle as a QR code game.
                                            this.CheckDB();
                                            UIManager.instance.ShowUI("Answer_Panel", "Main_Panel");
                                            EventCenter.Broadcast(eEventType.GAME_INFO, AnswerType.QRCODE, "QRCode", false);
                                        }
                                        else
                                        {
                                            UIManager.instance.ShowTips("获取失败", 0);
                                            Debuger.Log("获取失败");
                                            decoding = false;
                                            httpLogic = false;
                                        }
                                    }
                                    else
                                    {
                                        UIManager.instance.ShowTips("获取失败", 0);
                                        Debuger.Log("获取失败");
                                        decoding = false;
                                        httpLogic = false;
                                    }
                                });
                            }
                            else
                            {
                                // JSON with neither key is shown raw as a tip.
                                UIManager.instance.ShowTips(result.ToJson(), 0);
                                this.decoding = false;
                            }
                        }
                    }
                    catch
                    {
                        UIManager.instance.ShowTips("解析失败", 0);
                        this.decoding = false;
                    }
                }
            }
        }

        // The Android back key closes the panel.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseUI();
            }
        }
    }
}
