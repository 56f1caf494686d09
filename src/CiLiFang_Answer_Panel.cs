/*
 * Shows one of two puzzle libraries as paged cards in three grid sizes (4x4, 6x6, 9x9), with
 * paging and a log mark on each card. A CLF_ANSWER event first asks the user service for the
 * library version. It then picks the library and size, either directly or by turning on the size
 * toggle, whose handler calls ChangeAnswer. ChangeAnswer looks for the library data in a per-panel
 * memory cache, then in a version-named JSON file under the persistent data path, then in a
 * bundled resource, and last asks the answer service, saving what it fetches to that file.
 * UpdateButton fills the fixed pool of card buttons for the current page, hides the unused ones,
 * sizes the scroll content and asks the service which shown entries carry a logId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UIFrameWork;
using Soduko.Tool;
using Soduko.Service;
using LitJson;
using System;
using System.IO;
using UnityEngine.Networking;

/// <summary>
/// Card pools are fixed at 28 slots per page for 4x4 and 6x6 and 18 for 9x9, so a larger library is
/// split into pages instead of getting more buttons.
/// </summary>
public class CiLiFang_Answer_Panel : BaseUI
{
    /// <summary>
    /// The three size toggles, indexes 0, 1 and 2 for 4x4, 6x6 and 9x9, taken in order from the
    /// toggle view's content children.
    /// </summary>
    Toggle[] TopToggle = new Toggle[3] { null, null, null };
    /// <summary>
    /// The three card containers under the list content, in the same index order as the toggles;
    /// only the one for the selected size is meant to be active.
    /// </summary>
    Transform[] Transform469 = new Transform[3] { null, null, null };
    private ScrollRect AllView;
    private ScrollRect Challenge_Toggle_View;
    private Text Tilte;
    private Button UpBtn;
    private Button DownBtn;
    private Text PageText;
    /// <summary>
    /// The selection in place before the latest change; OnType compares the previous size with the
    /// new one to decide how to switch.
    /// </summary>
    private int ex_nowType;
    private int ex_nowType469;
    private int havePage;
    /// <summary>
    /// Zero-based current page, kept in 0..havePage-1 by the Up and Down buttons; havePage is the
    /// page count of the current library.
    /// </summary>
    private int pageIndex;

    /// <summary>
    /// Button pools built in Awake: 28 cards each for 4x4 and 6x6, each with one Text for its whole
    /// grid, and 18 cards for 9x9.
    /// </summary>
    Answer_Button[] four_Btn = new Answer_Button[28];
    Text[] four_Btn_Text = new Text[28];
    Answer_Button[] six_Btn = new Answer_Button[28];
    Text[] six_Btn_Text = new Text[28];
    Answer_Button[] nine_Btn = new Answer_Button[18];
    /// <summary>
    /// For 9x9, each card has 81 separate cell Texts, indexed [card, row*9+column] in child order.
    /// </summary>
    Text[,] nine_Btn_Text = new Text[18, 81];

    /// <summary>
    /// Current library (0 or 1) and grid size (0..2), both -1 until a selection is made; together
    /// they index Json469.
    /// </summary>
    private int nowType = -1;
    private int nowType469 = -1;
    private string versions = "";
    /// <summary>
    /// Library code sent to the answer service and stored on each card; ChangeAnswer sets it to
    /// 29..31 for library 0 and 32..34 for library 1, by grid size.
    /// </summary>
    private int clf_Type = 29;
    /// <summary>
    /// In-memory copy of each library's data, indexed [library, size]; an entry filled once is
    /// reused for the panel's lifetime without another load.
    /// </summary>
    JsonData[,] Json469 = new JsonData[2, 3];
    /// <summary>
    /// Wires up the panel once: finds the views, adds the card components, hooks up paging and
    /// subscribes to the selection and refresh events. Hierarchy order matters, since toggles,
    /// containers and grid cells are all found by child index.
    /// </summary>
    public void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        RigisterBtnOnClick("Titel/return_Button", delegate (PointerEventData go) {
            onClose();
        });

        Tilte = UnityHelper.Find(transform, "Titel/Name").GetComponent<Text>();
        AllView = UnityHelper.Find(transform, "AllView").GetComponent<ScrollRect>();
        Challenge_Toggle_View = UnityHelper.Find(transform, "Challenge_Date/Challenge_Toggle_View").GetComponent<ScrollRect>();
        for (int i = 0; i < 3; i++)
        {
            // Copies the loop index so each listener keeps its own toggle number rather than the
            // shared loop variable's final value.
            int n = i;
            TopToggle[i] = (Challenge_Toggle_View.content.GetChild(i)).GetComponent<Toggle>();
            TopToggle[i].onValueChanged.AddListener((value) => OnToggleClick(n, value));
            // Setting isOn to false runs OnToggleClick only if the toggle was on, and that call
            // also writes nowType469 and hides its container.
            TopToggle[i].isOn = false;
            Transform469[i] = AllView.content.GetChild(i);
        }
        // Each card is the i-th child of its container, with its grid text under child 3; the 9x9
        // pool stops at 18 to match its smaller page.
        for (int i = 0; i < 28; i++)
        {
            four_Btn[i] = Transform469[0].GetChild(i).gameObject.AddComponent<Answer_Button>();
            four_Btn_Text[i] = four_Btn[i].transform.GetChild(3).GetComponent<Text>();
            six_Btn[i] = Transform469[1].GetChild(i).gameObject.AddComponent<Answer_Button>();
            six_Btn_Text[i] = six_Btn[i].transform.GetChild(3).GetComponent<Text>();
            if (i < 18)
            {
                nine_Btn[i] = Transform469[2].GetChild(i).gameObject.AddComponent<Answer_Button>();
                for (int j = 0; j < 81; j++)
                {
                    nine_Btn_Text[i, j] = nine_Btn[i].transform.GetChild(3).GetChild(j).GetComponent<Text>();
                }
            }
        }
        UpBtn = UnityHelper.Find(transform, "DownBar/Up").GetComponent<Button>();
        // The paging listeners read PageText only when clicked, so it works even though PageText
        // is assigned after them in Awake.
        UpBtn.onClick.AddListener(() =>
        {
            // Stops at the first page; otherwise it steps back and redraws from the cached data of
            // the current selection.
            if (pageIndex <= 0) return;
            pageIndex--;
            PageText.text = (pageIndex + 1) + "/" + havePage;
            UpdateButton(Json469[nowType, nowType469]);
        });
        DownBtn = UnityHelper.Find(transform, "DownBar/Down").GetComponent<Button>();
        DownBtn.onClick.AddListener(() =>
        {
            // Stops at the last page. With 45 items on 6x6, havePage is 2, so pageIndex goes no
            // higher than 1.
            if (pageIndex >= havePage - 1) return;
            pageIndex++;
            PageText.text = (pageIndex + 1) + "/" + havePage;
            UpdateButton(Json469[nowType, nowType469]);
        });
        PageText = UnityHelper.Find(transform, "DownBar/PageNum").GetComponent<Text>();
        // CLF_ANSWER carries the library and grid size to show; ON_UPDATE asks a named page to
        // redraw.
        EventCenter.AddListener<int, int>(eEventType.CLF_ANSWER, OnType);
        EventCenter.AddListener<string, string>(eEventType.ON_UPDATE, OnUpdate);
    }
    private void Update()
    {
        // On Android the back key arrives as Escape, so it closes the panel like the return
        // button.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                onClose();
            }
        }
    }

    /// <summary>
    /// Redraws the current page when the event names this panel's type. Redrawing also repeats the
    /// log-mark request, so marks reflect play done since the last draw.
    /// </summary>
    void OnUpdate(string pageName, string comePageName)
    {
        if (pageName == this.GetType().ToString())
        {
            UpdateButton(Json469[nowType, nowType469]);
        }
    }
    /// <summary>
    /// The version lookup comes first because the version is part of the cache file name. The
    /// selection stays unchanged if the call fails, the reply lacks "installations" or the version
    /// is empty.
    /// </summary>
    void OnType(int Type, int Type469)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("type", "clfGameLibrary");
        UserService.getInstallation(this, param, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj))
            {
                JsonData data = (JsonData)obj;
                if (CommonUtil.hasKey(data, "installations"))
                {
                    // Takes the version from the first installation's "var" value.
                    versions = data["installations"][0]["var"].ToString();
                    if (!string.IsNullOrEmpty(versions))
                    {
                        Debuger.Log("磁立方版本号" + versions);
                        ex_nowType = nowType;
                        ex_nowType469 = nowType469;
                        nowType = Type;
                        nowType469 = Type469;
                        // Same size as before: the toggle may already be on, and setting isOn to
                        // its current value fires no event, so ChangeAnswer is called directly.
                        // Otherwise turning the toggle on runs OnToggleClick, which calls
                        // ChangeAnswer.
                        if (ex_nowType469 == nowType469)
                        {
                            ChangeAnswer(nowType, nowType469);
                        }
                        else
                        {
                            TopToggle[nowType469].isOn = true;
                        }
                    }
                }
            }
        });
    }
    /// <summary>
    /// Asks the UI manager to show CiLiFang_Panel, passing Main_Panel as the second name.
    /// </summary>
    void onClose()
    {
        UIManager.instance.ShowUI("CiLiFang_Panel", "Main_Panel");
    }

    /// <summary>
    /// Loads library JSON from path1 with a web request. On an HTTP or network error it falls back
    /// to the answer service and writes the reply to path2. Each result goes into the Json469 entry
    /// of whatever selection is current when it arrives.
    /// </summary>
    IEnumerator LoadFile(string path1, string path2)
    {
        UnityWebRequest uwr = UnityWebRequest.Get(path1);
        yield return uwr.SendWebRequest();
        if (uwr.isHttpError || uwr.isNetworkError)
        {
            Debuger.Log(uwr.error);
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("type", clf_Type);
            param.Add("level", 1);
            param.Add("getGameInfo", 1);
            AnswerService.getSudokuLibraryUserInfo(this, param, (obj) =>
            {
                if ("success" == CommonUtil.getStatus(obj))
                {
                    JsonData datas = (JsonData)obj;
                    Json469[nowType, nowType469] = (JsonData)obj;
                    if (nowType469 == 2)
                    {
                        // Page count is a ceiling division. 40 items on 9x9 give 40/18 = 2, plus 1
                        // for the remainder of 4, so 3 pages.
                        havePage = datas["suoukuLibrary"].Count / 18 + ((datas["suoukuLibrary"].Count % 18) > 0 ? 1 : 0);
                    }
                    else
                    {
                        havePage = datas["suoukuLibrary"].Count / 28 + ((datas["suoukuLibrary"].Count % 28) > 0 ? 1 : 0);
                    }
                    pageIndex = 0;
                    PageText.text = (pageIndex + 1) + "/" + havePage;
                    // Only the service reply is written to path2; data read from path1 is not
                    // saved.
                    Write(path2, Json469[nowType, nowType469]);
                    UpdateButton(Json469[nowType, nowType469]);
                    return;
                }
                UIManager.instance.ShowTips("获取失败", 0f, 0f, 0f, true);
                Debuger.Log("获取失败");
            });
        }
        else
        {
            // The response text is parsed directly and must hold a suoukuLibrary array.
            JsonData datasss = JsonMapper.ToObject(uwr.downloadHandler.text);
            Json469[nowType, nowType469] = datasss;
            if (nowType469 == 2)
            {
                havePage = datasss["suoukuLibrary"].Count / 18 + ((datasss["suoukuLibrary"].Count % 18) > 0 ? 1 : 0);
            }
            else
            {
                havePage = datasss["suoukuLibrary"].Count / 28 + ((datasss["suoukuLibrary"].Count % 28) > 0 ? 1 : 0);
            }
            pageIndex = 0;
            PageText.text = (pageIndex + 1) + "/" + havePage;
            UpdateButton(Json469[nowType, nowType469]);
        }
    }

    /// <summary>
    /// Lookup order is memory, persistent file, bundled resource, then service. Type indexes the
    /// first dimension of Json469, which has size 2, so only 0 and 1 fit. Callers pass Type469
    /// equal to nowType469, which the file and resource branches use.
    /// </summary>
    void ChangeAnswer(int Type, int Type469)
    {
        nowType = Type;
        if (Type == 0)
        {
            Tilte.text = "儿童入门题库520";
            // Codes run by library, then size, so library 1 with size 2 gives 34.
            if (Type469 == 0) clf_Type = 29;
            else if (Type469 == 1) clf_Type = 30;
            else if (Type469 == 2) clf_Type = 31;
        }
        else if (Type == 1)
        {
            Tilte.text = "儿童入门题库340";
            if (Type469 == 0) clf_Type = 32;
            else if (Type469 == 1) clf_Type = 33;
            else if (Type469 == 2) clf_Type = 34;
        }
        // The file name is library_size-version. Library 1, size 0 and version v give
        // "1_0-v.json". A new version yields a new name, so files from older versions are not
        // picked up.
        string DataPathPPP = (Application.persistentDataPath + string.Format("/{0:G}.json", (nowType + "_" + Type469 + "-" + versions)));
        // A cached entry counts only if it has suoukuLibrary; an entry without it falls through to
        // the file, resource or service.
        if (Json469[nowType, Type469] != null)
        {
            if (CommonUtil.hasKey(Json469[nowType, Type469], "suoukuLibrary"))
            {
                Debuger.Log("读过一次就不用读取了");
                pageIndex = 0;
                if (Type469 == 2)
                {
                    havePage = Json469[nowType, Type469]["suoukuLibrary"].Count / 18 + ((Json469[nowType, Type469]["suoukuLibrary"].Count % 18) > 0 ? 1 : 0);
                }
                else
                {
                    havePage = Json469[nowType, Type469]["suoukuLibrary"].Count / 28 + ((Json469[nowType, Type469]["suoukuLibrary"].Count % 28) > 0 ? 1 : 0);
                }
                pageIndex = 0;
                PageText.text = (pageIndex + 1) + "/" + havePage;
                UpdateButton(Json469[nowType, Type469]);
                return;
            }
        }
        // A file saved by an earlier service fetch for this same version.
        if (File.Exists(DataPathPPP))
        {
            Debuger.Log("存在新版本的" + DataPathPPP);
            JsonData datas = Read(DataPathPPP);
            // Read parses the whole file, which must be valid JSON holding suoukuLibrary.
            Json469[nowType, nowType469] = datas;
            if (nowType469 == 2)
            {
                havePage = datas["suoukuLibrary"].Count / 18 + ((datas["suoukuLibrary"].Count % 18) > 0 ? 1 : 0);
            }
            else
            {
                havePage = datas["suoukuLibrary"].Count / 28 + ((datas["suoukuLibrary"].Count % 28) > 0 ? 1 : 0);
            }
            pageIndex = 0;
            PageText.text = (pageIndex + 1) + "/" + havePage;
            UpdateButton(Json469[nowType, nowType469]);
        }
        else
        {
            string path1 = string.Format("{0:G}", (nowType + "_" + Type469 + "-" + versions));
            Debuger.Log("尝试查找本地" + path1);
            // Resources.Load takes the path without an extension, so the same base name finds a
            // bundled text asset; null means there is none.
            TextAsset textComponent = Resources.Load(path1) as TextAsset;
            if (textComponent != null)
            {
                JsonData datas = JsonMapper.ToObject(textComponent.text);
                Json469[nowType, nowType469] = datas;
                if (nowType469 == 2)
                {
                    havePage = datas["suoukuLibrary"].Count / 18 + ((datas["suoukuLibrary"].Count % 18) > 0 ? 1 : 0);
                }
                else
                {
                    havePage = datas["suoukuLibrary"].Count / 28 + ((datas["suoukuLibrary"].Count % 28) > 0 ? 1 : 0);
                }
                pageIndex = 0;
                PageText.text = (pageIndex + 1) + "/" + havePage;
                UpdateButton(Json469[nowType, nowType469]);
            }
            else
            {
                // Last resort is fetching the library by clf_Type. The result goes into both
                // memory and the version file, so later visits skip the network.
                Debuger.Log("本地找不到响应的文件，网络拉取" + path1);
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("type", clf_Type);
                param.Add("level", 1);
                param.Add("getGameInfo", 1);
                AnswerService.getSudokuLibraryUserInfo(this, param, (obj) =>
                {
                    if ("success" == CommonUtil.getStatus(obj))
                    {
                        JsonData datas = (JsonData)obj;
                        // The reply is stored under the request's Type and Type469, not the
                        // current selection, so a late reply lands in the right slot.
                        Json469[Type, Type469] = (JsonData)obj;
                        Write(DataPathPPP, datas);
                        // A reply for a library or grid size that the player has left meanwhile is
                        // kept for when it is shown again, and not drawn.
                        if (nowType != Type || nowType469 != Type469)
                        {
                            return;
                        }
                        if (nowType469 == 2)
                        {
                            havePage = datas["suoukuLibrary"].Count / 18 + ((datas["suoukuLibrary"].Count % 18) > 0 ? 1 : 0);
                        }
                        else
                        {
                            havePage = datas["suoukuLibrary"].Count / 28 + ((datas["suoukuLibrary"].Count % 28) > 0 ? 1 : 0);
                        }
                        pageIndex = 0;
                        PageText.text = (pageIndex + 1) + "/" + havePage;
                        UpdateButton(Json469[nowType, nowType469]);
                        return;
                    }
                    // A non-success status shows a failure tip and leaves the cards already on
                    // screen as they are.
                    UIManager.instance.ShowTips("获取失败", 0f, 0f, 0f, true);
                    Debuger.Log("获取失败");
                });
            }
        }
    }
    #region 存储数据
    //数据存储
    public void Write(string DataPath, JsonData jsondata)
    {
        Debuger.Log("本地缓存题目数据" + DataPath);
        // FileMode.Create creates the file or truncates an existing one, so it holds only the
        // latest JSON, encoded as UTF-8.
        FileStream fs = new FileStream(DataPath, FileMode.Create);
        byte[] data = System.Text.Encoding.UTF8.GetBytes(jsondata.ToJson());
        fs.Write(data, 0, data.Length);
        fs.Flush();
        fs.Close();
    }

    //数据读取
    public JsonData Read(string DataPath)
    {
        // Reads the whole file as text and parses it with LitJson; a missing file or bad JSON
        // throws to the caller.
        StreamReader sr = new StreamReader(DataPath);
        string jsonStr = sr.ReadToEnd();
        sr.Close();
        return JsonMapper.ToObject(jsonStr);
    }
    #endregion
    /// <summary>
    /// Draws page pageIndex of data for grid size nowType469. Each filled slot gets its number,
    /// ids, puzzle, answer and level, and slots past the end are hidden. It then requests log marks
    /// for the ids shown.
    /// </summary>
    private void UpdateButton(JsonData data)
    {
        int ItemNum = data["suoukuLibrary"].Count;
        // Slots per page: 28 for 4x4 and 6x6, 18 for 9x9.
        int onPageHave = 28;
        if (nowType469 == 2)
        {
            onPageHave = 18;
        }
        // page469 counts filled slots and CheckLibrary collects their ids, comma-separated. yos
        // lets the first id go in without a leading comma.
        int page469 = 0;
        string CheckLibrary = "";
        int yos = 0;
        for (int i = 0; i < onPageHave; i++)
        {
            if (pageIndex * onPageHave + i < ItemNum)
            {
                // Index into the whole library: on the second 6x6 page (pageIndex 1), slot 3 gives
                // 1*28+3 = 31, shown as number 32.
                int nummm = pageIndex * onPageHave + i;
                page469++;
                string info_group = "";
                string info_group2 = "";

                switch (nowType469)
                {
                    case 0:
                        if (!four_Btn[i].gameObject.activeSelf)
                        {
                            four_Btn[i].gameObject.SetActive(true);
                        }
                        four_Btn[i].Num.text = (i + 1 + pageIndex * onPageHave).ToString();
                        four_Btn[i].clf_type = clf_Type;
                        four_Btn[i].answerType = AnswerType.CILIFANG_FOUR;
                        // Every filled slot writes the same total count into the global record for
                        // its answer type.
                        Global_Data.Instance.record_Answer[(int)four_Btn[i].answerType].AnswerNum = ItemNum.ToString();
                        four_Btn[i].libraryId = data["suoukuLibrary"][nummm]["libraryId"].ToString();
                        if (yos == 0)
                        {
                            CheckLibrary += data["suoukuLibrary"][nummm]["libraryId"].ToString();
                        }
                        else
                        {
                            CheckLibrary = CheckLibrary + "," + data["suoukuLibrary"][nummm]["libraryId"].ToString();
                        }
                        yos++;
                        info_group = data["suoukuLibrary"][nummm]["sudokuInfo"].ToString();
                        four_Btn[i].Info = info_group;
                        // Answer is set only when the entry has sudokuAnswer; otherwise the reused
                        // card keeps whatever Answer it held.
                        if (CommonUtil.hasKey(data["suoukuLibrary"][nummm], "sudokuAnswer"))
                        {
                            four_Btn[i].Answer = data["suoukuLibrary"][nummm]["sudokuAnswer"].ToString();
                        }
                        // level must be an integer string, or int.Parse throws.
                        four_Btn[i].level = int.Parse(data["suoukuLibrary"][nummm]["level"].ToString());
                        // Lays out the 16 digits of sudokuInfo as 4 rows in one Text, so
                        // sudokuInfo needs at least 16 characters. A zero is an empty cell, drawn
                        // as fully transparent spaces (alpha 00) so the columns keep their width.
                        for (int j = 0; j < 16; j++)
                        {
                            // In the last column, a newline ends each row except after the final
                            // cell. Row "1002" becomes "1" plus 2 hidden spaces, then 4 hidden
                            // spaces, 4 hidden spaces, and "2\n".
                            if (j % 4 == 3)
                            {
                                if (j == 15)
                                {
                                    if (info_group[j].ToString() == "0")
                                    {
                                        info_group2 += "<color=#FFFFFF00>  </color>";
                                    }
                                    else
                                    {
                                        info_group2 += info_group[j].ToString();
                                    }
                                }
                                else
                                {
                                    if (info_group[j].ToString() == "0")
                                    {
                                        info_group2 += "<color=#FFFFFF00>  </color>" + "\n";
                                    }
                                    else
                                    {
                                        info_group2 += info_group[j].ToString() + "\n";
                                    }
                                }
                            }
                            else
                            {
                                // In the other columns, an empty cell takes 4 hidden spaces and a
                                // digit is followed by 2, so every column has the same width.
                                if (info_group[j].ToString() == "0")
                                {
                                    info_group2 += "<color=#FFFFFF00>    </color>";
                                }
                                else
                                {
                                    info_group2 += info_group[j].ToString() + "<color=#FFFFFF00>  </color>";
                                }
                            }
                        }
                        four_Btn_Text[i].text = info_group2;
                        break;
                    case 1:
                        if (!six_Btn[i].gameObject.activeSelf)
                        {
                            six_Btn[i].gameObject.SetActive(true);
                        }
                        six_Btn[i].Num.text = (i + 1 + pageIndex * onPageHave).ToString();
                        six_Btn[i].clf_type = clf_Type;
                        six_Btn[i].answerType = AnswerType.CILIFANG_SIX;
                        Global_Data.Instance.record_Answer[(int)six_Btn[i].answerType].AnswerNum = ItemNum.ToString();
                        six_Btn[i].libraryId = data["suoukuLibrary"][nummm]["libraryId"].ToString();
                        if (yos == 0)
                        {
                            CheckLibrary += data["suoukuLibrary"][nummm]["libraryId"].ToString();
                        }
                        else
                        {
                            CheckLibrary = CheckLibrary + "," + data["suoukuLibrary"][nummm]["libraryId"].ToString();
                        }
                        yos++;
                        info_group = data["suoukuLibrary"][nummm]["sudokuInfo"].ToString();
                        six_Btn[i].Info = info_group;
                        if (CommonUtil.hasKey(data["suoukuLibrary"][nummm], "sudokuAnswer"))
                        {
                            six_Btn[i].Answer = data["suoukuLibrary"][nummm]["sudokuAnswer"].ToString();
                        }
                        six_Btn[i].level = int.Parse(data["suoukuLibrary"][nummm]["level"].ToString());
                        // Same layout as 4x4, with 36 digits in rows of 6: j%6==5 ends a row and
                        // j==35 is the last cell.
                        for (int j = 0; j < 36; j++)
                        {
                            if (j % 6 == 5)
                            {
                                if (j == 35)
                                {
                                    if (info_group[j].ToString() == "0")
                                    {
                                        info_group2 += "<color=#FFFFFF00>  </color>";
                                    }
                                    else
                                    {
                                        info_group2 += info_group[j].ToString();
                                    }
                                }
                                else
                                {
                                    if (info_group[j].ToString() == "0")
                                    {
                                        info_group2 += "<color=#FFFFFF00>  </color>" + "\n";
                                    }
                                    else
                                    {
                                        info_group2 += info_group[j].ToString() + "\n";
                                    }
                                }
                            }
                            else
                            {
                                if (info_group[j].ToString() == "0")
                                {
                                    info_group2 += "<color=#FFFFFF00>    </color>";
                                }
                                else
                                {
                                    info_group2 += info_group[j].ToString() + "<color=#FFFFFF00>  </color>";
                                }
                            }
                        }
                        six_Btn_Text[i].text = info_group2;
                        break;
                    case 2:
                        if (!nine_Btn[i].gameObject.activeSelf)
                        {
                            nine_Btn[i].gameObject.SetActive(true);
                        }
                        nine_Btn[i].Num.text = (i + 1 + pageIndex * onPageHave).ToString();
                        nine_Btn[i].clf_type = clf_Type;
                        nine_Btn[i].answerType = AnswerType.CILIFANG_NINE;
                        Global_Data.Instance.record_Answer[(int)nine_Btn[i].answerType].AnswerNum = ItemNum.ToString();
                        nine_Btn[i].libraryId = data["suoukuLibrary"][nummm]["libraryId"].ToString();
                        if (yos == 0)
                        {
                            CheckLibrary += data["suoukuLibrary"][nummm]["libraryId"].ToString();
                        }
                        else
                        {
                            CheckLibrary = CheckLibrary + "," + data["suoukuLibrary"][nummm]["libraryId"].ToString();
                        }
                        yos++;
                        info_group = data["suoukuLibrary"][nummm]["sudokuInfo"].ToString();
                        nine_Btn[i].Info = info_group;
                        if (CommonUtil.hasKey(data["suoukuLibrary"][nummm], "sudokuAnswer"))
                        {
                            nine_Btn[i].Answer = data["suoukuLibrary"][nummm]["sudokuAnswer"].ToString();
                        }
                        nine_Btn[i].level = int.Parse(data["suoukuLibrary"][nummm]["level"].ToString());
                        // Each 9x9 cell has its own Text, so a zero just clears it; sudokuInfo
                        // needs 81 characters in row order.
                        for (int j = 0; j < 81; j++)
                        {
                            if (info_group[j].ToString() == "0")
                            {
                                nine_Btn_Text[i, j].text = "";
                            }
                            else
                            {
                                nine_Btn_Text[i, j].text = info_group[j].ToString();
                            }
                        }

                        break;
                }
            }
            else
            {
                // Slots past the end of the library are hidden, so the last page can show fewer
                // cards.
                switch (nowType469)
                {
                    case 0: if (four_Btn[i].gameObject.activeSelf) four_Btn[i].gameObject.SetActive(false); break;
                    case 1: if (six_Btn[i].gameObject.activeSelf) six_Btn[i].gameObject.SetActive(false); break;
                    case 2:
                        if (nine_Btn[i].gameObject.activeSelf) nine_Btn[i].gameObject.SetActive(false); break;

                }
            }
        }
        // Content height is 200 plus one row height per row of filled slots: 3 per row at 325 for
        // 9x9, and 4 per row at 245 otherwise. 18 nine-cards make 6 rows, 200+1950 = 2150; 28
        // four-cards make 7 rows, 1915.
        if (nowType469 == 2)
        {
            AllView.content.sizeDelta = new Vector2(0, 200 + 325 * (page469 / 3 + ((page469 % 3) > 0 ? 1 : 0)));
        }
        else
        {
            AllView.content.sizeDelta = new Vector2(0, 200 + 245 * (page469 / 4 + ((page469 % 4) > 0 ? 1 : 0)));
        }
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("type", clf_Type);
        param.Add("level", 1);
        param.Add("getGameInfo", 1);
        // Requests user info only for the ids on this page. The reply's suoukuLibrary is read by
        // slot index, so it must come back in the order of CheckLibrary.
        param.Add("libraryIds", CheckLibrary);
        // The marks are set only while the grid size they were asked for is still shown.
        int markedType469 = nowType469;
        AnswerService.getSudokuLibraryUserInfo(this, param, (obj) =>
        {
            if ("success" == CommonUtil.getStatus(obj) && nowType469 == markedType469)
            {
                JsonData datas = (JsonData)obj;
                Debuger.Log(CheckLibrary + "-=-=-=--=-=" + datas.ToJson());
                switch (nowType469)
                {
                    case 0:
                        for (int i = 0; i < page469; i++)
                        {
                            // The pen marker is shown when the entry has logId and hidden
                            // otherwise, so reused slots drop marks left over from earlier pages.
                            if (CommonUtil.hasKey(datas["suoukuLibrary"][i], "logId"))
                            {
                                four_Btn[i].Pen.gameObject.SetActive(true);
                            }
                            else
                            {
                                four_Btn[i].Pen.gameObject.SetActive(false);
                            }
                        }
                        break;
                    case 1:
                        for (int i = 0; i < page469; i++)
                        {
                            if (CommonUtil.hasKey(datas["suoukuLibrary"][i], "logId"))
                            {
                                six_Btn[i].Pen.gameObject.SetActive(true);
                            }
                            else
                            {
                                six_Btn[i].Pen.gameObject.SetActive(false);
                            }
                        }
                        break;
                    case 2:
                        for (int i = 0; i < page469; i++)
                        {
                            if (CommonUtil.hasKey(datas["suoukuLibrary"][i], "logId"))
                            {
                                nine_Btn[i].Pen.gameObject.SetActive(true);
                            }
                            else
                            {
                                nine_Btn[i].Pen.gameObject.SetActive(false);
                            }
                        }
                        break;
                }
            }
        });
    }
    /// <summary>
    /// Every toggle change arrives here with its index, and nowType469 follows that index even when
    /// the toggle turns off. Turning on highlights the label, scrolls to the top, loads data
    /// through ChangeAnswer and shows the container. Turning off greys the label and hides the
    /// container.
    /// </summary>
    public void OnToggleClick(int where, bool value)
    {
        ex_nowType469 = nowType469;
        nowType469 = where;
        if (value)
        {
            TopToggle[where].transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#3181f6");
            // 1 is the top of a vertical ScrollRect, so a newly chosen size starts at its first
            // row.
            AllView.verticalNormalizedPosition = 1;
            if (where == 0)
            {
                ChangeAnswer(nowType, 0);
            }
            else if (where == 1)
            {
                ChangeAnswer(nowType, 1);
            }
            else if (where == 2)
            {
                ChangeAnswer(nowType, 2);
            }
            Transform469[where].gameObject.SetActive(true);
        }
        else
        {
            TopToggle[where].transform.GetChild(1).GetComponent<Text>().color = Color_Table.GetColor("#8a9199");
            Transform469[where].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Start runs after Awake, so all three containers begin hidden until a size toggle is turned
    /// on.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < 3; i++)
        {
            Transform469[i].gameObject.SetActive(false);
        }
    }
}
