/*
 * Drives the player's presentation from PlayerController state. Each Update copies grounded,
 * running, speed ratio and vertical velocity into the Animator. It then widens the camera field of
 * view and plays wind audio and speed lines while the player runs fast, and plays cloth audio on
 * quick turns. Jump, damage and death events from PlayerController and Health set animator
 * triggers, shake the camera and release the cursor. The public methods hand work to the gun
 * animator, the camera aim or reload audio. Start subscribes to the events and OnDisable
 * unsubscribes, so Awake must already have found the PlayerController.
 */
using UnityEngine;
using Sonity;

public class PlayerAnimation : MonoBehaviour
{
    [SerializeField] private float fovDefault = 100.0f;
    [SerializeField] private float fovRunningIncrease = 20.0f;
    [SerializeField] private float fovFade = 1.0f;
    [SerializeField, Range(0, 1)] private float runningThreshold = 0.5f;
    [SerializeField] private float turningThreshold = 100.0f;

    private PlayerController pCont;
    private Animator animator;
    private CameraAim cameraAim;
    [SerializeField] private Camera mainCamera;
    [SerializeField] private CameraAim cAim;
    [SerializeField] private Health health;
    [SerializeField] private GameObject deathScreen;
    
    // Audio
    public SoundEvent playerWalkingAudio;
    public SoundEvent playerRunningAudio;
    public SoundEvent playerRunningWindAudio;
    public SoundEvent playerTurningClothAudio;
    public SoundEvent playerFullReloadAudio;
    public SoundEvent playerQuickReloadAudio;

    [SerializeField] private Transform gun;
    [SerializeField] private GunAnimator gunAnimator;
    [SerializeField] private ParticleSystem speedLines;
    private float fovCurrent;
    private bool playingRunningSound;
    private bool playingTurningSound;
    private CameraShake cameraShake;

    private void Awake()
    {
        pCont = GetComponent<PlayerController>();
        animator = GetComponent<Animator>();
        cameraAim = GetComponentInChildren<CameraAim>();
        playingRunningSound = false;
        // The stored FOV preference replaces the inspector fovDefault and falls back to 90 when no
        // preference exists. The camera starts at this value, so the lerp in RunningWindSFX does
        // not jump on the first frame.
        fovDefault = PlayerPrefs.GetFloat("FOV", 90.0f);
        fovCurrent = fovDefault;
        mainCamera.fieldOfView = fovDefault;
    }

    private void Start()
    {
        // Camera.main is looked up in Start, not Awake, and the shake component is searched for
        // among the main camera's children.
        cameraShake = Camera.main.GetComponentInChildren<CameraShake>();
        pCont.OnJump += OnJump;
        health.OnDeath += Die;
        health.OnDamaged += Damage;
    }

    private void OnDisable()
    {
        // Die may already have removed itself from OnDeath, and removing a handler that is not
        // subscribed does nothing.
        pCont.OnJump -= OnJump;
        health.OnDeath -= Die;
        health.OnDamaged -= Damage;
    }

    private void OnJump()
    {
        animator.SetTrigger("jump");
    }

    private void Update()
    {
        // Pass in playerControllers variables to the animator for locomotation animations
        animator.SetBool("grounded", pCont.Grounded);
        animator.SetBool("running", pCont.Running);
        animator.SetFloat("speedRatio", pCont.SpeedRatio);
        animator.SetFloat("yVel", pCont.Velocity.y);

        RunningWindSFX();
    }

    private void Damage()
    {
        cameraShake.Shake(1.1f);
    }

    /// <summary>
    /// The parameter hides the health field. Unsubscribing through it means a second death event
    /// does not fire the dead trigger again.
    /// </summary>
    private void Die(Health health)
    {
        // Unlocks the cursor so it can move freely after death.
        Cursor.lockState = CursorLockMode.None;
        animator.SetTrigger("dead");
        health.OnDeath -= Die;
    }

    public void AnnounceDeath()
    {
        deathScreen.SetActive(true);
    }

    private void RunningWindSFX()
    {
        // Running only counts when the run state is set and speed is above runningThreshold of the
        // speed limit; for example, a ratio of 0.6 against 0.5 qualifies.
        bool running = pCont.SpeedRatio > runningThreshold && pCont.Running;
        // The FOV eases toward its target a fraction of the gap at a time. With fovFade 1 at 60
        // fps, each frame closes about 1/60 of the gap, so 90 drifts toward 110 over a few
        // seconds.
        mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView,
            fovDefault + (running ? fovRunningIncrease : 0.0f), fovFade * Time.deltaTime);
        
        if (running)
        {
            // The flag starts the wind sound once per running stretch, not every frame. The else
            // branch stops the sound and clears the flag.
            if (!playingRunningSound)
            {
                playerRunningWindAudio.Play2D();
                playingRunningSound = true;
            }
            
            // speedLines is optional; when it is null the effect is skipped.
            if (speedLines != null && !speedLines.isPlaying)
            {
                speedLines.Play();
            }
        }
        else
        {
            if (playingRunningSound)
            {
                playerRunningWindAudio.Stop2D(true);
                playingRunningSound = false;
            }

            if (speedLines != null && speedLines.isPlaying)
            {
                speedLines.Stop();
            }
        }

        // The turn speed is compared by magnitude, so fast turns in either direction trigger cloth
        // audio.
        if(Mathf.Abs(cameraAim.currentTurnSpeedX) > turningThreshold)
        {
            if (!playingTurningSound)
            {
                playerTurningClothAudio.Play(this.transform);
            }
            
            playingTurningSound = true;
        }
        else
        {
            // Stop is called on every slow frame, not only when turning ends.
            playerTurningClothAudio.Stop(this.transform, true);
            playingTurningSound = false;
        }
    }

    /// <summary>
    /// The footstep sound depends on the running state, and no sound plays while airborne.
    /// </summary>
    public void StepSFX()
    {
        if (!pCont.Grounded) return;

        if (pCont.Running)
        {
            playerRunningAudio.Play(this.transform);
        }
        else
        {
            playerWalkingAudio.Play(this.transform);
        }
    }

    public void ForceOpenSlide()
    {
        gunAnimator.ForceOpenSlide();
    }

    public void ForceCloseSlide()
    {
        gunAnimator.ForceCloseSlide();
    }


    public void HandleGun()
    {
        gunAnimator.Handle();
    }

    public void PlayFullReloadAudio()
    {
        playerFullReloadAudio.Play2D();
    }

    public void PlayQuickReloadAudio()
    {
        playerQuickReloadAudio.Play2D();
    }

    public void DisableCrosshair()
    {
        gunAnimator.DisableCrosshair();
    }

    /// <summary>
    /// cAim is a serialized reference, separate from the cameraAim that Awake finds among the
    /// children; the gun object is hidden as well.
    /// </summary>
    public void DisableCameraLook()
    {
        cAim.DisableCamera();
        gun.gameObject.SetActive(false);
        cAim.enabled = false;
    }
}
