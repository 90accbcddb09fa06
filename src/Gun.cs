/*
 * Runs a hitscan gun's firing, ammo and reload. It is driven by PlayerInput's OnTryShoot event and
 * by the reload key, which Update polls. Update fades the emission glow, advances any reload, and
 * otherwise counts up the shot cooldown that sets CanShoot. A shot spends ammo and casts a
 * 100-unit ray with random spread from shootPoint. Whatever the ray hits gets a BulletImpact
 * parented to it and its ElectronicsInteractable and Health triggered. The result is reported
 * through OnFired.
 */
using UnityEngine;

public class Gun : MonoBehaviour
{
	public delegate void Fired(bool hit, Vector3 point);
	public event Fired OnFired;
	public delegate void Reload();
	public event Reload OnStartReload;
	public event Reload OnFinishReload;
	public delegate void TryShootEmpty();
	public event TryShootEmpty OnTryShootEmpty;

	[Header("Shooting")]
	[SerializeField] float shootCooldown;
	float shootCooldownCurrent;

	[SerializeField, Range(0f, 1f)] float spread;
	public Transform shootPoint;
	public Transform gunShootPoint;

	[SerializeField] float glowAdd = 1f;
	[SerializeField] float glowMax = 1f;
	[SerializeField] float glowReduce = 1f;
	[SerializeField] MeshRenderer glowMaterial = null;
	float glowCurrent = 0f;

	[SerializeField] float reloadTimeNotEmpty = 1f;
	[SerializeField] float reloadTimeEmpty = 2f;
	float reloadTime = 1f;

	[Header("Ammo")]
	[SerializeField] int ammo;
	int currentAmmo;
	float timeSpentReloading = 0f;
	/// <summary>
	/// Becomes true once currentAmmo reaches 0, which selects reloadTimeEmpty for the next reload.
	/// </summary>
	public bool isEmpty = false;

	[Header("Impact")]
	[SerializeField] float damage = 5f;
	[SerializeField] float knockback = 25f;
	[SerializeField] BulletImpact bulletHole = null;

	[Header("Setup")]
	[SerializeField] PlayerInput pInput = null;
	bool reloading = false;
	public bool CanShoot { get; private set; }
	public int ammoMax
	{
		get { return ammo; }
	}
	public int Ammo { get; private set; }

	void Awake()
	{
		// Starts with the cooldown already elapsed, so the first Update sets CanShoot and the gun
		// can fire at once.
		shootCooldownCurrent = shootCooldown;
		currentAmmo = ammo;
		Ammo = currentAmmo;
	}

	void Start()
	{
		pInput.OnTryShoot += PlayerAttemptedFire;
	}

	void OnDisable()
	{
		pInput.OnTryShoot -= PlayerAttemptedFire;
	}

	void Update()
	{
		if (glowMaterial)
		{
			glowMaterial.material.SetColor("_EmissionColor", Color.white * glowCurrent);
			// The glow fades linearly; for example, glow 1 with glowReduce 2 fades out in 0.5 s.
			// The color is set before the fade, so each frame shows the previous frame's value.
			glowCurrent = Mathf.Max(glowCurrent - (Time.deltaTime * glowReduce), 0f);
		}

		if (Input.GetKeyDown(pInput.ReloadButton) && !reloading)
		{
			OnStartReload?.Invoke();
			reloading = true;
		}

		if (reloading)
		{
			timeSpentReloading += Time.deltaTime;
			// Chosen again each frame. With reloadTimeEmpty 2, the reload ends on the first frame
			// where the accumulated time exceeds 2 s.
			reloadTime = isEmpty ? reloadTimeEmpty : reloadTimeNotEmpty;
            // While a reload is running, Update returns before the cooldown code, so CanShoot
            // keeps its last value. PlayerAttemptedFire is blocked by its reloading check instead.
            if (timeSpentReloading > reloadTime)
            {
                FinishedReloading();
            }
            else return;
		}

		shootCooldownCurrent += Time.deltaTime;
		if (shootCooldownCurrent < shootCooldown)
		{
			CanShoot = false;
			return;
		}

		CanShoot = true;
	}

	void FinishedReloading()
	{
		timeSpentReloading = 0f;
		reloading = false;
		OnFinishReload?.Invoke();
		// Refills to the full magazine whatever remained, so isEmpty ends up false unless ammo
		// itself is 0.
		currentAmmo = ammo;
		Ammo = ammo;
		isEmpty = currentAmmo == 0;
	}

	void PlayerAttemptedFire()
	{
		if (!CanShoot) return;
		if (reloading) return;
		// The cooldown restarts even on a dry fire, so empty clicks are rate-limited like real
		// shots.
		shootCooldownCurrent = 0;
		if (currentAmmo == 0)
		{
			OnTryShootEmpty?.Invoke();
			return;
		}
		Shoot();
	}

	void ReduceAmmo()
	{
		currentAmmo = Mathf.Max(currentAmmo - 1, 0);
		Ammo = currentAmmo;
		isEmpty = currentAmmo == 0;
	}

	void Shoot()
	{
		ReduceAmmo();
		glowCurrent = Mathf.Min(glowCurrent + glowAdd, glowMax);
		RaycastHit hit;
		// Adds a random unit vector scaled by up to spread to the forward vector. With spread 0.1,
		// the aim shifts at most 0.1 units sideways per unit forward.
		Vector3 direction = shootPoint.forward + (GameMath.RandomDirection(Vector3.one) * Random.Range(0f, spread));
		if (Physics.Raycast(shootPoint.position, direction, out hit, 100.0f))
		{
			BulletImpact b = Instantiate(bulletHole.gameObject, hit.point, Quaternion.Euler(hit.normal)).GetComponent<BulletImpact>();
			b.transform.SetParent(hit.transform);
			// Divides by the magnitude of the hit object's scale to offset parenting. For example,
			// a parent scale of (1,1,1) has magnitude ≈1.73, so the impact scale becomes ≈0.58.
			b.transform.localScale = Vector3.one / hit.transform.localScale.magnitude;
			// Setting up to the surface normal replaces the rotation given at Instantiate.
			b.transform.up = hit.normal;
			b.Reflect(direction);

			ElectronicsInteractable elec = hit.collider.GetComponent<ElectronicsInteractable>();
			if (elec)
			{
				elec.Interact();
			}

			Health h = hit.transform.GetComponent<Health>();
			if (h)
			{
				h.InflictDamage(damage, direction * knockback, hit.point);
			}

			OnFired?.Invoke(true, hit.point);
			return;
		}
		// On a miss, the second argument is the shot direction, not a world point.
		OnFired?.Invoke(false, direction);
	}
}
