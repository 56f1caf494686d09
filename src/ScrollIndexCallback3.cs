/*
 * A scroll-list cell that shows one Book_Button entry from Global_Data.Instance.BookButtonList and
 * lets the player buy its photo. Awake finds the cell's parts by child position and registers a
 * buy handler. ScrollCellIndex stores the entry in BB and sets the photo, name and lock state from
 * it. Update swaps the photo in once it arrives. The buy handler sends BB's mapId and, on success,
 * marks BB as owned and unlocks the cell.
 */
using System;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScrollIndexCallback3 : MonoBehaviour
{
    public Image myPhoto;
    public Text Name;
    public GameObject Lock;
    public GameObject Loading;
    public GameObject Money;
    public Button buybutton;

    public Book_Button BB;
    public GameObject nofinish;

    private void Awake()
    {
        // Lookups depend on a fixed child order: child 1 is the name text, and child 0 holds the
        // photo, lock, loading, money, buy button and unfinished marker at positions 0 to 5.
        Name = transform.GetChild(1).GetComponent<Text>();
        myPhoto = transform.GetChild(0).GetChild(0).GetComponent<Image>();
        Lock = transform.GetChild(0).GetChild(1).gameObject;
        Loading = transform.GetChild(0).GetChild(2).gameObject;
        Money = transform.GetChild(0).GetChild(3).gameObject;
        buybutton = transform.GetChild(0).GetChild(4).GetComponent<Button>();
        nofinish = transform.GetChild(0).GetChild(5).gameObject;
        buybutton.onClick.AddListener(delegate
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("mapId", BB.mapId);
            War_Service.puzzlecooperateBuyMapBattlePhoto(this, param, (obj) =>
            {
                if ("success" == Soduko.Tool.CommonUtil.getStatus(obj))
                {
                    LitJson.JsonData res = (LitJson.JsonData)obj;
                    Debug.Log(res.ToJson());
                    UIManager.instance.ShowTips("购买成功");
                    BB.isHave = true;
                    Lock.gameObject.SetActive(false);
                    buybutton.gameObject.SetActive(false);
                    Money.gameObject.SetActive(false);
                    if (Soduko.Tool.CommonUtil.hasKey(res, "answer"))
                    {
                        // The server's answer is 1-based, so an answer of "2" selects answers[1].
                        Name.text = BB.answers[int.Parse(res["answer"].ToString()) - 1];
                    }
                }
                else
                {
                    UIManager.instance.ShowTips("购买失败");
                }
            });
        });
    }

    private void ScrollCellIndex(int idx)
    {
        int pos = idx;

        // Indexes at or past the list count leave BB and the cell's display unchanged.
        if (idx < Global_Data.Instance.BookButtonList.Count)
        {
            BB = Global_Data.Instance.BookButtonList[pos];
            {
                if (BB.MyPhoto != null )
                {
                    myPhoto.sprite = BB.MyPhoto;
                    Loading.SetActive(false);
                }
                else
                {
                    Loading.SetActive(true);
                }
                // An isFinish of 0 shows the unfinished marker and hides the name but does not
                // change the lock, buy or money objects.
                if (BB.isFinish == 0)
                {
                    nofinish.SetActive(true);
                    Name.text = "???";
                }
                else
                {
                    nofinish.SetActive(false);
                    if (BB.isHave)
                    {
                        Lock.gameObject.SetActive(false);
                        buybutton.gameObject.SetActive(false);
                        Money.gameObject.SetActive(false);
                        Name.text = BB.Name;
                    }
                    else
                    {
                        Lock.gameObject.SetActive(true);
                        buybutton.gameObject.SetActive(true);
                        Money.gameObject.SetActive(true);
                        Name.text = "???";
                    }
                }
            }
        }
        Debug.Log(name);
    }

    private void Update()
    {
        // Polls every frame while the loading indicator is shown, so a photo that loads after the
        // cell was filled still appears.
        if (Loading.gameObject.activeSelf && BB != null && BB.MyPhoto != null)
        {
            myPhoto.sprite = BB.MyPhoto;
            Loading.SetActive(false);
        }
    }
}
