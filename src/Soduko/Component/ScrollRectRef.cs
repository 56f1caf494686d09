using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Soduko.Component
{
    /// <summary>
    /// 可回调的滚动列表: a ScrollRect that tells its owner about drags: beginDrag when one starts,
    /// endDrag when it ends, and, when it ends with the list pulled to (or past) its bottom,
    /// callback1(true) then callback2() so the owner loads the next page.
    /// </summary>
    public class ScrollRectRef : ScrollRect
    {
        public CallBack<bool> callback1;
        public CallBack callback2;
        public CallBack beginDrag;
        public CallBack endDrag;

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            if (beginDrag != null)
            {
                beginDrag();
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            if (endDrag != null)
            {
                endDrag();
            }
            // 0 is the bottom edge; below it the list was pulled past its end.
            if (verticalNormalizedPosition <= 0f)
            {
                if (callback1 != null)
                {
                    callback1(true);
                }
                if (callback2 != null)
                {
                    callback2();
                }
            }
        }
    }
}
