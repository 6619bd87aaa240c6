/*
 * Heals the linked fence section continuously while the player stands in this trigger, at
 * repairPerSecond scaled by frame time.
 */
using UnityEngine;

public class FenceRepairField : MonoBehaviour
{
    public FencePart fencePart;
    private float repairPerSecond = 30f;

    bool playerInside;

    void Update()
    {
        if (playerInside && fencePart != null)
        {
            // At 60 fps this adds 0.5 per frame. FencePart ignores the amount when the section is
            // broken or already full.
            fencePart.Repair(repairPerSecond * Time.deltaTime);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerInside = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerInside = false;
        }
    }
}
