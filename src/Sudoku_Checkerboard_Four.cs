/// <summary>
/// 四宫数独棋盘 (FourPanel): 16 cells in 2×2 boxes, digits 1-4, for the plain, diagonal, parity,
/// killer, greater-than and consecutive four-cell variants (and 磁力方 4×4). The panel always
/// writes digits (no notes).
/// </summary>
public class Sudoku_Checkerboard_Four : Sudoku_Checkerboard_Sized
{
    protected override int Size { get { return 4; } }
    protected override int BoxRows { get { return 2; } }
    protected override int BoxCols { get { return 2; } }
}
