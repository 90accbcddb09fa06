/*
 * Each frame casts a ray from interactionOrigin out to interactionDistance. If the hit collider
 * carries an Interactable and the configured mouse button went down this frame, it calls Interact.
 */
using UnityEngine;
using UnityEngine.Events;

public class Interactor : MonoBehaviour
{
	public delegate void InteractSuccess(Interactable interactable);
	public event InteractSuccess OnInteractSuccess;

	[SerializeField] float interactionDistance = 1f;
	[SerializeField] PlayerInput playerInput = null;
	[SerializeField] Transform interactionOrigin = null;

	void Update()
	{
		RaycastHit hit;
		if (Physics.Raycast(interactionOrigin.position, interactionOrigin.forward, out hit, interactionDistance))
		{
			// Looks only on the collider's own GameObject, not on its parents.
			Interactable interactable = hit.collider.GetComponent<Interactable>();
			if (interactable)
			{
				if (Input.GetMouseButtonDown(playerInput.InteractMouseButton))
				{
					// Raised only when Interact accepted the click, not when it returned null.
					if (interactable.Interact()) OnInteractSuccess?.Invoke(interactable);
				}
			}
		}
	}
}
