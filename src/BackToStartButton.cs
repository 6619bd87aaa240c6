/*
 * Resets time scale to normal speed, then loads the start menu scene alone, replacing every loaded
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackToStartButton : MonoBehaviour
{
    string startMenuScene = "Szene StartMenu";
    public void ReturnToMainMenu()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(startMenuScene, LoadSceneMode.Single);
    }
}
