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
		// The first collider within interactionDistance blocks anything behind it.
		if (Physics.Raycast(interactionOrigin.position, interactionOrigin.forward, out hit, interactionDistance))
		{
			// The component must be on the hit collider's own object.
			Interactable interactable = hit.collider.GetComponent<Interactable>();
			if (interactable)
			{
				if (Input.GetMouseButtonDown(playerInput.InteractMouseButton))
				{
					interactable.Interact();
					// Raised on every click on an Interactable, whether Interact accepted it or
					// returned null.
					OnInteractSuccess?.Invoke(interactable);
				}
			}
		}
	}
}
