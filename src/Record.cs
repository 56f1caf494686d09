/*
 * Row widget for leaderboard and personal-record lists: Awake binds the first five children by
 * position to the fields, and a button click hands libraryId and logId to callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 排行榜和我的记录上的ui
/// </summary>
public class Record : MonoBehaviour
{

    public Text number;
    public Text useTime;
    public Text createTime;
    public Button toMyBtn;
    /// <summary>
    /// 是否是进入游戏后的题
    /// </summary>
    public Image note;


    #region
    /// <summary>
    /// Left null, clicks do nothing; callers set it along with the two ids.
    /// </summary>
    public CallBack<string, string> callback;
    public string logId;
    public string libraryId;


    #endregion


    void Awake()
    {
        number = transform.GetChild(0).GetComponent<Text>();
        useTime = transform.GetChild(1).GetComponent<Text>();
        createTime = transform.GetChild(2).GetComponent<Text>();
        toMyBtn = transform.GetChild(3).GetComponent<Button>();

        toMyBtn.onClick.AddListener(() =>
        {

            if (callback != null)
            {

                callback(libraryId, logId);
            }
           

        });

        note = transform.GetChild(4).GetComponent<Image>();
    }

}
