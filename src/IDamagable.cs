using UnityEngine;

public interface IDamagable
{
    /// <summary>
    /// Returns the score for the hit; Weapon.Attack sums it over all targets.
    /// </summary>
    int TakeDamage(Weapon weapon);
    bool RecieveHealing(int hpHealed);
}
