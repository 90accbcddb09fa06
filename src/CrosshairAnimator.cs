/*
 * Drives the crosshair animator from gun events: enabling subscribes handlers to the gun's fire
 * and reload events, disabling removes them, and each handler sets the shoot trigger or the
 * reloading flag.
 */
using UnityEngine;

public class CrosshairAnimator : MonoBehaviour {
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Gun gun;

    private void OnEnable() {
        // With no gun assigned, nothing is subscribed.
        if (!gun) return;
        gun.OnFired += OnShoot;
        gun.OnStartReload += OnStartReload;
        gun.OnFinishReload += OnFinishReload;
    }

    private void OnDisable() {
        if (!gun) return;
        gun.OnFired -= OnShoot;
        gun.OnStartReload -= OnStartReload;
        gun.OnFinishReload -= OnFinishReload;
    }

    private void OnShoot(bool hit, Vector3 point) {
		animator.SetTrigger("shoot");
    }

    private void OnStartReload() {
	    animator.SetBool("reloading", true);
    }
    
    private void OnFinishReload() {
	    animator.SetBool("reloading", false);
    }
}
