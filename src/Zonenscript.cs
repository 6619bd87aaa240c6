/*
 * Relays trigger contacts, tagged with its zoneType, to the ZoneSystem found on a parent in Start.
 * Only colliders carrying an Inventory count, and a missing system is logged on entry.
 */
using UnityEngine;

public class Zonenscript : MonoBehaviour
{
    public ZoneType zoneType;

    private ZoneSystem system;

    void Start()
    {
        system = GetComponentInParent<ZoneSystem>();

        Debug.Log("Zone " + name + " system found: " + (system != null) + system);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.GetComponent<Inventory>()) return;

        if (system == null)
        {
            Debug.LogError("SYSTEM IS NULL in zone: " + name);
            return;
        }

        system.EnterZone(zoneType);
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.GetComponent<Inventory>()) return;

        // On exit, a missing system is skipped without a log.
        if (system == null) return;

        system.ExitZone(zoneType);
    }
}
