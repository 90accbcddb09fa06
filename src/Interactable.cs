/*
 * Base for things the player can use. Interact returns itself and fires OnInteracted only when the
 * object is unlocked and at least interactionCooldown seconds have passed since the last success;
 * otherwise it returns null.
 */
using UnityEngine;
using UnityEngine.Events;

public class Interactable : MonoBehaviour
{
	[SerializeField] bool locked = false;
	[SerializeField] float interactionCooldown = 1f;
	/// <summary>
	/// Starts at 0, so the first interaction has to wait a full cooldown, such as 1 s, after the
	/// object starts updating.
	/// </summary>
	float cooldownCurrent = 0f;
	[SerializeField] UnityEvent OnInteracted = null;

	void Update()
	{
		cooldownCurrent += Time.deltaTime;
	}

	public virtual Interactable Interact()
	{
		if (locked) return null;
		if (cooldownCurrent < interactionCooldown) return null;
		cooldownCurrent = 0;
		OnInteracted?.Invoke();
		return this;
	}

	public void Lock()
	{
		locked = true;
	}

	public void Unlock()
	{
		locked = false;
	}
}
