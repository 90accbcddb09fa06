/*
 * Turns keyboard and mouse input each frame into a normalized movement vector PInput, with x for
 * strafe and z for forward, plus raw mouse deltas. It raises OnTryShoot when the shoot mouse
 * button is pressed. While activated is false, MouseInput reads zero and no shoot events fire.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    public KeyCode InteractButton;

    public int InteractMouseButton = 1;
    public int ShootMouseButton;

    public KeyCode RunButton;
    public KeyCode JumpButton;
    public KeyCode ReloadButton;
    public KeyCode CrouchButton;

    public bool activated = true;

    // To avoid garbage collector
    public Vector3 PInput;

    public Vector2 MouseInput
    {
        get;
        private set;
    }

    public delegate void Shoot();
    public event Shoot OnTryShoot;

    private void Start()
    {
        PInput = Vector3.zero;
    }

    private void Update()
    {
        if (!activated)
        {
            MouseInput = Vector2.zero;
            return;
        }

        InputDir();

        MouseInput = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));

        if(Input.GetMouseButtonDown(ShootMouseButton))
        {
            OnTryShoot?.Invoke();
        }
    }

    public Vector2 InputDir()
    {
        if (activated)
        {
            PInput.x = Input.GetAxisRaw("Horizontal");
            PInput.z = Input.GetAxisRaw("Vertical");
            // Normalizing keeps diagonal input at length 1 instead of about 1.41.
            PInput.Normalize();
        }
        else
        {
            // Vector2.zero converts implicitly to a zero Vector3.
            PInput = Vector2.zero;
        }

        return PInput;
    }
}
