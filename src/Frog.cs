/*
 * Hopping enemy that jumps toward the player with random force and angle, hurts the player on
 * contact, and floats upward after death. Ground contact is counted by collision enter and exit on
 * layers in groundedMask. Update runs a cycle: once the cooldown expires on the ground, Jump sets
 * the velocity. Land then fires on settling, rerolls the cooldown and raises OnFrogLand. Drag
 * switches between the stored ground values and airDrag depending on landed. Static events
 * announce each spawn and death.
 */
using Sonity;
using UnityEngine;

[RequireComponent(typeof(Health))]
public class Frog : Enemy
{
    [Header("Jump")]
    [SerializeField]
    private float jumpForceMin = 10f;

    [SerializeField]
    private float jumpForceMax = 20f;

    [SerializeField]
    [Range(0, 1)]
    private float jumpAngleMin = 0.3f;

    [SerializeField]
    [Range(0, 1)]
    private float jumpAngleMax = 0.5f;

    [SerializeField]
    private float jumpCooldown = 1f;

    private float jumpCooldownTimer;

    [Header("Targeting")]
    [SerializeField]
    private float targetInaccuracy = 5f;

    [SerializeField]
    private float hitDamage = 1f;

    [SerializeField]
    private float hitKnockback = 1f;

    [Header("Physics")]
    [SerializeField]
    private float airDrag = 1f;

    [SerializeField]
    private float groundedTolerance = 0.1f;

    [SerializeField]
    private LayerMask groundedMask;

    private bool isGrounded
    {
        // grounded counts ground colliders currently touched, so touching several still reads as
        // grounded until all have been left.
        get { return grounded >= 1; }
    }

    [SerializeField]
    private float floatForceMax = 1f;
    [SerializeField]
    private float floatForceIncrease = 0.1f;

    [SerializeField]
    private float collisionDetectionThreshhold = 5f;

    private bool collisionDetectionContinuous
    {
        // Continuous detection applies at or above the threshold; with 5, a frog moving at 6
        // units/s uses it.
        get { return body.velocity.magnitude >= collisionDetectionThreshhold; }
    }

    [Header("Visual")]
    [SerializeField]
    private float sizeMin = 0.75f;

    [SerializeField]
    private float sizeMax = 1f;

    private float size;

    [SerializeField]
    private float turnSpeed = 5f;

    [SerializeField]
    private Transform deathParticle;

    [Header("SoundEvents")]
    [SerializeField]
    private SoundEvent frogScreamAudio;
    [SerializeField]
    private SoundEvent frogDieAudio;

    [SerializeField]
    private SoundEvent frogHitSound;

    private float drag;
    private float angularDrag;

    private bool landed;
    private bool dead;

    private int grounded;

    private Health health;
    private Animator animator;

    public delegate void FrogAction();

    public event FrogAction OnFrogLand;
    public event FrogAction OnFrogJump;

    public delegate void RegFrog(Frog frog);

    public static event RegFrog OnFrogSpawned;
    public static event RegFrog OnFrogDespawned;

    private Vector3 GetJumpDirection()
    {
        float ratio = Random.Range(jumpAngleMin, jumpAngleMax);
        // The ratio blends the target direction with straight up; a ratio of 0.3 gives 0.3 toward
        // the target plus 0.7 up. The sum is not normalized, so its length also scales the jump
        // force.
        return targetDirection * ratio + Vector3.up * (1f - ratio);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, transform.position + Vector3.down * groundedTolerance);
    }

    private void OnValidate()
    {
        float actual = (sizeMin + sizeMax) / 2f;
        // The editor preview uses the midpoint size, 0.875 for the defaults.
        transform.localScale = new Vector3(actual, actual, actual);
    }

    private void Awake()
    {
        EnemyAwake();

        animator = GetComponent<Animator>();
        health = GetComponent<Health>();
        health.OnDeath += Die;
        health.OnDamaged += Damage;

        size = Random.Range(sizeMin, sizeMax);
        transform.localScale = new Vector3(size, size, size);

        // The inspector drag values are saved so that SetUseDrag can restore them on landing.
        angularDrag = body.angularDrag;
        drag = body.drag;

        // A random first cooldown keeps frogs spawned together from jumping in unison.
        jumpCooldownTimer = Random.Range(0, jumpCooldown);

        OnFrogSpawned?.Invoke(this);
    }

    private void OnDisable()
    {
        health.OnDeath -= Die;
    }

    void Start()
    {
        EnemyStart();
        Lift();
    }

    void Update()
    {
        if (deathParticle)
        {
            deathParticle.up = Vector3.up;
        }    

        if (!dead)
        {

            UpdateTargetPosition();
            // The target is re-jittered every frame by a random offset scaled by targetInaccuracy.
            targetPosition += GameMath.RandomDirection(new Vector3(1, 0, 1)) * targetInaccuracy;

            jumpCooldownTimer = Mathf.Max(jumpCooldownTimer - Time.deltaTime, 0f);
            if (jumpCooldownTimer <= 0f)
            {
                // A frog whose cooldown has expired in the air waits and jumps as soon as it is
                // grounded.
                if (isGrounded)
                {
                    Jump();
                }
            }
            else
            {
                // After Jump the cooldown is infinite, so Land fires once the frog is back on
                // ground and not rising. The !landed check stops it firing every frame.
                if (isGrounded && body.velocity.y <= 0f && !landed)
                {
                    Land();
                }
            }

            SetUseDrag(landed);
        }
        else
        {
            if (isGrounded && body.velocity.y <= 0f && !landed)
            {
                Land();
            }

            // After death gravity is off and drag stays on, and vertical speed grows by
            // floatForceIncrease per second up to floatForceMax. With the defaults, a frog at rest
            // reaches 1 after about 10 s.
            SetUseDrag(landed);
            body.useGravity = false;
            SetUseDrag(true);
            body.velocity = new Vector3(body.velocity.x, Mathf.Min(body.velocity.y + floatForceIncrease * Time.deltaTime, floatForceMax), body.velocity.z);
        }

        body.collisionDetectionMode = collisionDetectionContinuous ? CollisionDetectionMode.Continuous : CollisionDetectionMode.Discrete;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // OR-ing in the layer's bit leaves the mask unchanged only when that layer is already in
        // it.
        if (groundedMask == (groundedMask | (1 << collision.gameObject.layer)))
        {
            grounded++;
            return;
        }

        if (collision.transform.CompareTag("Player"))
        {
            // Dead frogs still count ground contacts but no longer hurt the player.
            if (dead) return;
            Health health = collision.transform.GetComponent<Health>();
            Vector3 dir = ((collision.transform.position - transform.position).normalized) * hitKnockback;
            // The knockback is horizontal distance times hitKnockback, with y forced to 1 so the
            // player is always lifted.
            dir.y = 1;
            health.InflictDamage(hitDamage, dir, collision.transform.position);
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (groundedMask == (groundedMask | (1 << collision.gameObject.layer)))
        {
            grounded--;
            if (!isGrounded)
            {
                // Leaving the last ground collider clears landed, so the next grounded contact can
                // count as a landing.
                Lift();
            }
        }
    }

    private void Jump()
    {
        Lift();
        OnFrogJump?.Invoke();
        // An infinite cooldown blocks further jumps until Land sets a new one.
        jumpCooldownTimer = Mathf.Infinity;
        float force = Random.Range(jumpForceMin, jumpForceMax);
        body.velocity = GetJumpDirection() * force;

        frogScreamAudio.Play(transform);
    }

    private void Lift()
    {
        landed = false;
    }

    private void Land()
    {
        jumpCooldownTimer = Random.Range(0, jumpCooldown);
        landed = true;
        OnFrogLand?.Invoke();
    }

    private void SetUseDrag(bool state)
    {
        if (state)
        {
            body.angularDrag = angularDrag;
            body.drag = drag;
        }
        else
        {
            body.angularDrag = 0;
            body.drag = airDrag;
        }
    }

    private void Damage()
    {
        // The hit sound plays only once the frog is dead.
        if (dead && frogHitSound)
        {
            frogHitSound.Play(transform);
        }
    }

    private void Die(Health health)
    {
        // The despawn event fires before dead is set. Unsubscribing below makes Die run only once.
        OnFrogDespawned?.Invoke(this);

        dead = true;
        animator.SetTrigger("Die");
        this.health.OnDeath -= Die;

        if (frogDieAudio)
        {
            frogDieAudio.Play(transform);
        }
    }

    private void Destroy()
    {
        Destroy(gameObject);
    }
}
