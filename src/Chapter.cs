/*
 * Plain data holder for one chapter, with no methods. Outside code sets and reads every field.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class Chapter
{
    public int sectionNum;
    /// <summary>
    /// Nothing here keeps this at or below sectionNum.
    /// </summary>
    public int finishSectionNum;
    public int level;
    public int chapterId;
    public int lockType;
    public int unLockWay;//解锁方式
    public int unLockWayShow;
    public string courseId;
    public int unLock;
    public string Name;
    public int order;
    public int staus;
    public int finishExerciseNum;
    public int People;
    public int exerciseNum;
}
