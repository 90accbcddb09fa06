/*
 * Moves a Rigidbody player with forces. Update reads run, crouch and jump input into speed and
 * limit values, and publishes velocity ratios for other scripts. FixedUpdate sphere-casts for
 * ground, applies custom gravity, a steering force along the ground plane, friction and a soft
 * speed cap, then performs a buffered jump. Gun recoil reaches AddKnockback as an impulse opposite
 * the gun's forward. Death restores the inspector drag values and freezes the body. Values set in
 * Update, such as moveSpeed, speedLimit and jumpBuffer, are used by the next FixedUpdate.
 */
using UnityEngine;
using Sonity;

public class PlayerController : MonoBehaviour
{
    [Header("Locomotion"), SerializeField] private bool canMove = true;
    [SerializeField] private bool canSlide = true;
    [SerializeField] private float moveSpeed = 1.0f;
    [SerializeField] private float speedLimit = 1.0f;
    [SerializeField] private float friction = 1.0f;
    [SerializeField] private float rayDst = 0.25f;
    [SerializeField] private float gravity = 9.82f;
    [SerializeField] private float jumpForce = 1.0f;
    [SerializeField] private float jumpBufferTime = 0.125f;
    [SerializeField] private float slideTime = 1.0f;
    [SerializeField] private float gunKnockback = 1.0f;
    private float maxAngle = 65.0f;

    private float timeSpentSliding;
    private float jumpBufferTimer;
    private bool jumpBuffer;
    /// <summary>
    /// These hold the inspector speeds captured in Awake. Running doubles from them, so repeated
    /// frames never compound the doubling.
    /// </summary>
    private float originalSpeed;
    private float originalLimit;
    private float currentAngle;
    private float angleRatio;
    // Garbage collector
    private RaycastHit hit;
    [SerializeField] private bool canJump { get { return Grounded; } }
    [SerializeField] private LayerMask ground;

    [Header("References"), SerializeField] private Rigidbody rbod;
    [SerializeField] private PlayerInput playerInput;
    [SerializeField] private Transform forwardPointer;
    [SerializeField] private CapsuleCollider capCol;
    [SerializeField] private PhysicMaterial physMatSlide;
    [SerializeField] private PhysicMaterial physMatNoSlide;

    [Header("SoundEvents"), SerializeField] private SoundEvent playerJumpAudio;
    [SerializeField] private SoundEvent playerLandAudio;

    // Statistics
    public bool Grounded
    {
        get;
        private set;
    }

    public bool Running
    {
        get;
        private set;
    }

    public float SpeedRatio
    {
        get;
        private set;
    }

    public float SpeedRatioX
    {
        get;
        private set;
    }

    public float SpeedRatioZ
    {
        get;
        private set;
    }

    public bool InputStill
    {
        get;
        private set;
    }

    public Vector3 Velocity
    {
        get;
        private set;
    }

    private Gun gun;
    private Health health;
    private bool dead;

    private float deathDrag;
    private float deathAngularDrag;

    public delegate void Jumper();
    public event Jumper OnJump;

    private float airTime;

    private void Awake()
    {
        originalSpeed = moveSpeed;
        originalLimit = speedLimit;
    }

    private void Start()
    {
        gun = GetComponentInChildren<Gun>();
        // Recoil pushes the player opposite the gun's facing, scaled by gunKnockback; the two
        // event arguments are ignored.
        gun.OnFired += delegate (bool h, Vector3 p) { AddKnockback(-gun.transform.forward * gunKnockback); };
        
        health = GetComponentInChildren<Health>();
        health.OnDeath += Die;

        // The inspector drag values are saved and zeroed, so while alive only MovePlayer's
        // friction slows the player; Die puts them back.
        deathDrag = rbod.drag;
        deathAngularDrag = rbod.angularDrag;
        rbod.drag = 0.0f;
        rbod.angularDrag = 0.0f;
    }

    private void Die(Health health)
    {
        dead = true;
        health.OnDeath -= Die;
        rbod.drag = deathDrag;
        rbod.angularDrag = deathAngularDrag;
        rbod.useGravity = true;
        Running = false;
        rbod.velocity = Vector3.zero;
        // Zero velocity plus frozen constraints pins the body, and the dead flag keeps Update and
        // FixedUpdate from moving it again.
        rbod.constraints = RigidbodyConstraints.FreezeAll;

        // This needs a GameObject tagged Timer that carries a GameTimer.
        GameObject.FindWithTag("Timer").GetComponent<GameTimer>().StopTimer();
    }

    private void TakeInput()
    {
        // PInput is normalized, so it is exactly zero only when no movement axis is pressed.
        InputStill = playerInput.PInput == Vector3.zero;

        UpdateJumpBuffer();

        // Speed modes change only on the ground. In the air the limit is set to double the base,
        // so a running or sliding speed is not cut mid-jump.
        if (Grounded)
        {
            if (Input.GetKey(playerInput.RunButton) && !Input.GetKey(playerInput.CrouchButton))
            {
                moveSpeed = originalSpeed * 2;
                speedLimit = originalLimit * 2;

                Running = true;
                timeSpentSliding = 0.0f;
            }
            else if (Input.GetKey(playerInput.CrouchButton) && Grounded)
            {
                Running = false;
                timeSpentSliding += Time.deltaTime;
            }
            else
            {
                moveSpeed = originalSpeed;
                Running = false;
                // The limit eases back toward the base at rate 5 per second instead of dropping at
                // once; for example, it goes from 2 down toward 1 over a fraction of a second.
                speedLimit = Mathf.Lerp(speedLimit, originalLimit, 5 * Time.deltaTime);

                timeSpentSliding = 0.0f;
            }
        }
        else
        {
            speedLimit = originalLimit * 2;
        }
    }

    private void UpdateJumpBuffer()
    {
        // A press opens a jumpBufferTime window. FixedUpdate jumps as soon as it sees the player
        // grounded inside that window, so a press just before landing still jumps.
        if (Input.GetKeyDown(playerInput.JumpButton))
        {
            jumpBuffer = true;
            jumpBufferTimer = jumpBufferTime;
        }

        jumpBufferTimer = Mathf.Max(jumpBufferTimer - Time.deltaTime, 0.0f);

        if (jumpBufferTimer <= 0)
        {
            jumpBuffer = false;
        }
    }

    private void Update()
    {
        if (dead) return;

        TakeInput();

        Velocity = rbod.velocity;
        // All ratios divide by the current speedLimit. SpeedRatio is clamped to 0..1, but the X
        // and Z ratios are signed and unclamped; for example, 3 forward at limit 2 gives
        // SpeedRatioZ 1.5.
        SpeedRatio = Mathf.Clamp01(rbod.velocity.magnitude / speedLimit);
        SpeedRatioX = Vector3.Dot(forwardPointer.right, rbod.velocity) / speedLimit;
        SpeedRatioZ = Vector3.Dot(forwardPointer.forward, rbod.velocity) / speedLimit;
        angleRatio = currentAngle / maxAngle;
    }

    private void FixedUpdate()
    {
        if (dead) return;

        // The ground check runs first, so MovePlayer and Jump use this step's hit normal.
        GroundCheck();
        Gravity();
        
        if (canMove) MovePlayer();

        if (jumpBuffer && Grounded && canJump)
        {
            jumpBuffer = false;
            Jump();
        }
    }

    private void Jump()
    {
        if (Grounded)
        {
            // Velocity is replaced along the surface normal. On a slope the jump tilts away from
            // the surface, and earlier speed is discarded.
            rbod.velocity = hit.normal * jumpForce;
            playerJumpAudio.Play(this.transform);
            OnJump?.Invoke();
        }
        else
        {
            rbod.velocity = Vector3.up * jumpForce;
        }
    }

    private void Land()
    {
        playerLandAudio.Play(this.transform);
    }

    private void Gravity()
    {
        rbod.AddForce(Vector3.down * gravity);
    }

    private void GroundCheck()
    {
        bool lastGround = Grounded;
        // A sphere of radius 0.4, starting 0.4 above the pivot, is cast down rayDst against the
        // ground mask. hit keeps the surface used for movement and jumping.
        Grounded = Physics.SphereCast(transform.position + (Vector3.up * 0.4f), 0.4f, -Vector3.up, out hit, rayDst, ground);

        // The landing sound plays only on the air-to-ground change after at least 0.1 s in the
        // air, so brief ground flicker on bumps stays silent.
        if (Grounded && Grounded != lastGround && airTime >= 0.1f)
        {
            Land();
        }

        if (!Grounded)
        {
            airTime += Time.deltaTime;
        }
        else
        {
            airTime = 0.0f;
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Draws the sphere at the far end of the ground cast.
        Gizmos.DrawSphere(transform.position + (Vector3.up * (0.4f - rayDst)), 0.4f);
    }

    public void AddKnockback(Vector3 force)
    {
        rbod.AddForce(force, ForceMode.Impulse);
    }

    private void MovePlayer()
    {
        Vector3 wantedDir = ((forwardPointer.forward * playerInput.PInput.z * moveSpeed) + (forwardPointer.right * playerInput.PInput.x * moveSpeed));
        // Input is projected onto the ground plane, so the steering force follows slopes instead
        // of pushing into them.
        Vector3 direction = Vector3.ProjectOnPlane(wantedDir, hit.normal);

        rbod.AddForce(direction);
        // Friction has a constant size opposite the velocity. A zero velocity normalizes to zero,
        // so a body at rest gets no friction force.
        rbod.AddForce(-rbod.velocity.normalized * friction);

        // Below 0.25 the body is stopped outright and given physMatNoSlide; moving bodies get
        // physMatSlide.
        if (rbod.velocity.magnitude < 0.25f)
        {
            rbod.velocity = Vector3.zero;
            capCol.material = physMatNoSlide;
        }
        else
        {
            capCol.material = physMatSlide;
        }
        
        Vector3 horizontalVelocity = new Vector3(rbod.velocity.x, 0, rbod.velocity.z);

        // Only the horizontal excess is pushed back, scaled by moveSpeed. At limit 2, speed 3 and
        // moveSpeed 1, the braking force is 1 against the horizontal direction, and vertical speed
        // is left to gravity.
        Vector3 overLimitForce = (horizontalVelocity.magnitude - speedLimit) * moveSpeed * horizontalVelocity.normalized;

        if (horizontalVelocity.magnitude >= speedLimit)
        {
            rbod.AddForce(-overLimitForce);
        }
        else if (-horizontalVelocity.magnitude <= -speedLimit)
        {
            rbod.AddForce(overLimitForce);
        }
    }
}
