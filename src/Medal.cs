/*
 * A Button subclass for one medal cell that caches its parts by child position: the frame at child
 * 0 with the new mark and badge beneath it, the name at 1 and a divider at 2.
 */
using UnityEngine.UI;
using UnityEngine;

public class Medal : Button {


	public Image medal;

    public Image badge;

    public Text text;

    public Image newImg;

    public Image line;

    private void Awake()
    {
        medal = transform.GetChild(0).GetComponent<Image>();
        text = transform.GetChild(1).GetComponent<Text>();
        newImg = transform.GetChild(0).GetChild(0).GetComponent<Image>();
        badge = transform.GetChild(0).GetChild(1).GetComponent<Image>();
        line = transform.GetChild(2).GetComponent<Image>();
    }
}
