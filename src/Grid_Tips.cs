using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示格子: one cell of the hint layer drawn over the board. Child 0 is the digit, child 1 holds
/// the nine candidate marks, each with its background as its child 0 and its highlight as its
/// child 1.
/// </summary>
public class Grid_Tips : MonoBehaviour
{
    public int id;
    public Image MyImage;
    public Text Num;
    public Text[] Candidate_Num = new Text[9];
    public Image[] Candidate_Num_BG = new Image[9];
    public GameObject[] CandidateHeight = new GameObject[9];
    /// <summary>
    /// 显示的候选数, by digit-1.
    /// </summary>
    public bool[] CandidateShow = new bool[9];

    private void Awake()
    {
        MyImage = GetComponent<Image>();
        Num = transform.GetChild(0).GetComponent<Text>();
        Transform candidates = transform.GetChild(1);
        for (int i = 0; i < 9; i++)
        {
            Candidate_Num[i] = candidates.GetChild(i).GetComponent<Text>();
            Candidate_Num[i].text = (i + 1).ToString();
            Candidate_Num_BG[i] = Candidate_Num[i].transform.GetChild(0).GetComponent<Image>();
            CandidateHeight[i] = Candidate_Num[i].transform.GetChild(1).gameObject;
        }
        Clear();
    }

    /// <summary>
    /// 清空: the hint layer shows nothing over the cell.
    /// </summary>
    public void Clear()
    {
        MyImage.color = Color.clear;
        Num.text = "";
        for (int i = 0; i < 9; i++)
        {
            CandidateShow[i] = false;
            Candidate_Num[i].color = Color.clear;
            Candidate_Num_BG[i].color = Color.clear;
            CandidateHeight[i].SetActive(false);
        }
    }
}
