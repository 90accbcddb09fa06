/*
 * Destroys its own object after destroyTime at start when that option is set, or after any delay
 * through DestroyMe.
 */
using UnityEngine;

public class Destroy : MonoBehaviour
{
    [SerializeField] private bool destroyAfterTime = true;
    [SerializeField] private float destroyTime = 1f;

    void Start()
    {
        if (!destroyAfterTime) return;

        Destroy(gameObject, destroyTime);
    }

    public void DestroyMe(float time)
    {
        Destroy(gameObject, time);
    }
}
