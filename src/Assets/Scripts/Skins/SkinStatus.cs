/// <summary>
/// Skin states: selected, selectable, purchasable, or no action.
/// </summary>
public enum SkinStatus
{
    Selected,
    CanBeSelected,
    CanBePurchased,
    NoActionAvailable
}
