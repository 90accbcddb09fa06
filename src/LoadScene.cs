/*
 * Asks SceneHandler.Instance to load the scene named in sceneToLoad.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour
{
    [SerializeField] string sceneToLoad = "scene";
    public void LoadAScene()
	{
        SceneHandler.Instance.LoadScene(sceneToLoad);
	}
}
