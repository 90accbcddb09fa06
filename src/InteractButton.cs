using UnityEngine;

public class InteractButton : ElectronicsInteractable
{
    public override Interactable Interact()
    {
        // Returns null when the base call refused, so the result shows a lockout.
        if (!base.Interact()) return null;
        return this;
    }
}
