/// <summary>
/// 全局数据: what the special-variant pages (特色数独) read for their cards.
/// </summary>
public partial class Global_Data
{
    /// <summary>
    /// 卡片底图: by (int)AnswerType, the card background of the special page and store
    /// ("button_specialtysudoku_" + value % 6 of UIAtlas/SpecialtySudoku).
    /// </summary>
    public int[] BGspriteIndex = NewSpriteIndex();

    /// <summary>
    /// 卡片标签: by (int)AnswerType, the card's tag ("image_specialtysudoku_tag_big_" + value % 7,
    /// "_small_" + value % 6).
    /// </summary>
    public int[] spriteIndex = NewSpriteIndex();

    /// <summary>
    /// Each mode its own picture: the index is the mode's value.
    /// </summary>
    private static int[] NewSpriteIndex()
    {
        int[] index = new int[RECORD_COUNT];
        for (int i = 0; i < index.Length; i++)
        {
            index[i] = i;
        }
        return index;
    }
}
