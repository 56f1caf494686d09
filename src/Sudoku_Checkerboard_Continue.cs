/// <summary>
/// 连续数独棋盘 (ContinuePanel): a 9×9 board with marks on the borders of neighbouring cells
/// whose digits follow each other (differ by one). The panel switches on each cell's marks from
/// the puzzle: Line[0] on the border to the right, Line[1] on the border below.
/// </summary>
public class Sudoku_Checkerboard_Continue : Sudoku_Checkerboard_Variant
{
    /// <summary>
    /// Each cell's child 2 holds the two marks.
    /// </summary>
    protected override void BuildOverlay()
    {
        BuildMarks(2);
    }

    protected override bool BreaksVariantRule(int cell, int digit)
    {
        return BreaksMarks(cell, digit);
    }
}
