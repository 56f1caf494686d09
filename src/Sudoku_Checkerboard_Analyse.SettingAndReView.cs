/*
 * Loads a finished puzzle into the analysis board and builds the step lists used to replay it.
 * InitCheckerboard picks the 4×4, 6×6 or 9×9 board from the answer type and fills digits from the
 * answer string. It draws killer cages or inequality signs parsed from the info string. It then
 * parses the replay string into Backwards_Date_Step, saving each cell's prior state into
 * Forward_Date_Step. Both lists are reversed and their count returned. DrawOne paints one step
 * from either list, and GetOneRecallDate encodes a cell in the same format DrawOne decodes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Sudoku_Checkerboard_Analyse : MonoBehaviour
{
	/// <summary>
	/// Digits of the loaded board, one character per cell in row order, with '0' for empty.
	/// onTouchGridButton parses it for the parity tint.
	/// </summary>
	string Answer = "";
	/// <summary>
	/// Plain, diagonal and parity types compare it cell by cell with Answer. Killer and inequality
	/// types split it on ';', with the grid in segment 0.
	/// </summary>
	public string Info = "";
	/// <summary>
	/// Repaints every cell listed in one recorded step and returns that step's time. UpOrDown true
	/// reads Forward_Date_Step[Index], the states saved before a move was drawn. False reads
	/// Backwards_Date_Step[Index + 1], the states the move wrote, so Index + 1 must stay below that
	/// list's count.
	/// </summary>
	public int DrawOne(int Index, bool UpOrDown)
	{
		int time_ = 0;
		if (UpOrDown)
		{
			Recall_Step recall_step = Global_Data.Instance.Forward_Date_Step[Index];

			List<Recall_Date> rdlist = recall_step.Recall_Date_List;
			time_ = recall_step.time;
			foreach (Recall_Date rd in rdlist)
			{
				// The cell array follows NowAnswerType, so it must match the board
				// InitCheckerboard set up, and rd.where indexes that array.
				if (NowAnswerType == AnswerType.SPECIAL_FOUR)
				{
					four_grid_Button[rd.where].Clear();
					// Num 0 means the record holds no digit, so the candidate bits are drawn
					// instead.
					if (rd.Num == 0)
					{
						// Bits 0–7 of Candidate[0] map to candidate slots 0–7, and bit 0 of
						// Candidate[1] maps to slot 8. For example, Candidate[0] = 5 (binary 101)
						// with Candidate[1] = 1 shows slots 0, 2 and 8.
						byte v = 0b_0000_0001;
						for (int i = 0; i < 8; i++)
						{
							if ((rd.Candidate[0] & v) != 0)
							{
								four_grid_Button[rd.where].CandidateShow[i] = true;
								// The slot colour comes from CandidateColor already stored on the
								// cell, not from the record: 0 gives the normal colour, any other
								// value the conflict colour.
								if (four_grid_Button[rd.where].CandidateColor[i] == 0)
								{
									four_grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
								}
								else
								{
									four_grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
								}
							}
							// v takes 1, 2, 4 … 128; after the eighth pass the byte wraps to 0,
							// which is never read.
							v *= 2;
						}
						if ((rd.Candidate[1] & 0b_0000_0001) != 0)
						{
							four_grid_Button[rd.where].CandidateShow[8] = true;
							if (four_grid_Button[rd.where].CandidateColor[8] == 0)
							{
								four_grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
							}
							else
							{
								four_grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
							}
						}
					}
					else
					{
						four_grid_Button[rd.where].Num.text = rd.Num.ToString();
						// isError 1 paints the digit in the error colour and sets the cell's flag.
						// Any other value paints it correct and leaves the flag untouched.
						if (rd.isError == 1)
						{
							four_grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
							four_grid_Button[rd.where].isError = true;
						}
						else
						{
							four_grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
						}
					}
				}
				else if (NowAnswerType == AnswerType.SPECIAL_SIX)
				{
					six_grid_Button[rd.where].Clear();
					if (rd.Num == 0)
					{
						byte v = 0b_0000_0001;
						for (int i = 0; i < 8; i++)
						{
							if ((rd.Candidate[0] & v) != 0)
							{
								six_grid_Button[rd.where].CandidateShow[i] = true;
								if (six_grid_Button[rd.where].CandidateColor[i] == 0)
								{
									six_grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
								}
								else
								{
									six_grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
								}
							}
							v *= 2;
						}
						if ((rd.Candidate[1] & 0b_0000_0001) != 0)
						{
							six_grid_Button[rd.where].CandidateShow[8] = true;
							if (six_grid_Button[rd.where].CandidateColor[8] == 0)
							{
								six_grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
							}
							else
							{
								six_grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
							}
						}
					}
					else
					{
						six_grid_Button[rd.where].Num.text = rd.Num.ToString();
						if (rd.isError == 1)
						{
							six_grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
							six_grid_Button[rd.where].isError = true;
						}
						else
						{
							six_grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
						}
					}
				}
				else
				{
					grid_Button[rd.where].Clear();
					if (rd.Num == 0)
					{
						byte v = 0b_0000_0001;
						for (int i = 0; i < 8; i++)
						{
							if ((rd.Candidate[0] & v) != 0)
							{
								grid_Button[rd.where].CandidateShow[i] = true;
								if (grid_Button[rd.where].CandidateColor[i] == 0)
								{
									grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
								}
								else
								{
									grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
								}
							}
							v *= 2;
						}
						if ((rd.Candidate[1] & 0b_0000_0001) != 0)
						{
							grid_Button[rd.where].CandidateShow[8] = true;
							if (grid_Button[rd.where].CandidateColor[8] == 0)
							{
								grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
							}
							else
							{
								grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
							}
						}
					}
					else
					{
						grid_Button[rd.where].Num.text = rd.Num.ToString();
						if (rd.isError == 1)
						{
							grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
							grid_Button[rd.where].isError = true;
						}
						else
						{
							grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
						}
					}
				}
			}
		}
		else
		{
			// The backward direction paints the same way, reading the list one index further on.
			Recall_Step recall_step = Global_Data.Instance.Backwards_Date_Step[Index + 1];
			List<Recall_Date> rdlist = recall_step.Recall_Date_List;
			time_ = recall_step.time;
			foreach (Recall_Date rd in rdlist)
			{
				if (NowAnswerType == AnswerType.SPECIAL_FOUR)
				{
					four_grid_Button[rd.where].Clear();
					if (rd.Num == 0)
					{
						byte v = 0b_0000_0001;
						for (int i = 0; i < 8; i++)
						{
							if ((rd.Candidate[0] & v) != 0)
							{
								four_grid_Button[rd.where].CandidateShow[i] = true;
								if (four_grid_Button[rd.where].CandidateColor[i] == 0)
								{
									four_grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
								}
								else
								{
									four_grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
								}
							}
							v *= 2;
						}
						if ((rd.Candidate[1] & 0b_0000_0001) != 0)
						{
							four_grid_Button[rd.where].CandidateShow[8] = true;
							if (four_grid_Button[rd.where].CandidateColor[8] == 0)
							{
								four_grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
							}
							else
							{
								four_grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
							}
						}
					}
					else
					{
						four_grid_Button[rd.where].Num.text = rd.Num.ToString();
						if (rd.isError == 1)
						{
							four_grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
							four_grid_Button[rd.where].isError = true;
						}
						else
						{
							four_grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
						}
					}
				}
				else if (NowAnswerType == AnswerType.SPECIAL_SIX)
				{
					six_grid_Button[rd.where].Clear();
					if (rd.Num == 0)
					{
						byte v = 0b_0000_0001;
						for (int i = 0; i < 8; i++)
						{
							if ((rd.Candidate[0] & v) != 0)
							{
								six_grid_Button[rd.where].CandidateShow[i] = true;
								if (six_grid_Button[rd.where].CandidateColor[i] == 0)
								{
									six_grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
								}
								else
								{
									six_grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
								}
							}
							v *= 2;
						}
						if ((rd.Candidate[1] & 0b_0000_0001) != 0)
						{
							six_grid_Button[rd.where].CandidateShow[8] = true;
							if (six_grid_Button[rd.where].CandidateColor[8] == 0)
							{
								six_grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
							}
							else
							{
								six_grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
							}
						}
					}
					else
					{
						six_grid_Button[rd.where].Num.text = rd.Num.ToString();
						if (rd.isError == 1)
						{
							six_grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
							six_grid_Button[rd.where].isError = true;
						}
						else
						{
							six_grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
						}
					}
				}
				else
				{
					grid_Button[rd.where].Clear();
					if (rd.Num == 0)
					{
						byte v = 0b_0000_0001;
						for (int i = 0; i < 8; i++)
						{
							if ((rd.Candidate[0] & v) != 0)
							{
								grid_Button[rd.where].CandidateShow[i] = true;
								if (grid_Button[rd.where].CandidateColor[i] == 0)
								{
									grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
								}
								else
								{
									grid_Button[rd.where].Candidate_Num[i].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
								}
							}
							v *= 2;
						}
						if ((rd.Candidate[1] & 0b_0000_0001) != 0)
						{
							grid_Button[rd.where].CandidateShow[8] = true;
							if (grid_Button[rd.where].CandidateColor[8] == 0)
							{
								grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
							}
							else
							{
								grid_Button[rd.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
							}
						}
					}
					else
					{
						grid_Button[rd.where].Num.text = rd.Num.ToString();
						if (rd.isError == 1)
						{
							grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
							grid_Button[rd.where].isError = true;
						}
						else
						{
							grid_Button[rd.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
						}
					}
				}
			}
		}
		// Returns the recorded time of the step just drawn.
		return time_;
	}
	/// <summary>
	/// Sets up the board for one puzzle and returns the number of recorded moves; replayInfo may be
	/// null or empty. The board is drawn from answer before the replay loop runs, because that loop
	/// reads each cell's current state before applying a move.
	/// </summary>
	public int InitCheckerboard(string answer, string info, string replayInfo, AnswerType answertype)
	{
		NowAnswerType = answertype;
		Answer = answer;
		Debuger.Log(Answer);
		Info = info;
		Debuger.Log(info);
		// The 4×4 layout shows only the Down board and fills its 16 cells, so answer and info need
		// at least 16 characters.
		if (NowAnswerType == AnswerType.SPECIAL_FOUR)
		{
			Sudoku_Checkerboard_Up.gameObject.SetActive(false);
			Sudoku_Checkerboard_Down.gameObject.SetActive(true);
			Sudoku_Checkerboard_Six.gameObject.SetActive(false);
			for (int i = 0; i < 16; i++)
			{
				four_grid_Button[i].Clear();
				// Character '0' leaves the cell empty. A digit that differs from the same position
				// in Info gets TEXT_CORRECT, and one that matches gets TEXT_ANSWER; for example,
				// Answer '5' over Info '0' is TEXT_CORRECT.
				if (Answer[i].ToString() != "0")
				{
					four_grid_Button[i].Num.text = Answer[i].ToString();
					if (Answer[i].ToString() != Info[i].ToString())
					{
						four_grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
					}
					else
					{
						four_grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
					}
				}
			}
		}
		else if (NowAnswerType == AnswerType.SPECIAL_SIX)
		{
			// The 6×6 layout applies the same rule over 36 cells.
			Sudoku_Checkerboard_Up.gameObject.SetActive(false);
			Sudoku_Checkerboard_Down.gameObject.SetActive(false);
			Sudoku_Checkerboard_Six.gameObject.SetActive(true);
			for (int i = 0; i < 36; i++)
			{
				six_grid_Button[i].Clear();
				if (Answer[i].ToString() != "0")
				{
					six_grid_Button[i].Num.text = Answer[i].ToString();
					if (Answer[i].ToString() != Info[i].ToString())
					{
						six_grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
					}
					else
					{
						six_grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
					}
				}
			}
		}
		else
		{
			// Every remaining type shares the 9×9 layout, and the diagonal overlay shows only for
			// the diagonal type.
			Sudoku_Checkerboard_Up.gameObject.SetActive(true);
			Sudoku_Checkerboard_Down.gameObject.SetActive(false);
			Sudoku_Checkerboard_Six.gameObject.SetActive(false);
			if (NowAnswerType == AnswerType.SPECIAL_DIAGONAL)
			{
				DiagonalLine.gameObject.SetActive(true);
			}
			else
			{
				DiagonalLine.gameObject.SetActive(false);
			}
			//首先还原所有的格子特殊标记
			for (int i = 0; i < 81; i++)
			{
				//还原所有的大于小于符号
				for (int j = 0; j < 4; j++)
				{
					// Each 9×9 cell's four inequality signs, four cage edges and cage label are
					// hidden here. This way markings from an earlier puzzle don't carry into one
					// of another type.
					grid_Button_Greaterthan[i].Greaterthan[j].gameObject.SetActive(false);
					grid_Button_kill[i].Line[j].gameObject.SetActive(false);
				}
				grid_Button_kill[i].LeftNumObj.gameObject.SetActive(false);
			}
			if (NowAnswerType == AnswerType.SPECIAL_KILLER)
			{
				// Segment 0 is the given grid, and segments 1 to Length − 2 are cages; the last
				// segment is not read. Within a cage, every '|' item except the last is a
				// two-digit cell code (column, then row), and the last item is the cage number.
				string[] jshu = Info.Split(';');
				Debuger.Log(jshu.Length);
				for (int i = 1; i < jshu.Length - 1; i++)
				{
					string[] x = jshu[i].Split('|');
					List<int> t = new List<int>();
					for (int j = 0; j < x.Length - 1; j++)
					{
						// Cell code '12' gives column 1, row 2, index 2 × 9 + 1 = 19. So cage
						// '12|13|7' covers cells 19 and 28 and is labelled 7.
						int oshu = int.Parse(x[j][0].ToString());
						int pshu = int.Parse(x[j][1].ToString());
						t.Add(pshu * 9 + oshu);
					}
					Contour(t, int.Parse(x[x.Length - 1].ToString()));
				}
				for (int i = 0; i < 81; i++)
				{
					grid_Button[i].Clear();
					if (Answer[i].ToString() != "0")
					{
						grid_Button[i].Num.text = Answer[i].ToString();
						// Digits are compared with the grid in segment 0, not with the whole Info
						// string.
						if (Answer[i].ToString() != jshu[0][i].ToString())
						{
							grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
						}
						else
						{
							grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
						}
					}
				}
			}
			else if (NowAnswerType == AnswerType.SPECIAL_GREATERTHAN)
			{
				// FuHaoList is rebuilt for each load, so it lists only this puzzle's cells that
				// have a sign.
				FuHaoList.Clear();

				// Segment 0 is the grid. Each middle segment holds a cell code (column, row)
				// followed by indices 0–3 of the signs to show on that cell; for example, '45|0|3'
				// shows signs 0 and 3 on cell 5 × 9 + 4 = 49.
				string[] guan = Info.Split(';');
				Debuger.Log(guan.Length);
				for (int i = 1; i < guan.Length - 1; i++)
				{
					string[] guan1 = guan[i].Split('|');
					int oshu = int.Parse(guan1[0][0].ToString());
					int pshu = int.Parse(guan1[0][1].ToString());
					bool isGT = false;
					for (int j = 1; j < guan1.Length; j++)
					{
						isGT = true;
						grid_Button_Greaterthan[pshu * 9 + oshu].Greaterthan[int.Parse(guan1[j].ToString())].gameObject.SetActive(true);
					}
					// A segment holding only a cell code shows nothing and is not listed.
					if (isGT)
					{
						FuHaoList.Add(grid_Button_Greaterthan[pshu * 9 + oshu]);
					}
				}
				for (int i = 0; i < 81; i++)
				{
					grid_Button[i].Clear();
					if (Answer[i].ToString() != "0")
					{
						grid_Button[i].Num.text = Answer[i].ToString();
						if (Answer[i].ToString() != guan[0][i].ToString())
						{
							grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
						}
						else
						{
							grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
						}
					}
				}
			}
			else
			{
				// Plain, diagonal and parity types compare directly with Info.
				for (int i = 0; i < 81; i++)
				{
					grid_Button[i].Clear();
					if (Answer[i].ToString() != "0")
					{
						grid_Button[i].Num.text = Answer[i].ToString();

						if (Answer[i].ToString() != Info[i].ToString())
						{
							grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_CORRECT);
						}
						else
						{
							grid_Button[i].Num.color = Color_Table.GetColor(Color_Table.TEXT_ANSWER);
						}
						//奇偶状态
						if (NowAnswerType == AnswerType.SPECIAL_PARITY)
						{
							// Cells holding an even digit have their background multiplied by
							// great_color (0.91 grey); odd digits keep the default. nums is never
							// 0 here, because '0' cells were skipped.
							int nums = int.Parse(Answer[i].ToString());
							grid_Button[i].MyImage.color = Color_Table.GetColor(Color_Table.DEFAULT) * ((nums > 0 && nums % 2 == 0) ? new Color(great_color, great_color, great_color, 1) : new Color(1, 1, 1, 1));
						}
					}
				}
			}
		}
		// Both step lists are global and emptied on every load, so only this puzzle's moves
		// remain.
		Global_Data.Instance.Backwards_Date_Step.Clear();
		Global_Data.Instance.Forward_Date_Step.Clear();
		if (!string.IsNullOrEmpty(replayInfo))
		{
			// Moves are separated by ','. Inside a move, '#' separates the time (first item) from
			// cell records of the form 'where-Num-isError-c0!c1'. An item without '-' only sets
			// isChange. For example, '7#10-0-0-5!1' means time 7, cell 10, no digit, candidates 0,
			// 2 and 8.
			string[] v1 = replayInfo.Split(',');
			Debuger.Log("有多少手" + v1.Length);
			for (int i = 0; i < v1.Length; i++)
			{
				Recall_Step recall_step = new Recall_Step();
				string[] v2 = v1[i].Split('#');
				for (int j = 0; j < v2.Length; j++)
				{
					if (j == 0)
					{
						// A non-numeric field, a record with fewer than four '-' parts, or a
						// missing '!' throws here and stops the load.
						recall_step.time = int.Parse(v2[0]);
					}
					else
					{
						if (!v2[j].Contains("-"))
						{
							recall_step.isChange = true;
							continue;
						}
						Recall_Date recall = new Recall_Date();
						string[] v3 = v2[j].Split('-');
						recall.where = byte.Parse(v3[0]);
						recall.Num = byte.Parse(v3[1]);
						recall.isError = byte.Parse(v3[2]);
						recall.Candidate[0] = byte.Parse(v3[3].Split('!')[0]);
						recall.Candidate[1] = byte.Parse(v3[3].Split('!')[1]);

						recall_step.Recall_Date_List.Add(recall);
					}
				}
				Global_Data.Instance.Backwards_Date_Step.Add(recall_step);
			}
		}
		// Moves are replayed oldest first. For each record, GetOneRecallDate captures the cell
		// before the record is drawn, so n_v holds what the move overwrote. Swapping those two
		// steps would save the new state instead.
		for (int i = 0; i < Global_Data.Instance.Backwards_Date_Step.Count; i++)
		{
			Recall_Step r = Global_Data.Instance.Backwards_Date_Step[i];
			Recall_Step n_v = new Recall_Step();
			n_v.time = r.time;
			for (int j = 0; j < r.Recall_Date_List.Count; j++)
			{
				Recall_Date recall = r.Recall_Date_List[j];
				Recall_Date n_n = GetOneRecallDate(recall.where);
				n_v.Recall_Date_List.Add(n_n);
				if (NowAnswerType == AnswerType.SPECIAL_FOUR)
				{
					four_grid_Button[recall.where].Clear();
					// Empty text marks Num 0, so the candidate bits are drawn. Otherwise the digit
					// is shown, and only an error gets an explicit colour.
					four_grid_Button[recall.where].Num.text = recall.Num == 0 ? "" : recall.Num.ToString();
					if (string.IsNullOrEmpty(four_grid_Button[recall.where].Num.text))
					{
						byte v = 0b_0000_0001;
						for (int v1 = 0; v1 < 8; v1++)
						{
							if ((recall.Candidate[0] & v) != 0)
							{
								four_grid_Button[recall.where].CandidateShow[v1] = true;
								if (four_grid_Button[recall.where].CandidateColor[v1] == 0)
								{
									four_grid_Button[recall.where].Candidate_Num[v1].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
								}
								else
								{
									four_grid_Button[recall.where].Candidate_Num[v1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
								}
							}
							v *= 2;
						}
						if ((recall.Candidate[1] & 0b_0000_0001) != 0)
						{
							four_grid_Button[recall.where].CandidateShow[8] = true;
							if (four_grid_Button[recall.where].CandidateColor[8] == 0)
							{
								four_grid_Button[recall.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
							}
							else
							{
								four_grid_Button[recall.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
							}
						}
					}
					else
					{
						if (recall.isError == 1)
						{
							four_grid_Button[recall.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
							four_grid_Button[recall.where].isError = true;
						}
					}
				}
				else if (NowAnswerType == AnswerType.SPECIAL_SIX)
				{
					// The same steps on the 6×6 board.
					six_grid_Button[recall.where].Clear();
					six_grid_Button[recall.where].Num.text = recall.Num == 0 ? "" : recall.Num.ToString();
					if (string.IsNullOrEmpty(six_grid_Button[recall.where].Num.text))
					{
						byte v = 0b_0000_0001;
						for (int v1 = 0; v1 < 8; v1++)
						{
							if ((recall.Candidate[0] & v) != 0)
							{
								six_grid_Button[recall.where].CandidateShow[v1] = true;
								if (six_grid_Button[recall.where].CandidateColor[v1] == 0)
								{
									six_grid_Button[recall.where].Candidate_Num[v1].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
								}
								else
								{
									six_grid_Button[recall.where].Candidate_Num[v1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
								}
							}
							v *= 2;
						}
						if ((recall.Candidate[1] & 0b_0000_0001) != 0)
						{
							six_grid_Button[recall.where].CandidateShow[8] = true;
							if (six_grid_Button[recall.where].CandidateColor[8] == 0)
							{
								six_grid_Button[recall.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
							}
							else
							{
								six_grid_Button[recall.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
							}
						}
					}
					else
					{
						if (recall.isError == 1)
						{
							six_grid_Button[recall.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
							six_grid_Button[recall.where].isError = true;
						}
					}
				}
				else
				{
					// The same steps on the 9×9 board.
					grid_Button[recall.where].Clear();
					grid_Button[recall.where].Num.text = recall.Num == 0 ? "" : recall.Num.ToString();
					if (string.IsNullOrEmpty(grid_Button[recall.where].Num.text))
					{
						byte v = 0b_0000_0001;
						for (int v1 = 0; v1 < 8; v1++)
						{
							if ((recall.Candidate[0] & v) != 0)
							{
								grid_Button[recall.where].CandidateShow[v1] = true;
								if (grid_Button[recall.where].CandidateColor[v1] == 0)
								{
									grid_Button[recall.where].Candidate_Num[v1].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
								}
								else
								{
									grid_Button[recall.where].Candidate_Num[v1].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
								}
							}
							v *= 2;
						}
						if ((recall.Candidate[1] & 0b_0000_0001) != 0)
						{
							grid_Button[recall.where].CandidateShow[8] = true;
							if (grid_Button[recall.where].CandidateColor[8] == 0)
							{
								grid_Button[recall.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_NORMAL);
							}
							else
							{
								grid_Button[recall.where].Candidate_Num[8].color = Color_Table.GetColor(Color_Table.CANDIDATE_CONFLICT);
							}
						}
					}
					else
					{
						if (recall.isError == 1)
						{
							grid_Button[recall.where].Num.color = Color_Table.GetColor(Color_Table.TEXT_ERROR);
							grid_Button[recall.where].isError = true;
						}
					}
				}
			}
			// Forward_Date_Step gets one entry per move, in the same order and with the same time
			// as Backwards_Date_Step.
			Global_Data.Instance.Forward_Date_Step.Add(n_v);
		}
		Debuger.Log("最终得出向前步" + Global_Data.Instance.Forward_Date_Step.Count);
		// The count equals the number of moves parsed, and is 0 when replayInfo is empty.
		int ta = Global_Data.Instance.Forward_Date_Step.Count;
		// Reversing puts the last move at index 0 in both lists, which is the order DrawOne
		// indexes.
		Global_Data.Instance.Backwards_Date_Step.Reverse();
		Global_Data.Instance.Forward_Date_Step.Reverse();
		// Repaints with no selection, which resets every cell's background after the load.
		onTouchGridButton(-1);
		return ta;
	}
	/// <summary>
	/// Captures one cell of the current board in the record format DrawOne reads. where comes from
	/// the cell id, Num is 0 for empty text, isError is 0 or 1, and the shown candidate slots are
	/// packed as bits. For example, slots 1 and 8 give Candidate[0] = 2 and Candidate[1] = 1.
	/// </summary>
	public Recall_Date GetOneRecallDate(int where)
	{
		Recall_Date recall = new Recall_Date();
		if (NowAnswerType == AnswerType.SPECIAL_FOUR)
		{
			recall.where = (byte)four_grid_Button[where].id;
			// Cell text that is not a number throws here.
			recall.Num = (byte)(string.IsNullOrEmpty(four_grid_Button[where].Num.text) ? 0 : int.Parse(four_grid_Button[where].Num.text));
			recall.isError = (byte)(four_grid_Button[where].isError ? 1 : 0);
			byte[] u = new byte[2];
			// i doubles each pass, from 1 to 128, mirroring the decoding in DrawOne.
			for (byte i = 0b_0000_0001, j = 0; j < 8; j++)
			{
				if (four_grid_Button[where].CandidateShow[j])
				{
					u[0] = (byte)(u[0] | i);
				}
				i *= 2;
			}
			if (four_grid_Button[where].CandidateShow[8])
			{
				u[1] = (byte)(u[1] | 0b_0000_0001);
			}
			recall.Candidate = u;
		}
		else if (NowAnswerType == AnswerType.SPECIAL_SIX)
		{
			// The same encoding for the 6×6 board, and below for the 9×9 board.
			recall.where = (byte)six_grid_Button[where].id;
			recall.Num = (byte)(string.IsNullOrEmpty(six_grid_Button[where].Num.text) ? 0 : int.Parse(six_grid_Button[where].Num.text));
			recall.isError = (byte)(six_grid_Button[where].isError ? 1 : 0);
			byte[] u = new byte[2];
			for (byte i = 0b_0000_0001, j = 0; j < 8; j++)
			{
				if (six_grid_Button[where].CandidateShow[j])
				{
					u[0] = (byte)(u[0] | i);
				}
				i *= 2;
			}
			if (six_grid_Button[where].CandidateShow[8])
			{
				u[1] = (byte)(u[1] | 0b_0000_0001);
			}
			recall.Candidate = u;
		}
		else
		{
			recall.where = (byte)grid_Button[where].id;
			recall.Num = (byte)(string.IsNullOrEmpty(grid_Button[where].Num.text) ? 0 : int.Parse(grid_Button[where].Num.text));
			recall.isError = (byte)(grid_Button[where].isError ? 1 : 0);
			byte[] u = new byte[2];
			for (byte i = 0b_0000_0001, j = 0; j < 8; j++)
			{
				if (grid_Button[where].CandidateShow[j])
				{
					u[0] = (byte)(u[0] | i);
				}
				i *= 2;
			}
			if (grid_Button[where].CandidateShow[8])
			{
				u[1] = (byte)(u[1] | 0b_0000_0001);
			}
			recall.Candidate = u;
		}
		return recall;
	}
}
