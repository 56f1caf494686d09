/*
 * Shows play statistics and paged game logs for six levels, one level per PageView page. Swiping
 * sets curIndex (0–5), which fetches that level's totals into per-page texts and fills one shared
 * scroll list with log rows. Each level's paging state lives in results under key curIndex+1,
 * holding data, currentPage, totalPage and loadingText. hasGets records levels whose first page
 * was already requested, so returning to a level rebuilds its rows from the cached logs. Start
 * sets things up once, guarded by flag; OnEnable reloads on later activations and OnDisable clears
 * all state. Tapping a row opens its replay, for VIP users only.
 */
using System.Collections.Generic;
using LitJson;
using UIFrameWork;
using UnityEngine;
using Soduko.Component;
using Soduko.Service;
using Soduko.Tool;
using Soduko.Controller;
using Soduko.Enum;
using UnityEngine.UI;
using System;

public class StatisticsUI : BaseUI {

	public PageView pageView;

	public ScrollRectRef scrollView;

    /// <summary>
    /// Each array holds one text per level page, indexed like curIndex and filled by initToggle.
    /// </summary>
    private Text[] AchieveNumText = new Text[6];
    private Text[] ErrorDetectionNumText = new Text[6];
    private Text[] HintUseNumText = new Text[6];
    private Text[] BestLapText = new Text[6];
    private Text[] AverageScoresText = new Text[6];




    /// <summary>
    /// Zero-based page index. The results keys start at 1, hence curIndex+1 at every lookup.
    /// </summary>
    private int curIndex;
	public LoadingText loadingText;
	/// <summary>
	/// Set by the scroll callback; while true, getGameLogByTypeLevel fetches even for a level it
	/// has cached. A response for the current level clears it.
	/// </summary>
	public bool isDrag;
	/// <summary>
	/// Levels whose first log page has been requested; a stale response removes its level so the
	/// request can run again.
	/// </summary>
	private List<int> hasGets = new List<int> ();
	private Dictionary<int, Dictionary<string, object>> results = new Dictionary<int, Dictionary<string, object>> ();
	private List<Record> records = new List<Record> ();
	public Text noData;
	public Transform recordLayout;
    void Start () {
		// Rows are 100 units tall, so page size is how many fit in the layout. Example: a height
		// of 650.7 casts to 650, giving 6 rows per request. The cast binds before the division.
		float count = recordLayout.GetComponent<RectTransform> ().rect.height;
		showCount = (int)count / 100;

		scrollView.callback1 = delegate(bool state) {
			isDrag = true;
		};

		// Reaching the list end loads the next page. Example: currentPage 2 of 3 becomes 3 and is
		// fetched; at page 3 of 3 only the bottom text is set. totalPage 0 means nothing is loaded
		// yet, so nothing happens.
		scrollView.callback2 = delegate() {

			Dictionary<string,object> dictResult = results[curIndex+1];
			int currentPage= (int)dictResult["currentPage"];
			int totalPage = (int)dictResult["totalPage"];

			if (totalPage > 0) {
				if (currentPage >= totalPage) {
					dictResult["loadingText"] = "已经到底了";
				} else {
					currentPage++;
					dictResult["currentPage"] = currentPage;
					results[curIndex+1] = dictResult;
					getGameLogByTypeLevel();
				}
			}
		};

		scrollView.beginDrag = delegate() {

			// Each drag start creates a new loading label. It is placed in the list only when the
			// level has loading text, and endDrag destroys it either way.
			loadingText = Instantiate (ResourcesMgr.Get_Prefab ("RecordPrefabs/LoadingText")).AddComponent<LoadingText> ();
			if (loadingText != null) {
				Dictionary<string,object> dictResult = results[curIndex+1];
				if(dictResult != null&&dictResult["loadingText"]!=null&&!string.IsNullOrEmpty(dictResult["loadingText"].ToString())){
					loadingText.text.text = dictResult["loadingText"].ToString();
					loadingText.transform.parent = scrollView.content;
					loadingText.transform.localScale = Vector3.one;
				}
			}
		};

		scrollView.endDrag = delegate() {
			if (loadingText != null) {
				Destroy(loadingText.gameObject);
			}
		};
		// A forward swipe clears the rows, then reloads both totals and logs for the new page.
		pageView.callbackNextDrag = delegate (int index) {
			// A drag that ends on the same page is ignored, which avoids duplicate rows and
			// requests.
			if(curIndex != index){
				refreshRecord();
				curIndex = index;
				getGameStatisticsByTypeLevel(index);
			}
		};
		
		// A backward swipe reloads only the log list; the totals texts of that page keep what they
		// last showed.
		pageView.callbackPrevDrag = delegate (int index) {
			if(curIndex != index){
				refreshRecord();
				curIndex = index;
				getGameLogByTypeLevel();
			}
		};

		initToggle();
		

		// First activation is handled here. Unity runs OnEnable before Start, when flag is still
		// false, so later activations go through OnEnable instead.
		if (!flag) {
			flag = true;
			intResult();
			if (pageView != null) {
				pageView.pageTo (0);
			}
			getGameStatisticsByTypeLevel(0);
		}
	}
	/// <summary>
	/// Seeds paging state for the six levels under keys 1–6. Dictionary.Add throws on a key that is
	/// already there, so results must be empty first; destroy() clears it on disable.
	/// </summary>
	void intResult(){
		for (int i = 0; i< 6; i++) {
			Dictionary<string,object> dictResult = new Dictionary<string,object>();
			dictResult.Add("data",new List<JsonData>());
			dictResult.Add("currentPage",1);
			dictResult.Add("totalPage",0);
			dictResult.Add("loadingText","");
			results.Add(i+1,dictResult);
		}
	}
    public new void Awake()
    {
		currentUIType.type = UIFormType.Normal;
		currentUIType.mode = UIFormShowMode.Normal;
		currentUIType.lucenyType = UIFormLucenyType.Lucency;

		// PageView is added at runtime, not taken from the prefab.
		pageView = UnityHelper.Find(gameObject.transform,"StatisticsLayout/LevelMessage/pageView").gameObject.AddComponent<PageView>();
        scrollView = UnityHelper.Find(gameObject.transform, "StatisticsLayout/RecordLayout/ResultLayout/ScrollView").GetComponent<ScrollRectRef>();
        noData = UnityHelper.Find(gameObject.transform, "StatisticsLayout/RecordLayout/ResultLayout/NoData").GetComponent<Text>();
        recordLayout = UnityHelper.Find(gameObject.transform, "StatisticsLayout/RecordLayout").GetComponent<Transform>();

        RigisterBtnOnClick("RetBtn", go =>
        {
			CloseUI();
		});

    }

    private void Update()
    {
        // The Android back key closes the screen, like RetBtn.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            CloseUI();
        }
    }

	void initToggle(){
		for (int i = 0; i <6; i++) {

			// Each page child must keep this fixed hierarchy: the finish count under child 1/1,
			// the checks and hints at children 2 and 3, and the best and average times under
			// children 4 and 5.
			AchieveNumText[i] = pageView.rect.content.GetChild(i).GetChild(1).GetChild(1).GetComponent<Text>();
			ErrorDetectionNumText[i] = pageView.rect.content.GetChild(i).GetChild(2).GetComponent<Text>();
			HintUseNumText[i] = pageView.rect.content.GetChild(i).GetChild(3).GetComponent<Text>();
			BestLapText[i] = pageView.rect.content.GetChild(i).GetChild(4).GetChild(0).GetComponent<Text>();
			AverageScoresText[i] = pageView.rect.content.GetChild(i).GetChild(5).GetChild(0).GetComponent<Text>();

		}
	}

	void getGameStatisticsByTypeLevel(int index){
		// The log fetch reads curIndex before it is set here. Every caller has already set
		// curIndex to index, or leaves it at 0 on first start.
		getGameLogByTypeLevel ();
		curIndex =index;

		BaseController<GameController>.Instance.getGameStatisticsByTypeLevel (this, index, delegate(JsonData data) {

			if(data !=null){

				// A level with no statistics block shows zero counts and placeholder times.
				if(!CommonUtil.hasKey(data,"statistics")){
					AchieveNumText[index].text = "0";
					ErrorDetectionNumText[index].text = "0";
					HintUseNumText[index].text = "0";
					BestLapText[index].text = " --:--";
					AverageScoresText[index].text = " --:--";
					return;
				}
				JsonData statistics = data["statistics"];
				if(CommonUtil.hasKey(statistics,"finishNum")){
					AchieveNumText[index].text = statistics["finishNum"].ToString();
				}
				if(CommonUtil.hasKey(statistics,"checkNum")){
					ErrorDetectionNumText[index].text = statistics["checkNum"].ToString();
				}
				if(CommonUtil.hasKey(statistics,"remindNum")){
					HintUseNumText[index].text = statistics["remindNum"].ToString();
				}
				if(CommonUtil.hasKey(statistics,"fastestTime")){
					int scoreTime = int.Parse(statistics["fastestTime"].ToString());
					// fastestTime is in seconds and shown as mm:ss, for example 125 → "02:05".
					BestLapText[index].text = (scoreTime/60).ToString().PadLeft(2,'0')+":"+(scoreTime%60).ToString().PadLeft(2,'0');
				}
				if(CommonUtil.hasKey(statistics,"allTime")){
					int scoreTime = int.Parse(statistics["allTime"].ToString());
					// The average divides by the finish count just written to AchieveNumText. If
					// finishNum was absent, the text from earlier is used instead. Example:
					// allTime 600 with 4 finishes gives 150 → "02:30"; an average below 1 shows
					// "00:01".
					int finishNum = int.Parse(AchieveNumText[index].text);
					if(finishNum<=0){
						AverageScoresText[index].text = " --:--";
						return;
					}
					scoreTime = scoreTime/finishNum;

					if(scoreTime<=0){
						scoreTime =1;
					}

					AverageScoresText[index].text = (scoreTime/60).ToString().PadLeft(2,'0')+":"+(scoreTime%60).ToString().PadLeft(2,'0');
				}
			}
		});
	}


	/// <summary>
	/// Starts at 10 until Start works out the page size from the layout height.
	/// </summary>
	int showCount =10;
	void getGameLogByTypeLevel(){

		Dictionary<string,object> dictResult = results[curIndex+1];
		int currentPage= (int)dictResult["currentPage"];
		// Fetches when the level's first page has not been requested yet, or after a drag.
		// Otherwise it rebuilds rows from the cached logs.
		if ((currentPage == 1 && !hasGets.Contains(curIndex))||isDrag) {
			hasGets.Add(curIndex);
			// Captured so the reply can tell whether the user has swiped to another level while it
			// was pending.
			int level = curIndex;
			
			BaseController<AchieveController>.Instance.getGameLogByTypeLevel(this, curIndex, currentPage, showCount, delegate(JsonData obj) {
				// For a stale reply the bookkeeping is undone. The level's first-page mark is
				// removed, or the page increment is rolled back, so the same request can be made
				// again later.
				if (level != curIndex) {
					if (currentPage == 1) {
						hasGets.Remove(level);
					} else {
						dictResult["currentPage"] = currentPage - 1;
					}
					return;
				}
				isDrag = false;
				if (currentPage == 1){
					// An empty first page shows the no-data text and clears any rows.
					if(obj == null||!CommonUtil.hasKey(obj,"logs")||obj["logs"].Count<=0){
						dictResult["loadingText"] = "";
						noData.gameObject.SetActive(true);
						refreshRecord();
						return;
					}
				}
				noData.gameObject.SetActive(false);
				if (obj != null) {
					int totalPage = 0;
					if(CommonUtil.hasKey(obj,"totalPage")){
						totalPage =  (int)obj["totalPage"];
					}
					
					if(CommonUtil.hasKey(obj,"logs")){
						// New rows are appended without clearing earlier ones, so pages pile up in
						// the list and setRect keeps the numbering going.
						int _c= (int)obj["logs"].Count;
						if(_c>0){
							dictResult["totalPage"] = totalPage;
							List<JsonData> recordList = (List<JsonData>)dictResult["data"];

							int totalResult = 0;
							foreach(JsonData item in obj["logs"])
							{
								Record rec = Instantiate (ResourcesMgr.Get_Prefab ("RecordPrefabs/Record")).AddComponent<Record> ();
								
								if (null != rec) {
									recordList.Add(item);
									totalResult++;
									setRect(rec,totalResult,currentPage,item);
								}
							}
							// Several pages show the load-more text, and a full last page shows
							// the bottom text. Example: page 3 of 3 with 10 logs and showCount 10
							// gives the bottom text. A short last page keeps load-more until the
							// next scroll end sets the bottom text.
							if((currentPage!=1||totalPage>1)){
								dictResult["loadingText"] = "加载更多";
							}
							if(currentPage==totalPage&&_c>=showCount){
								dictResult["loadingText"] = "已经到底了";
							}

							dictResult["data"] = recordList;
							results[curIndex+1] = dictResult;
						}
					}else{
						refreshRecord();
					}
				}
			});
		}else{

			// The cache path rebuilds every stored log for the level, numbering rows from 1.
			refreshRecord();

			List<JsonData> recordList = (List<JsonData>)dictResult["data"];
			int totalResult = 0;
			if(recordList.Count>0){
				noData.gameObject.SetActive(false);
				foreach(JsonData item in recordList)
				{
					Record rec = Instantiate (ResourcesMgr.Get_Prefab ("RecordPrefabs/Record")).AddComponent<Record> ();
					
					if (null != rec) {
						totalResult++;
						toRecord(rec,totalResult,item);
					}
				}
			}else{
				noData.gameObject.SetActive(true);
				refreshRecord();
			}
		}
		// 0 is the bottom of a vertical ScrollRect.
		scrollView.verticalNormalizedPosition = 0f;
	}

	
	/// <summary>
	/// Resets the current level's paging to its initial values, then reloads its log list.
	/// </summary>
	void refreshRecordList(){
		Dictionary<string,object> dictResult = results[curIndex+1];
		dictResult["data"] = new List<JsonData> ();
		dictResult["currentPage"] = 1;
		dictResult["totalPage"] = 0;
		dictResult["loadingText"] = "";

		getGameLogByTypeLevel();
		
	}

	void setRect(Record rec,int totalResult,int currentPage,JsonData data){
		// Turns a position within a page into a row number across all pages. Example: the 3rd row
		// of page 2 with showCount 10 is 13.
		int number = totalResult + showCount * (currentPage - 1);
		toRecord (rec, number, data);
	}

	void toRecord(Record rec,int number,JsonData data){


		if (rec.number != null) {
			// Pads numbers 1–9 to two digits, for example 7 → "07".
			if (number > 0 && number < 10) {
				rec.number.text = "0" + number;
			} else {
				rec.number.text = "" + number;
			}
		}

		if (CommonUtil.hasKey (data, "logId")) {
			rec.logId = data ["logId"].ToString();
		}

		if (CommonUtil.hasKey (data, "libraryId")) {
			rec.libraryId = data ["libraryId"].ToString();
		}
		
		if (CommonUtil.hasKey (data, "time")&&rec.useTime!=null) {
			rec.useTime.text = CommonUtil.toTimeMS (long.Parse(data ["time"].ToString()));
		}
		
		if (CommonUtil.hasKey (data, "createDate")&&rec.createTime!=null) {
			rec.createTime.text = CommonUtil.dataFormat(CommonUtil.convertLongDateTime(long.Parse(data ["createDate"].ToString())),"yyyy/MM/dd HH:mm");
		}
		// The remark marker shows when hadRemark equals the string value of ResultType.SUCCESS.
		if (CommonUtil.hasKey (data, "hadRemark") && StringEnum.GetStringValue (ResultType.SUCCESS)==data ["hadRemark"].ToString()) {
			rec.note.gameObject.SetActive(true);
		}
		
		rec.transform.parent = scrollView.content;
		rec.transform.localScale = Vector3.one;
		float pm =scrollView.verticalNormalizedPosition;
		// The list height becomes 100 per row plus 20, based on this row's number, so the last row
		// added sets the final height.
		scrollView.content.sizeDelta = new Vector2 (0, 100 * number+20);

		records.Add (rec);
		// Users who are not VIPs cannot open a replay. They get a tip when isNoPay is set, or else
		// NoMoneyUI with NOMONEY_OR_NOVIP 1.
		rec.callback = delegate(string libraryId,string logId){
			
			if(!Global_Data.Instance.getUserisVIP()){
				if(Global_Data.Instance.isNoPay){
					UIManager.instance.ShowTips("该功能为会员特权",0,0,0);
				}else{ 
					UIManager.instance.ShowUI("NoMoneyUI");
					EventCenter.Broadcast(eEventType.NOMONEY_OR_NOVIP,1);
                }
                return;
			}
			GoToRePlay (libraryId, logId);
		};

	}

	/// <summary>
	/// Makes two requests in a row: the puzzle by libraryId with isRandom 0, then its replay by
	/// logId. AnalyseUI opens only when the replay holds replayInfo. An empty logID ends things
	/// after the first request.
	/// </summary>
	void GoToRePlay(string libraryId,string logID){
		
		Debuger.Log ("题目ID" + libraryId);

		Dictionary<string,object> dict = new Dictionary<string,object>();
		dict.Add ("isRandom", 0);
		dict.Add ("libraryId", libraryId);
		AnswerService.getGame (this, dict, delegate(object library_obj) {

			if ("success" == CommonUtil.getStatus(library_obj)) {

				JsonData library_data = (JsonData)library_obj;
				Debuger.Log ("查看" + logID);
				if(!string.IsNullOrEmpty(logID)){
					Dictionary<string,object> dict1 = new Dictionary<string,object>();
					dict1.Add("logId", logID);
					AnswerService.getGameReplayByLogId(this, dict1,
					delegate(object analyse_obj) {
						if ("success" == CommonUtil.getStatus(analyse_obj)) {
							JsonData analyse_data = (JsonData)analyse_obj;

							if(CommonUtil.hasKey(analyse_data["replay"],"replayInfo")){
								Debuger.Log("复盘数据"+analyse_data["replay"]["replayInfo"].ToJson());
								UIManager.instance.ShowUI ("AnalyseUI", null);
								EventCenter.Broadcast (eEventType.SEND_ANALYSE_DATA, library_data, analyse_data);
							}else{
								UIManager.instance.ShowTips("没有复盘数据",0,0,0);
                            
                            }
						} else {
							UIManager.instance.ShowTips("获取失败",0,0,0);
                        }
					});
				}						
			} else {
				UIManager.instance.ShowTips ("获取失败",0,0,0);
            }   

		});
	}

	/// <summary>
	/// Destroys every row object tracked in records and forgets them.
	/// </summary>
	void refreshRecord(){

		foreach (Record item in records) {
			Destroy(item.gameObject);
		}
		records.Clear();
	}

	public bool flag = false;
	/// <summary>
	/// On later activations the paging state is reseeded, because OnDisable cleared it. Totals are
	/// then refetched for the remembered page and the view is moved to that page.
	/// </summary>
	void OnEnable(){
		if(flag){
			intResult();
			getGameStatisticsByTypeLevel(curIndex);
			if (pageView != null) {
				pageView.pagemustTo (curIndex);
			}
		}
	}
	
	/// <summary>
	/// Resets the page view and clears hasGets, the rows and results. curIndex survives, so the
	/// screen reopens on the same level.
	/// </summary>
	void OnDisable(){
		pageView.initialize();
		destroy();
	}

	void destroy(){
		hasGets.Clear();
		refreshRecord ();
		results.Clear ();
	}

	void OnDestroy(){
	}

}
