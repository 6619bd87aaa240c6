/*
 * Shows a UI notice such as "+3 Wood" that adds up repeated pickups, then floats up and fades out.
 * Each Add call raises the total and snaps the notice back to its start, holding still for
 * idleTimeBeforeFloat. Update then moves it floatHeight upward over fadeDuration while fading it,
 * and destroys it when finished.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StackedPickupPopup : MonoBehaviour
{
    public float floatHeight = 40f;
    public float idleTimeBeforeFloat = 0.3f;
    public float fadeDuration = 0.7f;

    public TextMeshProUGUI textMesh;

    RectTransform rect;
    Vector2 startPos;

    int totalAmount;
    string itemName;
    Color color;

    float timer;
    bool floating;

    void Awake()
    {
        rect = GetComponent<RectTransform>();

        if (textMesh == null)
            textMesh = GetComponentInChildren<TextMeshProUGUI>(true);

        // The anchored position captured here is the base for all later movement.
        startPos = rect.anchoredPosition;
    }

    public void Add(int amount, string name, Color c)
    {
        totalAmount += amount;
        itemName = name;
        color = c;

        timer = 0;
        // Resetting both fields restarts the hold phase, so a new pickup keeps the notice visible.
        floating = false;

        textMesh.color = color;
        UpdateText();
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (!floating)
        {
            rect.anchoredPosition = startPos;

            if (timer < idleTimeBeforeFloat)
                return;

            floating = true;
            timer = 0f;
        }

        // With fadeDuration 0.7, at 0.35 s t is 0.5, so the notice is 20 units up and half
        // transparent.
        float t = timer / fadeDuration;

        rect.anchoredPosition = startPos + Vector2.up * (floatHeight * t);

        Color c = color;
        c.a = Mathf.Lerp(1f, 0f, t);
        textMesh.color = c;

        if (t >= 1f)
            Destroy(gameObject);
    }

    void UpdateText()
    {
        // The total accumulates across Add calls, while the name and color come from the latest
        // call.
        textMesh.text = "+" + totalAmount + " " + itemName;
    }
}
