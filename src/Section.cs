/*
 * Plain data holder for one section's fields, with no methods. Its ids and lock fields are
 * strings.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class Section
{
    public int level;
    public string remark;
    public string sectionId;
    /// <summary>
    /// This is a string here but an int in Chapter, so comparing the two needs a conversion.
    /// </summary>
    public string lockType;
    public string hadFinishCourse;
    public string hadFinishExercise;
    public string chapterId;
    public string name;
    public string courseId;
    public int path1;
    public int path2;
    public int var1;
    public int var2;
    public int var3;
    public string toChapterId;
    public string toSectionId;
    public bool isTry;
    public bool isAdvertising;
    public int unLockWay;
}
