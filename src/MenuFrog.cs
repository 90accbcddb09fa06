/*
 * Makes a menu frog fall at a constant speed while spinning. Start picks a random spin axis scaled
 * to frogRotForce and a random size from 0.75 to 1.25 times frogScale. The frog is destroyed once
 * it drops below y = −15.
 */
using UnityEngine;

public class MenuFrog : MonoBehaviour
{
    Rigidbody rbod;

    [SerializeField] float frogScale = 1f;
    [SerializeField] float frogRotForce = 1f;
    [SerializeField] float gravity = 1f;
    Vector3 frogularVelocity = Vector3.zero;

    void Start()
    {
        rbod = GetComponent<Rigidbody>();
        frogularVelocity = new Vector3(Random.Range(-1, 1f), Random.Range(-1, 1f), Random.Range(-1, 1f)).normalized * frogRotForce;
        transform.localScale = Vector3.one * Random.Range(0.75f, 1.25f) * frogScale;
    }

	private void FixedUpdate()
	{
        // Both velocities are overwritten each physics step, so collisions and forces never build
        // up speed or change the spin.
        rbod.velocity = new Vector3(0, -gravity, 0);
        rbod.angularVelocity = frogularVelocity;

        if (transform.position.y < -15f) Destroy(gameObject);
	}
}
