/// <summary>
/// Revive method choices, Gem and VdoAd, valued 0 and 1.
/// </summary>
public enum ReviveMethod
{
    Gem,
    VdoAd
}
