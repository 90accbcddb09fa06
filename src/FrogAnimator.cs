/*
 * Mirrors a frog's events on an animator: jumps fire the jump trigger and clear grounded, landings
 * set grounded, and damage fires the damaged trigger. Subscriptions follow OnEnable and OnDisable.
 */
using UnityEngine;

public class FrogAnimator : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Frog frog;
    [SerializeField]
    private Health frogHealth;

    private void OnEnable()
    {
        frog.OnFrogJump += Jump;
        frog.OnFrogLand += OnLand;

        frogHealth.OnDamaged += OnDamaged;
    }

    private void OnDisable()
    {
        frog.OnFrogJump -= Jump;
        frog.OnFrogLand -= OnLand;

        frogHealth.OnDamaged -= OnDamaged;
    }

    private void OnLand()
    {
        animator.SetBool("grounded", true);
    }

    private void OnDamaged()
    {
        animator.SetTrigger("damaged");
    }

    private void Jump()
    {
        animator.SetTrigger("jump");
		animator.SetBool("grounded", false);
    }
}
