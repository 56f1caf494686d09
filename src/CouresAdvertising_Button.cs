/*
 * Holds the UI references and ids for one advertising entry. The ids, the section name and
 * unLockWay are only stored here.
 */
using UnityEngine;
using UnityEngine.UI;

public class CouresAdvertising_Button : MonoBehaviour
{
    public int pathId = 1;

    public Image AdvertisingImage;
    public Image AdvertisingName;
    public Image Advertising_LittleName;
    public Image Advertising_Try;
    public Text AdvertisingTips;
    public string chapterId;
    public string sectionId;
    public string sectionName;

    public string TochapterId;
    public string TosectionId;

    public int unLockWay;

    /// <summary>
    /// Finds its references by child order: children 0 to 2 are images, child 3 is text, and
    /// Advertising_Try is the first child of child 0.
    /// </summary>
    void Awake()
    {
        AdvertisingImage = transform.GetChild(0).GetComponent<Image>();
        AdvertisingName = transform.GetChild(1).GetComponent<Image>();
        Advertising_LittleName = transform.GetChild(2).GetComponent<Image>();
        AdvertisingTips = transform.GetChild(3).GetComponent<Text>();
        Advertising_Try = transform.GetChild(0).GetChild(0).GetComponent<Image>();

    }
}
