/*
 * Holds one map entry's id, photo, name, image URL, status and answers.
 */
using UnityEngine;
using UnityEngine.UI;

public class Book_Button 
{
    public string mapId;
    public Sprite MyPhoto;
    public string Name;
    public string url;
    public bool isHave;
    public int isFinish;
    public string[] answers = new string[4];
}
