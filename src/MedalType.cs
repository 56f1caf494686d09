using UnityEngine;
using UnityEngine.UI;

public class MedalType : MonoBehaviour {

	// Use this for initialization
	void Start () {

    }

    // Update is called once per frame
    void Update () {

    }

    public ScrollRect medalList;

    public Text medalTypeName;

    private void Awake() {
 
		// Child 0 holds the medal ScrollRect; the group name Text is the first child of child 1.
		medalList = this.transform.GetChild(0).GetComponent<ScrollRect>();
		this.medalTypeName = this.transform.GetChild(1).GetChild(0).GetComponent<Text>();
	}
}
