/*
 * Adds the terrain scene in the background on start if it is not already loaded. Starting the game
 * adds the logic scene and unloads whichever of the menu or death scene led here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayButton : MonoBehaviour
{
    string logicScene = "Szene 1";
    string terrainScene = "Szene Terrain";
    string menuScene = "Szene StartMenu";
    string deathScene = "Szene You Died";

    void Start()
    {
        if (!SceneManager.GetSceneByName(terrainScene).isLoaded)
        {
            SceneManager.LoadScene(terrainScene, LoadSceneMode.Additive);
            Debug.Log("'" + terrainScene + "' wurde im Hintergrund geladen.");
        }
    }

    public void StartGame()
    {
        Debug.Log("BUTTON GEKLICKT!");

        // The menu case needs the logic scene absent; the death-scene case loads it without that
        // check.
        if (!SceneManager.GetSceneByName(logicScene).isLoaded && SceneManager.GetSceneByName(menuScene).isLoaded)
        {
            SceneManager.LoadScene(logicScene, LoadSceneMode.Additive);
            SceneManager.UnloadSceneAsync(menuScene);
        }
        else if (SceneManager.GetSceneByName(deathScene).isLoaded)
        {
            SceneManager.LoadScene(logicScene, LoadSceneMode.Additive);
            SceneManager.UnloadSceneAsync(deathScene);
        }
    }
}
