/*
 * Plays the game through text commands handed to Program.Run and checks what it shows on its
 * labels and prints to Host.Output. Play holds the shared steps: NewGame reseeds Random and goes
 * from the menu into a fresh game, while Shown, Numbers and Heard read labels and printed lines
 * back. Fights are driven through WaitForEnemy, Swing and Kill, which look up living enemies by
 * their horizontal distance to the player. Each Jobs case calls NewGame, and most set PlayerStats
 * fields after it because those statics outlive a scene; a case that counts sounds or messages
 * first takes Host.Output.Count so that only lines printed afterwards are counted.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The scripts keep static state across scenes, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as example/ builds and runs it: the menu's Start, then keys and buttons as a
/// player gives them, one command a line.
/// </summary>
public abstract class Play
{
    /// <summary>
    /// Runs once, before Play or a subclass is first used, so console output is thrown away and the
    /// scenes are registered a single time for every test; printed lines still reach Host.Output,
    /// which Heard and the warning check read.
    /// </summary>
    static Play()
    {
        Console.SetOut(TextWriter.Null);
        Scenes.Register();
    }

    // The seed makes the first enemy come from the right.
    protected static void NewGame()
    {
        // Reseeding before every game makes spawns come out the same whatever earlier tests drew
        // from Random.
        UnityEngine.Random.InitState(0);
        // LoadScene only records the pending scene, so the first frame lets the menu load before
        // its button is clicked, and the last frame loads the scene that StartGame asks for.
        SceneManager.LoadScene(0);
        Run("x1", "click MenuController.StartGame", "x1");
    }

    /// <summary>
    /// Each string goes to Program.Run in turn; one string may hold several words, as in "D x10".
    /// </summary>
    protected static void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Program.Run(line);
        }
    }

    /// <summary>
    /// Looked up again on every use, so it still finds the player after a scene has been reloaded.
    /// </summary>
    protected static GameObject Player => GameObject.FindGameObjectWithTag("Player");

    protected static T Find<T>() where T : UnityEngine.Object
    {
        // Gives the first object of the type, or null when there is none.
        return (T)UnityEngine.Object.FindObjectsOfType(typeof(T)).FirstOrDefault();
    }

    protected static string Shown(string label)
    {
        // First throws InvalidOperationException when no Text has that name.
        return UnityEngine.Object.FindObjectsOfType(typeof(Text)).Cast<Text>().First(t => t.name == label).text;
    }

    protected static int[] Numbers(string label)
    {
        // Returns every integer in the label in order, so "60 / 100" gives [60, 100], with [0] the
        // current HP and [1] the maximum, and "Enemies remaining 5" gives [5].
        return Regex.Matches(Shown(label), "-?[0-9]+").Select(m => int.Parse(m.Value)).ToArray();
    }

    protected static int Heard(string sound, int since)
    {
        // Counts only exact "Sound: " lines printed after index since, which callers take from
        // Host.Output.Count before acting.
        return Host.Output.Skip(since).Count(line => line == "Sound: " + sound);
    }

    // Runs frames until the condition holds, at most the given number.
    protected static bool RunUntil(Func<bool> condition, int frames = 600)
    {
        // The condition is checked before each frame, and the last call reports the state after
        // the final frame, so a condition that turns true on that frame still gives true; with
        // frames 0 it only checks.
        for (int i = 0; i < frames && !condition(); i++)
        {
            Run("x1");
        }
        return condition();
    }

    // The enemy prefab's drops: the coin and the heal, max-HP and attack potions.
    protected static GameObject Drop(int item, float dx)
    {
        // Find gives null when no SpawnEnemyController exists, and the chained access then throws
        // NullReferenceException. The item appears half a unit below the player and dx to the
        // side.
        var prefab = Find<SpawnEnemyController>().enemyPrefab.GetComponent<Enemy>().dropItems[item];
        return UnityEngine.Object.Instantiate(prefab, Player.transform.position + new Vector3(dx, -0.5f, 0), Quaternion.identity);
    }

    protected static bool Alive(GameObject enemy)
    {
        // An enemy that tests false is gone; one still in the scene but playing its Die state also
        // counts as dead, so the helpers below never aim at it.
        return enemy && !enemy.GetComponent<Enemy>().animator.GetCurrentAnimatorStateInfo(0).IsName("Die");
    }

    protected static GameObject NearestEnemy()
    {
        // Only horizontal distance matters; null when no enemy is alive.
        return GameObject.FindGameObjectsWithTag("Enemy").Where(Alive)
            .OrderBy(e => Math.Abs(e.transform.position.x - Player.transform.position.x)).FirstOrDefault();
    }

    // Turns to the nearest living enemy and swings once it is within reach, else waits a frame.
    protected static void Swing()
    {
        var enemy = NearestEnemy();
        float x = Player.transform.position.x;
        // 1.4 units is the reach used for every swing in these tests; outside it the call only
        // waits one frame.
        if (!enemy || Math.Abs(enemy.transform.position.x - x) > 1.4f)
        {
            Run("x1");
            return;
        }
        bool left = enemy.transform.position.x < x;
        // checkAttackPos sits on the side the player faces, so when it is on the other side from
        // the enemy one frame of A or D turns the player first.
        if (left != Player.GetComponent<Weapon>().checkAttackPos.position.x < x)
        {
            Run(left ? "A" : "D");
        }
        // Mouse0 starts the swing and 20 frames pass before the next call.
        Run("Mouse0", "x20");
    }

    protected static void Kill(GameObject enemy)
    {
        // Each Swing takes at least one frame, so 200 bounds the fight; the loop stops as soon as
        // the enemy object tests false.
        for (int i = 0; i < 200 && enemy; i++)
        {
            Swing();
        }
        Assert.False(enemy);
    }

    protected static GameObject WaitForEnemy()
    {
        // Waits up to 900 frames for a living enemy and fails the test if none appears.
        Assert.True(RunUntil(() => NearestEnemy(), 900));
        return NearestEnemy();
    }
}

public class Jobs : Play
{
    [Fact]
    public void MainMenuStartsAFreshRunningGameAndQuits()
    {
        // Set before NewGame, so the checks below show that starting a game puts Strength back to
        // 1 and timeScale back to 1.
        PlayerStats.Strength = 4;
        Time.timeScale = 0;
        NewGame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Wave 1", Shown("Wave"));
        Assert.Equal(1, PlayerStats.Strength);
        Assert.Equal(100, WaitForEnemy().GetComponent<Enemy>().MAX_HP);
        // Goes through the shop and the pause menu back to the menu, then starts again; the
        // countdown's 2 shows the second game began at wave 1.
        Run("P", "click StatsUIController.ConfirmUpgrades", "x1", "Escape", "click PauseMenu.LoadMenu");
        Run("x1", "click MenuController.StartGame", "x1");
        Assert.Equal("Enemies remaining 2", Shown("Countdown"));
        SceneManager.LoadScene(0);
        Run("x1", "click MenuController.Quit");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void RunMovesBySpeedAndTurnsWithThrottledSound()
    {
        NewGame();
        int since = Host.Output.Count;
        float x = Player.transform.position.x;
        // Thirty frames of D move the player 2.4 to 2.6 units, yet PlayerMove plays only twice
        // although the key is held every frame.
        Run("D x30");
        Assert.InRange(Player.transform.position.x - x, 2.4f, 2.6f);
        Assert.Equal(2, Heard("PlayerMove", since));
        // Thirty frames of A bring the player back to the start, and the attack point then lies on
        // the left.
        Run("A x30");
        Assert.InRange(Player.transform.position.x - x, -0.1f, 0.1f);
        Assert.True(Player.GetComponent<Weapon>().checkAttackPos.position.x < Player.transform.position.x);
    }

    [Fact]
    public void JumpTwiceAtMostThenLandAndAttackAgain()
    {
        NewGame();
        var body = Player.GetComponent<Rigidbody2D>();
        Run("Space");
        // Each of the first two jumps sets the upward velocity to 25; the third, ten frames later,
        // leaves it below 25, and after 60 more frames the player is down at 0.8 and may attack
        // again.
        Assert.Equal(25, body.velocity.y);
        Run("x10");
        Assert.True(Player.transform.position.y > 2);
        Assert.False(PlayerAttack.CanAttack);
        Run("Space");
        Assert.Equal(25, body.velocity.y);
        Run("x10", "Space");
        Assert.True(body.velocity.y < 25);
        Run("x60");
        Assert.True(PlayerAttack.CanAttack);
        Assert.Equal(0.8f, Player.transform.position.y, 0.01f);
    }

    [Fact]
    public void DodgeBurstsTheWayThePlayerFacesAndIgnoresInput()
    {
        NewGame();
        float x = Player.transform.position.x;
        Run("LeftShift");
        // At the start the player faces right, so the dodge pushes right at 25.
        Assert.Equal(25, Player.GetComponent<Rigidbody2D>().velocity.x);
        // A and Space held through the dodge neither turn the player nor lift it off the ground.
        Run("A Space x20");
        Assert.True(Player.transform.position.x > x + 4);
        Assert.Equal(0.8f, Player.transform.position.y, 0.01f);
        // Forty frames later the dodge is over and A turns the player left again.
        Run("x40", "A x10");
        Assert.True(Player.GetComponent<Weapon>().checkAttackPos.position.x < Player.transform.position.x);
    }

    [Fact]
    public void AttackDamagesByWeaponStrengthAndBonusAndScoresAKill()
    {
        NewGame();
        // As in the Rules figures (15 + 17 x 5), Strength 2 gives 15 + 1 x 5, and the 20 bonus
        // makes 40 damage.
        PlayerStats.Strength = 2;
        PlayerStats.BonusAttack = 20;
        var enemy = WaitForEnemy();
        int since = Host.Output.Count;
        // Waits for the enemy to walk into reach so the swing lands instead of passing a frame.
        RunUntil(() => Math.Abs(enemy.transform.position.x - Player.transform.position.x) < 1.4f);
        Swing();
        Assert.Contains("Enemy took 40 damage", Host.Output.Skip(since));
        Assert.Equal(1, Heard("PlayerAttack1", since));
        // The bar keeps 60 of 100 HP, about 0.6 of its scale; Abs allows for an x scale that is
        // negative.
        Assert.InRange(Math.Abs(enemy.GetComponent<Enemy>().healthBar.localScale.x), 0.55f, 0.65f);
        Kill(enemy);
        Assert.Equal("Score: 50", Shown("Score"));
    }

    [Fact]
    public void EnemiesComeStopAttackAndDieReportingTheKill()
    {
        NewGame();
        PlayerStats.Defence = 3;
        var enemy = WaitForEnemy();
        Assert.Equal(8, Math.Abs(enemy.transform.position.x), 0.1f);
        int hp = Numbers("HP")[0];
        // Waits for the first hit. With Defence 3 the enemy's 20 lands as 10, which fits 20 − 5 ×
        // (3 − 1).
        RunUntil(() => Numbers("HP")[0] < hp);
        Assert.Equal(hp - 10, Numbers("HP")[0]);
        // The enemy stops 1.2 to 1.3 units from the player to attack instead of walking on.
        Assert.InRange(Vector3.Distance(enemy.transform.position, Player.transform.position), 1.2f, 1.3f);
        int since = Host.Output.Count;
        int remaining = Numbers("Countdown")[0];
        Kill(enemy);
        Assert.Equal(1, Heard("EnemyDie", since));
        Assert.Equal("Enemies remaining " + (remaining - 1), Shown("Countdown"));
    }

    [Fact]
    public void WaveEndsCountsDownAndStartsTheNextWithThreeTimesItsNumber()
    {
        NewGame();
        // Wave 1 holds two enemies, and since is taken between the kills so that only this wave's
        // WaveEnd is counted.
        Kill(WaitForEnemy());
        int since = Host.Output.Count;
        Kill(WaitForEnemy());
        Assert.True(RunUntil(() => Shown("Countdown").StartsWith("Next wave in"), 30));
        Assert.Equal(1, Heard("WaveEnd", since));
        Assert.True(RunUntil(() => Shown("Wave") == "Wave 2", 400));
        // TimeLow plays three or four times while the next wave counts down.
        Assert.InRange(Heard("TimeLow", since), 3, 4);
        // Wave 2 brings 3 × 2 = 6 enemies.
        Assert.Equal("Enemies remaining 6", Shown("Countdown"));
        Assert.Equal(1, Heard("WaveStart", since));
    }

    [Fact]
    public void ShopShowsUpgradesAndConfirmSpendsAndLoadsTheOtherLevel()
    {
        NewGame();
        Run("click GameController.RecieveGoldH");
        int gold = Numbers("Gold")[0];
        Run("P");
        // Opening the shop turns the player's attack off.
        Assert.False(Player.GetComponent<PlayerAttack>().enabled);
        Run("click StatsUIController.UpgradeStr");
        Assert.Equal("Strength: 1 => 2", Shown("Strength"));
        Assert.Equal("Total price: 100", Shown("Total"));
        Run("click StatsUIController.ConfirmUpgrades", "x1");
        // Confirming loads scene 2, applies the upgrade and charges its 100 gold.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(2, PlayerStats.Strength);
        Assert.Equal(gold - 100, Numbers("Gold")[0]);
        Assert.Equal("Next wave in 5", Shown("Countdown"));
    }

    [Fact]
    public void PotionsHealRaiseMaxHpAndAttackThenWearOff()
    {
        NewGame();
        PlayerStats.Defence = 5;
        // Index 1 is the maximum, from a label such as "100 / 100".
        int max = Numbers("HP")[1];
        // With Defence 5 the test hit still lowers HP, so the heal potion one unit right has
        // something to restore when walked over.
        Run("click PlayerController.RecieveDamage");
        Drop(1, 1);
        Run("D x10");
        Assert.Equal(max + " / " + max, Shown("HP"));
        // A second heal potion at full HP is not taken and stays in the scene.
        var refused = Drop(1, 1);
        Run("D x10");
        Assert.True(refused);
        Drop(2, 1);
        Drop(3, 1);
        Run("D x10");
        // The max-HP potion raises both the current and the maximum HP by 50.
        Assert.Equal((max + 50) + " / " + (max + 50), Shown("HP"));
        Assert.Equal(20, PlayerStats.BonusAttack);
        // The refused potion is still there after 200 frames and gone after 120 more, so it
        // vanishes on its own somewhere in that span.
        Assert.False(RunUntil(() => !refused, 200));
        Run("x120");
        Assert.False(refused);
        Assert.Equal(0, PlayerStats.BonusAttack);
        // After 300 more frames the max-HP boost has worn off, and the HP label and slider are
        // back at the base maximum.
        Run("x300");
        Assert.Equal(max + " / " + max, Shown("HP"));
        Assert.Equal(max, Find<Slider>().value);
        Drop(2, 1);
        // Restarting while a max-HP potion is active still gives the base maximum.
        Run("D x10", "Escape", "click PauseMenu.RestartGame", "x1");
        Assert.Equal(max + " / " + max, Shown("HP"));
    }

    [Fact]
    public void TreasureDropsInPairsDriftsToThePlayerAndGivesGold()
    {
        NewGame();
        PlayerStats.Luck = 50;
        Drop(0, -6);
        var enemy = WaitForEnemy();
        int gold = Numbers("Gold")[0];
        int since = Host.Output.Count;
        RunUntil(() => Math.Abs(enemy.transform.position.x - Player.transform.position.x) < 1.4f);
        float x = enemy.transform.position.x;
        Kill(enemy);
        // Two coins lie within half a unit of where the enemy stood when it was killed.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Treassure").Count(coin => Math.Abs(coin.transform.position.x - x) < 0.5f));
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Potion").Length);
        // The coins drift to the player and are picked up within 300 frames; each gives 10 gold
        // and one Gold sound.
        Assert.True(RunUntil(() => GameObject.FindGameObjectsWithTag("Treassure").Length == 0, 300));
        Assert.Equal(gold + 20, Numbers("Gold")[0]);
        Assert.Equal(2, Heard("Gold", since));
    }

    [Fact]
    public void PlayerHealthTextAndBarFollowDamageAndBoughtHealth()
    {
        NewGame();
        int max = Numbers("HP")[1];
        Run("click PlayerController.RecieveDamage");
        // At the starting Defence the test button costs 40 HP, and the slider value follows the
        // label.
        Assert.Equal((max - 40) + " / " + max, Shown("HP"));
        Assert.Equal(max - 40, Find<Slider>().value);
        // The HP upgrade bought with test gold adds 10 to the maximum and fills HP up to it.
        Run("click GameController.RecieveGoldH", "P", "click StatsUIController.UpgradeHp", "click StatsUIController.ConfirmUpgrades", "x1");
        Assert.Equal((max + 10) + " / " + (max + 10), Shown("HP"));
        Assert.Equal(max + 10, Find<Slider>().maxValue);
    }

    [Fact]
    public void DeathShowsThePanelStopsMovementAndPlaysTheDeadSoundOnce()
    {
        NewGame();
        int since = Host.Output.Count;
        // Up to ten test hits, stopping once the HP label reads 0 or less.
        for (int i = 0; i < 10 && Numbers("HP")[0] > 0; i++)
        {
            Run("click PlayerController.RecieveDamage");
        }
        float x = Player.transform.position.x;
        // Sixty frames of D leave the dead player exactly where it was.
        Run("D x60");
        Assert.True(Scenes.Panels.Single(p => p.name == "You died").activeSelf);
        Assert.Equal(x, Player.transform.position.x);
        Assert.Equal(1, Heard("PlayerDead", since));
        Assert.False(Find<AudioManager>().mainTheme.isPlaying);
    }

    [Fact]
    public void PauseFreezesResumesRestartsAndLeavesForTheMenu()
    {
        NewGame();
        var panel = Scenes.Panels.Single(p => p.name == "Pause");
        Run("Escape");
        Assert.True(panel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(PlayerAttack.CanAttack);
        // The frame with no key makes the next Escape a fresh press, since GetKeyDown needs the
        // key to have been up the frame before, and two Escape lines in a row would hold it in
        // both.
        Run("x1", "Escape");
        Assert.False(panel.activeSelf);
        Run("Escape", "click PauseMenu.Resume");
        Assert.Equal(1, Time.timeScale);
        Run("Escape", "click PauseMenu.RestartGame", "x1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Wave 1", Shown("Wave"));
        Run("Escape", "click PauseMenu.LoadMenu");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Pause still freezes time in a game started again from the menu.
        Run("click MenuController.StartGame", "Escape");
        Assert.Equal(0, Time.timeScale);
        Run("click PauseMenu.QuitGame");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void SoundsHaveOneSourceEachOneManagerPerSceneAndWarnWhenMissing()
    {
        NewGame();
        var audio = Find<AudioManager>();
        // Distinct sources that sit on the manager's own object equal the number of sounds, so
        // each sound has a source of its own there.
        Assert.Equal(audio.sounds.Length, audio.sounds.Select(s => s.Source).Distinct().Count(s => s.gameObject == audio.gameObject));
        // A second copy of the manager's object is destroyed within one frame, leaving one manager
        // in the scene.
        var second = UnityEngine.Object.Instantiate(audio.gameObject, Vector3.up, Quaternion.identity);
        Run("x1");
        Assert.False(second);
        // The throttle's clock starts at 0, so the program's first second is waited out.
        Run("x60");
        int since = Host.Output.Count;
        // Fifteen rounds four frames apart span 60 frames, in which TimeLow sounds once and
        // PlayerMove three times, so each sound keeps its own throttle.
        for (int i = 0; i < 15; i++)
        {
            audio.Play(AudioManager.SoundType.TimeLow);
            audio.Play(AudioManager.SoundType.PlayerMove);
            Run("x4");
        }
        Assert.Equal(1, Heard("TimeLow", since));
        Assert.Equal(3, Heard("PlayerMove", since));
        // With Gold taken out of the array, Play finds no entry for it and prints the warning
        // instead.
        audio.sounds = audio.sounds.Where(s => s.type != AudioManager.SoundType.Gold).ToArray();
        audio.Play(AudioManager.SoundType.Gold);
        Assert.Equal("Warning: Sound Gold not found!", Host.Output.Last());
    }

    [Fact]
    public void TestButtonsGiveGoldAndDamage()
    {
        NewGame();
        PlayerStats.Defence = 3;
        int gold = Numbers("Gold")[0];
        int hp = Numbers("HP")[0];
        // The two gold buttons add 300 together, and with Defence 3 the test hit costs 30 HP.
        Run("click GameController.RecieveGoldH", "click GameController.RecieveGoldTH", "click PlayerController.RecieveDamage");
        Assert.Equal(gold + 300, Numbers("Gold")[0]);
        Assert.Equal(hp - 30, Numbers("HP")[0]);
    }
}
