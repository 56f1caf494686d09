/// <summary>
/// 训练题: one puzzle of a training day's game task (getPlanTaskInfoUser's planTaskInfos): the
/// library puzzle to fetch, the task entry its result is saved to, and the time limits (seconds)
/// for three stars (time2) and two stars (time1).
/// </summary>
public class TraningAnswer
{
    public string libraryId;
    public string planTaskInfoId;
    public int time1;
    public int time2;
}
