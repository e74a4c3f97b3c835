/// <summary>
/// A town's settings.
/// </summary>
public class Town
{
    public int dementiaMeter;
}
