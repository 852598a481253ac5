//Plain int holder, shared by reference
public class MInt
{
    public int Value;

    /// <summary>
    /// Every holder of this instance sees the new value.
    /// </summary>
    public void Reset(int value)
    {
        Value = value;
    }
}
