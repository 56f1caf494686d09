using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 格子: one cell of a play board. Child 0 is the digit, child 1 holds the nine candidate marks
/// in digit order. A tap broadcasts GIRD_BUTTON with the cell's id.
/// </summary>
public class Grid_Button : MonoBehaviour
{
    public int id;
    public Image MyImage;
    public Text Num;
    public Text[] Candidate_Num = new Text[9];
    /// <summary>
    /// 候选数底色: each mark's background (its child 0), coloured by the lessons' boards.
    /// </summary>
    public Image[] Candidate_Num_BG = new Image[9];
    /// <summary>
    /// 显示的候选数, by digit-1.
    /// </summary>
    public bool[] CandidateShow = new bool[9];
    /// <summary>
    /// 候选数冲突: 1 where the mark clashes with a digit of its row, column or box.
    /// </summary>
    public int[] CandidateColor = new int[9];
    public bool isLock;
    public bool isError;
    public bool isCandidate;
    public bool isAnswer;
    /// <summary>
    /// 奇数格: marked to hold an odd digit (丝路奇偶 and BL).
    /// </summary>
    public bool isJi;
    /// <summary>
    /// 颜色动画中: the finish animation owns the cell's colour until it ends.
    /// </summary>
    public bool colorAniLock;
    /// <summary>
    /// The colour the cell takes when its animation ends.
    /// </summary>
    public Color Finalcolor = Color.white;
    public Tween AniTween;

    private void Awake()
    {
        MyImage = GetComponent<Image>();
        Num = transform.GetChild(0).GetComponent<Text>();
        Transform candidates = transform.GetChild(1);
        for (int i = 0; i < 9; i++)
        {
            Candidate_Num[i] = candidates.GetChild(i).GetComponent<Text>();
            Candidate_Num[i].text = (i + 1).ToString();
            Candidate_Num[i].color = Color.clear;
            Candidate_Num_BG[i] = Candidate_Num[i].transform.GetChild(0).GetComponent<Image>();
            Candidate_Num_BG[i].color = Color.clear;
        }
        GetComponent<Button>().onClick.AddListener(() =>
        {
            EventCenter.Broadcast(eEventType.GIRD_BUTTON, id);
        });
    }

    /// <summary>
    /// 清空: no digit, no marks, no error.
    /// </summary>
    public void Clear()
    {
        Num.text = "";
        isError = false;
        isCandidate = false;
        for (int i = 0; i < 9; i++)
        {
            CandidateShow[i] = false;
            CandidateColor[i] = 0;
            Candidate_Num[i].color = Color.clear;
            Candidate_Num_BG[i].color = Color.clear;
        }
    }

    /// <summary>
    /// 锁定: a cell outside an exercise's area can't be chosen (the board greys it, isLock).
    /// </summary>
    public void Grid_Lock()
    {
        isLock = true;
        GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// 解锁: the cell can be chosen again.
    /// </summary>
    public void Grid_unLock()
    {
        isLock = false;
        GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// 切换候选数: shows or hides the mark of digit index+1.
    /// </summary>
    public void touchCandidate(int index)
    {
        CandidateShow[index] = !CandidateShow[index];
        Candidate_Num[index].color = CandidateShow[index] ? Color_Table.GetColor(CandidateColor[index] == 0 ? Color_Table.CANDIDATE_NORMAL : Color_Table.CANDIDATE_CONFLICT) : Color.clear;
    }

    /// <summary>
    /// 抖动: a wrong digit shakes its cell.
    /// </summary>
    public void Shake_Effect()
    {
        transform.DOShakePosition(0.3f, 10f);
    }
}
