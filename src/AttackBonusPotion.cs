/*
 * A pickup that reports, through IPotion, an attack bonus of increaseRate lasting duration
 * seconds. It removes its own GameObject once its four-second lifetime runs out.
 */
using UnityEngine;

public class AttackBonusPotion : MonoBehaviour, IPotion
{
    public float duration = 5;
    public int increaseRate = 20;
    private float timeToLive = 4;

    public float GetPotionDuration()
    {
        return duration;
    }

    public PotionType GetPotionType()
    {
        return PotionType.AttackBonus;
    }

    public int GetPotionValue()
    {
        return increaseRate;
    }

    /// <summary>
    /// Drop chance in percent, like Treassure's.
    /// </summary>
    public int GetProbabilityOfDrop()
    {
        return 15;
    }                   
    
    /// <summary>
    /// Counts timeToLive down by frame time; the object is destroyed on the first frame that starts
    /// at or below zero.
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
