/*
 * Decides, each time the item is activated, whether it should show, judging by its type and the
 * session state. When touched, it applies that type's effect with its effect animation and then
 * hides.
 */
using UnityEngine;

//The items collected in a run besides coins and powerups: mystery box, letter, lolipop, portal and unique skin part
public class CollectableItem : BaseInteractiveObject
{
    public CollectableItemType itemType;

    public override InteractiveObjectType Type { get { return InteractiveObjectType.Item; } protected set { } }

    public override void Activate()
    {
        SesionStats stats = Fasade.Instance.sesionStats;
        // Portal and any type not listed are always shown.
        bool visible = true;
        switch (itemType)
        {
            case CollectableItemType.MysteryBox:
                visible = stats.CollectedMysteryBoxesCount() < ConstData.MB_MAX_PER_SESSION;
                break;
            case CollectableItemType.Letter:
                visible = stats.GetNextLetter() != null;
                break;
            case CollectableItemType.Lolipop:
                // Random.Range over ints gives 0 to 99, so a LOLIPOP_CHANCE of 25 shows about a
                // quarter of lolipops.
                visible = WeeklyChallengeManager.Instance.isChallengeAvailable && Random.Range(0, 100) < RemoteData.LOLIPOP_CHANCE;
                break;
            case CollectableItemType.UniqueSkinPart:
                visible = SkinManager.Instance.IsAnyUniqueSkinAvailableToUnlock();
                break;
        }
        gameObject.SetActive(visible);
    }

    public override void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public override void Consume()
    {
        SesionStats stats = Fasade.Instance.sesionStats;
        FxController fx = Fasade.Instance.fxController;
        switch (itemType)
        {
            case CollectableItemType.MysteryBox:
                // Visibility was decided at activation, so a box shown earlier can be reached once
                // the session cap is met. It then gives nothing and this method returns before
                // Deactivate.
                if (stats.CollectedMysteryBoxesCount() >= ConstData.MB_MAX_PER_SESSION)
                    return;
                stats.OnMysteryBoxCollected();
                fx.CreateCollectMysteryBoxFx(transform.position);
                break;
            case CollectableItemType.Letter:
                // The letter is looked up again at pickup rather than at activation.
                stats.OnLetterCollected(stats.GetNextLetter());
                fx.CreateCollectLetterFx(transform.position);
                break;
            case CollectableItemType.Lolipop:
                stats.OnLolipopCollected(1);
                fx.CreateCollectPowerupFx(transform.position);
                break;
            case CollectableItemType.UniqueSkinPart:
                stats.OnUniqueSkinPartCollected(SkinManager.Instance.GetRandomUniqueSkinCurrencyShortcode(), 1);
                fx.CreateCollectPowerupFx(transform.position);
                break;
            case CollectableItemType.Portal:
                // The portal only starts the teleport; it has no pickup effect.
                SubwayController.Instance.StartTeleport();
                break;
        }
        Deactivate();
    }

    public override void Destroy()
    {
        Deactivate();
    }
}
