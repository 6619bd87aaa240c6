/*
 * Resumes through the first PauseManager found; without one, it restores time scale and unloads
 * the "Pause" scene itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 

public class ResumeButton : MonoBehaviour
{
    public void ClickResume()
    {
        PauseManager manager = Object.FindFirstObjectByType<PauseManager>();

        if (manager != null)
        {
            manager.ResumeGame();
        }
        else
        {
            Time.timeScale = 1f; 
            SceneManager.UnloadSceneAsync("Pause");
        }
    }
}
