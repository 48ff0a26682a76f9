/*
 * Checks exact figures by starting each case with NewGame, setting PlayerStats fields directly to
 * force the situation, and driving it with Run, Swing and Drop from Play. Results are read back
 * from the labels through Shown and Numbers, from printed lines in Host.Output, or straight from
 * PlayerStats. The tenth-wave case is the longest: it skips nine waves through the shop and then
 * fights wave 10 to its end, checking spawns and the bonus on the way.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: prices, damage, potion timers, spawning and the enemy bonus.
/// </summary>
public class Rules : Play
{
    [Fact]
    public void UpgradePriceRisesEveryTenAndGoldMustCoverTheTotal()
    {
        NewGame();
        for (int i = 0; i < 6; i++)
        {
            Run("click GameController.RecieveGoldTH");
        }
        // Gold is read before the shop opens; the final total must fit inside this amount.
        int gold = Numbers("Gold")[0];
        Run("P");
        for (int i = 0; i < 9; i++)
        {
            Run("click StatsUIController.UpgradeDef");
        }
        // Nine Defence upgrades at 100 each give 900, and the price shown for the next, tenth one
        // has risen to 125.
        Assert.Equal("Upgrade cost: 125", Shown("Price"));
        Assert.Equal("Total price: 900", Shown("Total"));
        // Far more clicks than the gold can pay for, so the total stops at the last upgrade that
        // still fits: total ≤ gold and total + price > gold, which gives the range gold − price +
        // 1 to gold.
        for (int i = 0; i < 200; i++)
        {
            Run("click StatsUIController.UpgradeDef");
        }
        int total = Numbers("Total")[0];
        Assert.InRange(total, gold - Numbers("Price")[0] + 1, gold);
    }

    [Fact]
    public void DefenceNeverTurnsDamageIntoHealing()
    {
        NewGame();
        PlayerStats.Defence = 10;
        string hp = Shown("HP");
        // With Defence 10 the HP label must stay exactly as it was, so a large Defence neither
        // takes HP away nor adds any.
        Run("click PlayerController.RecieveDamage");
        Assert.Equal(hp, Shown("HP"));
    }

    [Fact]
    public void AttackDelayKeepsSwingsApart()
    {
        NewGame();
        int since = Host.Output.Count;
        // The second Mouse0 comes only two frames after the first, and the 40 frames after it give
        // a second swing time to be printed if the delay let it through.
        Run("Mouse0", "x2", "Mouse0", "x40");
        Assert.Equal(1, Host.Output.Skip(since).Count(line => line == "Player attacks!"));
    }

    [Fact]
    public void TwoAttackPotionsTakenTogetherWearOffTogether()
    {
        NewGame();
        // Both attack potions land one unit to the right, so walking right for ten frames picks up
        // both, at 20 each.
        Drop(3, 1);
        Drop(3, 1);
        Run("D x10");
        Assert.Equal(40, PlayerStats.BonusAttack);
        // Stops on the first frame the bonus falls below 40; requiring 0 there shows both timers
        // end on the same frame instead of stepping down to 20.
        Assert.True(RunUntil(() => PlayerStats.BonusAttack < 40, 400));
        Assert.Equal(0, PlayerStats.BonusAttack);
    }

    [Fact]
    public void TenthWaveSpawnsTwoAtOnceEndsBonusesAndMakesLaterEnemiesStronger()
    {
        NewGame();
        // A one-hit kill (15 + 17 x 5), and Defence that blocks the enemies' 20 damage.
        PlayerStats.Strength = 18;
        PlayerStats.Defence = 5;
        for (int wave = 1; wave < 10; wave++)
        {
            // Each pass opens the shop, confirms and waits 310 frames, and nine passes take the
            // wave label from 1 to 10.
            Run("P", "click StatsUIController.ConfirmUpgrades", "x310");
        }
        Assert.Equal("Wave 10", Shown("Wave"));
        // Enemies already present when wave 10 begins count toward the 30.
        var spawned = new HashSet<GameObject>(GameObject.FindGameObjectsWithTag("Enemy"));
        int most = 0;
        GameObject potion = null;
        // Ends when the Shop panel opens at the end of the wave, or after 20000 passes.
        for (int i = 0; i < 20000 && !Scenes.Panels.Single(p => p.name == "Shop").activeSelf; i++)
        {
            var enemy = NearestEnemy();
            // The attack potion is dropped at the player's feet only while the last enemy is in
            // reach, so the bonus is active when the wave ends.
            if (!potion && enemy && Shown("Countdown") == "Enemies remaining 1"
                && System.Math.Abs(enemy.transform.position.x - Player.transform.position.x) < 1.4f)
            {
                potion = Drop(3, 0);
                Run("x1");
                Assert.Equal(20, PlayerStats.BonusAttack);
            }
            Swing();
            // HashSet.Add is true only for an enemy not seen before, so the count is the number
            // that first appeared in this pass, and most keeps the largest such batch.
            most = System.Math.Max(most, GameObject.FindGameObjectsWithTag("Enemy").Count(spawned.Add));
        }
        Assert.Equal(30, spawned.Count);
        Assert.Equal(2, most);
        // The 20 from the potion taken just before the last kill is already gone once the wave is
        // over.
        Assert.Equal(0, PlayerStats.BonusAttack);
        Run("click StatsUIController.ConfirmUpgrades", "x310");
        var stronger = WaitForEnemy().GetComponent<Enemy>();
        Run("x1");
        // The next wave's enemy has 120 HP and 30 damage, up from the 100 and 20 seen before.
        Assert.Equal(120, stronger.MAX_HP);
        Assert.Equal(30, stronger.damage);
    }
}
