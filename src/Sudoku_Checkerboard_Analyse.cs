/*
 * Holds the analysis board's cells for three layouts (4×4, 6×6 and 9×9) and recolours them when a
 * cell is selected. Awake attaches a Grid_Button to each cell object and builds the cage and
 * inequality helpers from each 9×9 cell's children. InitCheckerboard sets NowAnswerType and
 * Answer, which the selection code reads. A selection arrives through the GIRD_BUTTON event, or as
 * a direct call with −1 to clear it. It tints the chosen cell, its row, column and box, and cells
 * sharing its digit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class Sudoku_Checkerboard_Analyse : MonoBehaviour
{
	/// <summary>
	/// Board type of the loaded puzzle; every method uses it to pick the cell array.
	/// </summary>
	AnswerType NowAnswerType;
	/// <summary>
	/// Cells of the 9×9 board at index row × 9 + column; they also carry the cage and sign
	/// children.
	/// </summary>
	public Grid_Button[] grid_Button = new Grid_Button[81];
	/// <summary>
	/// Cage edges and label for each 9×9 cell, filled in Awake.
	/// </summary>
	public Grid_Killer_Button[] grid_Button_kill = new Grid_Killer_Button[81];
	/// <summary>
	/// Inequality signs for each 9×9 cell, filled in Awake.
	/// </summary>
	public Grid_Greaterthan_Button[] grid_Button_Greaterthan = new Grid_Greaterthan_Button[81];
	public List<Grid_Greaterthan_Button> FuHaoList = new List<Grid_Greaterthan_Button>();//存储所有有不等式符号的格子
	Transform DiagonalLine;
	public Grid_Button[] four_grid_Button = new Grid_Button[16];//存储四宫格特殊键盘输入的数据
	public Grid_Button[] six_grid_Button = new Grid_Button[36];//存储六宫格特殊键盘输入的数据
	public Transform Sudoku_Checkerboard_Up, Sudoku_Checkerboard_Down, Sudoku_Checkerboard_Six;

	public int now_Select = -1;   //当前选中
	/// <summary>
	/// Row (A) and column (B) of the selected cell, set by onTouchGridButton.
	/// </summary>
	public int Last_green_A;     //存储上次点击位置
	public int Last_green_B;     //存储上次点击位置

	float great_color = 0.91f;         //标记颜色：奇偶 数独

	/// <summary>
	/// Top row (xStart) and left column (yStart) of the selected cell's box.
	/// </summary>
	public int xStart;
	public int yStart;
	public int StepIndex;

	/// <summary>
	/// Finds the three board containers and the diagonal overlay by path. One 81-pass loop then
	/// adds a Grid_Button to the first 16 children of the 4×4 board, the first 36 of the 6×6 board
	/// and all 81 of the 9×9 board, using each index as id. The child order of each container
	/// therefore fixes the row-major index.
	/// </summary>
	void Awake()
	{
		DiagonalLine = UIFrameWork.UnityHelper.Find(transform, "DiagonalLine");
		Sudoku_Checkerboard_Up = UIFrameWork.UnityHelper.Find(transform, "Sudoku_Checkerboard_Up");
		Sudoku_Checkerboard_Down = UIFrameWork.UnityHelper.Find(transform, "Sudoku_Checkerboard_Down");
		Sudoku_Checkerboard_Six = UIFrameWork.UnityHelper.Find(transform, "Sudoku_Checkerboard_Six");
		for (int i = 0; i < 81; i++)
		{
			//添加监听点击
			if (i < 16)
			{
				four_grid_Button[i] = UIFrameWork.UnityHelper.Find(transform, "Sudoku_Checkerboard_Down/Sudoku_Num").GetChild(i).gameObject.AddComponent<Grid_Button>();
				four_grid_Button[i].id = i;
			}
			if (i < 36)
			{
				six_grid_Button[i] = UIFrameWork.UnityHelper.Find(transform, "Sudoku_Checkerboard_Six/Sudoku_Num").GetChild(i).gameObject.AddComponent<Grid_Button>();
				six_grid_Button[i].id = i;
				six_grid_Button[i].name = i.ToString();
			}
			grid_Button[i] = UIFrameWork.UnityHelper.Find(transform, "Sudoku_Checkerboard_Up/Sudoku_Num").GetChild(i).gameObject.AddComponent<Grid_Button>();
			grid_Button[i].id = i;
			//添加注册大于小于按钮组件
			grid_Button_Greaterthan[i] = new Grid_Greaterthan_Button();
            for (int j = 0; j < 4; j++)
            {
				// In each 9×9 cell, child 2 holds the four sign Texts, child 3 the four cage-edge
				// Images, and child 4 the cage label. The helper objects are made with new and
				// only hold these references.
				grid_Button_Greaterthan[i].Greaterthan[j] = grid_Button[i].transform.GetChild(2).GetChild(j).GetComponent<Text>();
            }
			grid_Button_Greaterthan[i].id = i;
			//添加注册围栏按钮组件
			grid_Button_kill[i] = new Grid_Killer_Button();
			for (int x = 0; x < 4; x++)
			{
				grid_Button_kill[i].Line[x] = grid_Button[i].transform.GetChild(3).GetChild(x).GetComponent<Image>();
				// Each edge's material is stored next to its Image.
				grid_Button_kill[i].LineM[x] = grid_Button_kill[i].Line[x].material;
			}
			//添加围栏数字
			grid_Button_kill[i].LeftNumObj = grid_Button[i].transform.GetChild(4).GetComponent<Image>();
			grid_Button_kill[i].LeftNum = grid_Button_kill[i].LeftNumObj.transform.GetChild(0).GetComponent<Text>();
		}
	}
	void OnEnable()
	{
		// The listener is added while enabled and removed on disable, so a hidden board ignores
		// cell taps and re-enabling doesn't register it twice.
		EventCenter.AddListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);  //监听格子点击
	}
	void OnDisable()
	{
		EventCenter.RemoveListener<int>(eEventType.GIRD_BUTTON, onTouchGridButton);  //移除格子点击监听
	}
	/// <summary>
	/// 点击回调修改颜色
	/// </summary>
	public void onTouchGridButton(int wharButton)
	{
		// Every cell is reset to DEFAULT first: locked 4×4 and 6×6 cells are multiplied by 0.5
		// grey, and even digits on parity boards by great_color. −1 stops after this reset.
		// Otherwise the box, row and column are tinted, then matching digits, then the selected
		// cell, and later steps override earlier ones.
		now_Select = wharButton;
		if (NowAnswerType == AnswerType.SPECIAL_FOUR)
		{
			for (int i = 0; i < 16; i++)
			{
				four_grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.DEFAULT) * (four_grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
				// Font size is reset on every call for the small boards.
				four_grid_Button[i].Num.fontSize = 180;
			}
			if (now_Select == -1)
			{
				return;
			}
			// For example, cell 13 on the 4×4 board is row 3, column 1, so its box starts at row
			// 2, column 0.
			Last_green_A = wharButton / 4;
			Last_green_B = wharButton % 4;

			xStart = (Last_green_A / 2) * 2;   //X起始坐标
			yStart = (Last_green_B / 2) * 2;   //Y起始坐标

			for (int i = xStart; i < xStart + 2; i++)
			{
				for (int j = yStart; j < yStart + 2; j++)
				{
					if (i != Last_green_A || j != Last_green_B)
					{
						four_grid_Button[i * 4 + j].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (four_grid_Button[i * 4 + j].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
					}
				}
			}
			for (int i = 0; i < 4; i++)
			{
				four_grid_Button[Last_green_A * 4 + i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (four_grid_Button[Last_green_A * 4 + i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
				four_grid_Button[i * 4 + Last_green_B].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (four_grid_Button[i * 4 + Last_green_B].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
			}
			for (int i = 0; i < 16; i++)
			{
				// Only non-empty matching digits count, so an empty selection highlights no
				// matches. A match gets PITCH_ALIKE unless flagged as an error. It becomes
				// PITCH_ERROR when it shares the selected cell's box, row or column.
				if (i != wharButton && four_grid_Button[i].Num.text != "" && four_grid_Button[i].Num.text == four_grid_Button[wharButton].Num.text)
				{
					if (!four_grid_Button[i].isError)
					{
						four_grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ALIKE) * (four_grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
					}
					if (i / 4 / 2 * 2 == xStart && i % 4 / 2 * 2 == yStart)
					{
						four_grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ERROR) * (four_grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
					}if (four_grid_Button[i].id / 4 == four_grid_Button[wharButton].id / 4 || four_grid_Button[i].id % 4 == four_grid_Button[wharButton].id % 4)
					{
						four_grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ERROR) * (four_grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
					}
				}
			}
			// The selected cell is painted last and without the lock tint, so it always shows
			// PITCH_ON.
			four_grid_Button[wharButton].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON);
		}
		else if (NowAnswerType == AnswerType.SPECIAL_SIX)
		{
			for (int i = 0; i < 36; i++)
			{
				six_grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.DEFAULT) * (six_grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
				six_grid_Button[i].Num.fontSize = 120;
			}
			if (now_Select == -1)
			{
				return;
			}
			Last_green_A = wharButton / 6;
			Last_green_B = wharButton % 6;
			xStart = (Last_green_A / 2) * 2;   //X起始坐标
			// 6×6 boxes are 2 rows by 3 columns. Cell 17 is row 2, column 5, so its box covers
			// rows 2–3 and columns 3–5.
			yStart = (Last_green_B / 3) * 3;   //Y起始坐标
			for (int i = xStart; i < xStart + 2; i++)
			{
				for (int j = yStart; j < yStart + 3; j++)
				{
					if (i != Last_green_A || j != Last_green_B)
					{
						six_grid_Button[i * 6 + j].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (six_grid_Button[i * 6 + j].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
					}
				}
			}
			for (int i = 0; i < 6; i++)
			{
				six_grid_Button[Last_green_A * 6 + i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (six_grid_Button[Last_green_A * 6 + i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
				six_grid_Button[i * 6 + Last_green_B].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (six_grid_Button[i * 6 + Last_green_B].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
			}
			for (int i = 0; i < 36; i++)
			{
				if (i != wharButton && six_grid_Button[i].Num.text != "" && six_grid_Button[i].Num.text == six_grid_Button[wharButton].Num.text)
				{
					if (!six_grid_Button[i].isError)
					{
						six_grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ALIKE) * (six_grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
					}
					if (i / 6 / 2 * 2 == xStart && i % 6 / 3 * 3 == yStart)
					{
						six_grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ERROR) * (six_grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
					}
					if (six_grid_Button[i].id / 6 == six_grid_Button[wharButton].id / 6 || six_grid_Button[i].id % 6 == six_grid_Button[wharButton].id % 6)
					{
						six_grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ERROR) * (six_grid_Button[i].isLock ? new Color(0.5f, 0.5f, 0.5f, 1) : new Color(1, 1, 1, 1));
					}
				}
			}
			six_grid_Button[wharButton].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON);
		}
		else
		{
			for (int i = 0; i < 81; i++)
			{
				// The && short-circuit means Answer is parsed only on parity boards, so Answer
				// must be loaded before a parity board is clicked.
				grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.DEFAULT) * ((NowAnswerType == AnswerType.SPECIAL_PARITY && int.Parse(Answer[i].ToString()) > 0 && int.Parse(Answer[i].ToString()) % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
			}
			if (now_Select == -1)
			{
				return;
			}
			Last_green_A = wharButton / 9;
			Last_green_B = wharButton % 9;

			// For example, cell 40 is row 4, column 4, so its box covers rows and columns 3–5.
			xStart = (Last_green_A / 3) * 3;   //X起始坐标
			yStart = (Last_green_B / 3) * 3;   //Y起始坐标

			for (int i = xStart; i < xStart + 3; i++)
			{
				for (int j = yStart; j < yStart + 3; j++)
				{
					if (i != Last_green_A || j != Last_green_B)
					{
						grid_Button[i * 9 + j].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * ((NowAnswerType == AnswerType.SPECIAL_PARITY && int.Parse(Answer[i * 9 + j].ToString()) > 0 && int.Parse(Answer[i * 9 + j].ToString()) % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
					}
				}
			}
			for (int i = 0; i < 9; i++)
			{
				grid_Button[Last_green_A * 9 + i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * ((NowAnswerType == AnswerType.SPECIAL_PARITY && int.Parse(Answer[Last_green_A * 9 + i].ToString()) > 0 && int.Parse(Answer[Last_green_A * 9 + i].ToString()) % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
				grid_Button[i * 9 + Last_green_B].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * ((NowAnswerType == AnswerType.SPECIAL_PARITY && int.Parse(Answer[i * 9 + Last_green_B].ToString()) > 0 && int.Parse(Answer[i * 9 + Last_green_B].ToString()) % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
			}
			// Main-diagonal cells are multiples of 10 (0, 10, … 80). The other diagonal is 8, 16,
			// … 72, the multiples of 8 between 0 and 80, so the centre, 40, is on both.
			if (NowAnswerType == AnswerType.SPECIAL_DIAGONAL)
			{
				if (now_Select % 10 == 0)
				{
					// These loops visit 0, 10, … 80 and 8, 16, … 72, skipping the selected cell.
					for (int i = 0; i < 9; i++)
					{
						if (i * 10 != now_Select)
						{
							grid_Button[i * 10].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[Last_green_A * 9 + i].isLock ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
						}
					}
				}
				if (now_Select % 8 == 0 && now_Select > 0 && now_Select < 80)
				{
					for (int i = 0; i < 9; i++)
					{
						if ((i + 1) * 8 != now_Select)
						{
							grid_Button[(i + 1) * 8].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON_NEXT) * (grid_Button[Last_green_A * 9 + i].isLock ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
						}
					}
				}
			}
			for (int i = 0; i < 81; i++)
			{
				// Matching follows the same rules as on the small boards, with the parity tint in
				// place of the lock tint.
				if (i != wharButton && grid_Button[i].Num.text != "" && grid_Button[i].Num.text == grid_Button[wharButton].Num.text)
				{
					if (!grid_Button[i].isError)
					{
						grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ALIKE) * ((NowAnswerType == AnswerType.SPECIAL_PARITY && int.Parse(Answer[i].ToString()) > 0 && int.Parse(Answer[i].ToString()) % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
					}
					if (i / 9 / 3 * 3 == xStart && i % 9 / 3 * 3 == yStart)
					{
						grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ERROR) * ((NowAnswerType == AnswerType.SPECIAL_PARITY && int.Parse(Answer[i].ToString()) > 0 && int.Parse(Answer[i].ToString()) % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
					}
					if (grid_Button[i].id / 9 == grid_Button[wharButton].id / 9 || grid_Button[i].id % 9 == grid_Button[wharButton].id % 9)
					{
						grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ERROR) * ((NowAnswerType == AnswerType.SPECIAL_PARITY && int.Parse(Answer[i].ToString()) > 0 && int.Parse(Answer[i].ToString()) % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
					}
				}
			}
			// The selected cell is painted last, so PITCH_ON wins over any earlier tint.
			grid_Button[wharButton].MyImage.color = Color_Table.GetColor(Color_Table.PITCH_ON);
		}
	}
}
