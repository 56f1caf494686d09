/*
 * Pause popup whose buttons close it and broadcast a PAUSE_LOGIC code: the background and Continue
 * both send 0, GiveUp sends 1, Restart sends 2 and Setting sends 3.
 */
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class Pause_PopUp : UIFrameWork.BaseUI
{
    void Awake()
    {
        currentUIType.type = UIFormType.PopUp;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;
        transform.Find("BG").GetComponent<Button>().onClick.AddListener(() =>{ Click(0); });
        transform.Find("Array_Btn/Continue").GetComponent<Button>().onClick.AddListener(() => { Click(0); });
        transform.Find("Array_Btn/GiveUp").GetComponent<Button>().onClick.AddListener(() => { Click(1); });
        transform.Find("Array_Btn/Restart").GetComponent<Button>().onClick.AddListener(() => { Click(2); });
        transform.Find("Array_Btn/Setting").GetComponent<Button>().onClick.AddListener(() => { Click(3); });
    }
    /// <summary>
    /// Closes the popup first, then broadcasts the chosen code.
    /// </summary>
    void Click(int what)
    {
        CloseUI();
        EventCenter.Broadcast<int>(eEventType.PAUSE_LOGIC, what);
    }
    void Start()
    {

    }
    void Update()
    {
        // On Android the back key, read as Escape, resumes exactly like Continue.
        if (Application.platform == RuntimePlatform.Android)
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Click(0);
            }
        }
    }

}
