using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数字键: one key of the play screen's keyboard, its digit taken from its name ("1".."9"). A tap
/// broadcasts NUM_BUTTON with the digit. Child 0 is the digit image (Self), child 1 the pencil
/// point.
/// </summary>
public class Input_Num_Button : MonoBehaviour
{
    public int Num;
    public Image Self;
    public Image point;
    /// <summary>
    /// The selected cell already shows this digit's mark.
    /// </summary>
    public bool isHave;
    /// <summary>
    /// 皮肤: the key's sprite, and its sprite while the digit is used up.
    /// </summary>
    public Sprite S1;
    public Sprite S2;
    private Button button;

    private void Awake()
    {
        Num = int.Parse(gameObject.name);
        Self = transform.GetChild(0).GetComponent<Image>();
        point = transform.GetChild(1).GetComponent<Image>();
        button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            EventCenter.Broadcast(eEventType.NUM_BUTTON, Num);
        });
    }

    /// <summary>
    /// Shows the skin's sprite when one is set.
    /// </summary>
    public void OnEnable()
    {
        if (S1 != null)
        {
            Self.sprite = button.interactable || S2 == null ? S1 : S2;
        }
    }

    /// <summary>
    /// 候选数模式: the pencil point shows while notes are being written.
    /// </summary>
    public void SetPoint(bool isCandidate)
    {
        point.gameObject.SetActive(isCandidate);
    }

    /// <summary>
    /// 开关: a digit placed nine times can't be entered again.
    /// </summary>
    public void OnOff(bool on)
    {
        button.interactable = on;
        Self.color = on ? Color.white : new Color(1, 1, 1, 0.3f);
        OnEnable();
    }
}
