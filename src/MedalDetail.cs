/*
 * A Button subclass for one detail page that caches its parts by child position: the medal at
 * child 0 with the badge beneath it, the title at 1 and the description at 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class MedalDetail : Button {

    public Image medal;

    public Image badge;

    public Text text;

    public Text info;

    private void Awake()
    {
        medal = transform.GetChild(0).GetComponent<Image>();
        badge = transform.GetChild(0).GetChild(0).GetComponent<Image>();
        text = transform.GetChild(1).GetComponent<Text>();
        info = transform.GetChild(2).GetComponent<Text>();
    }
}
