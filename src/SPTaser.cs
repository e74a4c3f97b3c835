/// <summary>
/// A shootable that tases the toddler.
/// </summary>
public class SPTaser : SPShootableObject
{
    /// <summary>
    /// True once after a shot hit the toddler.
    /// </summary>
    public bool AITasedToddler()
    {
        bool tased = hitToddler;
        hitToddler = false;
        return tased;
    }
}
