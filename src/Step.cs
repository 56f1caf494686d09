/*
 * Plain data holder for one step. Order is an int, while status is a string.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class Step
{
    public string showInfo;
    public string stepId;
    public string remark;
    public string read;
    public string sectionId;
    public string title;
    public int order;
    public string status;  
}
