using System.Collections;
using cn.sharesdk.unity3d;
using Soduko.Service;
using Soduko.Tool;
using UIFrameWork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 分享课程: the share page of a lesson, opened by the lesson's end page, whose share button then
/// sends SHARE_SECTION with the section just learnt; it shows the section's name and shares it
/// through ShareSDK on a phone, as the other share pages do. Return (or the Android back key)
/// closes it.
/// </summary>
public class ShareCourseUI : BaseUI
{
    ShareSDK shareSDK;
    private Text sectionName;

    void Awake()
    {
        currentUIType.type = UIFormType.Normal;
        currentUIType.mode = UIFormShowMode.Normal;
        currentUIType.lucenyType = UIFormLucenyType.Lucency;

        RigisterBtnOnClick("Titel/return_Button", (go) =>
        {
            CloseUI();
        });
        sectionName = UnityHelper.Find(transform, "ShareBG/Name").GetComponent<Text>();
        UnityHelper.Find(transform, "AllButton/weixin").GetComponent<Button>().onClick.AddListener(() =>
        {
            TouchShare(PlatformType.WeChat);
        });
        UnityHelper.Find(transform, "AllButton/qq").GetComponent<Button>().onClick.AddListener(() =>
        {
            TouchShare(PlatformType.QQ);
        });
        UnityHelper.Find(transform, "AllButton/weixin_f").GetComponent<Button>().onClick.AddListener(() =>
        {
            TouchShare(PlatformType.WeChatMoments);
        });
    }

    void onShareSection(Section section)
    {
        sectionName.text = section.name;
    }

    private void TouchShare(PlatformType type)
    {
        // Outside iPhone and Android the share buttons do nothing. On iOS the ShareSDK editor opens
        // for the user to confirm; on Android the share goes out at once.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            ShareContent content = new ShareContent();
            content.SetContentType(1);
            content.SetText("我在数独课程中学完了《" + sectionName.text + "》");
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                shareSDK.ShowShareContentEditor(type, content);
            }
            else
            {
                shareSDK.ShareContent(type, content);
            }
        }
    }

    private void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        if (state == ResponseState.Success)
        {
            UserService.shareInfo(this, null, (obj) =>
            {
                if ("success".Equals(CommonUtil.getStatus(obj)))
                {
                    UIManager.instance.ShowTips("分享成功！");
                }
                else
                {
                    UIManager.instance.ShowTips("分享失败");
                }
            });
        }
        else if (state == ResponseState.Fail)
        {
            UIManager.instance.ShowTips("分享失败");
        }
        else if (state == ResponseState.Cancel)
        {
            UIManager.instance.ShowTips("取消分享");
        }
    }

    private void OnEnable()
    {
        // The opener broadcasts right after opening, so the page listens only while shown. The
        // share handler is hooked again, as the ShareSDK instance holds a single callback.
        EventCenter.AddListener<Section>(eEventType.SHARE_SECTION, onShareSection);
        if (this.shareSDK != null)
        {
            this.shareSDK.shareHandler = OnShareResultHandler;
        }
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener<Section>(eEventType.SHARE_SECTION, onShareSection);
    }

    private void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            shareSDK = UIManager.instance.ssdk;
            shareSDK.shareHandler = OnShareResultHandler;
        }
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            CloseUI();
        }
    }
}
