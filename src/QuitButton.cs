/*
 * Logs, then asks the application to quit; the call is ignored in the editor.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour
{
    public void QuitGame()
    {
        Debug.Log("QUIT BUTTON GEKLICKT! Das Spiel wird beendet...");
        
        Application.Quit();
    }
}
