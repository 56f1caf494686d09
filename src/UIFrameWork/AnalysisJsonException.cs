/*
 * Signals a failure to read a field from JSON; both constructors simply pass on to Exception.
 */
using System;

namespace UIFrameWork
{
    /// <summary>
    /// 自定义异常: 获取Json中字段失败
    /// </summary>
    public class AnalysisJsonException : Exception
    {
        public AnalysisJsonException() : base() { }
        public AnalysisJsonException(string exceptionMsg) : base(exceptionMsg) { }
    }
}
