/*
 * Level marker for one tutorial step. Consume passes its id to
 * TutorialManager.ActivateTutorialStep and then hides the object. Destroy does nothing, and the
 * Type setter ignores assignments.
 */
using UnityEngine;

public class TutorialTrigger : BaseInteractiveObject
{
    public TutorialStep id;

    public override InteractiveObjectType Type { get { return InteractiveObjectType.TutorialTrigger; } protected set { } }

    public override void Activate()
    {
        gameObject.SetActive(true);
    }

    public override void Deactivate()
    {
        this.gameObject.SetActive(false);
    }

    public override void Consume()
    {
        TutorialManager.Instance.ActivateTutorialStep(id);
        Deactivate();
    }

    public override void Destroy()
    {
        
    }
}
