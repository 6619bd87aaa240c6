/*
 * Shows a rebuild field when a fence section breaks. While the player stands in its trigger with
 * at least woodCost wood, it spends the wood, reactivates the fence at full health and hides
 * itself until FencePart calls EnableField again.
 */
using UnityEngine;

public class FenceRebuild : MonoBehaviour
{
    public FencePart fencePart;
    public int woodCost = 1;

    Inventory inventory;
    bool playerInside;
    bool alreadyRebuilt;

    void Start()
    {
        // The Inventory is looked up once through the Player tag. If the player isn't found,
        // Update never rebuilds.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            inventory = player.GetComponent<Inventory>();
        }
    }

    void Update()
    {
        if (!playerInside) return;
        if (alreadyRebuilt) return;

        if (fencePart == null || inventory == null) return;

        // With too little wood the field stays active, and the rebuild happens as soon as the
        // player gains enough wood while still inside.
        if (inventory.woodCount >= woodCost)
        {
            inventory.RemoveWood(woodCost);

            fencePart.gameObject.SetActive(true);
            fencePart.RestoreFullHealth();

            // Clears the presence flag before the field deactivates, so a later EnableField does
            // not start with an old value.
            playerInside = false;
            alreadyRebuilt = false;

            gameObject.SetActive(false);

            Debug.Log("Fence rebuilt!");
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
            alreadyRebuilt = false;
        }
    }

    public void EnableField()
    {
        gameObject.SetActive(true);
        alreadyRebuilt = false;
    }
}
