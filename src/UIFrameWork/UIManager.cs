/*
 * Loads, caches, parents and switches the game's UI pages, and also drives the shared loading
 * overlay, the payment spinner, toast tips and WeChat/QQ login through ShareSDK. A page name is
 * looked up in a name-to-prefab table, and the prefab is loaded from Resources, either at once or
 * by coroutine. A component whose type is resolved from that same name is added to the instance,
 * and it is cached under the name. Pages are then shown by their mode: Normal pages link to a
 * return page through exUI, ReverseChange pages sit on a freeze/reactivate stack, and HideOther
 * pages hide everything else until closed. Awake must run first, because it finds the canvas
 * layers, the overlay parts and the paths that every other method uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using DG.Tweening;
using Soduko.Controller;
using Soduko.Enum;
using Soduko.Model;
using System;
using Random = UnityEngine.Random;

namespace UIFrameWork
{
    /// <summary>
    /// Persistent MonoBehaviour that owns every UI layer under the canvas; other code reaches it
    /// through the static instance.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so a second UIManager waking later would replace it.
        /// </summary>
        public static UIManager instance;

        /// <summary>
        /// Fetched from this same GameObject in Start, so login calls are only valid after Start
        /// has run.
        /// </summary>
        public cn.sharesdk.unity3d.ShareSDK ssdk;

      

        ///页面路径 只需要记住Panel名加入 UIPaths.add("索引","页面路径") 
        private Dictionary<string, string> UIPaths = new Dictionary<string, string>();
        ///缓存的页面
        private Dictionary<string, BaseUI> cacheUIs = new Dictionary<string, BaseUI>();
        ///保存显示的页面
        private Dictionary<string, BaseUI> showUIs = new Dictionary<string, BaseUI>();
        ///页面栈
        private Stack<BaseUI> staUIs = new Stack<BaseUI>();
        //缓存正常页面
        private BaseUI nowUI;

        /// <summary>
        /// Canvas root found by tag; the layer parents, the loading overlay, the tip and the pay
        /// spinner are all looked up beneath it.
        /// </summary>
        private Transform traRoot;
        private Transform traNormal;        //一般页面父物体
        private Transform traFixed;         //固定页面父物体
        private Transform traPopUp;         //弹出页面父物体
        private Transform traUISprites;         //UI管理
        //Loading动画
        private Transform Loading;
        private Transform Loading_Ani;
        /// <summary>
        /// The eight loading sprites that hop one after another; the array size must match the
        /// eight children read in Awake.
        /// </summary>
        private Transform[] Loading_Spr = new Transform[8];
        /// <summary>
        /// Resting local positions of the eight sprites, so each hop can be measured from and reset
        /// to its original spot.
        /// </summary>
        private Vector3[] Loading_Spr_Pos = new Vector3[8];
        private static int ani_Index ;
        /// <summary>
        /// Handle to the running LoadingAni coroutine, kept so StopLoading can stop it.
        /// </summary>
        private Coroutine Loading_Coroutine;


        /// <summary>
        ///  判断弹窗面板是否展示
        /// </summary>
        /// <returns></returns>
        public  bool havePop()
        {

            // Counts only direct children of the PopUp layer that are active themselves; an active
            // child under an inactive parent still counts.
            Transform tran = traPopUp;
            for (int i = 0; i < tran.childCount; i++)
            {

                if (tran.GetChild(i).gameObject.activeSelf == true)
                {
                    return true;
                }


            }

            return false;



        }


        /// <summary>
        /// Order matters here: the canvas is created and its camera sized first, the layer
        /// transforms are found next, and only then are the overlay parts and the path table set
        /// up.
        /// </summary>
        private void Awake()
        {


            // Set before anything else so code run during the loads below can already reach the
            // manager.
            instance = this;
            // Loads the Canvas asset before the tag lookup on the next line, which needs a
            // Canvas-tagged object to find.
            InitRootCanvasLoading();

            // FindGameObjectWithTag returns null when nothing carries the tag, and the .transform
            // access would then throw.
            traRoot = GameObject.FindGameObjectWithTag("Canvas").transform;
            traNormal = UnityHelper.Find(traRoot, "Normal");
            traFixed = UnityHelper.Find(traRoot, "Fixed");
            traPopUp = UnityHelper.Find(traRoot, "PopUp");
            traUISprites = UnityHelper.Find(traRoot, "ScriptsMgr");
            // Making the manager a child of the canvas lets the DontDestroyOnLoad on traRoot keep
            // this component alive across scene loads as well.
            gameObject.transform.SetParent(traUISprites, false);

            //初始化Loading动画
            Loading = UnityHelper.Find(traRoot, "Loading");
            // Expected hierarchy: the first child of Loading is the animation, and its own first
            // child holds the eight sprites in order.
            Loading_Ani = Loading.GetChild(0);
            for (int i = 0; i < 8; i++)
            {
                Loading_Spr[i] = Loading_Ani.GetChild(0).GetChild(i);
                Loading_Spr_Pos[i] = Loading_Spr[i].transform.localPosition;
            }
            // The animation starts hidden; ShowLoading reveals it at once or after a delay, while
            // the outer Loading object acts as the blocking layer.
            Loading_Ani.gameObject.SetActive(false);

            //初始化提示文字动画
            Error_Tips = UnityHelper.Find(traRoot, "Error_Tips").GetComponent<UnityEngine.UI.Image>();
            // The tip's label must be the first child of the Error_Tips image.
            Error_Tips_Text = Error_Tips.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();

            // The pay overlay expects the spinning ring image as child 0 and the caption text as
            // child 1.
            PayLoading = UnityHelper.Find(traRoot, "PayLoading").gameObject;
            PayQuan = PayLoading.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
            PayLoadingText = PayLoading.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>();


            // Because the manager now sits under traRoot, this call keeps both the canvas and the
            // manager across scene changes.
            DontDestroyOnLoad(traRoot);
            //****************页面名要跟页面脚本名相同///
            UIPaths.Add("Main_Panel", "UIPrefabs/Main_Panel");



            // Keys must be unique, because Dictionary.Add throws on a duplicate. Each key must
            // also resolve through Type.GetType to a BaseUI subclass; for example "LoginUI" loads
            // Login_Panel but binds a class named LoginUI.
            UIPaths.Add("LoginUI", "UIPrefabs/Login_Panel");
            UIPaths.Add("LoginAskUI", "UIPrefabs/LoginAsk_Panel");
            UIPaths.Add("Course_Select_Panel","UIPrefabs/Course_Select_Panel");
            UIPaths.Add("Course_Panel","UIPrefabs/Course_Panel");
            UIPaths.Add("Course_Finish_Panel","UIPrefabs/Course_Finish_Panel");
            UIPaths.Add("Exercises_Panel","UIPrefabs/Exercises_Panel");
            UIPaths.Add("ExercisesResultsPanel","UIPrefabs/ExercisesResultsPanel");
            UIPaths.Add("Answer_Panel","UIPrefabs/Answer_Panel");
            UIPaths.Add("Feature_Soduko_Panel","UIPrefabs/Feature_Soduko_Panel");
            UIPaths.Add("Pause_PopUp","UIPrefabs/Pause_PopUp");
            UIPaths.Add("ADClear_PopUp", "UIPrefabs/ADClear_PopUp");
            UIPaths.Add("Answer_Select_Panel","UIPrefabs/Answer_Select_Panel");
            UIPaths.Add("Answer_Table_Panel","UIPrefabs/Answer_Table_Panel");
            UIPaths.Add("GameResults_Panel","UIPrefabs/GameResults_Panel");
            UIPaths.Add("Setting_Panel","UIPrefabs/Setting_Panel");
            UIPaths.Add("Purchase_Panel", "UIPrefabs/Purchase_Panel");
            UIPaths.Add("Purchase_Accept_PopUp", "UIPrefabs/Purchase_Accept_PopUp");
            UIPaths.Add("NickNameUI", "UIPrefabs/NickName_Panel");
            UIPaths.Add("HeadUI", "UIPrefabs/Head_Panel");
            UIPaths.Add("MyUI", "UIPrefabs/My_Panel");
            UIPaths.Add("CardUI", "UIPrefabs/CardPanel");
            UIPaths.Add("SpecialSelectPanel", "UIPrefabs/SpecialSelectPanel");

            UIPaths.Add("StatisticsUI", "UIPrefabs/Statistics_Panel");
            UIPaths.Add("BadgeUI", "UIPrefabs/Badge_Panel");
            UIPaths.Add("BadgeDetailUI", "UIPrefabs/BadgeDetail_Panel");
            UIPaths.Add("DiagonalPanel", "UIPrefabs/DiagonalPanel");
            UIPaths.Add("FourPanel", "UIPrefabs/FourPanel");
            UIPaths.Add("ParityPanel", "UIPrefabs/ParityPanel");
            UIPaths.Add("IsToBuyUI", "UIPrefabs/IsToBuyPanel");
            UIPaths.Add("DailyChallenge_Panel", "UIPrefabs/DailyChallenge_Panel");
            UIPaths.Add("StoreUI", "UIPrefabs/Store_Panel");
            UIPaths.Add("PrivilegeDetailUI", "UIPrefabs/PrivilegeDetailPanel");

            UIPaths.Add("AnalyseUI", "UIPrefabs/Analyse_Panel");
            UIPaths.Add("SpecialPanel", "UIPrefabs/SpecialPanel");
            UIPaths.Add("SpecialBuyUI", "UIPrefabs/SpecialBuyPanel");
            UIPaths.Add("NoMoneyUI","UIPrefabs/NoMoney_Panel");
            UIPaths.Add("ShareUI", "UIPrefabs/Share_Panel");
            UIPaths.Add("ShareBadgeUI", "UIPrefabs/ShareBadge_Panel");
            UIPaths.Add("ShareCourseUI", "UIPrefabs/ShareCourse_Panel");
            UIPaths.Add("ShareFriendUI", "UIPrefabs/ShareFriendPanel");
            UIPaths.Add("QR_CodeUI", "UIPrefabs/QRcodePanel");
            UIPaths.Add("LoadingUI", "UIPrefabs/Loading_Panel");

            UIPaths.Add("PrivacyUI", "UIPrefabs/Privacy_Panel");
            UIPaths.Add("YKLoginUI", "UIPrefabs/YKLogin_Panel");
            UIPaths.Add("ResurgenceUI", "UIPrefabs/Resurgence_Panel");

            UIPaths.Add("RegisterUI","UIPrefabs/Register_Panel");
            UIPaths.Add("FindPasswordUI","UIPrefabs/FindPassword_Panel");
            UIPaths.Add("InvitationCodeUI","UIPrefabs/InvitationCode_Panel");
            UIPaths.Add("WarmPromptUI","UIPrefabs/WarmPrompt");
            UIPaths.Add("Pig_Select_Panel","UIPrefabs/Pig_select_Panel");
            UIPaths.Add("TryCourseUI","UIPrefabs/TryCourse_Panel");
            UIPaths.Add("UGC_Panel","UIPrefabs/UGC_Panel");

            UIPaths.Add("SixPanel", "UIPrefabs/SixPanel");
            UIPaths.Add("KillerPanel", "UIPrefabs/KillerPanel");
            UIPaths.Add("GreaterthanPanel","UIPrefabs/GreaterthanPanel");
            UIPaths.Add("BlueSkyPanel","UIPrefabs/BlueSkyPanel");
            UIPaths.Add("BlueSkySelectPanel","UIPrefabs/BlueSkySelectPanel");
            UIPaths.Add("BlueSkyTablePanel","UIPrefabs/BlueSkyTablePanel");

            UIPaths.Add("SuperStorePanel","UIPrefabs/SuperStorePanel");
            UIPaths.Add("HourChallenge_Panel", "UIPrefabs/HourChallenge_Panel");
            UIPaths.Add("HourChallengeList_Panel", "UIPrefabs/HourChallengeList_Panel");
            UIPaths.Add("HourRePlay_Panel", "UIPrefabs/HourRePlay_Panel");


            UIPaths.Add("CiLiFang_Panel", "UIPrefabs/CiLiFang_Panel");
            UIPaths.Add("ZuanShi_Panel", "UIPrefabs/ZuanShi_Panel");
            UIPaths.Add("CiLiFang_Answer_Panel", "UIPrefabs/CiLiFang_Answer_Panel");
            UIPaths.Add("Training_Panel","UIPrefabs/Training_Panel");
            UIPaths.Add("StarStore_Panel","UIPrefabs/StarStorePanel");

            UIPaths.Add("Training_AnswerSelect_Panel","UIPrefabs/Training_AnswerSelect_Panel");

            UIPaths.Add("Schulte_Panel","UIPrefabs/Schulte_Panel");
            UIPaths.Add("Schulte_Select_Panel","UIPrefabs/Schulte_Select_Panel");
            UIPaths.Add("ToolUI", "UIPrefabs/Tool_Panel");
            UIPaths.Add("BindingUI", "UIPrefabs/Binding_Panel");


            UIPaths.Add("ContinuePanel", "UIPrefabs/ContinuePanel");
            UIPaths.Add("SixOne_Panel", "UIPrefabs/SixOne_Panel");

            UIPaths.Add("TrySpecial_Panel", "UIPrefabs/TrySpecial_Panel");
            UIPaths.Add("Skin_Panel", "UIPrefabs/Skin_Panel");
            UIPaths.Add("SilkRoadPanel", "UIPrefabs/SilkRoadPanel");
            UIPaths.Add("SilkRoadAnswerPanel", "UIPrefabs/SilkRoadAnswerPanel");
            UIPaths.Add("ShanhuUI", "UIPrefabs/Shanhu_Panel");
            UIPaths.Add("War_Panel", "UIPrefabs/War_Panel");
            UIPaths.Add("WarList_Panel", "UIPrefabs/WarList_Panel");
            UIPaths.Add("WarGameResultsPanel", "UIPrefabs/WarGameResults_Panel");

            UIPaths.Add("WarMapList_Panel", "UIPrefabs/WarMapList_Panel");
            UIPaths.Add("Puzzle_Panel", "UIPrefabs/Puzzle_Panel");
            UIPaths.Add("PuzzleGameResultsPanel", "UIPrefabs/PuzzleGameResults_Panel");
            UIPaths.Add("Book_Panel", "UIPrefabs/Book_Panel");

        }

        //FPS
        public int Login_or_Binding;
        /// <summary>
        /// Stored by LoginWXQQ and invoked with the server result after a third-party login or
        /// binding completes.
        /// </summary>
        public System.Action<bool> Login_or_Binding_callback;
        /// <summary>
        /// With lastInterval, frames and fps, these are FPS-sampling fields; Start resets
        /// lastInterval and frames.
        /// </summary>
        public float updateInterval = 0.5f;
        private float lastInterval;
        private int frames = 0;
        private float fps;

        /// <summary>
        /// Caps the frame rate at 60 and hooks the ShareSDK auth callback, so every Authorize
        /// result comes back to OnGetUserInfoResultHandler.
        /// </summary>
        private void Start()
        {
            Application.targetFrameRate = 60;
            lastInterval = Time.realtimeSinceStartup;
            frames = 0;
            ssdk = gameObject.GetComponent<cn.sharesdk.unity3d.ShareSDK>();
            // AuthResultHandler is not the handler registered here; OnGetUserInfoResultHandler is.
            ssdk.authHandler = OnGetUserInfoResultHandler;
        }
        
        
        /// <summary>
        /// Type selects the follow-up in the auth callback: 0 logs in and 1 binds the account,
        /// while any other value makes the callback do nothing after authorization. The flow is
        /// asynchronous, and the result arrives later through ssdk.authHandler.
        /// </summary>
        public  void LoginWXQQ(cn.sharesdk.unity3d.PlatformType type,int Type,System.Action<bool>callback)
        {
            Login_or_Binding = Type;
            Login_or_Binding_callback = callback;
            // Before authorizing with one platform, any existing authorization on the other is
            // cancelled, so only one of WeChat and QQ stays authorized at a time.
            if (type == cn.sharesdk.unity3d.PlatformType.WeChat)
            {
                if (ssdk.IsAuthorized(cn.sharesdk.unity3d.PlatformType.QQ))
                {
                    ssdk.CancelAuthorize(cn.sharesdk.unity3d.PlatformType.QQ);
                }
            }
            else if (type == cn.sharesdk.unity3d.PlatformType.QQ)
            {
                if (ssdk.IsAuthorized(cn.sharesdk.unity3d.PlatformType.WeChat))
                {
                    ssdk.CancelAuthorize(cn.sharesdk.unity3d.PlatformType.WeChat);
                }
            }

            // Only WeChat and QQ get the cross-cancel above; other platform types are authorized
            // directly.
            ssdk.Authorize(type);
        }
        
        
        /// <summary>
        /// Reads the openid and access_token from the nested "credential" table and the "nickname"
        /// from the top level. It then shares the login/bind branching of
        /// OnGetUserInfoResultHandler.
        /// </summary>
        void AuthResultHandler (int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
        {
            Debuger.Log("iphone AuthResultHandler");
            // A null result returns before any state is checked, so failures and cancels with no
            // payload show no tip.
            if (result == null)
            {
                return;
            }
           
            Debuger.LogError ("result count:" + result.Count);
            foreach (object key in result.Keys)
            {
                Debuger.Log("keys:" + key);
            }


            if (state == cn.sharesdk.unity3d.ResponseState.Success) {

            
                string poenID = "";
                string token = "";
                string type_str = "";
                string userName = "";
               
                // Missing keys leave the fields as empty strings, and the server call still goes
                // out with those empty values.
                if(result["credential"] != null) {
                    Hashtable credential = (Hashtable)result["credential"];
                    if (credential != null)
                    {
                        if (credential["openid"] != null)
                            poenID = credential["openid"].ToString();
                        if (credential["access_token"] != null)
                            token = credential["access_token"].ToString();
                    }
                }

                if(result["nickname"] != null)
                {
                    userName = result["nickname"].ToString();

                }

                Debuger.Log ("loginUnionid:" + poenID);
                Debuger.Log ("loginToken:" + (string.IsNullOrEmpty(token) ? "none" : "***"));
                // Platform types other than WeChat and QQ leave type_str empty.
                if (type == cn.sharesdk.unity3d.PlatformType.WeChat)
                {
                    type_str = StringEnum.GetStringValue(LoginType.WX);
                }
                else  if (type == cn.sharesdk.unity3d.PlatformType.QQ)
                {
                    type_str = StringEnum.GetStringValue(LoginType.QQ);
                }
                print("authorize success !");
                // While the server call runs, the pay spinner covers the screen; each completion
                // path stops it before the stored callback fires.
                if (Login_or_Binding == 0)
                {
                    instance.ShowPayLoading("正在登录中", Color.white);
                    // On failure the login path shows a tip itself, while the binding path below
                    // leaves failure feedback to the caller.
                    LoginController.Instance.loginThird(this,type_str, poenID, token, userName,(bool succ) => {
                        instance.StopPayLoading();
                        if (succ) {
                            Login_or_Binding_callback(true);

                        } else {
                            UIManager.instance.ShowTips("登录失败");
                            Login_or_Binding_callback(false);
                            }
                        });
                }
                else if (Login_or_Binding == 1)
                {
                    instance.ShowPayLoading("正在绑定中", Color.white);
                    LoginController.Instance.Binding(this,type_str, poenID, token, userName, "", (bool succ) =>
                    {
                        instance.StopPayLoading();
                        if (succ)
                        {
                            UIManager.instance.ShowTips("绑定成功");
                            Login_or_Binding_callback(true);
                        }
                        else {
                            Login_or_Binding_callback(false);
                        }
                    });
                }      
            }
            else if (state == cn.sharesdk.unity3d.ResponseState.Fail) {
                // Indexing a Hashtable with a missing key yields null, which string concatenation
                // prints as empty.
                print ("fail! throwable stack = " + result["stack"] +
                    "; error msg = " + result["msg"]);
                UIManager.instance.ShowTips("登录失败");
            } else if (state == cn.sharesdk.unity3d.ResponseState.Cancel) {
                print ("cancel !");
                UIManager.instance.ShowTips("取消登录");
            }
        
        }


        /// <summary>
        /// This is the registered auth handler. On success it does not parse the result; instead it
        /// pulls the stored auth info from ShareSDK under the keys openID, token and userName, then
        /// logs in or binds according to Login_or_Binding.
        /// </summary>
        void OnGetUserInfoResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
        {
           
            Debuger.LogError("OnGetUserInfoResultHandler");
            // On success result may be null, because only the Fail branch reads from it.
            if (state == cn.sharesdk.unity3d.ResponseState.Success)
            {
                string type_str = "";
                Hashtable userInfo = null;

                // For platforms other than WeChat and QQ, userInfo stays null and the whole
                // success branch does nothing.
                if (type == cn.sharesdk.unity3d.PlatformType.WeChat)
                {
                    type_str = StringEnum.GetStringValue(LoginType.WX);
                    userInfo = ssdk.GetAuthInfo(cn.sharesdk.unity3d.PlatformType.WeChat);
                }
                else if (type == cn.sharesdk.unity3d.PlatformType.QQ)
                {
                    type_str = StringEnum.GetStringValue(LoginType.QQ);
                    userInfo = ssdk.GetAuthInfo(cn.sharesdk.unity3d.PlatformType.QQ);
                }

                print("AuthInfo:" + (userInfo != null ? userInfo.Count : 0));
                // With a null auth table no spinner appears and Login_or_Binding_callback is never
                // called.
                if (userInfo != null)
                {
                    string poenID = "";
                    string token = "";
                    string userName = "";

                    // The key names here differ from the raw credential keys read in
                    // AuthResultHandler, because this reads ShareSDK's normalized auth info.
                    if (userInfo["openID"] != null)
                        poenID = userInfo["openID"].ToString();
                    if (userInfo["token"] != null)
                        token = userInfo["token"].ToString();
                    if (userInfo["userName"] != null)
                    {
                        userName = userInfo["userName"].ToString();
                    }


                    Debuger.Log("loginUnionid:" + poenID);
                    Debuger.Log("loginToken:" + (string.IsNullOrEmpty(token) ? "none" : "***"));
                    print("authorize success !");
                    // Same branching as AuthResultHandler: mode 0 calls loginThird and mode 1
                    // calls Binding with an empty extra argument.
                    if (Login_or_Binding == 0)
                    {
                        instance.ShowPayLoading("正在登录中", Color.white);
                        LoginController.Instance.loginThird(this, type_str, poenID, token, userName, (bool succ) => {
                            instance.StopPayLoading();
                            if (succ)
                            {
                                Login_or_Binding_callback(true);

                            }
                            else
                            {
                                UIManager.instance.ShowTips("登录失败");
                                Login_or_Binding_callback(false);
                            }
                        });
                    }
                    else if (Login_or_Binding == 1)
                    {
                        instance.ShowPayLoading("正在绑定中", Color.white);
                        LoginController.Instance.Binding(this, type_str, poenID, token, userName, "", (bool succ) =>
                        {
                            instance.StopPayLoading();
                            if (succ)
                            {
                                UIManager.instance.ShowTips("绑定成功");
                                Login_or_Binding_callback(true);
                            }
                            else
                            {
                                Login_or_Binding_callback(false);
                            }
                        });
                    }


                }



            }
            else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
            {
                // A failure with no payload returns silently, unlike a cancel, which always shows
                // a tip.
                if(result== null)
                {
                    return;
                }
                print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
                UIManager.instance.ShowTips("登录失败");
            }
            else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
            {
                print("cancel !");
                UIManager.instance.ShowTips("取消登录");
            }

        }

        /// <summary>
        /// Synchronous show: the page is fetched from the cache or loaded and instantiated now, the
        /// stack is optionally cleared, the mode-specific switch runs, and page begin/end analytics
        /// follow. exUIName names the page to return to, and only Normal mode uses it.
        /// </summary>
        public void ShowUI(string UIName, string exUIName = null)
        {
            BaseUI baseUI = null;
            // Null or empty names are ignored without any log.
            if (string.IsNullOrEmpty(UIName))
                return;
            // Returns null when the name has no path, the prefab fails to load or no BaseUI is
            // bound; the show is then abandoned.
            baseUI = LoadUIToCacheUIs(UIName);
            if (baseUI == null)
            {

                return;
            }
                
            // Clearing happens before the new page is pushed, so a ReverseChange page with
            // isClearStack starts a fresh stack containing only itself.
            if (baseUI.currentUIType.isClearStack)
            {
                if (!ClearStack())
                {
                    Debuger.Log("栈中数据没有成功清空请检查参数" + UIName);
                }
            }
            //切换页面
            switch (baseUI.currentUIType.mode)
            {
                // Normal pages hide other cached pages and record the page they return to.
                case UIFormShowMode.Normal:
                    LoadUIToShowUIs(UIName,exUIName);
                    break;
                case UIFormShowMode.ReverseChange:
                    PushUIToStack(UIName);
                    break;
                case UIFormShowMode.HideOther:
                    EnterUIAndHideOther(UIName);
                    break;
            }
            // Analytics use the instance name without Unity's "(Clone)" suffix, e.g.
            // "Main_Panel(Clone)" becomes "Main_Panel".
            TalkingdataManager.Instance.PageBegin(baseUI.name.Replace("(Clone)",""));
            if(baseUI.exUI != null)
            {
                TalkingdataManager.Instance.PageEnd(baseUI.exUI.name.Replace("(Clone)", ""));
            }

        }

        /// <summary>
        /// Loads the asset asynchronously from a path relative to a Resources folder and hands the
        /// callback the asset cast to GameObject, which is null when the load failed.
        /// </summary>
        IEnumerator LoadASY(string UIName,System.Action<GameObject>callback)
        {
           
          
            ResourceRequest request = Resources.LoadAsync(UIName);

            yield return request;
            if (callback!= null)
            {
                callback(request.asset as GameObject);
            }
        }


        /// <summary>
        /// Asynchronous counterpart of ShowUI. It shows the loading animation at once and, on a
        /// cache miss, loads the prefab by coroutine before binding, parenting, caching and
        /// switching exactly as the synchronous path does. It reports "success" or "error" through
        /// the callback and releases one loading count when it is done.
        /// </summary>
        public void ShowUIasy(string UIName,System.Action<string>callback)
        {
            // AtOnce = true shows the hopping animation with no delay; this raises the loading
            // counter by one, and StopLoading(false) below lowers it again.
            ShowLoading(true,0);
            BaseUI baseUI = null;
            // A cache hit skips loading and goes straight to the switch in the else branch.
            cacheUIs.TryGetValue(UIName, out baseUI);
            if(baseUI == null)
            {
                string uiPath;
                UIPaths.TryGetValue(UIName, out uiPath);
                // A name with no registered path starts no load in this call.
                if (!string.IsNullOrEmpty(uiPath))
                {
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                   
                    // Everything below runs later inside the coroutine, after the load finishes,
                    // so the callback fires after ShowUIasy has already returned.
                    StartCoroutine(LoadASY(uiPath, (GameObject goObj) => {

                        sw.Stop();
                        Debuger.Log("加载资源总运行时间（毫秒为单位）：" + sw.ElapsedMilliseconds);
                        sw.Restart();
                        // The Stopwatch is restarted between stages, so each log shows the time of
                        // one stage: loading, instantiating, then binding.
                        GameObject go = Instantiate<GameObject>(goObj);
                        sw.Stop();
                        Debuger.Log("Instantiate总运行时间（毫秒为单位）：" + sw.ElapsedMilliseconds);
                        sw.Restart();
                        if (traRoot != null && go != null)
                        {
                            // The page name doubles as the component type name, so the key and the
                            // class name must match for the type to resolve.
                            System.Type type = Type.GetType(UIName);
                            baseUI = go.AddComponent(type).GetComponent<BaseUI>();
                            sw.Stop();
                            Debuger.Log("绑定panel总运行时间（毫秒为单位）：" + sw.ElapsedMilliseconds);
                            sw.Restart();
                            if (baseUI == null)
                            {
                                Debuger.Log("baseUI==null,请确认窗口是否有BaseUI脚本，参数:" + UIName);
                            }
                            // The form type picks the layer parent; false keeps the prefab's local
                            // layout instead of its world position.
                            switch (baseUI.currentUIType.type)
                            {
                                case UIFormType.Normal:
                                    go.transform.SetParent(traNormal, false);
                                    break;
                                case UIFormType.Fixed:
                                    go.transform.SetParent(traFixed, false);
                                    break;
                                case UIFormType.PopUp:
                                    go.transform.SetParent(traPopUp, false);
                                    break;
                            }
                            // The page is cached before it is shown, because the switch methods
                            // below look it up in cacheUIs by name.
                            cacheUIs.Add(UIName, baseUI);
                            sw.Stop();
                            Debuger.Log("绑定panel总运行时间（毫秒为单位）：" + sw.ElapsedMilliseconds);
                            sw.Restart();
                            // From here on the steps repeat ShowUI's clear-stack and mode switch,
                            // without an exUIName.
                            if (baseUI.currentUIType.isClearStack)
                            {
                                if (!ClearStack())
                                {
                                    Debuger.Log("栈中数据没有成功清空请检查参数" + UIName);
                                }
                            }
                            //切换页面
                            switch (baseUI.currentUIType.mode)
                            {
                                case UIFormShowMode.Normal:
                                    LoadUIToShowUIs(UIName,null);
                                    break;
                                case UIFormShowMode.ReverseChange:
                                    PushUIToStack(UIName);
                                    break;
                                case UIFormShowMode.HideOther:
                                    EnterUIAndHideOther(UIName);
                                    break;
                            }
                            // The callback runs before the loading count is released.
                            if (callback != null)
                            {
                                callback("success");
                            }
                            
                            // Passing false lowers the count by one, so other loads still running
                            // keep the overlay up.
                            StopLoading(false);
                        }
                        else
                        {
                            // Reached when traRoot is missing or the asset did not load or
                            // instantiate.
                            Debuger.Log("traRoot!=null Or UIPrefabs!=null Please Check  参数" + UIName);
                            if (callback != null)
                            {
                                callback("error");
                            }
                            StopLoading(false);
                        }
                        sw.Stop();
                        Debuger.Log("绑定panel总运行时间（毫秒为单位）：" + sw.ElapsedMilliseconds);
                    }));
                   
                   
                }

            }
            else
            {
                // Cached page: the same clear-and-switch as a fresh load, done at once without
                // waiting on a coroutine.
                if (baseUI.currentUIType.isClearStack)
                {
                    if (!ClearStack())
                    {
                        Debuger.Log("栈中数据没有成功清空请检查参数" + UIName);
                    }
                }
                //切换页面
                switch (baseUI.currentUIType.mode)
                {
                    case UIFormShowMode.Normal:
                        LoadUIToShowUIs(UIName,null);
                        break;
                    case UIFormShowMode.ReverseChange:
                        PushUIToStack(UIName);
                        break;
                    case UIFormShowMode.HideOther:
                        EnterUIAndHideOther(UIName);
                        break;
                }
                if (callback != null)
                {
                    callback("success");
                }
                // Balances the ShowLoading call at the top of this method.
                StopLoading(false);
            }



        }


        /// <summary>
        ///  关闭页面
        /// </summary>
        /// <param name="UIName"></param>
        public void CloseUI(string UIName)
        {
            // Names that are not cached are ignored, because only pages that were loaded can be
            // closed.
            if (string.IsNullOrEmpty(UIName))
                return;
            BaseUI baseUI = null;
            cacheUIs.TryGetValue(UIName, out baseUI);
            if (baseUI == null)
                return;
            // Closing follows the page's mode, mirroring how ShowUI opened it.
            switch (baseUI.currentUIType.mode)
            {
                case UIFormShowMode.Normal:
                    ExitUI(UIName);
                    break;
                // Pops whatever page sits on top of the stack; the UIName is not compared with it.
                case UIFormShowMode.ReverseChange:
                    PopUIToStack();
                    break;
                case UIFormShowMode.HideOther:
                    ExitUIAndDisPlayOther(UIName);
                    break;
            }
        }

        /// <summary>
        ///  返回一个输出类信息的数字  你可以动态的显示他  显示缓存中页面的个数
        /// </summary>
        /// <returns></returns>
        public int ShowCacheUIsCount()
        {
            // Debug counters for the cache, shown-page and stack collections.
            return cacheUIs != null ? cacheUIs.Count : 0;
        }
        /// <summary>
        ///  返回一个输出类信息的数字  你可以动态的显示他  显示点出的页面
        /// </summary>
        /// <returns></returns>
        public int ShowShowUIsCount()
        {
            return showUIs != null ? showUIs.Count : 0;
        }

        public int ShowStaUIsCount()
        {
            return staUIs != null ? staUIs.Count : 0;
        }




        /// <summary>
        /// Pay/busy overlay: a full-screen object with a spinning ring and a caption, used around
        /// server calls such as login and binding.
        /// </summary>
        private GameObject PayLoading;
        private UnityEngine.UI.Text PayLoadingText;
        private UnityEngine.UI.Image PayQuan;
        private Coroutine PayLoading_Coroutine;
        /// <summary>
        /// 显示支付figure
        /// </summary>
        public void ShowPayLoading(string tips,Color color)
        {
            // Caption and colour are updated even when the overlay is already showing, so a second
            // call just changes the text.
            PayLoadingText.color = color;
            PayLoadingText.text = tips;
            PayLoading.SetActive(true);
            // Only one spin coroutine runs at a time; repeated calls do not stack rotations.
            if(PayLoading_Coroutine == null)
            {
                PayLoading_Coroutine = StartCoroutine(PayLoadingAni());
            }
            
        }

        /// <summary>
        /// Hides the overlay and stops the spin, leaving the ring at whatever angle it reached.
        /// </summary>
        public void StopPayLoading()
        {
            PayLoading.SetActive(false);
            if (PayLoading_Coroutine != null)
            {
                StopCoroutine(PayLoading_Coroutine);
                PayLoading_Coroutine = null;
            }
        }

        /// <summary>
        /// Turns the ring 5 degrees clockwise every frame, which at the 60 FPS target set in Start
        /// is 300 degrees per second.
        /// </summary>
        IEnumerator PayLoadingAni()
        {
            while (true)
            {
                PayQuan.transform.Rotate(0, 0, -5);
                yield return null;
            }
        }

        /// <summary>
        /// Runs SendApp 0.3 seconds later through Invoke, which finds the method by its name
        /// string.
        /// </summary>
        public void ShowAppGrade()
        {
            Invoke("SendApp",0.3f);
        }

        /// <summary>
        /// Writes a log line with the current time.
        /// </summary>
        private void SendApp()
        {
            Debuger.Log("调用了弹出评分----------------------------------------" + System.DateTime.Now);
        }

        /// <summary>
        /// Loading动画
        /// </summary>


        private float AniIndex = 0;
        /// <summary>
        /// Nesting counter for ShowLoading/StopLoading pairs. For example, two ShowLoading calls
        /// give 2, and the overlay stays until two StopLoading(false) calls bring it to 0 or one
        /// StopLoading(true) forces it there.
        /// </summary>
        private int isLoading = 0 ;
        //loading开启
        DateTime startTime;
        /// <summary>
        /// startTime marks the latest ShowLoading call and is what LoadingAni measures its delay
        /// and timeout from.
        /// </summary>
        DateTime endTime;
        /// <summary>
        /// showTime is a delay in milliseconds before the hopping animation appears, while the
        /// blocking Loading layer is shown at once. Every call resets startTime, and only the first
        /// call of a nesting starts the coroutine.
        /// </summary>
        public void ShowLoading(bool AtOnce = false, int showTime = 0)
        {
            startTime = DateTime.Now;
            if(AtOnce == true)
            {
                if(Loading_Ani.gameObject.activeSelf == false)
                {
                    Loading_Ani.gameObject.SetActive(true);
                }
            }
            // Starting the coroutine only on the 0 to 1 step keeps nested calls from launching a
            // second animation loop.
            if(isLoading == 0)
            {
                Loading.gameObject.SetActive(true);
                Loading_Coroutine = StartCoroutine(LoadingAni(showTime));
            }
            isLoading++;
        }

        /// <summary>
        /// AtOnce = true drops every outstanding ShowLoading at once; otherwise one level is
        /// released. The count is clamped so extra stops cannot push it below zero.
        /// </summary>
        public void StopLoading(bool AtOnce = false)
        {
            if(AtOnce == true)
            {
                isLoading = 0;
            }
            else
            {
                isLoading--;
            }
            if (isLoading <= 0)
            {
                isLoading = 0;
                Loading.gameObject.SetActive(false);
                Loading_Ani.gameObject.SetActive(false);
                // The handle is not nulled, which is harmless here because StopCoroutine is only
                // reached again after a new ShowLoading has replaced it.
                if (Loading_Coroutine != null)
                {
                    StopCoroutine(Loading_Coroutine);
                }
            }
        }

        /// <summary>
        /// Per-frame loop that first waits for the delay to pass, then animates the sprites in turn
        /// and calls StopLoading(true) when the timeout check below fires.
        /// </summary>
        IEnumerator LoadingAni(int showtime)
        {
            while (true)
            {
                if (Loading_Ani.gameObject.activeSelf == false)
                {
                    // The delay is checked only while the animation is still hidden. For example,
                    // showtime 500 reveals it on the first frame at least 500 ms after the latest
                    // ShowLoading.
                    TimeSpan timeSpan = DateTime.Now - startTime;
                    if (timeSpan.TotalMilliseconds >= showtime)
                    {
                        Loading_Ani.gameObject.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // AniIndex goes up 4 units per second and wraps at 8, so the integer part
                    // picks the active sprite and one full pass over all eight takes 2 seconds.
                    AniIndex += Time.deltaTime * 4;
                    if (AniIndex >= 8)
                    {
                        AniIndex -= 8;
                    }
                    // The fractional part maps to 0–180 degrees, so each sprite traces half a sine
                    // wave: up, then back down.
                    float E = 180 * (AniIndex - (int)AniIndex);
                    // j is the previous sprite, wrapping 0 back to 7, and it is snapped back to
                    // rest in case its last frame ended mid-hop.
                    int j = (int)AniIndex - 1 < 0 ? 7 : (int)AniIndex - 1;
                    Loading_Spr[j].transform.localPosition = Loading_Spr_Pos[j];
                    // 0.017453292 converts degrees to radians. For example, AniIndex 2.5 gives E =
                    // 90 and sin = 1, so sprite 2 sits 50 units above its rest position while
                    // sprite 1 is reset.
                    Loading_Spr[(int)AniIndex].transform.localPosition = Loading_Spr_Pos[(int)AniIndex] + new Vector3(0, 50 * Mathf.Sin(E * 0.017453292f));
                    // TimeSpan.Seconds is the seconds part of the elapsed time (0–59), not the
                    // total; when it exceeds 20, StopLoading(true) hides the overlay and stops
                    // this coroutine.
                    if ((DateTime.Now - startTime).Seconds > 20)
                    {
                        StopLoading(true);
                    }
                }
                // Yielding null runs one step per rendered frame.
                yield return null;
            }
        }

        /// <summary>
        ///  提示
        /// </summary>
        /// <param name="str"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="local_or_word"></param>
        private UnityEngine.UI.Image Error_Tips;
        /// <summary>
        /// Text child of the Error_Tips image, whose colour is reset on each call because the
        /// previous fade left it transparent.
        /// </summary>
        private UnityEngine.UI.Text Error_Tips_Text;
        /// <summary>
        /// The three tweens of the current tip, kept so a new tip can kill the old one
        /// mid-animation.
        /// </summary>
        private Tween t1 = null, t2 = null, t3 = null;
        /// <summary>
        /// Shows a floating toast. x, y and z are a local position when local_or_word is true and a
        /// world position otherwise; with the defaults the tip starts at the origin of its parent.
        /// </summary>
        public void ShowTips(string str, float x = 0f, float y = 0f, float z = 0f, bool local_or_word = true)
        {
            // Killing the running tweens first stops an earlier tip from moving or fading the new
            // one.
            if (t1 != null)
            {
                t1.Kill();
            }
            if (t2 != null)
            {
                t2.Kill();
            }
            if (t3 != null)
            {
                t3.Kill();
            }
            // White text on black at 60% opacity restores full visibility after the previous tip
            // faded both to zero.
            Error_Tips_Text.text = str;
            Error_Tips_Text.color = Color.white;
            Color c = Color.black;
            c.a = 0.6f;
            Error_Tips.color = c;
            if (local_or_word)
            {
                Error_Tips.transform.localPosition = new Vector3(x, y, z);
            }
            else
            {
                Error_Tips.transform.position = new Vector3(x, y, z);
            }


            // The move is relative (+100 on local y over 1.5 s), and both fades start when it ends
            // and last 0.5 s, so each tip is gone 2 seconds after it appears.
            t1 =  Error_Tips.transform.DOBlendableLocalMoveBy(new Vector3(0, 100, 0),1.5f);
            t2 = Error_Tips.DOFade(0f, 0.5f).SetDelay(1.5f);
            t3 = Error_Tips_Text.DOFade(0f, 0.5f).SetDelay(1.5f);
        }

        #region 逻辑功能
        /// <summary>
        /// 该方法主要是对canvas进行初始化
        /// </summary>
        /// 


        public Canvas can;
        /// <summary>
        /// Loads the Canvas through ResourcesMgr, binds it to the UICamera-tagged camera, and sizes
        /// the orthographic view from the screen height.
        /// </summary>
        void InitRootCanvasLoading()
        {
            can = ResourcesMgr.GetInstance().LoadAsset("Canvas", false).GetComponent<Canvas>();
            can.worldCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
            // Sets 100 pixels per world unit vertically. For example, a 1920-pixel-high screen
            // gives a half-height of 1920 / 100 / 2 = 9.6 units.
            can.worldCamera.orthographicSize = Screen.height / 100f / 2f;
        }

        /// <summary>
        /// 该方法主要是获取要显示的页面，如果有缓存则加载缓存，如果没有则重cacheUIs集合中获取页面，根据路径集合获取路径，最终实例生成页面预制体
        /// </summary>
        /// <param name="UIName"></param>
        /// <returns></returns>
        /// 
        public bool BeforeLoadIsDone = false;
        /// <summary>
        /// Returns the cached page or loads it synchronously through LoadUI; null means it could
        /// not be loaded or bound.
        /// </summary>
        BaseUI LoadUIToCacheUIs(string UIName)
        {
            BaseUI baseUI = null;
            cacheUIs.TryGetValue(UIName, out baseUI);
            if (baseUI == null)
                baseUI = LoadUI(UIName);
            return baseUI;
        }

        /// <summary>
        /// 提前加载数组内的所有用到的界面模块
        /// </summary>
        /// <param name="UIName"></param>
        public void BeforeLoadUI(string[] UIName)
        {
            // Preloads the listed pages by coroutine; BeforeLoadIsDone becomes true only after
            // every name has been handled.
            StartCoroutine(StarBeforLoad(UIName));
        }
        /// <summary>
        /// Loads the names one at a time, each waiting on its own async request. Unknown names or
        /// failed loads are skipped with a log, and each loaded page is parented, deactivated and
        /// cached without being shown.
        /// </summary>
        IEnumerator StarBeforLoad(string[] UIName)
        {
            // Names must not already be cached, since cacheUIs.Add throws on a duplicate key and
            // that would end the coroutine early.
            for (int i = 0; i < UIName.Length; i++)
            {
                GameObject go = null; ;
                BaseUI baseUI = null;
                string  uiPath;
                
                UIPaths.TryGetValue(UIName[i], out uiPath);
                if (!string.IsNullOrEmpty(uiPath))
                {
                    
                    // The load is typed as GameObject, so an asset of another type at that path
                    // gives a null asset and is skipped.
                    ResourceRequest rr = Resources.LoadAsync<GameObject>(uiPath);
                    yield return rr;
                    if (rr.asset != null)
                        go = Instantiate<GameObject>(rr.asset as GameObject);
                    else
                        Debuger.Log("加载" + uiPath + "失败");


                }
                // go stays null when the path was unknown or the load failed, so such names fall
                // through without binding.
                if (traRoot != null && go != null)
                {
                    System.Type type = Type.GetType(UIName[i]);
                    baseUI = go.AddComponent(type).GetComponent<BaseUI>();


                    if (baseUI == null)
                    {
                        Debuger.Log(string.Format("baseUI==null,请确认窗口是否有BaseUI脚本，参数:{0}", UIName[i]));

                    }
                    else
                    {
                        switch (baseUI.currentUIType.type)
                        {
                            case UIFormType.Normal:
                                go.transform.SetParent(traNormal, false);
                                break;
                            case UIFormType.Fixed:
                                go.transform.SetParent(traFixed, false);
                                break;
                            case UIFormType.PopUp:
                                go.transform.SetParent(traPopUp, false);
                                break;
                        }
                        // Deactivated so a preloaded page stays hidden until a show method
                        // activates it.
                        go.SetActive(false);


                        cacheUIs.Add(UIName[i], baseUI);
                    }


                }
               
            }
            // Set even if some names failed; it signals that the pass finished, not that every
            // page loaded.
            BeforeLoadIsDone = true;
        }

        /// <summary>
        /// Synchronous load: resolves the path, loads the page through ResourcesMgr, adds the
        /// component named by UIName, parents it by form type and caches it. It returns null
        /// whenever any step fails.
        /// </summary>
        BaseUI LoadUI(string UIName)
        {
            string uiPath;
            UIPaths.TryGetValue(UIName, out uiPath);
            GameObject go = null; ;
            // Without a registered path go stays null, and both log lines below are written before
            // null is returned.
            if (!string.IsNullOrEmpty(uiPath))
            {
                go = ResourcesMgr.GetInstance().LoadAsset(uiPath, false);
            }
            if (traRoot != null && go != null)
            {
                // The component is added at runtime, so the prefab needs no script attached
                // beforehand.
                System.Type type = Type.GetType(UIName);
                BaseUI baseUI = go.AddComponent(type).GetComponent<BaseUI>();
                // A null here means a page is not cached, so a later ShowUI for the same name will
                // load the prefab again.
                if (baseUI == null)
                {
                    Debuger.Log("baseUI==null,请确认窗口是否有BaseUI脚本，参数:" + UIName);
                    return null;
                }
                switch (baseUI.currentUIType.type)
                {
                    case UIFormType.Normal:
                        go.transform.SetParent(traNormal, false);
                        break;
                    case UIFormType.Fixed:
                        go.transform.SetParent(traFixed, false);
                        break;
                    case UIFormType.PopUp:
                        go.transform.SetParent(traPopUp, false);
                        break;
                }

                cacheUIs.Add(UIName, baseUI);
                return baseUI;
            }
            else
            {
                Debuger.Log("traRoot!=null Or UIPrefabs!=null Please Check  参数" + UIName);
            }
            // Reached only after the else branch above, because the success path has already
            // returned.
            Debuger.Log("出现不可预估的错误 参数" + UIName);
            return null;
        }

        /// <summary>
        /// 该方法主要是对UI界面显示模式的设置
        /// </summary>
        /// <param name="UIName"></param>
        void LoadUIToShowUIs(string UIName, string exUIName)
        {
            // Shows a Normal-mode page. It hides the other cached pages when the page is a Normal
            // form, records the page to return to in exUI, and makes the page the current nowUI.
            BaseUI baseUI;
            cacheUIs.TryGetValue(UIName, out baseUI);
            if (baseUI != null)
            {
                // Only Normal-type forms hide the others, and Fixed or PopUp forms shown in Normal
                // mode leave them visible. The hiding covers every cached page, including Fixed
                // layers and stacked pages.
                if (baseUI.currentUIType.type == UIFormType.Normal)
                {
                    foreach (var item in cacheUIs)
                    {
                        // Cache keys are page names and the component type was resolved from that
                        // name, so the entry whose key equals this page's type name is itself and
                        // is skipped.
                        if (item.Key != baseUI.GetType().ToString()) //如果不一样的话，就隐藏其他的界面
                        {
                            item.Value.ActiveFalse();
                        }
                    }
                }
                ///返回页面
                if (string.IsNullOrEmpty(exUIName))
                {
                    // With no explicit return page, the previous current page becomes the return
                    // target. For example, going from Main_Panel to Setting_Panel sets
                    // Setting_Panel.exUI to Main_Panel.
                    baseUI.exUI = nowUI;
                }
                else
                {
                    // An explicit return page must already be cached; if not, exUI keeps whatever
                    // value it had before.
                    BaseUI exBase;
                    cacheUIs.TryGetValue(exUIName, out exBase);
                    if (exBase != null)
                    {
                        baseUI.exUI = exBase;
                    }
                    else

                    {
                        Debuger.Log("获取返回页面错误 " + exUIName);
                    }
                }
                // nowUI is updated after exUI is set, so the page being replaced is the one
                // recorded as the return target.
                nowUI = baseUI;
                baseUI.ActiveTrue();
            }
        }


        /// <summary>
        /// 把窗体压入栈
        /// </summary>
        /// <param name="UIName"></param>
        void PushUIToStack(string UIName)
        {
            ///freeze-冻结
            if (staUIs.Count > 0)
            {
                // The current top is frozen rather than hidden, so it stays on the stack and is
                // reactivated when the new page is popped.
                BaseUI topUIForms = staUIs.Peek();
                topUIForms.Freeze();
            }
            BaseUI baseUI;
            cacheUIs.TryGetValue(UIName, out baseUI);
            // The freeze above has already happened even when the page turns out to be missing
            // here.
            if (baseUI != null)
            {
                baseUI.ActiveTrue();
                staUIs.Push(baseUI);
            }
            else { Debuger.Log("baseUI==null,请确认窗口是否有BaseUI脚本，参数:" + UIName); }
        }
        /// <summary>
        /// 退出UI界面
        /// </summary>
        /// <param name="UIName"></param>
        void ExitUI(string UIName)
        {
            // Closes a Normal-mode page and reactivates its exUI, which becomes nowUI again, so
            // ShowUI and CloseUI pairs walk back along the exUI chain.
            BaseUI baseUI;//当前要关闭界面

            cacheUIs.TryGetValue(UIName, out baseUI);
            // The name is expected to be cached, because CloseUI only calls this after finding it
            // in cacheUIs.
            baseUI.ActiveFalse();
            // Page analytics are recorded only when there is a page to return to.
            if (baseUI.exUI != null)
            {
                baseUI.exUI.ActiveTrue();
                nowUI = baseUI.exUI;
                TalkingDataPlugin.TrackPageBegin(nowUI.name.Replace("(Clone)", ""));
                TalkingDataPlugin.TrackPageEnd(baseUI.name.Replace("(Clone)", ""));

            }
            else
            {
                Debuger.Log("死循环");
            }
        }

        /// <summary>
        /// 从栈中删除
        /// </summary>
        void PopUIToStack()
        {
            // Requires at least one page on the stack, since Stack.Pop throws
            // InvalidOperationException when it is empty.
            BaseUI topUIForms = staUIs.Pop();
            topUIForms.ActiveFalse();
            // The page below is reactivated with ReActiveTrue, which pairs with the Freeze applied
            // to it in PushUIToStack.
            if (staUIs.Count >= 1)
            {
                BaseUI baseUI = staUIs.Peek();
                baseUI.ReActiveTrue();
            }
        }
        /// <summary>
        /// 进入到UI界面并且隐藏之前的界面
        /// </summary>
        /// <param name="UIName"></param>
        void EnterUIAndHideOther(string UIName)
        {
            // Shows a HideOther page: every page in showUIs and on the stack is deactivated but
            // kept in its collection, so it can be restored when this page exits.
            if (string.IsNullOrEmpty(UIName))
                return;
            BaseUI baseUI;
            // A page that is already shown is left as it is, which also keeps showUIs.Add below
            // from throwing on a duplicate.
            showUIs.TryGetValue(UIName, out baseUI);
            if (baseUI != null)
                return;
            foreach (var item in showUIs)
            {
                item.Value.ActiveFalse();

            }
            foreach (BaseUI item in staUIs)
            {
                item.ActiveFalse();
            }
            // baseUI is reused here; it is null after the check above, and it is filled from the
            // cache only if the page was loaded.
            cacheUIs.TryGetValue(UIName, out baseUI);
            if (baseUI != null)
            {
                showUIs.Add(UIName, baseUI);
                baseUI.ActiveTrue();
            }
        }

        /// <summary>
        /// 退出当前的UI界面并且重新显示其他的页面
        /// </summary>
        /// <param name="UIName"></param>
        void ExitUIAndDisPlayOther(string UIName)
        {
            // Reverses EnterUIAndHideOther: the page is hidden and removed from showUIs, then
            // every remaining shown page and every stacked page is reactivated.
            if (string.IsNullOrEmpty(UIName))
                return;
            BaseUI baseUI;
            // Closing a page that is not in showUIs does nothing.
            showUIs.TryGetValue(UIName, out baseUI);
            if (baseUI == null)
                return;
            baseUI.ActiveFalse();
            showUIs.Remove(UIName);
            // Each stack entry is reactivated, including pages that were frozen below the top
            // before the HideOther page opened.
            foreach (var item in showUIs)
            {
                item.Value.ReActiveTrue();
            }
            foreach (BaseUI item in staUIs)
            {
                item.ReActiveTrue();
            }
        }

        /// <summary>
        /// Empties the stack without deactivating the pages in it. It returns false when the stack
        /// was already empty, which is why ShowUI logs a warning in that case.
        /// </summary>
        bool ClearStack()
        {
            if (staUIs != null && staUIs.Count >= 1)
            {
                staUIs.Clear();
                return true;
            }
            else
            {
                return false;
            }
        }



        #endregion
       
    }
}
