using Sonity;
using UnityEngine;

public class Health : MonoBehaviour
{
    public delegate void RegHealth(Health health);
    public delegate void Trigger();

    /// <summary>
    /// Triggers when this health component has its health fall to <= 0
    /// </summary>
    public event RegHealth OnDeath;
    /// <summary>
    /// Triggers when this health component has healed
    /// Must call <see cref="InflictDamage"/> with a negative value
    /// </summary>
	public event RegHealth OnHealed;
    /// <summary>
    /// Triggers when health component has been damaged and is not invincible
    /// </summary>
	public event Trigger OnDamaged;

	[SerializeField] float healthMax = 10f;
	[SerializeField, Range(0f, 1f)] float knockbackResistance = 1f;
	[SerializeField] float invincibilityTime;
	[SerializeField] bool simulateOnHit = false;
	[SerializeField] SoundEvent damageAudio;
	float healthCurrent = 0f;
	float timeSinceDamaged = 0f;
	[SerializeField] Rigidbody body = null;

	/// <summary>
	/// Current health value for this health component
	/// </summary>
	public float HealthCurrent
	{
		get { return healthCurrent; }
	}

	/// <summary>
	/// Whether this component is currently ignoring damage after being hit
	/// </summary>
	public bool invincible
	{
		// Reports false once health is 0. InflictDamage checks only the timer, so a dead component
		// still ignores hits inside the window.
		get { return timeSinceDamaged <= invincibilityTime && healthCurrent > 0f; }
	}

	/// <summary>
	/// Current health ratio between current health and max health where 0.5 = half health
	/// </summary>
	public float HealthRatio
	{
		get { return healthCurrent / healthMax; }
	}

	void Awake()
	{
		if (!body) body = GetComponent<Rigidbody>();
		healthCurrent = healthMax;
		// Starts at the window's edge, so hits are accepted after the first Update.
		timeSinceDamaged = invincibilityTime;
	}

	void Update()
	{
		timeSinceDamaged += Time.deltaTime;
	}

	/// <summary>
	/// Main damage function dealing with damage, knockback and such.
	/// Also triggers the <see cref="OnDamaged"/> and <see cref="OnHealed"/> methods.
	/// </summary>
	/// <param name="damage">Damage to inflict, use a negative value to heal</param>
	/// <param name="knockback">World space direction and velocity in which to knockback</param>
	/// <param name="point">World space point at which the knockback is applied</param>
	public void InflictDamage(float damage, Vector3 knockback, Vector3 point)
	{
		// Any call inside the window is dropped, including heals.
		if (timeSinceDamaged <= invincibilityTime) return;

		// Healing also resets the timer and opens a new invincibility window.
		timeSinceDamaged = 0;

		// Clamped to 0..healthMax. For example, 3 health taking 5 damage gives 0, and 8 of 10
		// healed by -20 gives 10.
		healthCurrent = Mathf.Clamp(healthCurrent - damage, 0, healthMax);

		// Zero damage raises neither event but still plays audio, resets the timer and applies
		// knockback.
		if (damage > 0) OnDamaged?.Invoke();
		if (damage < 0) OnHealed?.Invoke(this);
		damageAudio?.Play(transform);

		if (body)
		{
			if (simulateOnHit) body.isKinematic = false;
			// knockbackResistance 1 cancels all force. 0.25 keeps 75% of it.
			body.AddForceAtPosition(knockback * (1 - knockbackResistance), point, ForceMode.Impulse);
		}
		// Every accepted call at 0 health raises OnDeath again.
		UpdateHealth();
	}

	/// <summary>
	/// Private internal function to check if health is zero
	/// </summary>
	void UpdateHealth()
	{
		if (healthCurrent <= 0) Die();
	}

	/// <summary>
	/// Triggers the <see cref="OnDeath"/> event once health has run out
	/// </summary>
	void Die()
	{
		OnDeath?.Invoke(this);
	}
}
