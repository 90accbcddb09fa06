/*
 * Shows one ammo icon: Add plays an optional sound and picks a random animation variant, and
 * Remove triggers the removal animation.
 */
using Sonity;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AmmoIndicator : MonoBehaviour
{
    private Animator animator;
    [SerializeField]
    private int animationCount;
    [SerializeField]
    private SoundEvent bulletIndicatorAddAudio;

    public void Add(bool last)
    {
        if (bulletIndicatorAddAudio)
        {
            bulletIndicatorAddAudio.Play2D();
        }

        // The animator is fetched here, so Remove relies on Add having run first.
        animator = GetComponent<Animator>();
        // The integer Random.Range excludes its maximum, so variants run from 0 to
        // animationCount-1, and a count of zero gives 0.
        animator.SetInteger("Animation", Random.Range(0, animationCount));
    }

    public void Remove()
    {
        animator.SetTrigger("Remove");

    }
    private void Destroy()
    {
        Destroy(gameObject);
    }
}
