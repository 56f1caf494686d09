namespace UIFrameWork
{
    /// <summary>
    /// 拉动提示: what the pull-to-refresh / pull-to-append caption of a list says.
    /// </summary>
    public enum TextStatus
    {
        /// <summary>松开可以刷新</summary>
        Pushtorefresh = 0,
        /// <summary>下拉可以刷新</summary>
        Refresh = 1,
        /// <summary>松开可以加载更多</summary>
        PushToAppend = 2,
        /// <summary>没有更多数据了</summary>
        Noting = 3,
        /// <summary>上拉可以加载更多</summary>
        Append = 4
    }
}
