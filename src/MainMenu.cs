/*
 * Main menu actions. StartGame loads gameScene through SceneHandler, and the settings and menu
 * panels are swapped so only one is active. ExitGame calls Application.Quit, which does nothing in
 * the editor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [SerializeField] string gameScene;
    [SerializeField] Transform menuCanvas = null;
    [SerializeField] Transform settings = null;

    #region Public Functions

    public void StartGame()
	{
        SceneHandler.Instance.LoadScene(gameScene);
    }

    public void OpenSettings()
	{
        menuCanvas.gameObject.SetActive(false);
        settings.gameObject.SetActive(true);
    }

    public void OpenMenu()
	{
        menuCanvas.gameObject.SetActive(true);
        settings.gameObject.SetActive(false);
    }

    public void ExitGame()
	{
        Application.Quit();
	}

	#endregion
}
