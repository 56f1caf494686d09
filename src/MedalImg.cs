/*
 * A Button that caches its display parts by child position: the Image on child 0, then the badge,
 * name text, time text and new-marker image from child 0's children 0 to 3, which the prefab
 * hierarchy must provide in that order.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIFrameWork;
using LitJson;
using Soduko.Tool;
using Soduko.Controller;

public class MedalImg : Button
{
    public Image medal;
    public Image badge;
    public Text medalName;
    public Text time;
    public Image newImg;
    // Use this for initialization
    private void Awake()
    {
        medal = transform.GetChild(0).GetComponent<Image>();
        badge = transform.GetChild(0).GetChild(0).GetComponent<Image>();
        medalName = transform.GetChild(0).GetChild(1).GetComponent<Text>();
        time = transform.GetChild(0).GetChild(2).GetComponent<Text>();
        newImg = transform.GetChild(0).GetChild(3).GetComponent<Image>();
    }
}
