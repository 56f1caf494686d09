/*
 * Sets itself up as a translucent pop-up and, whenever a "Props" message arrives, shows the first
 * string of the message's values in the child Text named "Text".
 */
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class PropDataUI : BaseUI
{
    private Text nameText;
    void Awake()
    {
        currentUIType.type = UIFormType.PopUp;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        nameText = UnityHelper.Find(gameObject.transform, "Text").GetComponent<Text>();
        this.ReceiveMsg("Props", delegate (KeyValuesUpdate hander)
        {
            if (nameText)
            {
                var names = hander.Values as string[];
                nameText.text = names[0];
            }
        });
    }
}
