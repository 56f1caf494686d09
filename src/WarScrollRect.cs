/*
 * A ScrollRect that ignores drags while more than one finger is down and pinch-zooms its content
 * in Update instead. After zooming, the content position is clamped to the zoomed bounds. touchNum
 * links the two paths: OnDrag records a multi-touch, and when one finger remains it restarts the
 * drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WarScrollRect : ScrollRect
{
    //记录之前触摸数目
    private int touchNum; //记录之前的触摸数量
    private float preX;
    private float preY;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (Input.touchCount > 1)
        {
            return;
        }
        base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (Input.touchCount > 1)
        {
            touchNum = Input.touchCount; //刷新touch数量
            return;
        }

        // Back to one finger after a pinch: base.OnBeginDrag resets the drag start to the current
        // pointer and content position, so the content does not jump by the distance moved during
        // the pinch.
        if (Input.touchCount == 1 && touchNum > 1)
        {
            touchNum = Input.touchCount;
            base.OnBeginDrag(eventData);
            return;
        }

        base.OnDrag(eventData);
    }

    // Update is called once per frame

    //调整content边界
    void Update()
    {
        //性能优化
        if (transform.parent.localPosition != Vector3.zero)
        {
            // Zoom runs only while the parent sits at its local origin.
            return;
        }

        //两只手指
        if (Input.touchCount == 2)
        {
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);
            Vector3 touch1Pos = touch1.position;
            Vector3 touch2Pos = touch2.position;

            //算出现在两点距离
            float nowX = Mathf.Abs(touch1Pos.x - touch2Pos.x);
            float nowY = Mathf.Abs(touch1Pos.y - touch2Pos.y);

            //记录之前两点的距离
            if (touch2.phase == TouchPhase.Began)
            {
                // A new second finger sets the baseline span, so that frame does not scale.
                preX = nowX;
                preY = nowY;
            }
            else if (touch1.phase == TouchPhase.Moved && touch2.phase == TouchPhase.Moved)
            {
                // Scale grows by the change in combined span over 90% of the content width: width
                // 1000 and a span up by 90 give +0.1. A result outside 0.5 to 2 is not applied.
                RectTransform rect = content;
                //根据距离变换的大小入缩放倍数
                float scale = ((nowX + nowY) - (preX + preY)) / (rect.rect.width * 0.9f) + rect.localScale.x;//设置移动距离差值
                //设定缩放最大值和最小值
                if (scale > 0.5f && scale < 2f)
                {
                    //设定缩放值
                    rect.localScale = new Vector3(scale, scale, 0);
                    //根据缩放范围改变滑动范围
                    float maxL = (content.rect.width * scale) / 2 - viewport.rect.width / 2;
                    // Half the zoomed content minus half the viewport: width 2000, scale 1.2 and
                    // viewport 1000 clamp x to ±700.
                    float minL = -maxL;
                    float maxB = (content.rect.height * scale) / 2 - viewport.rect.height / 2;
                    float minB = -maxB;

                    //重新定义位置
                    Vector3 pos = rect.localPosition;
                    if (pos.x > maxL)
                    {
                        pos.x = maxL;
                    }
                    else if (pos.x < minL)
                    {
                        pos.x = minL;
                    }

                    if (pos.y > maxB)
                    {
                        pos.y = maxB;
                    }
                    else if (pos.y < minB)
                    {
                        pos.y = minB;
                    }

                    //更改坐标
                    rect.localPosition = pos;
                }
            }

            // The baseline updates on every two-finger frame, so each frame scales by its own
            // change only.
            preX = nowX;
            preY = nowY;
        }
    }
}
