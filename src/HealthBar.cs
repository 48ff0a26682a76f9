/*
 * Mirrors player health on a UI Slider, with maxValue as the health cap and value as current
 * health.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public Slider slider;
    public Gradient gradient;
    public void SetStartHealth(int health)
    {
        slider.maxValue = health;
        slider.value = health;
    }

    /// <summary>
    /// Raising the cap also raises current health by the same amount, so 30/100 plus 50 becomes
    /// 80/150; DecreaseMaxHealth lowers only the cap.
    /// </summary>
    public void IncreaseMaxHealth(int increaseBy)
    {
        slider.maxValue += increaseBy;
        slider.value += increaseBy;
    }

    public void DecreaseMaxHealth(int decreaseBy)
    {
        slider.maxValue -= decreaseBy;
    }

    public void SetHealth(int health)
    {
        slider.value = health;
    }
}
