/*
 * Lets the player carry and throw one explosive. A successful interaction with an object that has
 * an Explosive shows the right-hand model. Releasing the interact mouse button while the hand is
 * shown hides it and spawns a fireExtinguisher prefab, thrown forward with random spin. The hand
 * model's active state is the only record of holding something.
 */
using UnityEngine;
using Sonity;

public class PlayerInventory : MonoBehaviour
{
    [SerializeField] private float throwForce = 100.0f;
    [SerializeField] private float torqueForce = 100.0f;

    [SerializeField] private Transform rightHand;
    [SerializeField] private PlayerInput pInput;
    [SerializeField] private Interactor interactor;
    [SerializeField] private Transform forwardRef;
    [SerializeField] private GameObject fireExtinguisher;

    [SerializeField] private SoundEvent throwAudio;
    [SerializeField] private SoundEvent pickUpAudio;

    /// <summary>
    /// The subscription follows the enabled state, so a disabled inventory ignores pickups.
    /// </summary>
    private void OnEnable()
    {
        interactor.OnInteractSuccess += PickUpFireThing;
    }

    private void OnDisable()
    {
        interactor.OnInteractSuccess -= PickUpFireThing;
    }

    public void PickUpFireThing(Interactable interactable)
    {
        if (interactable.transform.GetComponent<Explosive>())
        {
            rightHand.gameObject.SetActive(true);
            pickUpAudio.Play2D();
        }
    }
	
    private void Update()
    {
        // Button-up is checked, so the throw happens when the interact button is released.
        if(Input.GetMouseButtonUp(pInput.InteractMouseButton) && rightHand.gameObject.activeSelf)
        {
            ThrowAwayFireThing();   
        }
    }

    private void ThrowAwayFireThing()
    {
        rightHand.gameObject.SetActive(false);
        throwAudio.Play2D();
        Rigidbody r = Instantiate(fireExtinguisher, forwardRef.position, Quaternion.identity).GetComponent<Rigidbody>();
        r.AddForce(forwardRef.forward * throwForce, ForceMode.Impulse);
        // A random unit axis is multiplied by a random signed scale, so the spin varies from none
        // up to torqueForce in either direction.
        r.AddTorque(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * Random.Range(-1f, 1f) * torqueForce, ForceMode.Impulse);
    }
}
