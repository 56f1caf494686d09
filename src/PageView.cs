/*
 * Snaps a horizontal ScrollRect to whole pages and mirrors the current page on a row of toggles.
 * initialize computes one normalized scroll position per content child and enables one toggle per
 * page. Drags and the pageTo methods pick a page index, set the target position and clear isDrag,
 * after which Update eases the scroll toward that target. Page-change callbacks receive the chosen
 * index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PageView : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IEndDragHandler
{
  public ScrollRect rect;
  /// <summary>
  /// Normalized horizontal scroll position of each page, indexed by page number and filled by
  /// initialize.
  /// </summary>
  private List<float> posList = new List<float>();
  private float targethorizontal = 0.0f;
  /// <summary>
  /// Starts true, so Update does nothing until the first drag ends or a page is requested.
  /// </summary>
  private bool isDrag = true;
  private float startTime;
  private float startDragHorizontal;
  private int curIndex;
  public float sensitivity = 0.0f;
  public ToggleGroup toggleGroup;
  public CallBack<int> callbackPrevDrag;
  public CallBack<int> callbackNextDrag;
  public float speed = 4f;
  public List<Toggle> toggleArray = new List<Toggle>();

  public void initialize()
  {
    this.posList.Clear();
    // Assumes each page is one view wide. Example: content 3000 and view 1000 give scrollWidth
    // 2000 and positions 0, 0.5 and 1.0 for three pages; content exactly as wide as the view gives
    // every page position 0.
    float scrollWidth = this.rect.content.rect.width - this.GetComponent<RectTransform>().rect.width;
    float viewWidth = this.GetComponent<RectTransform>().rect.width;
    for (int index = 0; index < this.rect.content.transform.childCount; ++index)
      this.posList.Add(scrollWidth != 0.0f ? viewWidth * index / scrollWidth : 0.0f);
    this.curIndex = 0;
    this.toggleArray.Clear();
    for (int index = 0; index < this.toggleGroup.transform.childCount; ++index)
    {
      if (index < this.rect.content.transform.childCount)
      {
        this.toggleGroup.transform.GetChild(index).gameObject.SetActive(true);
        this.toggleArray.Add(this.toggleGroup.transform.GetChild(index).GetComponent<Toggle>());
      }
      else
        this.toggleGroup.transform.GetChild(index).gameObject.SetActive(false);
    }
    // With a single page, its only indicator toggle is hidden.
    if (this.toggleArray.Count == 1)
      this.toggleGroup.transform.GetChild(0).gameObject.SetActive(false);
    if (this.toggleArray.Count > 0)
    {
      for (int index = 0; index < this.toggleArray.Count; ++index)
        this.toggleArray[index].isOn = false;
      this.toggleArray[0].isOn = true;
    }
    this.targethorizontal = 0.0f;
  }

  public int getcurIndex() => this.curIndex;

  /// <summary>
  /// Clears pages and toggles and restores the speed and sensitivity defaults; initialize must run
  /// again before any paging call.
  /// </summary>
  public void destroy()
  {
    this.isDrag = true;
    this.startTime = 0.0f;
    this.curIndex = 0;
    this.speed = 4f;
    this.sensitivity = 0.0f;
    this.posList.Clear();
    this.toggleArray.Clear();
  }

  private void Awake()
  {
    this.rect = this.GetComponent<ScrollRect>();
    this.toggleGroup = this.transform.Find("toggleGroup").GetComponent<ToggleGroup>();
    this.initialize();
  }

  private void Update()
  {
    if (this.isDrag)
      return;
    this.startTime += Time.deltaTime;
    // The lerp factor grows with elapsed time, so with speed 4 it reaches 1 after 0.25 s and the
    // position then sits exactly on the target.
    this.rect.horizontalNormalizedPosition = Mathf.Lerp(this.rect.horizontalNormalizedPosition, this.targethorizontal, this.startTime * this.speed);
  }

  public void OnBeginDrag(PointerEventData eventData)
  {
    this.isDrag = true;
    this.startDragHorizontal = this.rect.horizontalNormalizedPosition;
  }

  public void OnEndDrag(PointerEventData eventData)
  {
    float horizontalNormalizedPosition = this.rect.horizontalNormalizedPosition;
    // Moves smaller than 0.02 of the scroll range snap back to the current page. A falling
    // normalized position means the content moved toward its start, so the previous page is
    // chosen.
    if (Mathf.Abs(this.startDragHorizontal - horizontalNormalizedPosition) >= 0.02f)
    {
      if (this.startDragHorizontal - horizontalNormalizedPosition > 0.0f)
      {
        --this.curIndex;
        if (this.curIndex < 0)
          this.curIndex = 0;
        // Callbacks fire even when clamping leaves the index unchanged at either end.
        if (this.callbackPrevDrag != null)
          this.callbackPrevDrag(this.curIndex);
      }
      else
      {
        ++this.curIndex;
        if (this.curIndex >= this.posList.Count)
          this.curIndex = this.posList.Count - 1;
        if (this.callbackNextDrag != null)
          this.callbackNextDrag(this.curIndex);
      }
    }
    this.targethorizontal = this.posList[this.curIndex];
    this.isDrag = false;
    this.startTime = 0.0f;
    if (this.toggleArray.Count <= 0)
      return;
    this.toggleArray[this.curIndex].isOn = true;
  }

  /// <summary>
  /// index is used unchecked, so it must be valid for both posList and toggleArray;
  /// callbackNextDrag fires whatever the direction of the jump.
  /// </summary>
  public void pageTo(int index)
  {
    Debuger.Log((object) "pageTo......");
    this.curIndex = index;
    this.targethorizontal = this.posList[this.curIndex];
    this.isDrag = false;
    this.startTime = 0.0f;
    this.toggleArray[this.curIndex].isOn = true;
    if (this.callbackNextDrag == null)
      return;
    this.callbackNextDrag(this.curIndex);
  }

  public void pagemustTo(int index)
  {
    // Unlike pageTo, this sets the scroll position at once, so Update's easing has nothing left to
    // do.
    this.curIndex = index;
    this.targethorizontal = this.posList[this.curIndex];
    this.rect.horizontalNormalizedPosition = this.posList[this.curIndex];
    this.isDrag = false;
    this.startTime = 0.0f;
    this.toggleArray[this.curIndex].isOn = true;
    if (this.callbackNextDrag == null)
      return;
    this.callbackNextDrag(this.curIndex);
  }
}
