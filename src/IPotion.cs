/*
 * Common contract of the potion pickups: effect type, strength, duration and drop chance.
 */
using UnityEngine;

public interface IPotion
{
    PotionType GetPotionType();
    int GetPotionValue();
    float GetPotionDuration();
    int GetProbabilityOfDrop();
}
