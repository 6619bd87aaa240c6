/*
 * Sells cooked steaks at a cart through zones reported by the ZoneSystem base via EnterZone and
 * ExitZone. While the player is in the drop zone, Update moves one steak from the Inventory onto a
 * visible stack every interactDelay seconds. SellLoop runs every frame for the cart's whole life.
 * When the player is in the sell zone and at least sellAmount steaks are stacked, it waits,
 * removes sellAmount steaks and pays sellReward coins. The steakStack count and the child objects
 * under steakStackPoint are kept in step. UnlockAutoSale marks the player as always in the sell
 * zone and hides the zone object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SalesCart : ZoneSystem
{
    public Inventory playerInventory;

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip coinSound;

    [Header("Stack")]
    public Transform steakStackPoint;
    public float stackHeight = 0.08f;
    public GameObject cookedSteakPrefab;

    [Header("Selling")]
    public int sellAmount = 2;
    public int sellReward = 5;
    public float sellDelay = 1f;
    public float firstSellDelay = 0.05f;

    bool autoSaleUnlocked = false;

    GameObject sellZoneObject;

    bool playerInDropZone;
    bool playerInSellZone;

    /// <summary>
    /// Number of steaks on the cart; it should equal the number of steak children under
    /// steakStackPoint.
    /// </summary>
    int steakStack;
    /// <summary>
    /// When set, the next sale waits only firstSellDelay; it is reset on leaving the sell zone and
    /// when auto-sale is unlocked.
    /// </summary>
    bool firstSell = true;

    [Header("Timing")]
    public float interactDelay = 0.1f;
    float interactTimer;

    void Start()
    {
        playerInventory = FindFirstObjectByType<Inventory>();

        // Find looks only at direct children named "SellZone"; the ?. operator leaves the field
        // null when there is none.
        Transform sell = transform.Find("SellZone");
        sellZoneObject = sell?.gameObject;

        StartCoroutine(SellLoop());
    }

    void Update()
    {
        if (interactTimer > 0)
            interactTimer -= Time.deltaTime;

        // The timer is rearmed even outside the drop zone; with the default 0.1, a player with 10
        // steaks drops them all in about a second.
        if (interactTimer <= 0)
        {
            if (playerInDropZone)
                TryAddSteak();

            interactTimer = interactDelay;
        }
    }

    void TryAddSteak()
    {
        if (playerInventory == null) return;
        if (playerInventory.cookedBeefCount <= 0) return;

        playerInventory.cookedBeefCount--;

        // The count is raised first because SpawnSteak uses steakStack minus 1 as the new steak's
        // slot.
        steakStack++;

        SpawnSteak();
    }

    IEnumerator SellLoop()
    {
        while (true)
        {
            if (playerInSellZone && steakStack >= sellAmount)
            {
                if (firstSell)
                {
                    yield return new WaitForSeconds(firstSellDelay);
                    firstSell = false;
                }
                else
                {
                    yield return new WaitForSeconds(sellDelay);
                }

                // After the wait, only the count is checked again, so leaving the sell zone during
                // the wait does not cancel this sale.
                if (steakStack >= sellAmount)
                {
                    // With the defaults (2 steaks for 5 coins), a stack of 5 sells twice, for +10
                    // coins, and leaves 1 steak; the second sale comes a full sellDelay after the
                    // first.
                    for (int i = 0; i < sellAmount; i++)
                    {
                        steakStack--;
                        RemoveTop();
                    }

                    playerInventory.AddCoins(sellReward);

                    if (audioSource != null && coinSound != null)
                        audioSource.PlayOneShot(coinSound);

                    Debug.Log($"Sold {sellAmount} steaks for +{sellReward}");
                }
            }

            // Yielding null moves the check to the next frame, so the endless loop never blocks a
            // frame.
            yield return null;
        }
    }

    public void UnlockAutoSale()
    {
        autoSaleUnlocked = true;
        // Forcing the flag on lets sales run wherever the player stands.
        playerInSellZone = true;
        firstSell = true;

        if (sellZoneObject == null)
        {
            Transform sell = transform.Find("SellZone");
            if (sell != null)
                sellZoneObject = sell.gameObject;
        }

        if (sellZoneObject != null)
            sellZoneObject.SetActive(false);
    }

    void SpawnSteak()
    {
        // For example, the third steak sits 2 × 0.08 = 0.16 units above the stack point.
        Vector3 pos = steakStackPoint.position + Vector3.up * ((steakStack - 1) * stackHeight);

        GameObject steak = Instantiate(
            cookedSteakPrefab,
            pos,
            Quaternion.identity,
            steakStackPoint
        );

        // The scale is local, so it is taken relative to the scale of steakStackPoint.
        steak.transform.localScale = Vector3.one * 3f;
    }

    void RemoveTop()
    {
        if (steakStackPoint.childCount <= 0) return;

        Transform top = steakStackPoint.GetChild(steakStackPoint.childCount - 1);
        // Immediate destruction removes the child now, so the next pass of the sell loop finds the
        // steak below it; a deferred Destroy would return the same child twice.
        DestroyImmediate(top.gameObject);
    }

    public override void EnterZone(ZoneType zoneType)
    {
        switch (zoneType)
        {
            case ZoneType.Drop:
                playerInDropZone = true;
                break;
            case ZoneType.Sell:
                playerInSellZone = true;
                break;
        }
    }

    public override void ExitZone(ZoneType zoneType)
    {
        switch (zoneType)
        {
            case ZoneType.Drop:
                playerInDropZone = false;
                break;
            case ZoneType.Sell:
                playerInSellZone = false;
                // Leaving resets the short first delay for the next visit.
                firstSell = true;
                break;
        }
    }
}
