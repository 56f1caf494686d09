/// <summary>
/// 章节动画状态: per course chapter, the grade badge last shown and the section last studied.
/// </summary>
public class ChapterAni
{
    /// <summary>
    /// The chapter's grade has not been shown yet.
    /// </summary>
    public bool First = true;
    /// <summary>
    /// The grade badge last shown (0 none).
    /// </summary>
    public int starType = 0;
    /// <summary>
    /// The grade rose since it was last shown; the badge animation plays once.
    /// </summary>
    public bool hasAni = false;
    /// <summary>
    /// The section last studied in the chapter.
    /// </summary>
    public int IndexSection = 0;
}
