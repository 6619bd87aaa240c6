/*
 * Holds the player's counts of wood, raw beef, cooked beef and coins, rewrites the four counters
 * every frame, and shows one stacking popup per resource type. Add methods raise a count and feed
 * its popup. Remove methods take the amount only if enough is held and report whether they
 * succeeded. Other scripts such as Cooking and FenceRebuild read and change these counts, and the
 * first cooked beef and every coin gain are reported to TaskManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Inventory : MonoBehaviour
{
    public int woodCount;
    public int rawBeefCount;
    public int cookedBeefCount;
    public int coinsCount;

    public TextMeshProUGUI woodText;
    public TextMeshProUGUI beefText;
    public TextMeshProUGUI cookedbeefText;
    public TextMeshProUGUI coinsText;

    public GameObject pickupPopupPrefab;
    public Transform popupCanvas;
    private Dictionary<string, StackedPickupPopup> popups = new Dictionary<string, StackedPickupPopup>();

    private bool firstCookedBeefCollected;

    void Start()
    {
        RefreshUI();
    }

    // Update is called once per frame
    void Update()
    {
        // DEBUG
        if (Input.GetKeyDown(KeyCode.H)) AddWood(28);
        if (Input.GetKeyDown(KeyCode.B)) AddBeef(1);
        if (Input.GetKeyDown(KeyCode.C)) AddCookedBeef(1);

        // Test keys: M adds 10 coins, and K deals a huge damage value to every BearAI in the
        // scene.
        if (Input.GetKeyDown(KeyCode.M)) AddCoins(10);
        if (Input.GetKeyDown(KeyCode.K)) foreach (var b in FindObjectsOfType<BearAI>()) b.TakeDamage(999999);

        // Redrawn every frame, so changes made by scripts that write the count fields directly,
        // such as Cooking taking raw beef, also appear.
        RefreshUI();
    }

    // -------------------------
    // RESOURCE API
    // -------------------------

    public void AddWood(int amount)
    {
        woodCount += amount;
        ShowStackedPopup(amount, "Wood", Hex("#B07A3A"));
    }

    public bool RemoveWood(int amount)
    {
        // Fails without any change: holding 3 wood and removing 5 returns false and leaves 3.
        if (woodCount < amount) return false;
        woodCount -= amount;
        return true;
    }

    public void AddBeef(int amount)
    {
        rawBeefCount += amount;
        ShowStackedPopup(amount, "Raw Beef", Hex("#E66A70"));
    }

    public bool RemoveBeef(int amount)
    {
        if (rawBeefCount < amount) return false;
        rawBeefCount -= amount;
        return true;
    }

    public void AddCookedBeef(int amount)
    {
        cookedBeefCount += amount;
        ShowStackedPopup(amount, "Cooked Beef", Hex("#B0582F"));

        // Reported only for the first cooked beef this Inventory receives.
        if (!firstCookedBeefCollected)
        {
            firstCookedBeefCollected = true;

            if (TaskManager.Instance != null)
            {
                TaskManager.Instance.RegisterFirstCookedBeefCollected();
            }
        }
    }

    public bool RemoveCookedBeef(int amount)
    {
        if (cookedBeefCount < amount) return false;
        cookedBeefCount -= amount;
        return true;
    }

    public void AddCoins(int amount)
    {
        coinsCount += amount;
        if (TaskManager.Instance != null)
        {
            TaskManager.Instance.RegisterCoinsAdded();
        }
        ShowStackedPopup(amount, "Coins", Hex("#FFD700"));
    }

    public bool RemoveCoins(int amount)
    {
        if (coinsCount < amount) return false;
        coinsCount -= amount;
        return true;
    }

    // -------------------------
    // POPUP SYSTEM
    // -------------------------


    void ShowStackedPopup(int amount, string name, Color color)
    {
        if (pickupPopupPrefab == null || popupCanvas == null) return;

        StackedPickupPopup popup;

        // Each resource name reuses one popup so repeated pickups stack. A destroyed popup
        // compares equal to null in Unity, so a new one is created in its place.
        if (!popups.TryGetValue(name, out popup) || popup == null)
        {
            var obj = Instantiate(pickupPopupPrefab, popupCanvas);
            popup = obj.GetComponent<StackedPickupPopup>();
            popups[name] = popup;
        }

        popup.Add(amount, name, color);
    }

    // -------------------------
    // UI
    // -------------------------

    void RefreshUI()
    {
        if (woodText != null) woodText.text = woodCount.ToString();
        if (beefText != null) beefText.text = rawBeefCount.ToString();
        if (cookedbeefText != null) cookedbeefText.text = cookedBeefCount.ToString();
        if (coinsText != null) coinsText.text = coinsCount.ToString();
    }

    Color Hex(string hex)
    {
        // The parse result is ignored, and whatever colour the out parameter holds is returned.
        ColorUtility.TryParseHtmlString(hex, out Color c);
        return c;
    }
}
