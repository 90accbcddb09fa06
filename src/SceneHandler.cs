/*
 * Keeps one persistent scene loader that fades out through its Animator before switching scenes,
 * and remembers a previous scene for LoadLast. LoadScene raises OnFadeoutBegun, records the target
 * and fires the FadeOut trigger. Load raises OnSceneLoaded, loads the recorded scene and fires
 * FadeIn.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Animator))]
public class SceneHandler : MonoBehaviour
{
    private Animator animator;

    private string previous = "";
    private string sceneToLoad = "";
    private bool firstTimeLoading = true;

    public static SceneHandler Instance;

    public delegate void Trigger();
    public static event Trigger OnFadeoutBegun;
    public static event Trigger OnSceneLoaded;

    private void Awake()
    {
        // A second instance destroys its own object, so the first one survives scene loads.
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
        }
        else if (!Instance)
        {
            Instance = this;
        }

        DontDestroyOnLoad(gameObject);
        previous = SceneManager.GetActiveScene().name;
        animator = GetComponent<Animator>();
    }

    public void LoadScene(string name)
    {
        OnFadeoutBegun?.Invoke();
        // On the first request, previous becomes the active scene. After that it becomes the last
        // target, which after a finished load is the scene now shown; requesting that same name
        // again leaves previous unchanged.
        if (sceneToLoad == "")
        {
            previous = SceneManager.GetActiveScene().name;
        }
        else if (name != sceneToLoad)
        {
            previous = sceneToLoad;
        }

        sceneToLoad = name;
        animator.SetTrigger("FadeOut");
        firstTimeLoading = false;
    }

    private void Load()
    {
        OnSceneLoaded?.Invoke();
        SceneManager.LoadScene(sceneToLoad);
        animator.SetTrigger("FadeIn");
    }

    public void LoadCurrent()
    {
        sceneToLoad = SceneManager.GetActiveScene().name;
        LoadScene(sceneToLoad);
    }

    public void LoadLast()
    {
        if (previous == "")
        {
            // With no recorded scene, this falls back to a scene named Main Menu.
            LoadScene("Main Menu");
        }
        else
        {
            LoadScene(previous);
        }
    }
}
