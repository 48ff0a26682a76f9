/*
 * A pickup that reports a one-off heal of healPower through IPotion and, like the other potions,
 * destroys itself after four seconds.
 */
using UnityEngine;

public class HealPotion : MonoBehaviour, IPotion
{
    public int healPower = 50;
    private float timeToLive = 4;

    /// <summary>
    /// Returns a negative value, unlike the positive durations of the timed potions.
    /// </summary>
    public float GetPotionDuration()
    {
        return -1;
    }

    public PotionType GetPotionType()
    {
        return PotionType.Healing;
    }

    public int GetPotionValue()
    {
        return healPower;
    }

    public int GetProbabilityOfDrop()
    {
        return 25;
    }   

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
