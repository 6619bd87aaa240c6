/*
 * Toggles pause with Escape. Pausing sets the time scale to zero, hides the gameplay canvas and
 * stops it from taking clicks, and loads the pause scene on top of the current one. Resuming
 * reverses these steps, locks and hides the cursor, and unloads the pause scene. Both methods are
 * public so other code can call them directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseManager : MonoBehaviour
{
    private bool isPaused = false;
    private string pauseScene = "Szene Pause";

    [SerializeField] private CanvasGroup gameplayCanvasGroup;

    void Update()
    {
        // Key input is not affected by the time scale, so Escape still works while paused.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPaused)
                ResumeGame();
            else
                PauseGame();
        }
    }

    public void PauseGame()
    {
        isPaused = true;
        Time.timeScale = 0f;

        if (gameplayCanvasGroup != null)
        {
            gameplayCanvasGroup.alpha = 0f;
            gameplayCanvasGroup.blocksRaycasts = false;
        }

        // The loaded check prevents a second copy of the pause scene from being added.
        if (!SceneManager.GetSceneByName(pauseScene).isLoaded)
            SceneManager.LoadScene(pauseScene, LoadSceneMode.Additive);


    }


    public void ResumeGame()
    {
        isPaused = false;

        if (gameplayCanvasGroup != null)
        {
            gameplayCanvasGroup.alpha = 1f;
            gameplayCanvasGroup.blocksRaycasts = true;
        }
        else
        {
            Debug.LogError("Gameplay Canvas konnte nicht gefunden werden");
        }


        Time.timeScale = 1f;

        // The cursor is locked again on resume. Pausing does not change the cursor here.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        if (SceneManager.GetSceneByName(pauseScene).isLoaded)
        {
            SceneManager.UnloadSceneAsync(pauseScene);
        }
    }
}
