/*
 * A pickup that reports, through IPotion, a health-cap increase of increaseRate for duration
 * seconds, and destroys itself after four seconds.
 */
using UnityEngine;

public class IncreaseHealthPotion : MonoBehaviour, IPotion
{
    public float duration = 10;
    public int increaseRate = 50;
    private float timeToLive = 4;

    public float GetPotionDuration()
    {
        return duration;
    }

    public PotionType GetPotionType()
    {
        return PotionType.HealthIncrease;
    }

    public int GetPotionValue()
    {
        return increaseRate;
    }

    public int GetProbabilityOfDrop()
    {
        return 25;
    }

    /// <summary>
    /// Same countdown as the other potions: timeToLive drops by frame time until it reaches zero.
    /// </summary>
    void Update()
    {
        if (timeToLive <= 0)
        {
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            timeToLive -= Time.deltaTime;
        }
    }
}
