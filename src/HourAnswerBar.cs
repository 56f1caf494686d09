/*
 * Holds one list bar's day index (default 1), level, name, type, toggle and HourAnswer entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HourAnswerBar : MonoBehaviour
{
    public int dayIndex = 1;
    public int level;
    public string name;
    public int type;
    public Toggle toggle;
    public List<HourAnswer> HourAnswer_List = new List<HourAnswer>();
}
