/*
 * Turns this object toward cam each frame, after all Update calls.
 */
using UnityEngine;

public class lookatplayer : MonoBehaviour
{
    public Transform cam;

    void LateUpdate()
    {
        transform.LookAt(cam);
    }
}
