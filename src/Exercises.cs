/*
 * Plain data holder for one exercise's text fields and level.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class Exercises
{
    public string sudokuInfo;
    public string title;
    public string remark;
    public string sectionId;
    public int level;
    public string Name;
}
