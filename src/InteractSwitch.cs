using UnityEngine;
using UnityEngine.Events;

public class InteractSwitch : ElectronicsInteractable
{
	public bool turnedOn = false;
	public UnityEvent OnTurnOn;
	public UnityEvent OnTurnOff;

	public override Interactable Interact()
	{
		// The base is called here and again inside Switch. The state flips only when the base
		// accepts the interaction.
		if (!base.Interact()) return null;
		Switch();
		return this;
	}

	void Switch()
	{
		base.Interact();

		turnedOn = !turnedOn;
		if (turnedOn) OnTurnOn?.Invoke();
		else OnTurnOff?.Invoke();
	}
}
