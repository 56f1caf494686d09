using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选择格子: one cell of the exercise board's select mode (Sudoku_Checkerboard_select), a Toggle the
/// player switches on for each cell the exercise asks for. Child 0 is the digit, child 1 holds the
/// nine candidate marks, each with its background as its child 0.
/// </summary>
public class Grid_Toggle : MonoBehaviour
{
    public int id;
    public Toggle toggle;
    public Text Num;
    public Text[] Candidate_Num = new Text[9];
    public Image[] Candidate_Num_BG = new Image[9];
    /// <summary>
    /// 显示的候选数, by digit-1.
    /// </summary>
    public bool[] CandidateShow = new bool[9];

    private void Awake()
    {
        toggle = GetComponent<Toggle>();
        Num = transform.GetChild(0).GetComponent<Text>();
        Transform candidates = transform.GetChild(1);
        for (int i = 0; i < 9; i++)
        {
            Candidate_Num[i] = candidates.GetChild(i).GetComponent<Text>();
            Candidate_Num[i].text = (i + 1).ToString();
            Candidate_Num_BG[i] = Candidate_Num[i].transform.GetChild(0).GetComponent<Image>();
        }
        Clear();
    }

    /// <summary>
    /// 清空: off, not selectable, no digit and no candidates; the exercise unlocks the cells it uses.
    /// </summary>
    public void Clear()
    {
        toggle.isOn = false;
        toggle.interactable = false;
        Num.text = "";
        for (int i = 0; i < 9; i++)
        {
            CandidateShow[i] = false;
            Candidate_Num[i].color = Color.clear;
            Candidate_Num_BG[i].color = Color.clear;
        }
    }
}
