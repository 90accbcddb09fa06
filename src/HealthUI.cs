/*
 * Displays the Player-tagged object's Health. On each OnDamaged it fires the Damage trigger and
 * sets the fill to HealthRatio. Every frame it copies the invincible flag into the Animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthUI : MonoBehaviour
{
    [SerializeField] Image fillImage = null;
    Health playerHealth;
    Animator animator = null;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        playerHealth = GameObject.FindWithTag("Player").GetComponent<Health>();
        if (playerHealth)
        {
            playerHealth.OnDamaged += UpdateHealth;
            // Sets the starting fill, which also fires the Damage trigger once.
            UpdateHealth();
        }
    }

    void Update()
    {
        animator.SetBool("Invincible", playerHealth.invincible);
    }

    void UpdateHealth()
	{
        animator.SetTrigger("Damage");
        fillImage.fillAmount = playerHealth.HealthRatio;
    }
}
