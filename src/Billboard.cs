/*
 * Rotates this object to face the player each frame, keeping only the yaw, so text stays upright.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public Transform player;

    private void Start()
    {
        if (player == null)
        {
            GameObject p = GameObject.FindGameObjectWithTag("Player");
            if (p != null)
                player = p.transform;
        }
    }

    /// <summary>
    /// LateUpdate runs after movement, so the facing uses the player's final position for the
    /// frame.
    /// </summary>
    private void LateUpdate()
    {
        if (player == null)
            return;

        // Face player
        transform.LookAt(player.position);

        // Remove pitch (tilt up/down)
        transform.rotation = Quaternion.Euler(
            0f,
            transform.rotation.eulerAngles.y,
            0f
        );
    }
}
