/// <summary>
/// Quality levels Low and High, which QualityManager saves as 0 and 1.
/// </summary>
public enum QualityProfile
{
    Low,
    High
}
