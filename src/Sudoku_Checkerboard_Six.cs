/// <summary>
/// 六宫数独棋盘 (SixPanel): 36 cells in boxes of 2 rows × 3 columns, digits 1-6, with notes and
/// OneKey, for the plain, diagonal, parity, killer, greater-than and consecutive six-cell variants
/// (and 蓝天 6×6, 磁力方 6×6).
/// </summary>
public class Sudoku_Checkerboard_Six : Sudoku_Checkerboard_Sized
{
    protected override int Size { get { return 6; } }
    protected override int BoxRows { get { return 2; } }
    protected override int BoxCols { get { return 3; } }
}
