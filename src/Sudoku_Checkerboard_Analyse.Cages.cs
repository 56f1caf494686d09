/*
 * Draws the outline and number label of one killer cage on the 9×9 board. InitCheckerboard calls
 * it once per cage, passing cell indices (row × 9 + column), after it has hidden every line and
 * label. All edges of one cage share one random opaque colour.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public partial class Sudoku_Checkerboard_Analyse : MonoBehaviour
{
	/// <summary>
	/// Sorts t ascending in place, so the caller's list changes too. The label search below then
	/// meets the cells row by row.
	/// </summary>
	public void Contour(List<int> t, int LNum)
	{
		Color color = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), 1);
		for (int t1 = 0; t1 < t.Count; t1++)
		{
			for (int t2 = 0; t2 < t.Count; t2++)
			{
				if (t[t1] < t[t2])
				{
					int s = t[t1];
					t[t1] = t[t2];
					t[t2] = s;
				}
			}
		}
		bool isF = false;
		int f_myid = 0;
		for (int i = 0; i < t.Count; i++)
		{
			int LinCount = 0;
			// An edge is drawn where the neighbouring index is outside the cage. The else branch
			// also closes column 0, where index − 1 is the last cell of the previous row. LinCount
			// counts only this side and the next one.
			if (t.IndexOf(t[i] - 1) == -1)
			{
				grid_Button_kill[t[i]].Line[0].gameObject.SetActive(true);
				grid_Button_kill[t[i]].Line[0].color = color;
				LinCount++;
			}
			else if (t[i] % 9 == 0)
			{
				grid_Button_kill[t[i]].Line[0].gameObject.SetActive(true);
				grid_Button_kill[t[i]].Line[0].color = color;
				LinCount++;
			}
			if (t.IndexOf(t[i] - 9) == -1)
			{
				grid_Button_kill[t[i]].Line[1].gameObject.SetActive(true);
				grid_Button_kill[t[i]].Line[1].color = color;
				LinCount++;
			}
			if (t.IndexOf(t[i] + 1) == -1)
			{
				grid_Button_kill[t[i]].Line[2].gameObject.SetActive(true);
				grid_Button_kill[t[i]].Line[2].color = color;
			}
			else if (t[i] % 9 == 8)
			{
				grid_Button_kill[t[i]].Line[2].gameObject.SetActive(true);
				grid_Button_kill[t[i]].Line[2].color = color;
			}
			if (t.IndexOf(t[i] + 9) == -1)
			{
				grid_Button_kill[t[i]].Line[3].gameObject.SetActive(true);
				grid_Button_kill[t[i]].Line[3].color = color;
			}
			// The label goes on the first cell with both counted sides drawn. It then moves to any
			// later such cell whose column is not greater, and the old label is hidden.
			if (isF)
			{
				if (LinCount >= 2 && ((t[i] % 9) <= (f_myid % 9)))
				{
					grid_Button_kill[f_myid].LeftNumObj.gameObject.SetActive(false);
					f_myid = t[i];
					grid_Button_kill[t[i]].LeftNumObj.gameObject.SetActive(true);
					grid_Button_kill[t[i]].LeftNum.text = LNum.ToString();
				}
			}
			else
			{
				if (LinCount >= 2)
				{
					isF = true;
					f_myid = t[i];
					grid_Button_kill[t[i]].LeftNumObj.gameObject.SetActive(true);
					grid_Button_kill[t[i]].LeftNum.text = LNum.ToString();
				}
			}
		}
	}
}
