/*
 * Recolors every Text under a button while it is pressed. TouchColor is applied on press and on
 * re-entry while still held, and NormalColor on exit and release. Down remembers the press across
 * exit and re-entry, because exit leaves it set. All four handlers do nothing while the Button is
 * not interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Btn_Color_Changing : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    public Color NormalColor = Color.black;
    public Color TouchColor = Color.white;
    private Button self;
    public bool Down;
    private void Awake()
    {
        // Sets alpha to 1 so colors picked in the inspector show fully opaque.
        NormalColor.a = 1;
        TouchColor.a = 1;
        self = transform.GetComponent<Button>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!self.interactable)
            return;
        
        Down = true;
        
        // GetComponentsInChildren includes a Text on this object itself and skips inactive
        // children.
        foreach (Text t in transform.GetComponentsInChildren<Text>())
        {
            t.color = TouchColor;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!self.interactable)
            return;
        
        foreach (Text t in transform.GetComponentsInChildren<Text>())
        {
            t.color = NormalColor;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!self.interactable)
            return;
        
        Down = false;
        foreach(Text t in transform.GetComponentsInChildren<Text>())
        {
            t.color = NormalColor;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!self.interactable)
            return;
        
        if (!Down)
            return;
        foreach (Text t in transform.GetComponentsInChildren<Text>())
        {
            t.color = TouchColor;
        }
    }
}
