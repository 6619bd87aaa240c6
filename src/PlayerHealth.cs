/*
 * Tracks player health, mirrors it on a HealthBar, regenerates after a pause and ends the run at
 * zero. Each TakeDamage call while health is above zero stops any running regeneration coroutine
 * and starts a new one, so the regenDelay countdown always starts again from the latest hit. Die
 * tells a GameTimer, if one is found, and then switches scenes. Start and TakeDamage use healthBar
 * without a null check, so it must be assigned.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerHealth : MonoBehaviour
{
    public int maxHealth = 100;
    public int currentHealth;

    public HealthBar healthBar;

    [Header("Regeneration")]
    public float regenDelay = 5f;
    public int regenAmount = 5;
    public float regenInterval = 1f;

    /// <summary>
    /// Handle kept so the next hit can cancel pending or running regeneration.
    /// </summary>
    private Coroutine regenCoroutine;
    string logicScene = "Szene 1";
    string terrainScene = "Szene Terrain";
    string deathScene = "Szene You Died";

    void Start()
    {
        currentHealth = maxHealth;
        healthBar.SetMaxHealth(maxHealth);
    }

    public void TakeDamage(int damage)
    {
        // A hit after the killing one, before the death scene applies, must not die again.
        if (currentHealth <= 0) return;
        currentHealth -= damage;
        // For example, 3 health taking 10 damage clamps to 0; negative damage heals but never past
        // maxHealth.
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        healthBar.SetHealth(currentHealth);

        if (regenCoroutine != null)
            StopCoroutine(regenCoroutine);

        // Regeneration starts before the death check, so it also starts on the killing hit.
        regenCoroutine = StartCoroutine(RegenerateHealth());

        if (currentHealth <= 0)
        {
            Die();
        }
    }

    IEnumerator RegenerateHealth()
    {
        yield return new WaitForSeconds(regenDelay);

        // With max 100, current 92 and amount 5, the steps go 97 and then 100 after clamping, and
        // then the loop ends; the first step comes right after the delay.
        while (currentHealth < maxHealth)
        {
            currentHealth += regenAmount;
            currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

            healthBar.SetHealth(currentHealth);

            yield return new WaitForSeconds(regenInterval);
        }
    }

    public void IncreaseMaxHealth(int amount)
    {
        maxHealth += amount;
        // Current health rises by the same amount, so the missing health stays the same: 80/100
        // plus 20 becomes 100/120.
        currentHealth += amount;
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);

        if (healthBar != null)
        {
            healthBar.SetMaxHealth(maxHealth);
            healthBar.SetHealth(currentHealth);
        }
    }

    void Die()
    {
        Debug.Log("Player died");

        GameTimer timer = FindFirstObjectByType<GameTimer>();
        if (timer != null)
        {
            timer.OnPlayerDied();
            Debug.Log("GameTimer wurde gestoppt.");
        }
        else
        {
            Debug.LogError("Kein GameTimer in der Szene gefunden");
        }

        // LoadScene in Single mode replaces every loaded scene with the death scene, applied on
        // the next frame; the loaded check and the unload below therefore run against the scenes
        // still open now.
        SceneManager.LoadScene(deathScene, LoadSceneMode.Single);

        if (!SceneManager.GetSceneByName(terrainScene).isLoaded)
        {
            SceneManager.LoadScene(terrainScene, LoadSceneMode.Additive);
            Debug.Log($"'{terrainScene}' wurde im Hintergrund geladen.");
        }

        SceneManager.UnloadSceneAsync(logicScene);
    }
}
