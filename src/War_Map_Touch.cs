/*
 * Data holders for map cells and the pointer handlers that turn a tap on the map into a call on
 * its panel. War_Map_Touch and Puzzle_Map_Touch share the same logic, wired to War_Panel and
 * Puzzle_Panel. Each records the pointer position on down and up, and the click handler forwards
 * the release point to onWarMapTouch only for short presses, leaving longer drags to camera
 * panning.
 */
using LitJson;
using Soduko.Sql;
using Soduko.Tool;
using System.Collections.Generic;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

public class War_Button_Data
{
    public int d;
    public int u;
    public string i = "";
    public string l = "";
    /// <summary>
    /// Filled by War_Panel.InitKey with the grid indices of every tile in this cell.
    /// </summary>
    public List<int> WB_Id_List = new List<int>();
}
public class War_Button
{
    public int id;
    public Vector3Int v3i;
    public War_Panel WP;
    public Color MyColor;
    public War_Button_Data WBD;
}

public class Puzzle_Button
{
    public int id;
    public Vector3Int v3i;
    public Puzzle_Panel WP;
    public Color MyColor;
    public War_Button_Data WBD;
}

public class War_Map_Touch : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler, UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
    public War_Panel WP;
    public bool MapLock = false;
    public Vector3 touchdown = Vector3.zero;
    public Vector3 touchup = Vector3.zero;
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Positions come from Input.mousePosition in screen pixels; a release 10 pixels from the
        // press, e.g. (100,200) to (100,210), exceeds the 5-pixel limit and is ignored.
        if (Vector3.Distance(touchdown, touchup) <= 5)
        {
            WP.onWarMapTouch(touchup);
        }
    }
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        touchdown = Input.mousePosition;
    }
    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        touchup = Input.mousePosition;
    }
}
public class Puzzle_Map_Touch : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler, UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
    public Puzzle_Panel WP;
    public bool MapLock = false;
    public Vector3 touchdown = Vector3.zero;
    public Vector3 touchup = Vector3.zero;
    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (Vector3.Distance(touchdown, touchup) <= 5)
        {
            WP.onWarMapTouch(touchup);
        }
    }
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        touchdown = Input.mousePosition;
    }
    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        touchup = Input.mousePosition;
    }
}
