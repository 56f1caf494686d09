using UIFrameWork;
using UnityEngine;

/// <summary>
/// 工具页: the home screen's tools tab (Main_Panel adds it with isMain), also shown as a page of its
/// own.
/// </summary>
public class ToolUI : BaseUI
{
    /// <summary>
    /// 是否为首页标签页: the home screen's tab is not closed by the back key.
    /// </summary>
    public bool isMain;

    private void Awake()
    {
        this.currentUIType.type = UIFormType.Normal;
        this.currentUIType.mode = UIFormShowMode.Normal;
        this.currentUIType.lucenyType = UIFormLucenyType.Lucency;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !isMain)
        {
            CloseUI();
        }
    }
}
