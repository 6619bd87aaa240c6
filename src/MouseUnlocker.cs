/*
 * Frees and shows the mouse cursor whenever this object is enabled.
 */
using UnityEngine;

public class MouseUnlocker : MonoBehaviour
{
    void OnEnable()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        Debug.Log(" Maus ist aus dem Gefängis entkommen!");
    }
}
