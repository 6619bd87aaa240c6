/*
 * Tracks one fence section's health and shows a fill bar for showTime seconds after each hit or
 * repair. TakeDamage keeps health between 0 and maxHealth. At zero, it deactivates the section and
 * turns on its linked FenceRebuild field. Repair, called each frame by FenceRepairField, heals
 * only a section that is damaged but not broken. RestoreFullHealth brings a section back after a
 * rebuild. The bar hides once health is full.
 */
using UnityEngine;
using UnityEngine.UI;

public class FencePart : MonoBehaviour
{
    [Header("Health")]
    public int maxHealth = 100;
    /// <summary>
    /// Stored as a float so the small per-frame repair amounts add up.
    /// </summary>
    private float currentHealth;

    public enum FenceType
    {
        Type1,
        Type2,
        Type3,
        Type4
    }

    public FenceRebuild rebuildField;

    [Header("HP Anzeige")]
    public GameObject healthUI;
    public Image healthFillImage;
    public FenceType fenceType;
    public float showTime = 30f;

    private float hideTimer;

    void Start()
    {
        currentHealth = maxHealth;
        UpdateHealthUI();

        if (healthUI != null)
            healthUI.SetActive(false);
    }

    void Update()
    {
        if (healthUI != null && healthUI.activeSelf)
        {
            hideTimer -= Time.deltaTime;

            if (hideTimer <= 0f)
            {
                healthUI.SetActive(false);
            }
        }
    }

    public void TakeDamage(int damage)
    {
        currentHealth -= damage;
        // For example, 30 damage on 20 health gives -10, which is clamped to 0, so the fence
        // breaks.
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        ShowHealthUI();
        UpdateHealthUI();

        if (currentHealth <= 0)
        {
            BreakFence();
        }
    }

    public void Repair(float repairAmount)
    {
        // A broken section cannot be repaired here. It has to go through FenceRebuild.
        if (currentHealth <= 0f)
        {
            return;
        }

        if (currentHealth >= maxHealth)
        {
            return;
        }

        currentHealth += repairAmount;
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        ShowHealthUI();
        UpdateHealthUI();
    }

    public void RestoreFullHealth()
    {
        currentHealth = maxHealth;
        UpdateHealthUI();
    }

    public void IncreaseMaxHealth(int amount)
    {
        // Current health rises by the same amount unless the section is broken: 60/100 plus 50
        // becomes 110/150, while a broken section stays at 0.
        maxHealth += amount;

        if (currentHealth > 0f)
        {
            currentHealth += amount;
        }

        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        UpdateHealthUI();
    }


    void ShowHealthUI()
    {
        if (healthUI != null)
            healthUI.SetActive(true);

        hideTimer = showTime;
    }

    void UpdateHealthUI()
    {
        if (healthFillImage != null)
        {
            // Float division, because currentHealth is a float. For example, 45 of 100 fills 0.45
            // of the bar.
            float normalized = currentHealth / maxHealth;
            healthFillImage.fillAmount = normalized;
        }

        // Full health hides the bar and clears the countdown.
        if (currentHealth >= maxHealth)
        {
            if (healthUI != null)
                healthUI.SetActive(false);

            hideTimer = 0f;
        }
    }

    void BreakFence()
    {
        Debug.Log(gameObject.name + " wurde zerstört");

        if (healthUI != null)
            healthUI.SetActive(false);

        // Deactivating the object also stops its Update, so the hide countdown no longer runs.
        gameObject.SetActive(false);

        if (rebuildField != null)
        {
            rebuildField.EnableField();
        }
    }

}
