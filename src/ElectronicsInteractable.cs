using UnityEngine;

public class ElectronicsInteractable : Interactable
{
    public override Interactable Interact()
    {
        // When it is not shooting-activated, it skips the base interaction and returns null.
        if(!activatedByShooting) return null;
        base.Interact();
        return this;
    }

    public bool activatedByShooting = true;
}
