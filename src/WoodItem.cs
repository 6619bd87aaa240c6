/*
 * Wood pickup: when an object carrying an Inventory touches its trigger, it adds 4 wood and
 * destroys itself.
 */
using UnityEngine;

public class WoodItem : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        Inventory inventory =
            other.GetComponent<Inventory>();

        if (inventory != null)
        {
            inventory.AddWood(4);
            Destroy(gameObject);
        }
    }
}
