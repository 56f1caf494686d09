using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the Text of the first child.
/// </summary>
public class LoadingText : MonoBehaviour
{
    public Text text;
    void Awake()
    {
        // Overwrites any Text assigned in the inspector with the first child's.
        text = transform.GetChild(0).GetComponent<Text>();
    }
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
