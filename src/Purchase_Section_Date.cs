/*
 * Plain data holder pairing a Transform with a name and remark text.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UIFrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class Purchase_Section_Date
{
    public Transform tag;
    public string Name;
    public string Remark;

}
