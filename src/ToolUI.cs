using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 工具页: the home screen's tools tab (Main_Panel adds it with isMain), also shown as a page of its
/// own. It offers the tool screens nothing else opens: the Schulte grid (舒尔特方格,
/// Schulte_Button → Schulte_Select_Panel).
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

        //舒尔特方格: back from it to the home screen (the tab) or to this page
        RigisterBtnOnClick("Schulte_Button", (PointerEventData go) =>
        {
            UIManager.instance.ShowUI(ProConst.Schulte_Select_Panel, isMain ? ProConst.Main_PanelUI : ProConst.ToolUI);
        });
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !isMain)
        {
            CloseUI();
        }
    }
}
