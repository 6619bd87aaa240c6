/*
 * Sells three kinds of upgrades through shop zones, taking coins as partial payments until each
 * price is met. Child zone triggers call EnterZone and ExitZone, which set in-zone flags. Every
 * interactDelay seconds, Update polls those flags and sends each set one to its TryPay method,
 * which moves as many coins as the player has, up to what is still owed. Once a price is met, a
 * Buy method applies the effect and starts a coroutine that shows "purchased", then resets the
 * counter and raises the cost. Purchases are held off for unlockBuyDelay after the component is
 * enabled, and the player and fence zones allow only one purchase per visit.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class UpgradeArea : ZoneSystem
{
    [Header("Runtime References")]
    private Inventory playerInventory;
    private PlayerAxe playerAxe;
    private PlayerHealth playerHealth;
    private Cooking cooking;
    private SalesCart salesCart;
    private GameObject cookHereField;

    [Header("Upgrade Texts")]
    public TMP_Text playerText;
    public TMP_Text fenceText;
    public TMP_Text autoText;

    [Header("Costs")]
    public int playerCost = 40;
    public int fenceCost = 20;
    public int autoCookingCost = 40;
    public int autoSaleCost = 40;

    [Header("Cost Increase")]
    public int playerCostIncrease = 40;
    public int fenceCostIncrease = 20;

    [Header("Upgrade Values")]
    public int damageIncrease = 1;
    public int hpIncrease = 10;
    public int fenceHPIncrease = 20;

    [Tooltip("Wird beim Kauf von AutoCooking einmalig vom cookDelay abgezogen.")]
    public float autoCookingCookDelayDecrease = 0.4f;

    [Header("Max Upgrades")]
    public int maxPlayerUpgrades = 2;
    public int maxFenceUpgrades = 2;

    [Header("Timing")]
    public float purchasedDisplayTime = 2f;
    public float interactDelay = 0.1f;

    [Header("Unlock Protection")]
    public float unlockBuyDelay = 2f;

    /// <summary>
    /// Counts down in Update. While it is above zero no zone is charged, so payments happen at most
    /// once per interactDelay.
    /// </summary>
    private float interactTimer;

    /// <summary>
    /// Coins paid so far toward each upgrade's current price; a purchase happens when one reaches
    /// its cost, and the player and fence counters go back to 0 after the purchased label.
    /// </summary>
    private int playerPaid;
    private int fencePaid;
    private int autoCookingPaid;
    private int autoSalePaid;

    private int playerUpgradesBought;
    private int fenceUpgradesBought;

    /// <summary>
    /// Set by EnterZone and cleared by ExitZone; Update only charges zones whose flag is set.
    /// </summary>
    private bool playerInZone;
    private bool fenceInZone;
    private bool autoInZone;

    /// <summary>
    /// True while a purchased label is showing, so no payment lands in that zone during that
    /// window.
    /// </summary>
    private bool playerBlocked;
    private bool fenceBlocked;
    private bool autoBlocked;

    /// <summary>
    /// Limit the player and fence zones to one purchase per visit, and ExitZone clears them. The
    /// auto zone has no such flag, so staying in it moves from auto cooking straight on to auto
    /// sale once the label clears.
    /// </summary>
    private bool playerPurchasedThisEntry;
    private bool fencePurchasedThisEntry;
    /// <summary>
    /// Once set, these are never cleared; they decide which auto upgrade TryPayAutoUpgrade charges
    /// and which label UpdateAutoText shows.
    /// </summary>
    private bool autoCookingPurchased;
    private bool autoSalePurchased;

    /// <summary>
    /// True for the first unlockBuyDelay seconds after enabling; every TryPay method returns early
    /// while it is set.
    /// </summary>
    private bool unlockProtectionActive;

    /// <summary>
    /// Set when protection ends while the player is already in that zone, so a player who was
    /// inside at that moment must step out and back in before paying.
    /// </summary>
    private bool playerMustExitAfterUnlock;
    private bool fenceMustExitAfterUnlock;
    private bool autoMustExitAfterUnlock;

    void Awake()
    {
        // References are looked up before Start builds the labels, and again from EnterZone if any
        // is still missing.
        FindReferences();
    }

    void OnEnable()
    {
        // Runs each time the component is enabled, which restarts the protection window.
        StartCoroutine(UnlockProtectionRoutine());
    }

    void Start()
    {
        UpdatePlayerText();
        UpdateFenceText();
        UpdateAutoText();
    }

    void Update()
    {
        if (interactTimer > 0f)
        {
            interactTimer -= Time.deltaTime;
        }

        // The timer is checked again after the decrement so that the frame that brings it to zero
        // already charges.
        if (interactTimer > 0f) return;

        if (playerInZone)
        {
            TryPayPlayerUpgrade();
        }

        if (fenceInZone)
        {
            TryPayFenceUpgrade();
        }

        if (autoInZone)
        {
            TryPayAutoUpgrade();
        }

        // Reset after every charging pass, even when no zone was occupied, so the next pass waits
        // a full interactDelay.
        interactTimer = interactDelay;
    }

    private IEnumerator UnlockProtectionRoutine()
    {
        unlockProtectionActive = true;

        // Cleared first so that a restarted window doesn't keep exit requirements from an earlier
        // one.
        playerMustExitAfterUnlock = false;
        fenceMustExitAfterUnlock = false;
        autoMustExitAfterUnlock = false;

        yield return new WaitForSeconds(unlockBuyDelay);

        unlockProtectionActive = false;

        // Zones occupied right now keep their buyer out until ExitZone clears the flag.
        if (playerInZone)
        {
            playerMustExitAfterUnlock = true;
        }

        if (fenceInZone)
        {
            fenceMustExitAfterUnlock = true;
        }

        if (autoInZone)
        {
            autoMustExitAfterUnlock = true;
        }
    }

    private void FindReferences()
    {
        playerInventory = FindFirstObjectByType<Inventory>();
        playerAxe = FindFirstObjectByType<PlayerAxe>();
        playerHealth = FindFirstObjectByType<PlayerHealth>();
        cooking = FindFirstObjectByType<Cooking>();
        salesCart = FindFirstObjectByType<SalesCart>();

        if (cooking != null)
        {
            // The child named cookHereField is optional; the null-conditional leaves the field
            // null when it is absent, and BuyAutoCookingUpgrade checks for that.
            cookHereField = cooking.transform.Find("cookHereField")?.gameObject;
        }
    }

    public override void EnterZone(ZoneType zoneType)
    {
        // Repeats the scene search on every entry while any reference is still missing, for
        // instance when an object was created after Awake.
        if (playerInventory == null || playerAxe == null || playerHealth == null || cooking == null || salesCart == null)
        {
            FindReferences();
        }

        // Zone types other than these three are ignored.
        switch (zoneType)
        {
            case ZoneType.UpgradePlayer:
                playerInZone = true;
                break;

            case ZoneType.UpgradeFenceHP:
                fenceInZone = true;
                break;

            case ZoneType.UpgradeAutoCooking:
                autoInZone = true;
                break;
        }
    }

    public override void ExitZone(ZoneType zoneType)
    {
        switch (zoneType)
        {
            case ZoneType.UpgradePlayer:
                playerInZone = false;
                // Leaving resets the per-visit lock and the post-unlock exit requirement; the
                // coins already paid stay, so a partial payment carries over to the next visit.
                playerPurchasedThisEntry = false;
                playerMustExitAfterUnlock = false;
                break;

            case ZoneType.UpgradeFenceHP:
                fenceInZone = false;
                fencePurchasedThisEntry = false;
                fenceMustExitAfterUnlock = false;
                break;

            case ZoneType.UpgradeAutoCooking:
                autoInZone = false;
                autoMustExitAfterUnlock = false;
                break;
        }
    }

    private void TryPayPlayerUpgrade()
    {
        // Guards in order: protection window, exit-after-unlock, label showing, already bought
        // this visit, missing references, sold out, price already met, no coins.
        if (unlockProtectionActive) return;
        if (playerMustExitAfterUnlock) return;
        if (playerBlocked) return;
        if (playerPurchasedThisEntry) return;

        if (playerInventory == null || playerAxe == null || playerHealth == null) return;

        if (playerUpgradesBought >= maxPlayerUpgrades) return;

        if (playerPaid >= playerCost) return;

        if (playerInventory.coinsCount <= 0) return;

        // Example: cost 40, paid 15, 100 coins: needed is 25, so coinsToPay is 25, paid reaches 40
        // and the upgrade is bought in this pass. With only 10 coins, paid becomes 25 and the
        // label shows 25/40.
        int neededCoins = playerCost - playerPaid;
        int coinsToPay = Mathf.Min(playerInventory.coinsCount, neededCoins);

        // If RemoveCoins reports failure, nothing is credited.
        if (!playerInventory.RemoveCoins(coinsToPay))
        {
            return;
        }

        playerPaid += coinsToPay;
        UpdatePlayerText();

        if (playerPaid >= playerCost)
        {
            BuyPlayerUpgrade();
        }
    }

    private void BuyPlayerUpgrade()
    {
        // Each purchase adds damageIncrease to the axe and hpIncrease to max health.
        playerAxe.damage += damageIncrease;
        playerHealth.IncreaseMaxHealth(hpIncrease);

        playerUpgradesBought++;
        playerPurchasedThisEntry = true;

        StartCoroutine(ShowPlayerPurchasedThenReset());
    }

    /// <summary>
    /// Paid stays at the full price until after the label, then goes back to 0 and the cost rises.
    /// With the defaults, the first upgrade costs 40 and the second 80. After the second, the
    /// bought count equals maxPlayerUpgrades, so the cost is left as it is and the label reads sold
    /// out.
    /// </summary>
    private IEnumerator ShowPlayerPurchasedThenReset()
    {
        playerBlocked = true;
        SetPurchasedText(playerText);

        yield return new WaitForSeconds(purchasedDisplayTime);

        playerPaid = 0;

        if (playerUpgradesBought < maxPlayerUpgrades)
        {
            playerCost += playerCostIncrease;
        }

        UpdatePlayerText();

        playerBlocked = false;
    }

    /// <summary>
    /// Shows "sold out" in green once the maximum is reached; otherwise it shows paid/cost in
    /// white, followed by inline sprite 0.
    /// </summary>
    private void UpdatePlayerText()
    {
        if (playerText == null) return;

        if (playerUpgradesBought >= maxPlayerUpgrades)
        {
            playerText.text = "sold out";
            playerText.color = Color.green;
            return;
        }

        playerText.text = "Player ↑\n" + playerPaid + "/" + playerCost + "<sprite=0>";
        playerText.color = Color.white;
    }

    /// <summary>
    /// Same flow as the player upgrade, but only the inventory is required; with the defaults the
    /// fence price goes from 20 to 40.
    /// </summary>
    private void TryPayFenceUpgrade()
    {
        if (unlockProtectionActive) return;
        if (fenceMustExitAfterUnlock) return;
        if (fenceBlocked) return;
        if (fencePurchasedThisEntry) return;

        if (playerInventory == null) return;

        if (fenceUpgradesBought >= maxFenceUpgrades) return;

        if (fencePaid >= fenceCost) return;

        if (playerInventory.coinsCount <= 0) return;

        int neededCoins = fenceCost - fencePaid;
        int coinsToPay = Mathf.Min(playerInventory.coinsCount, neededCoins);

        if (!playerInventory.RemoveCoins(coinsToPay))
        {
            return;
        }

        fencePaid += coinsToPay;
        UpdateFenceText();

        if (fencePaid >= fenceCost)
        {
            BuyFenceUpgrade();
        }
    }

    private void BuyFenceUpgrade()
    {
        // Collects every FencePart in the scene at purchase time, inactive ones included, so
        // hidden fences also gain fenceHPIncrease; fences created later are not touched here.
        FencePart[] fenceParts = FindObjectsByType<FencePart>(FindObjectsInactive.Include, FindObjectsSortMode.None);

        foreach (FencePart fencePart in fenceParts)
        {
            if (fencePart != null)
            {
                fencePart.IncreaseMaxHealth(fenceHPIncrease);
            }
        }

        fenceUpgradesBought++;
        fencePurchasedThisEntry = true;

        StartCoroutine(ShowFencePurchasedThenReset());
    }

    private IEnumerator ShowFencePurchasedThenReset()
    {
        fenceBlocked = true;
        SetPurchasedText(fenceText);

        yield return new WaitForSeconds(purchasedDisplayTime);

        fencePaid = 0;

        if (fenceUpgradesBought < maxFenceUpgrades)
        {
            fenceCost += fenceCostIncrease;
        }

        UpdateFenceText();

        fenceBlocked = false;
    }

    private void UpdateFenceText()
    {
        if (fenceText == null) return;

        if (fenceUpgradesBought >= maxFenceUpgrades)
        {
            fenceText.text = "sold out";
            fenceText.color = Color.green;
            return;
        }

        fenceText.text = "Fence ↑\n" + fencePaid + "/" + fenceCost + "<sprite=0>";
        fenceText.color = Color.white;
    }

    /// <summary>
    /// Auto upgrades are bought in a fixed order: auto cooking first, then auto sale, and nothing
    /// once both are done. Both share one label and one block flag.
    /// </summary>
    private void TryPayAutoUpgrade()
    {
        if (unlockProtectionActive) return;
        if (autoMustExitAfterUnlock) return;
        if (autoBlocked) return;

        if (playerInventory == null) return;
        if (playerInventory.coinsCount <= 0) return;

        if (!autoCookingPurchased)
        {
            TryPayAutoCookingUpgrade();
            return;
        }

        if (!autoSalePurchased)
        {
            TryPayAutoSaleUpgrade();
            return;
        }
    }

    private void TryPayAutoCookingUpgrade()
    {
        if (cooking == null) return;
        if (autoCookingPaid >= autoCookingCost) return;

        int neededCoins = autoCookingCost - autoCookingPaid;
        int coinsToPay = Mathf.Min(playerInventory.coinsCount, neededCoins);

        if (!playerInventory.RemoveCoins(coinsToPay))
        {
            return;
        }

        autoCookingPaid += coinsToPay;
        UpdateAutoText();

        if (autoCookingPaid >= autoCookingCost)
        {
            BuyAutoCookingUpgrade();
        }
    }

    private void BuyAutoCookingUpgrade()
    {
        // Unlocks auto cooking and lowers the cook delay once, then hides the cookHereField child
        // if it was found.
        cooking.UnlockAutoCooking();
        cooking.ReduceCookDelay(autoCookingCookDelayDecrease);
        autoCookingPurchased = true;

        if (cookHereField != null)
        {
            cookHereField.SetActive(false);
        }

        StartCoroutine(ShowAutoCookingPurchasedThenNext());
    }

    private IEnumerator ShowAutoCookingPurchasedThenNext()
    {
        autoBlocked = true;
        SetPurchasedText(autoText);

        yield return new WaitForSeconds(purchasedDisplayTime);

        // After the label, UpdateAutoText switches to the auto sale price, because
        // autoCookingPurchased is now true.
        UpdateAutoText();

        autoBlocked = false;
    }

    private void TryPayAutoSaleUpgrade()
    {
        // Searches the scene again if the cart was missing, in case it appeared after the last
        // lookup.
        if (salesCart == null)
        {
            FindReferences();
        }

        if (salesCart == null) return;

        if (autoSalePaid >= autoSaleCost) return;

        int neededCoins = autoSaleCost - autoSalePaid;
        int coinsToPay = Mathf.Min(playerInventory.coinsCount, neededCoins);

        if (!playerInventory.RemoveCoins(coinsToPay))
        {
            return;
        }

        autoSalePaid += coinsToPay;
        UpdateAutoText();

        if (autoSalePaid >= autoSaleCost)
        {
            BuyAutoSaleUpgrade();
        }
    }

    private void BuyAutoSaleUpgrade()
    {
        autoSalePurchased = true;

        if (salesCart != null)
        {
            salesCart.UnlockAutoSale();
        }

        StartCoroutine(ShowAutoSalePurchasedThenSoldOut());
    }

    private IEnumerator ShowAutoSalePurchasedThenSoldOut()
    {
        autoBlocked = true;
        SetPurchasedText(autoText);

        yield return new WaitForSeconds(purchasedDisplayTime);

        // The label now reads sold out, because autoSalePurchased is set.
        UpdateAutoText();

        autoBlocked = false;
    }

    /// <summary>
    /// The label follows the purchase order: sold out after auto sale, the auto sale price after
    /// auto cooking, otherwise the auto cooking price.
    /// </summary>
    private void UpdateAutoText()
    {
        if (autoText == null) return;

        if (autoSalePurchased)
        {
            autoText.text = "sold out";
            autoText.color = Color.green;
            return;
        }

        if (autoCookingPurchased)
        {
            autoText.text = "AutoSale\n" + autoSalePaid + "/" + autoSaleCost + "<sprite=0>";
            autoText.color = Color.white;
            return;
        }

        autoText.text = "AutoCooking ↑\n" + autoCookingPaid + "/" + autoCookingCost + "<sprite=0>";
        autoText.color = Color.white;
    }

    /// <summary>
    /// Shared by all purchase coroutines; a null label is skipped, as in the Update methods.
    /// </summary>
    private void SetPurchasedText(TMP_Text text)
    {
        if (text == null) return;

        text.text = "purchased";
        text.color = Color.green;
    }
}
