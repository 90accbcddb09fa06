/*
 * Turns Gun events into animation, sound, camera shake and a short-lived bullet line. Fired picks
 * the last-round clip when Gun.Ammo is 0, and otherwise one of two shot triggers at random. Update
 * feeds the ammo count to the Animator and hides the line once bulletLifeTimer runs out. The
 * public methods change the slide-lock layer, play the handle sound and hide the crosshair.
 */
using UnityEngine;
using UnityEngine.UI;
using Sonity;

public class GunAnimator : MonoBehaviour
{
	public delegate void Trigger();
	public event Trigger OnShoot;

	[SerializeField] PlayerInput pInput = null;
	[SerializeField] Gun gun = null;
	[SerializeField] Animator animator = null;
	[SerializeField] CameraShake shake = null;
	[SerializeField] Transform crosshair = null;

	[SerializeField] SoundEvent gunAudio;
	[SerializeField] SoundEvent gunHandleAudio;
	[SerializeField] SoundEvent gunClickAudio;
	[SerializeField] SoundEvent gunLastRoundAudio;

	[Header("Bullet")] [SerializeField] Transform shootPosition = null;
	[SerializeField] LineRenderer bulletLine = null;
	[SerializeField] float bulletDistanceMax = 100f;
	[SerializeField] float bulletLifetime = 1f;
	[SerializeField] float bulletLifeTimer = 1f;

	void OnEnable()
	{
		// The line is a two-point segment that stays hidden until the first shot.
		if (bulletLine && shootPosition)
		{
			bulletLine.positionCount = 2;
			bulletLine.enabled = false;
		}

		gun.OnFired += Fired;
		gun.OnStartReload += GunStartReload;
		gun.OnFinishReload += GunFinishReload;
		gun.OnTryShootEmpty += TryShootEmpty;
	}

	void TryShootEmpty()
	{
		animator.SetTrigger("tryShootEmpty");
		gunClickAudio.Play(transform);
	}

	void GunStartReload()
	{
		animator.SetTrigger("reload");
	}

	void GunFinishReload()
	{

	}

	void OnDisable()
	{
		gun.OnFired -= Fired;
		gun.OnStartReload -= GunStartReload;
		gun.OnFinishReload -= GunFinishReload;
		gun.OnTryShootEmpty -= TryShootEmpty;
	}

	void Update()
	{
		animator.SetInteger("ammo", gun.Ammo);

		if (bulletLine)
		{
			// Keeps the start of the line on the muzzle while it is visible.
			if (shootPosition) bulletLine.SetPosition(0, shootPosition.position);
			bulletLifeTimer = Mathf.Max(bulletLifeTimer - Time.deltaTime, 0);
			if (bulletLifeTimer <= 0) bulletLine.enabled = false;
		}
	}

	void Fired(bool hit, Vector3 point)
	{
		if (!gun.CanShoot) return;
		OnShoot?.Invoke();
		shake.Shake(0.25f);
		// Gun lowers its ammo before raising OnFired, so 0 here means the shot just fired was the
		// last round.
		if (gun.Ammo == 0)
		{
			gunLastRoundAudio.Play(transform);
			animator.SetTrigger("shootOneLeft");
		}
		else
		{
			// The integer Random.Range excludes its maximum, so rand is 0 or 1, each with equal
			// odds.
			int rand = Random.Range(0, 2);
			if (rand == 0)
			{
				animator.SetTrigger("shoot");
				gunAudio.Play(transform);
			}
			else if (rand == 1)
			{
				animator.SetTrigger("shoot2");
				gunAudio.Play(transform);
			}
		}

		if (shootPosition && bulletLine)
		{
			bulletLine.SetPosition(0, shootPosition.position);
			// On a miss, point holds a direction, so the line ends bulletDistanceMax units along
			// it from this transform, for example 100 units.
			bulletLine.SetPosition(1, hit ? point : transform.position + (point.normalized * bulletDistanceMax));
			bulletLine.enabled = true;
			bulletLifeTimer = bulletLifetime;
		}
	}

	public void Handle()
	{
		if (gunHandleAudio) gunHandleAudio.Play(transform);
	}

	public void ForceOpenSlide()
    {
		animator.SetFloat("slideLockState", 1f);
		// Animator layer 2 carries the slide-lock pose; a weight of 1 shows it fully and a weight
		// of 0 turns it off.
		animator.SetLayerWeight(2, 1f);
	}

	public void ForceCloseSlide()
	{
		animator.SetFloat("slideLockState", 0f);
		animator.SetLayerWeight(2, 0f);
	}

	public void DisableCrosshair()
    {
		crosshair.gameObject.SetActive(false);
    }
}
