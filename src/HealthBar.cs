/*
 * Drives a UI slider as a health bar and colours its fill from a gradient, based on the fraction
 * of health left (1 means full).
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public Slider slider;
    public Gradient gradient;
    public Image fill;

    public void SetMaxHealth(int health)
    {
        slider.maxValue = health;
        slider.value = health;

        fill.color = gradient.Evaluate(1f);
    }

    public void SetHealth(int health)
    {
        slider.value = health;

        // With a minimum of 0, health 25 of 100 gives 0.25, and the colour is sampled from that
        // point of the gradient.
        fill.color = gradient.Evaluate(slider.normalizedValue);
    }

    private void Die()
    {
        Debug.Log("Player died");

        GetComponent<PlayerMovement>().enabled = false;
        Time.timeScale = 0f;
    }
}
