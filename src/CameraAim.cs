/*
 * Turns mouse input into first-person camera rotation. Each frame's delta is clamped, scaled by
 * the sensitivities and the saved "Sensitivity" preference, and added into yaw and pitch, with
 * pitch held within ±90 degrees. With smoothing on (read from "AimSmooth" at start), the camera
 * eases toward those angles with SmoothDampAngle. A roll then follows horizontal mouse motion, and
 * a lean tracks the player controller's sideways speed ratio. Without smoothing the angles apply
 * directly. The axis transform always gets the raw yaw.
 */
using UnityEngine;

public class CameraAim : MonoBehaviour
{
    [SerializeField]
    private bool smoothing = true;

    [SerializeField]
    private float sensitivityX = 1.5f;
    [SerializeField]
    private float sensitivityY = 1.5f;
    [SerializeField]
    private float mouseDeltaClamp = 0.05f;
    [SerializeField]
    private float rotZAmount = 1f;
    [SerializeField]
    private float turnRotAmount = 1f;

    [SerializeField]
    private PlayerInput playerInput;
    bool canLook = true;

    float currentMouseX;
    float currentMouseY;

    float mouseX;
    float mouseY;

    float velocityRefX;
    float velocityRefY;
    float velocityRefZ;
    float velocityRefTurn;

    [SerializeField]
    private float accX;
    [SerializeField]
    private float accY;
    [SerializeField]
    private float accZ;
    [SerializeField]
    private float accTurnRot;

    float turnRot;
    [Header("References")]
    [SerializeField]
    Transform rotateAroundThisAxis;

    [SerializeField]
    Transform turnThis;

    [SerializeField]
    PlayerController pCont;

    public float currentTurnSpeedX;

    private void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        smoothing = PlayerPrefs.GetInt("AimSmooth", 1) == 1;
    }

    void Update()
    {
        if (!canLook) return;

        // The per-frame clamp caps a fast flick; with a limit of 0.05, an input of 0.3 counts as
        // 0.05.
        currentMouseX = Mathf.Clamp(playerInput.MouseInput.x, -mouseDeltaClamp, mouseDeltaClamp);
        currentMouseY = Mathf.Clamp(playerInput.MouseInput.y, -mouseDeltaClamp, mouseDeltaClamp);

        mouseX += currentMouseX * sensitivityX * PlayerPrefs.GetFloat("Sensitivity", 1);
        // Pitch is subtracted so that moving the mouse up gives a negative x angle, which tilts
        // the camera upward.
        mouseY -= currentMouseY * sensitivityY * PlayerPrefs.GetFloat("Sensitivity", 1);
        mouseY = Mathf.Clamp(mouseY, -90, 90);

        float xTarget = mouseX;
        float yTarget = mouseY;
        float zTarget = 0;

        if (smoothing)
        {
            xTarget = Mathf.SmoothDampAngle(transform.localRotation.eulerAngles.y, mouseX, ref velocityRefX, accX, 1000f, Time.deltaTime);
            yTarget = Mathf.SmoothDampAngle(transform.localRotation.eulerAngles.x, mouseY, ref velocityRefY, accY, 1000f, Time.deltaTime);
            zTarget = Mathf.SmoothDampAngle(transform.localRotation.eulerAngles.z, currentMouseX * rotZAmount, ref velocityRefZ, accZ, 1000f, Time.deltaTime);
            // turnRot only changes here, so with smoothing off the lean keeps its last value.
            turnRot = Mathf.Lerp(turnRot, pCont.SpeedRatioX * turnRotAmount, accTurnRot * Time.deltaTime);

            // This exposes the smoothed yaw rate, which is only refreshed while smoothing is on.
            currentTurnSpeedX = velocityRefX;
        }

        transform.localRotation = Quaternion.Euler(yTarget, xTarget, zTarget);
        rotateAroundThisAxis.localRotation = Quaternion.Euler(0, mouseX, 0);
        turnThis.localRotation = Quaternion.Euler(0, 0, turnRot);
    }

    public void DisableCamera()
    {
        enabled = false;
        // Both the component flag and canLook are cleared, so Update does nothing even if the
        // component is re-enabled.
        canLook = false;
    }
}
