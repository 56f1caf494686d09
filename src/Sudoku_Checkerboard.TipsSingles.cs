/*
 * Walks the player through three solving techniques one step at a time on a 9x9 overlay. Each
 * method is first called with dispose set to true, which copies puzzle.getRemindNodes into
 * NowRemindNodes and rewinds NowTipsIndex to 0. Each call paints the node at NowTipsIndex into
 * grid_Tips, reading the player's board from grid_Button. Once the index reaches the node count,
 * it instead writes and flashes the answer from getResultRemind's first cell. Every call shows
 * text through SetTipsTips, plays voice through MusicManager and ends with Contour over
 * HeightLight_List; nothing here advances NowTipsIndex, so stepping depends on the caller.
 */
using System;
using System.Linq;
using DG.Tweening;
using Kermalis.SudokuSolver.Core;
using SudokuSolver.Core;
using UnityEngine;
using UnityEngine.UI;

public partial class Sudoku_Checkerboard : MonoBehaviour
{
	/// <summary>
	/// Node types are matched by exact string equality against "区块原因", "区块", "共同作用范围" and "其他原因". A
	/// node whose type matches none of them paints nothing, but Contour still runs at the end.
	/// </summary>
	private void 矩阵排除法(bool dispose)
	{
		if (dispose)
		{
			NowRemindNodes.Clear();
			var nodes = puzzle.getRemindNodes();
			for (var i = 0; i < nodes.Count; i++) NowRemindNodes.Add(nodes[i]);
			NowTipsIndex = 0;
		}

		// With three nodes, indexes 0, 1 and 2 each paint one node, and index 3 or higher falls to
		// the conclusion branch.
		if (NowTipsIndex < NowRemindNodes.Count)
		{
			var node = NowRemindNodes[NowTipsIndex];

			//1. 区块原因提示
			if (node.getType().Equals("区块原因"))
			{
				// Only over_cell.Value is used here, to test whether the node contains a cell
				// holding the target digit.
				var over_cell = puzzle.getResultRemind().getCells()[0];

				var cells = node.getCells();
				Debuger.Log("---------------" + cells.Length);
				foreach (var item in cells)
				{
					var id = item.Point.Where();
					//判断哪个单元格数字是空，哪个单元格笔记中没有数字
					if (string.IsNullOrEmpty(grid_Button[id].Num.text))
					{
						// The test scans every cell of the node, not just item, so it gives the
						// same answer on each pass. When it holds, every cell that is empty on the
						// board gets the change colour and its candidates, and skips the steps
						// below; otherwise empty cells fall through.
						if (cells.Where(c => c.Value == over_cell.Value).Count() > 0)
						{
							//没有数字，笔记中没有数字,设置颜色
							grid_Tips[id].MyImage.color = Color_Table.GetColor(Color_Table.KEY_COLOTCHANGE);
							DrawNormalCandidate(id);
							continue;
						}
					}

					// The overlay text is compared with the target digit before it is overwritten
					// with the board text. A match gets the highlight background with white text,
					// anything else gets KEY_WRITE. In both cases candidates are drawn if the
					// board cell is empty.
					if (grid_Tips[id].Num.text.Equals(over_cell.Value.ToString()))
					{
						grid_Tips[id].Num.text = grid_Button[id].Num.text;
						grid_Tips[id].MyImage.color = Color_Table.GetColor(Color_Table.KEY_HEIGHTLIGHT);
						grid_Tips[id].Num.color = Color.white;
						//填充候选数
						if (string.IsNullOrEmpty(grid_Tips[id].Num.text)) DrawNormalCandidate(id);
					}
					else
					{
						grid_Tips[id].Num.text = grid_Button[id].Num.text;
						grid_Tips[id].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
						//填充候选数
						if (string.IsNullOrEmpty(grid_Tips[id].Num.text)) DrawNormalCandidate(id);
					}
				}

				// The tip text is fixed, but the voice line appends the node's own info.
				SetTipsTips("留意<color=#00B0F0>冒白范围</color>");
				var Voice_Message = "留意"+node.getInfo();
				MusicManager.instance.PlayTencentVoiceTips(Voice_Message, this);
			}
			//2.区块提示
			else if (node.getType().Equals("区块"))
			{
				// over_cell is fetched, but the loop below reads the result's value again
				// directly.
				var over_cell = puzzle.getResultRemind().getCells()[0];

				var cell = node.getCells();

				foreach (var item in cell)
				{
					var id = item.Point.Where();

					// Every cell in the node shows the target digit at half scale on the switch
					// colour. This branch sets no tip text and plays no voice.
					grid_Tips[id].Num.text = puzzle.getResultRemind().getCells()[0].Value.ToString();
					grid_Tips[id].Num.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
					grid_Tips[id].MyImage.color = Color_Table.GetColor(Color_Table.KEY_SWITCH_COLOR);
				}
			}
			//3.区块矩阵排除法能力部分特殊判断
			else if (node.getType().Equals("共同作用范围"))
			{
				var over_cell = puzzle.getResultRemind().getCells()[0];

				var cell = node.getCells();
				foreach (var item in cell)
				{
					var id = item.Point.Where();

					//判断哪个单元格数字是空，哪个单元格笔记中没有数字
					if (string.IsNullOrEmpty(grid_Button[id].Num.text))
					{
						//单元格为空，显示笔记中没有数字
						if (cell.Where(c => c.Value == over_cell.Value).Count() > 0)
						{
							//没有数字，笔记中没有数字,设置颜色
							grid_Tips[id].MyImage.color = Color_Table.GetColor(Color_Table.KEY_COLOTCHANGE);
							//填充候选数
							DrawNormalCandidate(id);
							continue;
						}
					}

					// Only cells whose overlay background is still fully transparent are filled,
					// so cells already coloured keep their colour.
					if (grid_Tips[id].MyImage.color.a == 0)
					{
						//填充格子数字，笔记中也要填充数字
						grid_Tips[id].Num.text = grid_Button[id].Num.text;
						grid_Tips[id].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
						//填充候选数
						if (string.IsNullOrEmpty(grid_Tips[id].Num.text))
							DrawNormalCandidate(id);
					}
				}

				Debuger.Log(node.getType());
			}
			else if (node.getType().Equals("其他原因"))
			{
				// The same rules as the "共同作用范围" branch, applied to nodes typed "其他原因".
				var over_cell = puzzle.getResultRemind().getCells()[0];

				var cell = node.getCells();
				foreach (var item in cell)
				{
					var id = item.Point.Where();

					//判断哪个单元格数字是空，哪个单元格笔记中没有数字
					if (string.IsNullOrEmpty(grid_Button[id].Num.text))
					{
						//单元格为空，显示笔记中没有数字
						if (cell.Where(c => c.Value == over_cell.Value).Count() > 0)
						{
							//没有数字，笔记中没有数字,设置颜色
							grid_Tips[id].MyImage.color = Color_Table.GetColor(Color_Table.KEY_COLOTCHANGE);
							//填充候选数
							DrawNormalCandidate(id);
							continue;
						}
					}

					if (grid_Tips[id].MyImage.color.a == 0)
					{
						//填充格子数字，笔记中也要填充数字
						grid_Tips[id].Num.text = grid_Button[id].Num.text;
						grid_Tips[id].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
						//填充候选数
						if (string.IsNullOrEmpty(grid_Tips[id].Num.text))
							DrawNormalCandidate(id);
					}
				}

				Debuger.Log(node.getType());
			}
		}
		else
		{
			// The conclusion writes the result cell's digit in the correct-text colour. The alpha
			// tween then runs 6 yoyo loops of 0.1s after a 0.2s delay; an even loop count ends on
			// the return leg, so the text finishes at its starting alpha.
			var node = puzzle.getResultRemind().getCells()[0];
			grid_Tips[node.Point.Where()].Num.text = node.Value.ToString();
			grid_Tips[node.Point.Where()].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
			DOTweenModuleUI.DOFade(grid_Tips[node.Point.Where()].Num, 0, 0.1f).SetLoops(6, LoopType.Yoyo).SetDelay(0.2f);

			//将图标下移到开格子中
			DrawNormalCandidate(node.Point.Where(), true);

			// BlockIndex is shown 1-based, so BlockIndex 0 reads as "B1".
			SetTipsTips("<color=#00B0F0>B" + (node.BlockIndex + 1) + "宫</color>中填<color=#00B050>" + node.Value + "</color>的单元格只剩单元格<color=#00B0F0>" + node.ToString() + "</color>");

			//语音提示
			var Voice_Message = "B" + (node.BlockIndex + 1) + "宫中填" + node.Value + "的单元格只剩单元格" + node.ToString();
			MusicManager.instance.PlayTencentVoiceTips(Voice_Message, this);

			// HeightLight_List is only appended to in these methods, so entries pile up across
			// calls until something else clears it.
			HeightLight_List.Add(node.Point.Where());
		}

		Contour(HeightLight_List);
	}

	/// <summary>
	/// If node 0's type contains "initCandidates" or "mustAmend", step 0 shows the auto-filled
	/// candidates. Step 1 then clears the whole overlay before showing the single-candidate cell.
	/// </summary>
	private void 显性唯一法(bool dispose)
	{
		if (dispose)
		{
			NowRemindNodes.Clear();
			foreach (var item in puzzle.getRemindNodes()) NowRemindNodes.Add(item);
			NowTipsIndex = 0;
		}

		//开始高亮
		if (NowTipsIndex < NowRemindNodes.Count)
		{
			//先判断是否为补候选数这一步骤
			if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("initCandidates"))
			{
				Tips_Title.text = "自动填充候选数";
				// Each entry maps a cell index to the candidate slots added for it, compared
				// against i from 0 to 8, the same index used for Candidate_Num. Added slots turn
				// white on color_houxuianshu[1], and other slots the board shows get the normal
				// candidate colour.
				foreach (var item in 新增候选数记录_List)
				{
					var key = item.Key;
					for (int i = 0; i < 9; i++)
					{
						if (item.Value.Contains(i))
						{
							grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
							grid_Tips[key].Candidate_Num[i].color = Color.white;
							grid_Tips[key].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
						}
						else
						{
							if (grid_Button[key].CandidateShow[i])
								grid_Tips[key].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
						}
					}
				}

				SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");

				//语音提示
				var Voice_Message = "已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写";
				MusicManager.instance.PlayTencentVoiceTips(Voice_Message, this);
			}
			else if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("mustAmend"))
			{
				Tips_Title.text = "自动填充候选数";
				foreach (var item in 新增候选数记录_List)
				{
					var key = item.Key;
					for (int i = 0; i < 9; i++)
					{
						if (item.Value.Contains(i))
						{
							grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
							grid_Tips[key].Candidate_Num[i].color = Color.white;
							grid_Tips[key].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
						}
						else
						{
							if (grid_Button[key].CandidateShow[i])
								grid_Tips[key].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
						}
					}
				}

				SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");

				//语音提示
				var Voice_Message = "系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上";
				MusicManager.instance.PlayTencentVoiceTips(Voice_Message, this);
			}
			else
			{
				Tips_Title.text = puzzle.solverWay;

				// At index 1, after a candidate-fill step, all 81 overlay cells are cleared so the
				// step 0 colours don't carry over.
				if (NowTipsIndex == 1 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()))
				{
					if (NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))
						for (int i = 0; i < 81; i++) grid_Tips[i].Clear();
				}

				// The cell comes from the result, not from the node at NowTipsIndex, so every
				// non-fill step highlights the same cell.
				var node = puzzle.getResultRemind().getCells()[0];

				var BlickIndex = node.Point.Where();
				grid_Tips[BlickIndex].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);

				// Value runs from 1 to 9, so Value - 1 picks the slot: digit 7 lights slot 6 on
				// color_houxuianshu[4].
				grid_Tips[BlickIndex].Candidate_Num[node.Value - 1].color = Color.white;
				grid_Tips[BlickIndex].Candidate_Num_BG[node.Value - 1].color = Global_Data.Instance.color_houxuianshu[4];
				HeightLight_List.Add(BlickIndex);

				SetTipsTips("单元格<color=#00B0F0>" + node.ToString() + "</color>只存在唯一一个候选数");

				//语音提示
				var Voice_Message = "单元格" + node.ToString() + "只存在唯一一个候选数";
				MusicManager.instance.PlayTencentVoiceTips(Voice_Message, this);
			}
		}
		else
		{
			//播放结束的语音提示
			//最后一个进行单元格赋值
			var node = puzzle.getResultRemind().getCells()[0];
			var BlickIndex = node.Point.Where();

			// The cell is cleared first so its candidate marks don't show under the final digit.
			grid_Tips[BlickIndex].Clear();

			grid_Tips[BlickIndex].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
			grid_Tips[BlickIndex].Num.text = node.Value.ToString();
			grid_Tips[node.Point.Where()].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
			DOTweenModuleUI.DOFade(grid_Tips[node.Point.Where()].Num, 0, 0.1f).SetLoops(6, LoopType.Yoyo).SetDelay(0.2f);

			HeightLight_List.Add(BlickIndex);

			SetTipsTips("单元格<color=#00B0F0>" + node.ToString() + "</color>的值只能为<color=#00B050>" + node.Value + "</color>");
			var Voice_Message = "单元格" + node.ToString() + "的值只能为" + node.Value;
			MusicManager.instance.PlayTencentVoiceTips(Voice_Message, this);
		}

		Contour(HeightLight_List);
	}

	/// <summary>
	/// Same step flow as the previous method, but each step sweeps a whole house, picked by letters
	/// in the node's type.
	/// </summary>
	private void 隐性唯一法(bool dispose)
	{
		if (dispose)
		{
			NowRemindNodes.Clear();
			foreach (var item in puzzle.getRemindNodes())
			{
				NowRemindNodes.Add(item);
			}

			NowTipsIndex = 0;
		}

		//开始高亮
		if (NowTipsIndex < NowRemindNodes.Count)
		{
			//先判断是否为补候选数这一步骤
			if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("initCandidates"))
			{
				Tips_Title.text = "自动填充候选数";
				foreach (var item in 新增候选数记录_List)
				{
					var key = item.Key;
					for (int i = 0; i < 9; i++)
					{
						if (item.Value.Contains(i))
						{
							grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
							grid_Tips[key].Candidate_Num[i].color = Color.white;
							grid_Tips[key].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
						}
						else
						{
							if (grid_Button[key].CandidateShow[i])
								grid_Tips[key].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
						}
					}
				}

				SetTipsTips("已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写");

				//语音提示
				var Voice_Message = "已无法使用直观法解题。要继续求解，每个单元格的所有可能性都必须用笔记正确填写";
				MusicManager.instance.PlayTencentVoiceTips(Voice_Message, this);
			}
			else if (NowTipsIndex == 0 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()) && NowRemindNodes[0].getType().Contains("mustAmend"))
			{
				Tips_Title.text = "自动填充候选数";
				foreach (var item in 新增候选数记录_List)
				{
					var key = item.Key;
					for (int i = 0; i < 9; i++)
					{
						if (item.Value.Contains(i))
						{
							grid_Tips[key].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
							grid_Tips[key].Candidate_Num[i].color = Color.white;
							grid_Tips[key].Candidate_Num_BG[i].color = Global_Data.Instance.color_houxuianshu[1];
						}
						else
						{
							if (grid_Button[key].CandidateShow[i])
								grid_Tips[key].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
						}
					}
				}

				SetTipsTips("系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上");
				//语音提示
				var Voice_Message = "系统检测部分候选数缺失，要继续求解，需把缺失的候选数补上";
				MusicManager.instance.PlayTencentVoiceTips(Voice_Message, this);
			}
			else
			{
				Tips_Title.text = puzzle.solverWay;

				if (NowTipsIndex == 1 && !string.IsNullOrEmpty(NowRemindNodes[0].getType()))
				{
					if (NowRemindNodes[0].getType().Contains("initCandidates") || NowRemindNodes[0].getType().Contains("mustAmend"))
						for (int i = 0; i < 81; i++) grid_Tips[i].Clear();
				}

				var node = NowRemindNodes[NowTipsIndex];
				var result = puzzle.getResultRemind();
				var BlickIndex = 0;

				// For j from 0 to 8 this computes the j-th cell of the house, checking "B", then
				// "R", then "C". For a result at X=4, Y=2, a row gives 18 to 26, and a column
				// gives 4, 13, 22 and so on up to 76.
				for (int j = 0; j < 9; j++)
				{
					if (node.getType().Contains("B"))
						BlickIndex = Global_Data.Instance.BlickIndex[result.getCells()[0].BlockIndex, j];
					//行提示
					else if (node.getType().Contains("R"))
						BlickIndex = result.getCells()[0].Point.Y * 9 + j;
					//列提示
					else if (node.getType().Contains("C"))
						BlickIndex = j * 9 + result.getCells()[0].Point.X;

					grid_Tips[BlickIndex].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
					// Each house cell first copies the board's digit, so filled cells show their
					// value on the KEY_WRITE background.
					grid_Tips[BlickIndex].Num.text = grid_Button[BlickIndex].Num.text;

					//如果目前对应的tips图信息对应的值在按钮上有显示该候选数，则将tips上的候选数涂上颜色
					if (BlickIndex == result.getCells()[0].Point.Where())
					{
						for (int i = 0; i < 9; i++)
						{
							if (grid_Button[BlickIndex].CandidateShow[i])
							{
								grid_Tips[BlickIndex].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
							}
						}

						grid_Tips[BlickIndex].Candidate_Num_BG[result.getCells()[0].Value - 1].color =
												Global_Data.Instance.color_houxuianshu[4];
						grid_Tips[BlickIndex].Candidate_Num[result.getCells()[0].Value - 1].color = Color.white;
					}
					else if (grid_Button[BlickIndex].isCandidate)
					{
						for (int i = 0; i < 9; i++)
						{
							if (grid_Button[BlickIndex].CandidateShow[i])
							{
								grid_Tips[BlickIndex].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
							}
						}
					}
				}

				// Only the result cell is added to HeightLight_List, not the other eight cells of
				// the house.
				HeightLight_List.Add(result.getCells()[0].Point.Where());

				// The node's type string is shown to the player as the house label.
				SetTipsTips("<color=#00B0F0>" + node.getType() + "</color>中候选数<color=#00B050>" + result.getCells()[0].Value + "</color>只出现在单元格<color=#00B0F0>" + result.getCells()[0].ToString() + "</color>");

				//语音提示
				var Voice_Message = node.getType() + "中候选数" + result.getCells()[0].Value + "只出现在单元格" + result.getCells()[0].ToString();
				MusicManager.instance.PlayTencentVoiceTips(Voice_Message, this);
			}
		}
		else
		{
			//播放结束的语音提示

			//最后一个进行单元格赋值
			var node = puzzle.getResultRemind().getCells()[0];
			var BlickIndex = node.Point.Where();
			// Cleared before the digit is written, so candidate marks painted in earlier steps are
			// removed.
			grid_Tips[BlickIndex].Clear();

			grid_Tips[BlickIndex].MyImage.color = Color_Table.GetColor(Color_Table.KEY_WRITE);
			grid_Tips[BlickIndex].Num.text = node.Value.ToString();
			grid_Tips[node.Point.Where()].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
			DOTweenModuleUI.DOFade(grid_Tips[node.Point.Where()].Num, 0, 0.1f).SetLoops(6, LoopType.Yoyo).SetDelay(0.2f);

			HeightLight_List.Add(BlickIndex);

			SetTipsTips("因此数字<color=#00B050>" + node.Value + "</color>只能填在单元格<color=#00B0F0>" + node.ToString() + "</color>");
			var Voice_Message = "因此数字" + node.Value + "只能填在单元格" + node.ToString();
			MusicManager.instance.PlayTencentVoiceTips(Voice_Message, this);
		}

		Contour(HeightLight_List);
	}
}
