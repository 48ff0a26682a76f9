using UnityEngine;

public interface IDamagable
{
    /// <summary>
    /// Returns HP stolen; Weapon.Attack sums it over all targets.
    /// </summary>
    int TakeDamage(Weapon weapon);
    bool RecieveHealing(int hpHealed);
}
