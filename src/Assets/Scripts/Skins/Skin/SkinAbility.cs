public enum SkinAbility
{
    None,//no ability, no bonus
    coins10PercentMore
}
