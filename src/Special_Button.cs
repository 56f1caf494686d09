/*
 * Wires a menu button that routes a click by its answerType. Types valued 30 to 36 open the answer
 * table and broadcast a difficulty touch unless the button is locked. The two blue-sky types
 * broadcast their own event, and the listed special types open the special selection panel through
 * ShowSpecial; any other type does nothing. Awake caches child elements by name and attaches
 * OnClick to the Button, so the object needs children named Names, EgName, CompleteDegree,
 * vip_img, Title_img and Unlock_img.
 */
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class Special_Button : MonoBehaviour
{
  public Image SelfImage;
  public Text Names;
  public Text EgName;
  public Text CompleteDegree;
  public Image vip_img;
  public Image Title_img;
  public Image Unlock_img;
  public string info;
  public string people;
  public string numdiamond;
  public string exnumdiamond;
  public AnswerType answerType;
  public Button SelfButton;
  /// <summary>
  /// In OnClick this only affects types in the 30 to 36 range.
  /// </summary>
  public bool islock;
  public bool vipFunPlay;

  private void Awake()
  {
    this.SelfImage = this.GetComponent<Image>();
    this.Names = this.transform.Find("Names").GetComponent<Text>();
    this.EgName = this.transform.Find("EgName").GetComponent<Text>();
    this.CompleteDegree = this.transform.Find("CompleteDegree").GetComponent<Text>();
    this.vip_img = this.transform.Find("vip_img").GetComponent<Image>();
    this.Title_img = this.transform.Find("Title_img").GetComponent<Image>();
    this.Unlock_img = this.transform.Find("Unlock_img").GetComponent<Image>();
    this.SelfButton = this.transform.GetComponent<Button>();
    this.SelfButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClick));
  }

  public void OnClick()
  {
    // Checked first, so a type in this numeric range never reaches the branches below.
    if ((int) this.answerType >= 30 && (int) this.answerType <= 36)
    {
      // A locked button shows a tip and opens nothing.
      if (this.islock)
      {
        UIManager.instance.ShowTips("敬请期待", 0.0f, 0.0f, 0.0f, true);
        return;
      }
      UIManager.instance.ShowUI("Answer_Table_Panel", null);
      // Every difficulty touch from this button carries the value 1.
      EventCenter.Broadcast<AnswerType, int>(eEventType.TOUCH_DIFFICULTY, this.answerType, 1);
      return;
    }
    if (this.answerType == AnswerType.BlUESKY_SIX || this.answerType == AnswerType.BlUESKY_NINE)
    {
      EventCenter.Broadcast<AnswerType>(eEventType.BLUE_SKY_BUTTON, this.answerType);
      return;
    }
    // Each named special branch logs and then passes the same value as answerType to ShowSpecial;
    // the combined branch below does the same without logging.
    if (this.answerType == AnswerType.SPECIAL_DIAGONAL)
    {
      Debuger.Log((object) ("获取对角线数独" + AnswerType.SPECIAL_DIAGONAL));
      this.ShowSpecial(AnswerType.SPECIAL_DIAGONAL);
    }
    else if (this.answerType == AnswerType.SPECIAL_FOUR)
    {
      Debuger.Log((object) ("获取四宫格数独" + this.answerType));
      this.ShowSpecial(AnswerType.SPECIAL_FOUR);
    }
    else if (this.answerType == AnswerType.SPECIAL_PARITY)
    {
      Debuger.Log((object) ("获取不连续数独" + this.answerType));
      this.ShowSpecial(AnswerType.SPECIAL_PARITY);
    }
    else if (this.answerType == AnswerType.SPECIAL_KILLER)
    {
      Debuger.Log((object) ("获取杀手数独" + this.answerType));
      this.ShowSpecial(AnswerType.SPECIAL_KILLER);
    }
    else if (this.answerType == AnswerType.SPECIAL_SIX)
    {
      Debuger.Log((object) ("获取六宫数独" + this.answerType));
      this.ShowSpecial(AnswerType.SPECIAL_SIX);
    }
    else if (this.answerType == AnswerType.SPECIAL_GREATERTHAN)
    {
      Debuger.Log((object) ("获取数比数独" + this.answerType));
      this.ShowSpecial(AnswerType.SPECIAL_GREATERTHAN);
    }
    else if (this.answerType == AnswerType.SPECIAL_FOUR_DIAGONAL
      || this.answerType == AnswerType.SPECIAL_FOUR_PARITY
      || this.answerType == AnswerType.SPECIAL_FOUR_KILLER
      || this.answerType == AnswerType.SPECIAL_SIX_DIAGONAL
      || this.answerType == AnswerType.SPECIAL_SIX_PARITY
      || this.answerType == AnswerType.SPECIAL_SIX_KILLER
      || this.answerType == AnswerType.SPECIAL_FOUR_GREATERTHAN
      || this.answerType == AnswerType.SPECIAL_SIX_GREATERTHAN
      || this.answerType == AnswerType.SPECIAL_CONTINUE_FOUR
      || this.answerType == AnswerType.SPECIAL_CONTINUE_SIX
      || this.answerType == AnswerType.SPECIAL_CONTINUE_NINE)
    {
      this.ShowSpecial(this.answerType);
    }
  }

  private void ShowSpecial(AnswerType type)
  {
    UIManager.instance.ShowUI("SpecialSelectPanel", null);
    // Sent after the panel is shown, carrying the panel name, "SpecialPanel" and the chosen type
    // to ON_SPECIAL_UPDATE listeners.
    EventCenter.Broadcast<string, string, AnswerType>(eEventType.ON_SPECIAL_UPDATE, "SpecialSelectPanel", "SpecialPanel", type);
  }

  private void Start()
  {
  }

  private void Update()
  {
  }
}
