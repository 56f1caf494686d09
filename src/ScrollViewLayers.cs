/*
 * Lets a horizontal ScrollRect nested inside another ScrollRect hand vertical drags to the outer
 * one. On the first drag event it compares the press point with the drag start. A vertical gap
 * over 10 turns off its own horizontal scrolling and forwards the rest of the drag to the parent;
 * begin and end are forwarded whatever the direction. Start looks for the parent ScrollRect three,
 * four or five levels up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollViewLayers : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler {

    private ScrollRect parentScrollRect;
    private bool frist = true;
    private ScrollRect self;
	private Vector2 beginPos;
    private Vector2 endPos;
    private bool canMove = false;
	public void OnBeginDrag(PointerEventData eventData)
    {
        frist = true;
        canMove = false;
		beginPos = eventData.position;
		if (parentScrollRect != null)
        {
            parentScrollRect.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
		if (frist) {
			frist = false;
			endPos = eventData.pressPosition;
			// Example: pressed at y = 100 with the drag begun at y = 115 gives 15 > 10, so the
			// gesture counts as vertical.
			if (Mathf.Abs (endPos.y - beginPos.y) > 10) {
				this.self.horizontal = false;
				canMove = true;
			}
		}
		if (parentScrollRect != null && canMove)
        {
            parentScrollRect.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Horizontal scrolling is restored at every drag end, because OnDrag may have turned it
        // off.
        this.self.horizontal = true;
        if (parentScrollRect != null)
        {
            parentScrollRect.OnEndDrag(eventData);
        }
    }

    // Use this for initialization
    void Start () {
        self = transform.GetComponent<ScrollRect>();
        parentScrollRect = transform.parent.parent.parent.GetComponent<ScrollRect>();
        if(parentScrollRect == null)
        {
            parentScrollRect = transform.parent.parent.parent.parent.GetComponent<ScrollRect>();
            if (parentScrollRect == null)
            {
                parentScrollRect = transform.parent.parent.parent.parent.parent.GetComponent<ScrollRect>();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
