/*
 * Holds references to one theme cell's UI parts. Awake looks them up by child name and position,
 * so Skin_Panel can use them right after AddComponent.
 */
using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// 皮肤对象
/// </summary>
public class Skin_Toggle : MonoBehaviour
{

    /// <summary>
    /// Set by Skin_Panel from the server list; the default cell keeps 0.
    /// </summary>
    public int themeId;
    public int unlockWayShow;
    public int unlockWay;
    public string path = "";
    public string resourcePath = "";
    public string info = "";

    
    public Toggle toggle;
    public Image bg;
    public Text name;
    public Text exNum;
    public Text nowNum;
    public Button BuyBtn;//购买按钮
    public Text zheNum;//折扣数

    public GameObject Loading;
    public GameObject yes;
    #region 方法
    private void Awake()
    {
        toggle = transform.GetComponent<Toggle>();
        // The prefab must have the Toggle on its root, the background Image as its first child and
        // the name Text as its second.
        bg = toggle.transform.GetChild(0).GetComponent<Image>();
        name = toggle.transform.GetChild(1).GetComponent<Text>();
        nowNum = transform.Find("nowNum").GetComponent<Text>();
        exNum = transform.Find("exNum").GetComponent<Text>();
        // zheNum is the second child of "zhe"; Skin_Panel shows or hides "zhe" itself as the
        // discount badge.
        zheNum = transform.Find("zhe").GetChild(1).GetComponent<Text>();
        BuyBtn = transform.Find("BuyButton").GetComponent<Button>();
        Loading = transform.Find("Loading").gameObject;
        // "yes" is the in-use marker that Skin_Panel moves between cells.
        yes = transform.Find("yes").gameObject;
    }

    #endregion


    #region system method
    private void Start()
    {

    }

    private void Update()
    {

    }
    #endregion
}
