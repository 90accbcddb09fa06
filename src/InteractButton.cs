using UnityEngine;

public class InteractButton : ElectronicsInteractable
{
    public override Interactable Interact()
    {
        // Returns this even when the base call refused, so the result does not show a lockout.
        base.Interact();
        return this;
    }
}
