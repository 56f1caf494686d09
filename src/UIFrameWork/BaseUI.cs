using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIFrameWork
{
    /// <summary>
    /// 页面类型: Normal pages hide the other pages when shown, Fixed and PopUp pages stay over them.
    /// </summary>
    public enum UIFormType
    {
        Normal,
        Fixed,
        PopUp
    }

    /// <summary>
    /// 页面显示模式: Normal keeps a return page, ReverseChange stacks the page, HideOther hides the
    /// pages shown in that mode and the stacked ones.
    /// </summary>
    public enum UIFormShowMode
    {
        Normal,
        ReverseChange,
        HideOther
    }

    /// <summary>
    /// 页面透明度类型
    /// </summary>
    public enum UIFormLucenyType
    {
        Lucency
    }

    /// <summary>
    /// How UIManager places and shows a page; each page sets it in its Awake.
    /// </summary>
    public class UIType
    {
        public UIFormType type = UIFormType.Normal;
        public UIFormShowMode mode = UIFormShowMode.Normal;
        public UIFormLucenyType lucenyType = UIFormLucenyType.Lucency;
        public bool isClearStack = false;
    }

    /// <summary>
    /// Base of every page. The page's key in UIManager is its class name.
    /// </summary>
    public class BaseUI : MonoBehaviour
    {
        public UIType currentUIType = new UIType();
        /// <summary>
        /// 返回页面: the page shown again when this one is closed.
        /// </summary>
        public BaseUI exUI;

        public void ActiveTrue()
        {
            gameObject.SetActive(true);
        }

        public void ActiveFalse()
        {
            gameObject.SetActive(false);
        }

        public void ReActiveTrue()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// 冻结: a stacked page stays visible under the page pushed over it.
        /// </summary>
        public void Freeze()
        {
            gameObject.SetActive(true);
        }

        public void OpenUI(string UIName)
        {
            UIManager.instance.ShowUI(UIName);
        }

        public void CloseUI()
        {
            UIManager.instance.CloseUI(GetType().ToString());
        }

        /// <summary>
        /// 注册按钮点击: the child found by name gets the callback on its Button's click.
        /// </summary>
        public void RigisterBtnOnClick(string buttonName, UnityAction<PointerEventData> callback)
        {
            RigisterBtnOnClick(UnityHelper.Find(transform, buttonName), callback);
        }

        public void RigisterBtnOnClick(Transform target, UnityAction<PointerEventData> callback)
        {
            Button button = target.GetComponent<Button>();
            button.onClick.AddListener(() =>
            {
                PointerEventData data = new PointerEventData(EventSystem.current);
                data.position = Input.mousePosition;
                data.pointerPress = button.gameObject;
                callback(data);
            });
        }

        /// <summary>
        /// 添加事件触发: the object's EventTrigger (added when missing) calls action on each event
        /// of the kind eventID.
        /// </summary>
        public void AddTriggersListener(GameObject obj, EventTriggerType eventID, UnityAction<BaseEventData> action)
        {
            EventTrigger trigger = obj.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = obj.AddComponent<EventTrigger>();
            }
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = eventID;
            entry.callback.AddListener(action);
            trigger.triggers.Add(entry);
        }
    }
}
