/*
 * Runs the death menu's animations. Enabling it plays the pop-in and frees the cursor. Each action
 * triggers the out animation, and two of them first ask the scene handler to reload or leave the
 * scene.
 */
using TMPro;
using UnityEngine;

public class DeathMenu : MonoBehaviour
{
    Animator animator;

    private void OnEnable()
    {
        // The animator is cached once, so later enables reuse it.
        if (!animator)
        {
            animator = GetComponent<Animator>();
        }
        animator.SetTrigger("Pop");
        Cursor.lockState = CursorLockMode.None;
    }

    public void ReloadScene()
    {
        SceneHandler.Instance.LoadCurrent();
        animator.SetTrigger("Out");
    }

    public void ExitScene()
    {
        SceneHandler.Instance.LoadLast();
        animator.SetTrigger("Out");
    }

    public void Close()
    {
        animator.SetTrigger("Out");
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
