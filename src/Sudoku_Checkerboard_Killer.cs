/// <summary>
/// 杀手数独棋盘 (KillerPanel): a 9×9 board whose cells are grouped in cages, each with its sum.
/// The panel draws the cages with Contour before Initialize_Checkerboard; within a cage no digit
/// repeats and the digits add up to its sum.
/// </summary>
public class Sudoku_Checkerboard_Killer : Sudoku_Checkerboard_Variant
{
    protected override void BuildOverlay()
    {
        BuildCages();
    }

    protected override bool BreaksVariantRule(int cell, int digit)
    {
        return BreaksCage(cell, digit);
    }
}
