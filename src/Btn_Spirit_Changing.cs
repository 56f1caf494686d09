/*
 * Swaps the sprite of the Image on the first child of the first child. touchSprite shows while
 * pressed, and normalSprite on exit or release. touchSprite comes back on re-entry only while Down
 * is set. Unlike Btn_Color_Changing, this class has no interactable check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Btn_Spirit_Changing : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    private Image self;
    public bool Down;
    public Sprite normalSprite;
    public Sprite touchSprite;
    private void Awake()
    {
        self = transform.GetChild(0).GetChild(0).GetComponent<Image>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {

        Down = true;
        self.sprite = touchSprite;
    }

    public void OnPointerExit(PointerEventData eventData)
    {

        self.sprite = normalSprite;
    }

    public void OnPointerUp(PointerEventData eventData)
    {

        Down = false;
        self.sprite = normalSprite;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!Down)
            return;
        self.sprite = touchSprite;
    }
}
