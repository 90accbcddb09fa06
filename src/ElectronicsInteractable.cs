using UnityEngine;

public class ElectronicsInteractable : Interactable
{
    public override Interactable Interact()
    {
        // When it is not shooting-activated, it skips the base interaction and returns null, as it
        // does when the base refuses.
        if(!activatedByShooting) return null;
        if(!base.Interact()) return null;
        return this;
    }

    public bool activatedByShooting = true;
}
