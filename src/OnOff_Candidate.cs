/*
 * Drives a two-state pen toggle. Click flips isOn, swaps the light sprite and plays a short nudge
 * tween on the button, while Click(true) only refreshes the sprite for the current state. With the
 * default skin (SkinType 0) or isNoSkin, the sprites come from the answer atlas. Otherwise they
 * come from the skin bundle, which Click(true) loads asynchronously into S1 and S2, so it must run
 * before a toggle can show skin sprites.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OnOff_Candidate : MonoBehaviour
{
  public bool isOn;
  public Image BtnImage;
  public Image LightImage;
  /// <summary>
  /// True while the nudge tween runs; a click during it still flips the state and sprite but starts
  /// no second tween.
  /// </summary>
  private bool Ani;
  /// <summary>
  /// Skin sprites for off (S1) and on (S2), null until the bundle load in the update path delivers
  /// them; until then, toggling under a skin leaves the light sprite unchanged.
  /// </summary>
  private Sprite S1;
  private Sprite S2;
  public bool isNoSkin;

  public void Click(bool isUpdate = false)
  {
    if (!isUpdate)
    {
      this.isOn = !this.isOn;
      MusicManager.instance.playEffect("pen");
      if (this.isOn)
      {
        if (Global_Data.Instance.SkinType == 0 || this.isNoSkin)
          this.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_1");
        else if (this.S2 != null)
          this.LightImage.sprite = this.S2;
        if (this.Ani)
          return;
        this.Ani = true;
        // Moves to local x 30 and back (two yoyo loops of 0.2 s each), then clears Ani.
        this.BtnImage.transform.DOLocalMoveX(30f, 0.2f).SetLoops(2, LoopType.Yoyo).OnComplete(() => this.Ani = false);
      }
      else
      {
        if (Global_Data.Instance.SkinType == 0 || this.isNoSkin)
          this.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_0");
        else if (this.S1 != null)
          this.LightImage.sprite = this.S1;
        if (this.Ani)
          return;
        this.Ani = true;
        this.BtnImage.transform.DOLocalMoveX(30f, 0.2f).SetLoops(2, LoopType.Yoyo).OnComplete(() => this.Ani = false);
      }
    }
    else if (Global_Data.Instance.SkinType == 0 || this.isNoSkin)
    {
      if (this.isOn)
        this.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_1");
      else
        this.LightImage.sprite = ResourcesMgr.Get_UI_Sprite("UIAtlas/Answer", "button_answer_pen_0");
    }
    else
    {
      // Both loads start together and may finish in either order; each callback caches its sprite
      // and applies it only if it matches isOn when it arrives, so a toggle made mid-load is
      // respected.
      this.StartCoroutine((IEnumerator) Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_off", (System.Action<Sprite>) (sp =>
      {
        if (sp == null)
          return;
        this.S1 = sp;
        if (this.isOn)
          return;
        this.LightImage.sprite = this.S1;
      })));
      this.StartCoroutine((IEnumerator) Singleton<BundleManager>.Instance.Get_UI_Sprite_Bandle("skin_beach", "skin_on", (System.Action<Sprite>) (sp =>
      {
        if (sp == null)
          return;
        this.S2 = sp;
        if (!this.isOn)
          return;
        this.LightImage.sprite = this.S2;
      })));
    }
  }

  private void Awake()
  {
    // Depends on child order (first child is the light image, second the button) and overrides any
    // inspector assignment.
    this.LightImage = this.transform.GetChild(0).GetComponent<Image>();
    this.BtnImage = this.transform.GetChild(1).GetComponent<Image>();
  }
}
