/*
 * Runs one bullet hit. The linked effect is destroyed after effectLifetime seconds. Reflect points
 * the reflection transform along the incoming direction mirrored about this surface's up axis,
 * then plays an optional sound.
 */
using Sonity;
using UnityEngine;

public class BulletImpact : MonoBehaviour
{
    [SerializeField]
    private float effectLifetime = 1f;

    [SerializeField] private Transform reflection;
    [SerializeField] private SoundEvent impactAudio;
    [SerializeField] private GameObject effect;

    private float effectTimer;

    private void Start()
    {
        effectTimer = effectLifetime;
    }

    private void Update()
    {
        // Once destroyed, the effect compares as null, so the check stops repeat calls.
        effectTimer = Mathf.Max(effectTimer - Time.deltaTime, 0f);
        if (effectTimer <= 0f && effect)
        {
            Destroy(effect.gameObject);
        }
    }

    public void Reflect(Vector3 impact)
    {
        reflection.up = Vector3.Reflect(impact, transform.up);

        if (impactAudio)
        {
            impactAudio.Play(transform);
        }
    }
}
