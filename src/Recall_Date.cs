using System.Collections.Generic;
/// <summary>
/// 包含三个主要数据 
/// Where 该数据所属位置序号
/// Num 输入的数字 笔记也为such一个数字 结合isError判断是否为笔记
/// isError 0代表输入内容为数字  1代表输入笔记
/// </summary>
public class Recall_Date
{
    /// <summary>
    /// Each field is a byte, so positions, digits and flags must each fit in 0 to 255.
    /// </summary>
    public byte where;
    public byte Num;
    public byte isError;
    /// <summary>
    /// 两个候选数 如果所指点无数字或无候选数 则为空
    /// </summary>
    public byte[] Candidate = new byte[2];
}
/// <summary>
/// 悔棋步骤类
/// 这里记录方法为 仅仅记录每一步有改变的数据
/// </summary>
public class Recall_Step
{
    /// <summary>
    /// 当时的游戏时间
    /// </summary>
    public int time;
    /// <summary>
    /// 判断当前步骤有没有改变 若为否 则不记录
    /// </summary>
    public bool isChange;
    /// <summary>
    /// 保存本步骤的变化
    /// </summary>
    public List<Recall_Date> Recall_Date_List = new List<Recall_Date>();
}
