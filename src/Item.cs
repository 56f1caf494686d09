/*
 * Turns a row's first three children into Medal buttons. Tapping one invokes callBack with the
 * matching type1, type2 or type3; nothing happens when callBack is unset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
using Object = UnityEngine.Object;

public class Item : MonoBehaviour {

    public Medal medal1;
    public Medal medal2;
    public Medal medal3;

    public string type1;
    public string type2;
    public string type3;

    public CallBack<string> callBack;

    private void Awake() {
        Debuger.Log("aaaaaaaaaaa");
        medal1 = this.transform.GetChild(0).gameObject.AddComponent<Medal>();
        medal2 = this.transform.GetChild(1).gameObject.AddComponent<Medal>();
        medal3 = this.transform.GetChild(2).gameObject.AddComponent<Medal>();

        // The type field is read at click time, so values assigned after Awake still take effect.
        medal1.onClick.AddListener(() => {
            callBack?.Invoke(type1);
        });
        medal2.onClick.AddListener(() => {
            callBack?.Invoke(type2);
        });
        medal3.onClick.AddListener(() => {
            callBack?.Invoke(type3);
        });
    }
}
