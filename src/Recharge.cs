/*
 * Binds one recharge entry's icon, value text, button and hot badge by fixed child indices and, on
 * click, passes its type string to callback, which the owner assigns; with no callback set the
 * click does nothing.
 */
using Soduko.Enum;
using UnityEngine;
using UnityEngine.UI;

public class Recharge : MonoBehaviour
{
    public Text value;

    public Button rechargeBtn;

    public Image hot;

    public CallBack<string> callback;

    public string type;

    public Image imageType;

    /// <summary>
    /// These indices must match the prefab hierarchy, since GetChild throws on an index that does
    /// not exist.
    /// </summary>
    void Awake()
    {
        imageType = transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>();
        value = transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>();
        rechargeBtn = transform.GetChild(0).GetChild(2).GetComponent<Button>();
        hot = transform.GetChild(0).GetChild(3).GetComponent<Image>();
        rechargeBtn.onClick.AddListener(() =>
        {
            callback?.Invoke(type);
        });
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
