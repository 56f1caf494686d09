/// <summary>
/// 弹幕: one comment on a replay: its text, the replay time it belongs to (s), its state
/// (0 waiting, 1 moving, 2 gone by) and the object that shows it once made.
/// </summary>
public class DanmuData
{
    public string text;
    public float time;
    public int isCreate;
    public DanmuText dt;
}
