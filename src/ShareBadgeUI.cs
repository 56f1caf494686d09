using LitJson;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 分享徽章: the share page of a medal, over the badge detail page, whose share button opens it
/// and then sends SHARE_BADGE with the medal shown; it shows that medal's name and when it was
/// received. Return (or the Android back key) closes it.
/// </summary>
public class ShareBadgeUI : BaseUI
{
    private Text medalName;
    private Text receiveDate;

    void Awake()
    {
        currentUIType.type = UIFormType.PopUp;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        medalName = UnityHelper.Find(transform, "ShareBG/Name").GetComponent<Text>();
        receiveDate = UnityHelper.Find(transform, "ShareBG/Time").GetComponent<Text>();
        RigisterBtnOnClick("RetBtn", (go) =>
        {
            CloseUI();
        });
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            CloseUI();
        }
    }

    /// <summary>
    /// The medal to share, as the detail page holds it: name and order make "name + order + 阶徽章".
    /// </summary>
    void onShareBadge(JsonData medal)
    {
        string name = CommonUtil.hasKey(medal, "name") ? medal["name"].ToString() : "";
        if (CommonUtil.hasKey(medal, "order"))
        {
            name += medal["order"].ToString() + "阶徽章";
        }
        medalName.text = name;
        if (CommonUtil.hasKey(medal, "receiveDate"))
        {
            receiveDate.text = CommonUtil.dataFormat(CommonUtil.convertLongDateTime(long.Parse(medal["receiveDate"].ToString())), "yyyy.MM.dd") + " 获得";
        }
        else
        {
            receiveDate.text = "";
        }
    }

    private void OnEnable()
    {
        // The opener broadcasts right after opening, so the page listens only while shown.
        EventCenter.AddListener<JsonData>(eEventType.SHARE_BADGE, onShareBadge);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener<JsonData>(eEventType.SHARE_BADGE, onShareBadge);
    }
}
