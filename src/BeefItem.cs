/*
 * Adds two beef to the Inventory on any parent of a touching collider, then destroys the meat.
 */
using UnityEngine;

public class BeefItem : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Inventory inv = other.GetComponentInParent<Inventory>();

        if (inv == null)
            return;

        Debug.Log("PLAYER PICKUP: " + other.name);

        inv.AddBeef(2);

        Destroy(gameObject);
    }

}
