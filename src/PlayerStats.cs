/*
 * Global player stats kept in static properties so they outlive scene loads; base stats start at 1
 * and bonuses at 0, and ResetStats restores exactly those values.
 */
using UnityEngine;

public static class PlayerStats
{

    public static int Strength { get; set; } = 1;

    public static int Defence { get; set; } = 1;

    public static int Health { get; set; } = 1;

    public static int Luck { get; set; } = 1;

    public static int BonusLuck { get; set; } = 0;

    public static int BonusAttack { get; set; } = 0;

    public static void ResetStats()
    {
        Strength = 1;
        Defence = 1;
        Health = 1;
        Luck = 1;
        BonusAttack = 0;
        BonusLuck = 0;
    }
}
