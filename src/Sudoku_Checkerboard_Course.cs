/*
 * Drives a Sudoku tutorial board. Awake wires up the 81 cells, their outline frames and the tip
 * panel, and Draw is then called with an index into Global_Data.Instance.Step_List. Draw updates
 * the paging controls and passes the step to OfficialStrliststate. That method fills the tip text,
 * starts voice playback and wipes every highlight, tween and line left by the previous step. It
 * then parses the step's showInfo string to color cells, set candidate marks, blink numbers and
 * draw links between candidates; code-2 cells are outlined by Contour, while Update scrolls the
 * outline material every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Soduko.Tool;
using UIFrameWork;
using System.Text.RegularExpressions;//正则表达式


/// <summary>
/// Cells are addressed by ids 0 to 80 as a row-major 9 by 9 grid: id % 9 is the column, and id plus
/// or minus 9 is the cell below or above.
/// </summary>
public class Sudoku_Checkerboard_Course : MonoBehaviour {

	/// <summary>
	/// 黑色半透明背景
	/// </summary>
	public Image Black_Panel;

	/// <summary>
	/// 上层数独棋盘
	/// </summary>
	public Transform Sudoku_Checkerboard_Up;
	public Transform Sudoku_Checkerboard_HeightLine;

	/// <summary>
	/// 下层数独棋盘
	/// </summary>
	public Transform Sudoku_Checkerboard_Down;

	/// <summary>
	/// 放大镜
	/// </summary>
	public Transform Scaleplate;

	/// <summary>
	/// 九宫格数组
	/// </summary>
	public Grid_Tips[] grid_Tips = new Grid_Tips[81];

	/// <summary>
	/// 背景格数组
	/// </summary>
	public Transform[] height_Line = new Transform[81];

    /// <summary>
    /// 画连线
    /// </summary>
    private LineImage lineImage;

    /// <summary>
    /// 存储线条
    /// </summary>
    private List<LineImage> lineImageList = new List<LineImage>();

    /// <summary>
    /// Parent under which each candidate link line cloned for a code-9 entry is created.
    /// </summary>
    private Transform LineAll;

	public Text Tips_Title;
	public ScrollRect TipsView;
	public Text Tips_Tips;
	public Button Tips_ButtonUp;
	public Button Tips_ButtonDown;

	/// <summary>
	/// Zero-based index of the step currently shown; Draw sets it.
	/// </summary>
	public int StepIndex;

	public Transform Tips_Kuang;
	public Image voice_loading;
	public Image voiceAni;
	public Button voice_button;
	public Text Page;

    /// <summary>
    /// Blink tweens started by code-5 entries, kept so the next step can kill them before reusing
    /// the cells.
    /// </summary>
    private List<Tween> Tween_List = new List<Tween>();
	private void Awake()
	{
        
        

		Black_Panel = UnityHelper.Find(transform, "Black_Panel").GetComponent<Image>();
		
		Sudoku_Checkerboard_Up = UnityHelper.Find(transform, "Sudoku_Checkerboard_Up");
		Scaleplate = UnityHelper.Find(transform, "Sudoku_Checkerboard_Up/Scaleplate");
		Sudoku_Checkerboard_Down = UnityHelper.Find(transform, "Sudoku_Checkerboard_Down");

		outlineMaterial = Resources.Load<Material>("Materials/OutLineMaterial");

		// Cell i is the i-th child of Sudoku_Num and frame i is the i-th child of
		// Sudoku_HeightLine, so both hierarchies must keep exactly 81 children in the same order.
		for (int i = 0; i < 81; i++)
		{
            grid_Tips[i] = UnityHelper.Find(transform, "Sudoku_Checkerboard_Up/Sudoku_Num").GetChild(i).GetComponent<Grid_Tips>();
			grid_Tips[i].id = i;
			height_Line[i] = UnityHelper.Find(transform, "Sudoku_Checkerboard_HeightLine/Sudoku_HeightLine").GetChild(i);
		}

		Sudoku_Checkerboard_HeightLine = UnityHelper.Find(transform, "Sudoku_Checkerboard_HeightLine");
		
		Tips_Kuang = UnityHelper.Find(transform, "Tips_Kuang");

		voice_loading = UnityHelper.Find(Tips_Kuang, "voice_loading").GetComponent<Image>();
		// Spins the loading icon endlessly, one full turn every 3 seconds at constant speed.
		voice_loading.transform.DORotate(new Vector3(0.0f, 0.0f, -360.0f), 3.0f, RotateMode.WorldAxisAdd).SetEase(Ease.Linear).SetLoops(-1);

		voiceAni = UnityHelper.Find(Tips_Kuang, "voiceAni").GetComponent<Image>();
		// Both children pulse their alpha back and forth every 0.2 seconds, the second one 0.2
		// seconds behind, giving an alternating speaking animation.
		voiceAni.transform.GetChild(0).GetComponent<Image>().DOFade(1.0f, 0.2f).SetLoops(-1, LoopType.Yoyo);
		voiceAni.transform.GetChild(1).GetComponent<Image>().DOFade(1.0f, 0.2f).SetLoops(-1, LoopType.Yoyo).SetDelay(0.2f);

		voice_button = UnityHelper.Find(Tips_Kuang, "voice_button").GetComponent<Button>();
		// Replays the current tip audio with the player switched to course mode.
		voice_button.onClick.AddListener(delegate () 
		{
			MusicManager.instance.playingType = MusicManager.PlayingType.COURSE;
			MusicManager.instance.rePlayTips();
		});
			
		Tips_ButtonUp = UnityHelper.Find(transform, "Tips_Kuang/Up_Button").GetComponent<Button>();
		Tips_ButtonDown = UnityHelper.Find(transform, "Tips_Kuang/Down_Button").GetComponent<Button>();
        
        lineImage = Resources.Load<LineImage>("Line/Line");
        LineAll = UnityHelper.Find(transform, "LineAll");

        Tips_Title = UnityHelper.Find(transform, "Tips_Kuang/Title").GetComponent<Text>();
		TipsView = UnityHelper.Find(transform, "Tips_Kuang/TipsView").GetComponent<ScrollRect>();
		// The tip body is the first child of the scroll view content; OfficialStrliststate resizes
		// that content to fit it.
		Tips_Tips = TipsView.content.GetChild(0).GetComponent<Text>();
		Page = UnityHelper.Find(transform, "Tips_Kuang/page").GetComponent<Text>();
	}
	
	/// <summary>
	/// When showing the magnifier, all three board layers shrink to 95 percent together so they
	/// stay aligned; hiding it restores full size.
	/// </summary>
	public void ShwoScaleplate(bool show)
	{
		if(show)
		{
			Scaleplate.gameObject.SetActive(true);
			Sudoku_Checkerboard_Up.localScale = new Vector3(0.95f,0.95f,0.95f);
			Sudoku_Checkerboard_HeightLine.localScale = new Vector3(0.95f,0.95f,0.95f);
			Sudoku_Checkerboard_Down.localScale = new Vector3(0.95f,0.95f,0.95f);
		}
		else
		{
			Scaleplate.gameObject.SetActive(false);
			Sudoku_Checkerboard_Up.localScale = Vector3.one;
			Sudoku_Checkerboard_HeightLine.localScale = Vector3.one;
			Sudoku_Checkerboard_Down.localScale = Vector3.one;
		}
	}
	
	/// <summary>
	/// Entry point for showing a step; Index must be a valid position in Step_List or the lookup at
	/// the end throws.
	/// </summary>
	public void Draw(int Index)
	{
		StepIndex = Index;

        // There is no previous page on the first step, so the up button is hidden there.
        if (StepIndex == 0)
		{
			Tips_ButtonUp.gameObject.SetActive(false);
		}
		else
		{
			Tips_ButtonUp.gameObject.SetActive(true);
		}
		// One-based page counter, for example Index 2 of 5 steps shows 3/5.
		Page.text = (Index + 1) + "/" + Global_Data.Instance.Step_List.Count;
		// On the last step the down button reads "完成" (done) instead of "下一页" (next page).
		if(StepIndex == Global_Data.Instance.Step_List.Count -1)
		{
			Tips_ButtonDown.transform.GetChild(0).GetComponent<Text>().text = "完成";
		}
		else
		{
			Tips_ButtonDown.transform.GetChild(0).GetComponent<Text>().text = "下一页";
		}

		OfficialStrliststate(Global_Data.Instance.Step_List[StepIndex]);
	}

	/// <summary>
	/// Renders one step: the title and rich-text remark go into the tip panel, and the board is
	/// reset before the showInfo entries are applied.
	/// </summary>
	public void OfficialStrliststate(Step step)
	{
		Tips_Title.text = step.title;

		Tips_Tips.text = step.remark;

		string spText;

		// Without a separate read text, the spoken text is the remark with every angle-bracket tag
		// stripped, so rich-text markup is not read aloud.
		if(string.IsNullOrEmpty(step.read))
		{
			spText = Regex.Replace(Tips_Tips.text, "<(.[^>]*)>", System.String.Empty);
		}
		else
		{
			spText = step.read;
		}

		// With AI voice off, only a disabled voice button is shown; with it on, the loading
		// spinner shows until playback replaces it.
		if(!Global_Data.Instance.isAiVoice)
		{
			voice_loading.gameObject.SetActive(false);
			voiceAni.gameObject.SetActive(false);
			voice_button.gameObject.SetActive(true);
			voice_button.interactable = false;
		}
		else
		{
			voice_loading.gameObject.SetActive(true);
			voiceAni.gameObject.SetActive(false);
			voice_button.gameObject.SetActive(false);
			voice_button.interactable = true;
		}
		
		// Passes this component along with the spoken text and an MD5 hash of that text.
		MusicManager.instance.PlayTencentVoiceCourse(MD5Helper.CalcMD5(spText), spText, this);

        // Sizes the scroll content to the text's preferred height so long remarks can scroll.
        TipsView.content.sizeDelta = new Vector2(0, Tips_Tips.preferredHeight);

        // Kill(false) stops the blinks where they are, then every cell is cleared and its four
        // outline edges hidden.
        for (int i = 0; i < Tween_List.Count; i++)
        {
            Tween_List[i].Kill(false);
        }
        Tween_List.Clear();
        for (int i = 0; i < 81; i++)
		{
			grid_Tips[i].Clear();
			
			for (int j = 0; j < 4; j++)
			{
				height_Line[i].GetChild(0).GetChild(j).gameObject.SetActive(false);
			}
		}

        // Removes the link lines and LineRenderer outlines from the previous step.
        for (int i = 0; i < lineImageList.Count; i++)
        {
            Destroy(lineImageList[i].gameObject);
        }
        lineImageList.Clear();
        for (int i = 0; i < LR_List.Count; i++)
        {
            Destroy(LR_List[i].gameObject);
        }
        LR_List.Clear();

        // A step with no showInfo just shows a clean board.
        if (string.IsNullOrEmpty(step.showInfo))
		{
			return;
		}
		// showInfo is comma-separated entries of the form cell:code:value[:more], where the cell
		// number is one-based. Every entry needs at least three fields, because the value field is
		// read after the switch.
		string[] showInfo = step.showInfo.Split(',');
		List<int> list = new List<int>();
		for (int i = 0; i < showInfo.Length; i++)
		{
			string[] infoFang = showInfo[i].Split(':');
			int Index = int.Parse(infoFang[0]) - 1;
			string Remark = infoFang[1];
			// Each code changes one aspect of the cell, and later entries for the same cell
			// overwrite earlier ones.
			switch (Remark)
			{
				case "0":
					grid_Tips[Index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
					break;
				case "1":
					grid_Tips[Index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);
					grid_Tips[Index].Num.color = Color.white;
					break;
				case "2":
					list.Add(Index);
					break;
				case "3":
					grid_Tips[Index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_COLOTCHANGE);
					break;
				case "5":
					grid_Tips[Index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
					// Six yoyo loops of a 0.3-second fade play out, in, out, in, out, in, so the
					// number blinks three times and ends visible.
					Tween tween = grid_Tips[Index].Num.DOFade(0f, 0.3f).SetLoops(6, LoopType.Yoyo);
					Tween_List.Add(tween);
					break;
				// Value field is "mask-colors": mask is a bit set of candidate slots 0 to 8, and
				// colors holds one digit per set bit, in slot order, indexing color_houxuianshu.
				case "6":
					string[] text = infoFang[2].Split('-');
                    ushort YXHX = ushort.Parse(text[0]);
					int colorIndex = 0;
					// On a little-endian platform zt[0] holds slots 0 to 7 and bit 0 of zt[1]
					// holds slot 8. For example, mask 5 with colors "10" gives slot 0 color 1 and
					// slot 2 color 0.
					byte[] zt = System.BitConverter.GetBytes(YXHX);
					byte bit = 0x01;
					for (int j = 0; j < 8; j++)
					{
						if ((zt[0] & bit) != 0)
						{
							grid_Tips[Index].Candidate_Num_BG[j].color = Global_Data.Instance.color_houxuianshu[int.Parse(text[1][colorIndex].ToString())];
							// Nonzero colors get white digits; color 0 gets black digits on a
							// write-colored or transparent cell and white ones otherwise, so the
							// digits stay readable.
							if (int.Parse(text[1][colorIndex].ToString()) > 0)
							{
								grid_Tips[Index].Candidate_Num[j].color = Color.white;
							}
							else if (grid_Tips[Index].MyImage.color == Color_Table.GetColor(Color_Table.KEY_WRITE) || grid_Tips[Index].MyImage.color.a <= 0)
							{
								grid_Tips[Index].Candidate_Num[j].color = Color.black;
							}
							else
							{
								grid_Tips[Index].Candidate_Num[j].color = Color.white;
							}
							grid_Tips[Index].CandidateShow[j] = true;
							colorIndex++;
						}
						bit = (byte)(bit * 2);
					}
					if ((zt[1] & 0x01) != 0)
					{
						grid_Tips[Index].Candidate_Num_BG[8].color = Global_Data.Instance.color_houxuianshu[int.Parse(text[1][colorIndex].ToString())];
						if (int.Parse(text[1][colorIndex].ToString()) > 0)
						{
							grid_Tips[Index].Candidate_Num[8].color = Color.white;
						}
						else if (grid_Tips[Index].MyImage.color == Color_Table.GetColor(Color_Table.KEY_WRITE) || grid_Tips[Index].MyImage.color.a <= 0)
						{
							grid_Tips[Index].Candidate_Num[8].color = Color.black;
						}
						else
						{
							grid_Tips[Index].Candidate_Num[8].color = Color.white;
						}
						grid_Tips[Index].CandidateShow[8] = true;
						colorIndex++;
					}
					break;
				case "7":
					grid_Tips[Index].Num.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
					break;
				case "8":
					grid_Tips[Index].MyImage.color = Color_Table.GetColor(Color_Table.KEY_SWITCH_COLOR);
					break;
                case "9":
                    // Adding 1 back gives the raw parsed cell number, so both cells in a code-9
                    // entry index grid_Tips directly. Fields 2 and 3 are candidate slots in the
                    // first and second cell, field 4 is the second cell and field 5 set to 1
                    // clears the line texture.
                    int Index1 = Index + 1;
                    int SJ = int.Parse(infoFang[2]);
                    int jj = int.Parse(infoFang[3]);
                    int Index2 = int.Parse(infoFang[4]);
                    int JC = int.Parse(infoFang[5]) == 1 ? 1 : 0;

                    //画横线
                    LineImage cloneObj = Instantiate(lineImage, LineAll);
                    cloneObj.transform.position = grid_Tips[Index1].Candidate_Num_BG[SJ].transform.position;

                    //转换屏幕中心点到2d UI坐标系下  
                    Vector2 v21, v22;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(CanvasManager.Cavas as RectTransform, grid_Tips[Index1].Candidate_Num_BG[SJ].transform.position, null, out v21);
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(CanvasManager.Cavas as RectTransform, grid_Tips[Index2].Candidate_Num_BG[jj].transform.position, null, out v22);
                    // Length is measured between the canvas-local points, less 20 units.
                    float Distanc = Vector3.Distance(v21, v22) - 20;
                    Vector3 v3 = grid_Tips[Index1].Candidate_Num_BG[SJ].transform.position - grid_Tips[Index2].Candidate_Num_BG[jj].transform.position;
                    // Vector3.Angle only returns 0 to 180, so a vector pointing downward is mapped
                    // to 360 minus the angle to get the full rotation.
                    float angle = Vector3.Angle(v3, Vector3.right);
                    if (Vector3.Dot(Vector3.Normalize(v3), Vector3.up) < 0)
                        angle = 360 - angle;

                    cloneObj.transform.Rotate(0, 0, angle);
                    // Texture repeats once per 20 units of length, truncated; for example, a
                    // length of 185 gives 18.5, truncated to 9.
                    cloneObj.mat.SetTextureScale("_MainTex", new Vector2((float)(int)(Distanc / 200f * 10f), 1));
                    // The child sits at the far end of the line along its local x axis.
                    cloneObj.transform.GetChild(0).localPosition = new Vector3(-Distanc, 0f, 0f);
                    cloneObj.rectTrans.sizeDelta = new Vector2(Distanc, 2f);
                    if (JC == 1)
                    {
                        cloneObj.mat.SetTexture("_MainTex", null);
                    }
                    lineImageList.Add(cloneObj);
                    break;
			}
			// Codes 6 and 9 use the value field for other data, and "0" means no digit, so only
			// the remaining codes write the value as the cell number.
			if (infoFang[2] != "0" && Remark != "6" && Remark != "9")
			{
				grid_Tips[Index].Num.text = infoFang[2];
			}

		}
		// Code-2 cells are outlined together once every entry has been read.
		if (list.Count > 0)
		{
			Contour(list);
		}
	}

	/// <summary>
	/// 计算外轮廓
	/// </summary>
	/// <param name="t">传入索引列表</param>
	void Contour(List<int> t)
	{

		// Sorts the caller's list ascending in place: comparing each i with every j and swapping
		// when t[i] < t[j] leaves the smallest values first.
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
		List<Vector3> v3 = new List<Vector3>();
		for (int i = 0; i < t.Count; i++)
		{
			v3.Add(new Vector2(height_Line[t[i]].transform.position.x, height_Line[t[i]].transform.position.y));
			// Each frame's children 0 to 3 are its left, top, right and bottom edges, and an edge
			// shows where the neighbour on that side is not selected. Column 0 always shows its
			// left edge and column 8 its right, because id minus 1 or plus 1 there belongs to
			// another row.
			if (t.IndexOf((t[i] - 1)) == -1)
			{
				height_Line[t[i]].GetChild(0).GetChild(0).gameObject.SetActive(true);
			}
			else if (t[i] % 9 == 0)
			{
				height_Line[t[i]].GetChild(0).GetChild(0).gameObject.SetActive(true);
			}

			if (t.IndexOf((t[i] - 9)) == -1)
			{
				height_Line[t[i]].transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
			}

			if (t.IndexOf((t[i] + 1)) == -1)
			{
				height_Line[t[i]].transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
			}
			else if (t[i] % 9 == 8)
			{
				height_Line[t[i]].transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
			}

			if (t.IndexOf((t[i] + 9)) == -1)
			{
				height_Line[t[i]].transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
			}
		}
    }

    /// <summary>
    /// Builds one LineRenderer outline per group of connected cells, each added to LR_List so the
    /// next step destroys it.
    /// </summary>
    void NewContour(List<int> t)
    {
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
        List<List<int>> zt = new List<List<int>>();//算出来的线
        // getLine removes a whole group from t on each pass, so the loop ends when every cell is
        // grouped.
        while(t.Count > 0)
        {
            List<int> clzt = new List<int>();
            getLine(ref t, ref clzt, t[0]);
            zt.Add(clzt);
        }
        Debuger.Log("you " + zt.Count);
        // Each Linekey records which of a cell's four edges lie on its group's border, using the
        // same neighbour rules as Contour.
        List<Linekey> lk = new List<Linekey>();//存储连线信息
        for (int i = 0; i < zt.Count; i++)
        {
            for (int j = 0; j < zt[i].Count; j++)
            {
                Linekey clLK = new Linekey();
                clLK.id = zt[i][j];
                if (zt[i].IndexOf((zt[i][j] - 1)) == -1)
                {
                    clLK.L = true;
                }
                else if (zt[i][j] % 9 == 0)
                {
                    clLK.L = true;
                }
                if (zt[i].IndexOf((zt[i][j] - 9)) == -1)
                {
                    clLK.T = true;
                }
                if (zt[i].IndexOf((zt[i][j] + 1)) == -1)
                {
                    clLK.R = true;
                }
                else if (zt[i][j] % 9 == 8)
                {
                    clLK.R = true;
                }
                if (zt[i].IndexOf((zt[i][j] + 9)) == -1)
                {
                    clLK.D = true;
                }
                lk.Add(clLK);
            }
            List<Vector3> v3 = new List<Vector3>();
            DrawLine(ref v3, ref lk, lk[0]);
            // Lines are 0.09 wide and use the outline material that Update scrolls.
            LineRenderer LR = new GameObject().AddComponent<LineRenderer>();
            LR.positionCount = v3.Count;
            LR.startWidth = 0.09f;
            LR.endWidth = LR.startWidth;
            LR.SetPositions(v3.ToArray());
            LR.material = outlineMaterial;
            LR_List.Add(LR);
        }
    }

    /// <summary>
    /// Walks a border as corner points: top from corner 0 to 1, then right from 1 to 2, bottom from
    /// 2 to 3 and left from 3 to 0. After each edge it follows the same edge on the next cell
    /// (id+1, id+9, id-1, id-9), and the F flags stop any edge being added twice.
    /// </summary>
    void DrawLine(ref List<Vector3> vList, ref List<Linekey> lkList, Linekey LK)
    {
        // Child 1 of the frame must hold the four corner markers in that order.
        Transform tf = height_Line[LK.id].transform.GetChild(1);
        if (LK.T && !LK.TF)
        {
            Debuger.Log("T--" + LK.id);
            LK.TF = true;
            vList.Add(new Vector3(tf.GetChild(0).position.x, tf.GetChild(0).position.y, 0));
            vList.Add(new Vector3(tf.GetChild(1).position.x, tf.GetChild(1).position.y, 0));
            // Linekey is a class, so flags set through the found entry persist in lkList.
            int index = lkList.FindIndex((Linekey a) => { return a.id == (LK.id + 1); });
            if (index != -1 && lkList[index].T && !lkList[index].TF)
            {
                Debuger.Log("111" + lkList[index].id);
                DrawLine(ref vList,ref lkList, lkList[index]);
            }
        }

        if (LK.R && !LK.RF)
        {
            Debuger.Log("R--" + LK.id);
            LK.RF = true;
            vList.Add(new Vector3(tf.GetChild(1).position.x, tf.GetChild(1).position.y, 0));
            vList.Add(new Vector3(tf.GetChild(2).position.x, tf.GetChild(2).position.y, 0));
            int index = lkList.FindIndex((Linekey a) => { return a.id == (LK.id + 9); });
            if (index != -1 && lkList[index].R && !lkList[index].RF)
            {
                Debuger.Log("222" + lkList[index].id);
                DrawLine(ref vList, ref lkList, lkList[index]);
            }
        }

        if (LK.D && !LK.DF)
        {
            Debuger.Log("D--" + LK.id);
            LK.DF = true;
            vList.Add(new Vector3(tf.GetChild(2).position.x, tf.GetChild(2).position.y, 0));
            vList.Add(new Vector3(tf.GetChild(3).position.x, tf.GetChild(3).position.y, 0));
            int index = lkList.FindIndex((Linekey a) => { return a.id == (LK.id - 1); });
            if (index != -1 && lkList[index].D && !lkList[index].DF)
            {
                Debuger.Log("333" + lkList[index].id);
                DrawLine(ref vList, ref lkList, lkList[index]);
            }
        }

        if (LK.L && !LK.LF)
        {
            Debuger.Log("L--" + LK.id);
            LK.LF = true;
            vList.Add(new Vector3(tf.GetChild(3).position.x, tf.GetChild(3).position.y, 0));
            vList.Add(new Vector3(tf.GetChild(0).position.x, tf.GetChild(0).position.y, 0));
            int index = lkList.FindIndex((Linekey a) => { return a.id == (LK.id - 9); });
            if (index != -1 && lkList[index].L && !lkList[index].LF)
            {
                Debuger.Log("444" + lkList[index].id);
                DrawLine(ref vList, ref lkList, lkList[index]);
            }
        }
        // Marks this cell as visited after all four of its edges have been checked.
        LK.isDraw = true;
    }

    /// <summary>
    /// Depth-first flood fill: it moves where from t into cl, then recurses into any remaining cell
    /// whose id differs by 1 or 9.
    /// </summary>
    void getLine(ref List<int> t, ref List<int> cl, int where)
    {
        if (cl.IndexOf(where) == -1)
        {
            cl.Add(where);
            t.Remove(where);
        }
        // Each neighbour is checked again after earlier recursion, since t has changed in the
        // meantime.
        if (t.IndexOf(where - 1) != -1)
        {
            getLine(ref t,ref cl,t[t.IndexOf(where - 1)]);
        }
        if (t.IndexOf(where - 9) != -1)
        {
            getLine(ref t, ref cl, t[t.IndexOf(where - 9)]);
        }
        if (t.IndexOf(where + 1) != -1)
        {
            getLine(ref t, ref cl, t[t.IndexOf(where + 1)]);
        }
        if (t.IndexOf(where + 9) != -1)
        {
            getLine(ref t, ref cl, t[t.IndexOf(where + 9)]);
        }
    }

    /// <summary>
    /// LineRenderers built by NewContour; OfficialStrliststate destroys them on every step change.
    /// </summary>
    public List<LineRenderer> LR_List = new List<LineRenderer>();


    /// <summary>
    /// Loaded in Awake; Update needs it every frame.
    /// </summary>
    private Material outlineMaterial;

	/// <summary>
	/// Using Time.time as the x offset makes the outline texture scroll steadily along the lines.
	/// </summary>
	void Update()
	{
		// 每帧修改UV坐标的偏移
		outlineMaterial.SetTextureOffset("_MainTex", new Vector2(Time.time, 0f));
	}
}
/// <summary>
/// Border state of one cell in NewContour: T, R, D and L mark edges on the group border, and each F
/// flag marks that edge as already emitted by DrawLine.
/// </summary>
public class Linekey
{
    public int id;
    public bool T;
    public bool TF;
    public bool R;
    public bool RF;
    public bool D;
    public bool DF;
    public bool L;
    public bool LF;
    public bool isDraw;
}
