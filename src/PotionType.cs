/*
 * Effect kinds, one returned by each potion class's GetPotionType.
 */
using UnityEngine;

public enum PotionType {
    Healing,
    HealthIncrease,
    AttackBonus
}
