/// <summary>
/// 数比数独棋盘 (GreaterthanPanel): a 9×9 board with inequality signs between neighbouring cells.
/// Each cell has a sign on each side (0 left, 1 top, 2 right, 3 bottom); the panel switches on
/// the cell's signs from the puzzle, and a sign on a side means the cell is greater than its
/// neighbour there.
/// </summary>
public class Sudoku_Checkerboard_Greaterthan : Sudoku_Checkerboard_Variant
{
    protected override void BuildOverlay()
    {
        BuildSigns();
    }

    protected override bool BreaksVariantRule(int cell, int digit)
    {
        return BreaksSigns(cell, digit);
    }
}
