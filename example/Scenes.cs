/*
 * Registers three scenes with the host and builds each one in code. Index 0 holds only the menu
 * script, while indexes 1 and 2 share one builder, so the two levels are identical. Host.Load runs
 * a builder with waking held off, so every field set below is wired before any Awake, OnEnable or
 * Start runs. Objects passed to Host.Prefab leave the scene and serve only as templates for
 * Object.Instantiate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scenes that the engine's scene files would hold: the objects and wiring that
/// the scripts look up, and nothing more.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Collider layers. A mask is 1 &lt;&lt; layer, so EnemyLayer gives 1024, and
    /// Physics2D.OverlapCircleAll keeps a collider only when its layer's bit is set in the mask.
    /// </summary>
    public const int GroundLayer = 8;
    public const int PlayerLayer = 9;
    public const int EnemyLayer = 10;
    public const int TreassureLayer = 11;
    /// <summary>
    /// The panels of the scene last built, which the host reports when they are shown.
    /// </summary>
    public static readonly List<GameObject> Panels = new List<GameObject>();

    public static void Register()
    {
        Host.AddScene(0, "MainMenu", () => {
            // Cleared on every build. Host.Load has already destroyed the previous scene's
            // objects, so the list must name only this scene's panels.
            Panels.Clear();
            Make("Menu").AddComponent<MenuController>();
        });
        Host.AddScene(1, "Level1", Level);
        Host.AddScene(2, "Level2", Level);
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static GameObject Box(GameObject g, string tag, int layer, float width, float height, bool isTrigger = false)
    {
        g.tag = tag;
        g.layer = layer;
        var box = g.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
        return g;
    }

    static Text Label(string name, GameObject parent = null, string text = "")
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Panels start inactive, so Host.Load's wake skips them and their children. Scripts on them
    /// get Awake and OnEnable only when SetActive(true) is called.
    /// </summary>
    static GameObject Panel(string name)
    {
        var panel = Make(name);
        panel.SetActive(false);
        Panels.Add(panel);
        return panel;
    }

    /// <summary>
    /// Potions are triggers on layer 0, which none of the masks set in Level includes, so no circle
    /// query built from those masks finds them. The object returned is already a prefab.
    /// </summary>
    static GameObject Potion<T>(string name) where T : MonoBehaviour, new()
    {
        var potion = Box(Make(name), "Potion", 0, 0.4f, 0.4f, true);
        potion.AddComponent<T>();
        return Host.Prefab(potion);
    }

    /// <summary>
    /// One layout for both levels: ground, the player, the enemy, coin and potion prefabs, the game
    /// controller with its spawn points, the sounds, the HUD and the panels, hidden at first.
    /// </summary>
    static void Level()
    {
        Panels.Clear();
        // The ground's box spans y -1 to 0, so its top is at 0. It has no Rigidbody2D and is not a
        // trigger, so it counts as a floor that Physics2D.Simulate lands bodies on.
        Box(Make("Ground", null, 0, -0.5f), "Untagged", GroundLayer, 100, 1);
        var shop = Panel("Shop");
        var youDied = Panel("You died");
        var pausePanel = Panel("Pause");

        // A height of 1.6 centred at y 0.8 puts the player's bottom at 0, on the ground's top. The
        // GroundCheck child at local -0.8 then sits at world y 0.
        var player = Box(Make("Player", null, 0, 0.8f), "Player", PlayerLayer, 0.8f, 1.6f);
        var body = player.AddComponent<Rigidbody2D>();
        // With gravity -9.81, scale 10 and drag 3, one 1/60 s step adds about -1.64 to v.y and
        // then divides both components by 1.05.
        body.gravityScale = 10;
        body.drag = 3;
        var playerAnimator = player.AddComponent<Animator>();
        playerAnimator.AddClip("Attack", "attacks", 0.3f, (0.1f, "Attack"), (0.3f, "StoppedAttacking"));
        var movement = player.AddComponent<PlayerMovement>();
        movement.checkGroundPos = Make("GroundCheck", player, 0, -0.8f).transform;
        movement.whatIsGround = 1 << GroundLayer;
        movement.playerAnimator = playerAnimator;
        var weapon = player.AddComponent<Weapon>();
        weapon.checkAttackPos = Make("AttackPoint", player, 0.7f).transform;
        var attack = player.AddComponent<PlayerAttack>();
        attack.whatIsHitable = 1 << EnemyLayer;
        attack.weapon = weapon;
        attack.scoreText = Label("Score", null, "Score: 0");
        attack.playerAnimator = playerAnimator;
        var controller = player.AddComponent<PlayerController>();
        controller.health = Label("HP");
        controller.goldText = Label("Gold");
        controller.youDiedUI = youDied;
        controller.healthBar = Make("HealthBar").AddComponent<HealthBar>();
        controller.healthBar.slider = controller.healthBar.gameObject.AddComponent<Slider>();
        controller.healthBar.gradient = new Gradient();
        controller.whatIsTreassure = 1 << TreassureLayer;
        controller.animator = playerAnimator;

        var coin = Box(Make("Coin"), "Treassure", TreassureLayer, 0.3f, 0.3f);
        // Zero gravity keeps the coin where it is placed. The body also keeps it out of the floor
        // list and lets it raise contacts in Physics2D.Simulate, which pairs only colliders that
        // carry a body.
        coin.AddComponent<Rigidbody2D>().gravityScale = 0;
        coin.AddComponent<Treassure>();
        coin.AddComponent<TreassureController>();
        // A clip whose start is null plays once, on the first animator step of each instance, and
        // calls RemoveAnimator at 0.5 s.
        coin.AddComponent<Animator>().AddClip("Spin", null, 0.5f, (0.5f, "RemoveAnimator"));
        Host.Prefab(coin);

        var enemy = Box(Make("Enemy"), "Enemy", EnemyLayer, 0.8f, 1.6f, true);
        var enemyAnimator = enemy.AddComponent<Animator>();
        // Health 100 keeps the "health<=0" clip from starting. Animator.Copy copies the integers,
        // so every spawned enemy also starts at 100.
        enemyAnimator.SetInteger("health", 100);
        // The event at 0 s still fires. In the first step after a clip starts, clipTime counts
        // from -1, so event times in (-1, dt] are reached in that step.
        enemyAnimator.AddClip("Attack", "attacks", 0.6f, (0f, "DissableMovement"), (0.3f, "Attack"), (0.6f, "EnableMovement"));
        enemyAnimator.AddClip("Die", "health<=0", 0.5f, (0.5f, "DestroyEnemy"));
        var fighter = enemy.AddComponent<Enemy>();
        // These children belong to the enemy's tree, so on Instantiate, Repoint aims each copy's
        // fields, walker.healthBar included, at that copy's own children. The prefabs in dropItems
        // stay shared.
        fighter.healthBar = Make("EnemyHealthBar", enemy, 0, 1).transform;
        fighter.treassureSpawnPoint = Make("TreassureSpawn", enemy, 0, -0.5f).transform;
        fighter.attackPos = Make("AttackPoint", enemy, -0.6f).transform;
        fighter.attackPos2 = Make("AttackPoint2", enemy, -0.6f, 0.4f).transform;
        fighter.whatIsPlayer = 1 << PlayerLayer;
        fighter.animator = enemyAnimator;
        fighter.dropItems = new[] { coin, Potion<HealPotion>("HealPotion"), Potion<IncreaseHealthPotion>("IncreaseHealthPotion"), Potion<AttackBonusPotion>("AttackBonusPotion") };
        var walker = enemy.AddComponent<EnemyMovement>();
        walker.animator = enemyAnimator;
        walker.healthBar = fighter.healthBar.gameObject;
        Host.Prefab(enemy);

        var gameController = Make("GameController");
        gameController.tag = "GameController";
        var spawner = gameController.AddComponent<SpawnEnemyController>();
        spawner.enemyPrefab = enemy;
        // An enemy of height 1.6 spawned at y 0.8 has its bottom at 0, on the ground. It has no
        // Rigidbody2D, so Simulate never moves it.
        spawner.spawnPoints = new[] { Make("SpawnLeft", null, -8, 0.8f).transform, Make("SpawnRight", null, 8, 0.8f).transform };
        var game = gameController.AddComponent<GameController>();
        game.playerStatsUI = shop;
        game.waveAnimator = gameController.AddComponent<Animator>();
        game.waveAnimator.AddClip("NewWave", "newWave", 1);
        game.wave = Label("Wave");
        game.waveCountdown = Label("Countdown");
        game.spawnEnemyController = spawner;

        var audio = Make("AudioManager");
        var audioManager = audio.AddComponent<AudioManager>();
        audioManager.sounds = Enum.GetValues<AudioManager.SoundType>()
            .Select(type => new Sound { type = type, clip = new AudioClip(type.ToString()), volume = 1, pitch = 1 }).ToArray();
        audioManager.mainTheme = audio.AddComponent<AudioSource>();
        audioManager.mainTheme.clip = new AudioClip("MainTheme");
        audioManager.mainTheme.loop = true;
        audioManager.mainTheme.Play();

        var stats = shop.AddComponent<StatsUIController>();
        // The shop labels are children of the shop panel, so they are hidden and shown with it.
        // The HUD labels have no parent and stay active.
        stats.str = Label("Strength", shop);
        stats.hp = Label("Health", shop);
        stats.def = Label("Defence", shop);
        stats.luck = Label("Luck", shop);
        stats.price = Label("Price", shop);
        stats.totalPrice = Label("Total", shop);
        stats.playerController = controller;
        Label("Message", youDied, "You died");
        Make("PauseMenu").AddComponent<PauseMenu>().pauseMenuUI = pausePanel;
    }
}
