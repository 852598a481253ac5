//Names are animator states
public enum ScreenBloomType
{
    Quick,
    Long
}
