/*
 * Turns an object's death into a delayed explosion. On death the handler unsubscribes and starts a
 * coroutine. That coroutine waits delay seconds, then damages every Health within radius with a
 * push outward scaled by force. It then plays both sounds, hides the visual, triggers the explode
 * animation and freezes the rigidbody. Finally it destroys the object after destroyTime.
 */
using System.Collections;
using Sonity;
using UnityEngine;

public class Explosive : MonoBehaviour
{
    [SerializeField] float delay;

    [SerializeField] float force;
    [SerializeField] float radius;
    [SerializeField] float damage;

    [SerializeField] float destroyTime;

    [SerializeField]
    private GameObject visual;

    [SerializeField]
    private SoundEvent explosionAudio;
    [SerializeField]
    private SoundEvent explosionCallOutAudio;

    Health health;
    Animator animator;
    Rigidbody body;

    private void Awake()
    {
        health = GetComponent<Health>();
        health.OnDeath += BeginExplosion;
        animator = GetComponent<Animator>();
        body = GetComponent<Rigidbody>();
    }

    private void BeginExplosion(Health health)
    {
        // Unsubscribing here means a second death event cannot start another explosion.
        health.OnDeath -= BeginExplosion;
        StartCoroutine(Explode());
    }

    IEnumerator Explode()
    {
        yield return new WaitForSeconds(delay);

        Collider[] colliders = Physics.OverlapSphere(transform.position, radius);

        foreach(Collider c in colliders)
        {
            Health health = c.GetComponent<Health>();
            if (health)
            {
                // The push is the unit direction from the blast times force, so every target in
                // range gets the same damage and the same push strength.
                health.InflictDamage(damage, ((health.transform.position - transform.position).normalized) * force, transform.position);
            }
        }

        explosionAudio.Play2D();
        explosionCallOutAudio.Play2D();
        visual.SetActive(false);
        animator.SetTrigger("Explode");
        body.constraints = RigidbodyConstraints.FreezeAll;

        yield return new WaitForSeconds(destroyTime);

        Destroy(gameObject);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, radius);
    }
}
