/*
 * Holds the text and image parts of one membership option, found by child position, plus string
 * fields for other code to fill. Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Soduko.Service;
using Soduko.Controller;
using LitJson;
using Soduko.Tool;

public class Vip : MonoBehaviour
{
    //====================正常====================
    public Image recommend;
    public Image lijian;
    public Image lijianRed;
    public Text vipTitle;
    public Text money;
    public Text perMonth;

    //====================续费====================
    public Text perMonthRenew;
    public Text vipTitleRenew;
    public Text moneyRenew;

    public string type;
    public string typeRenew;
    public string preferent;
    public string infoRenew;
    public string info;

    void Awake()
    {
        // Children 1 to 5 are the normal set and 6 to 9 the renewal set, while child 0 is not
        // looked up. Reordering the children in the prefab breaks these lookups.
        recommend = transform.GetChild(1).GetComponent<Image>();
        lijian = transform.GetChild(2).GetComponent<Image>();
        vipTitle = transform.GetChild(3).GetComponent<Text>();
        money = transform.GetChild(4).GetComponent<Text>();
        perMonth = transform.GetChild(5).GetComponent<Text>();

        //==============红色三件套==============
        lijianRed = transform.GetChild(6).GetComponent<Image>();
        perMonthRenew = transform.GetChild(7).GetComponent<Text>();
        vipTitleRenew = transform.GetChild(8).GetComponent<Text>();
        moneyRenew = transform.GetChild(9).GetComponent<Text>();
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
