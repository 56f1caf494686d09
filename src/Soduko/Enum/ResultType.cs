namespace Soduko.Enum
{
    /// <summary>
    /// 结果标记: the text of a reply field that says yes.
    /// </summary>
    public enum ResultType
    {
        [StringValue("success")]
        SUCCESS
    }
}
