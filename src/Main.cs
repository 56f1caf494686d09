using UnityEngine;

public class Main : MonoBehaviour {

    public string UI_Name = "";
	// Use this for initialization
	void Start () {
        // Requires a UIManager on the same GameObject; the first screen shown is LoadingUI.
        GetComponent<UIFrameWork.UIManager>().ShowUI("LoadingUI",null);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
