/*
 * Holds one enemy's health, attack and loot. TakeDamage(Weapon) adds the player's strength bonus
 * to the weapon damage and shrinks the health bar. At zero HP it plays the death sound, disables
 * EnemyMovement and returns the score value. DestroyEnemy rolls the drops, tells GameController
 * one enemy is gone and destroys the object.
 */
using UnityEngine;

public class Enemy : MonoBehaviour, IDamagable
{
    public int MAX_HP = 100;
    public Transform healthBar;
    public Transform treassureSpawnPoint;
    public Transform attackPos;
    public Transform attackPos2;
    public LayerMask whatIsPlayer;
    public Animator animator;
    public int damage = 20;
    public float attackRadius = 1.21f;
    private int score_giving = 50;

    public GameObject[] dropItems;

    /// <summary>
    /// Shared by all enemies. Start adds them once to this enemy's own MAX_HP and damage, so a
    /// change affects only enemies started afterwards.
    /// </summary>
    static int healthBonus;
    static int attackBonus;

    private int cur_hp;

    public static void ResetBonuses(){
        healthBonus = 0;
        attackBonus = 0;
    }

    public static void IncreaseBonuses(){
        healthBonus += 20;
        attackBonus += 10;
    }
    /// <summary>
    /// Heals by up to hpHealed, capped at MAX_HP. For example, 90/100 healed by 30 ends at 100 and
    /// returns true. It returns false only when already at full health.
    /// </summary>
    public bool RecieveHealing(int hpHealed){
        if (cur_hp < MAX_HP){
            cur_hp += hpHealed;
            if (cur_hp > MAX_HP){
                cur_hp = MAX_HP;
            }
            return true;
        }
        return false;
    }

    public void Attack()
    {
        Debug.Log("Enemy attacks!");
        AnimatorStateInfo animatorState = animator.GetCurrentAnimatorStateInfo(0);
        // Picks the hit point from the current animation state: attackPos while the state named
        // Attack plays, attackPos2 otherwise.
        var pos = animatorState.IsName("Attack") ? attackPos : attackPos2;
        Collider2D[] hitPlayer = Physics2D.OverlapCircleAll(pos.position, attackRadius, whatIsPlayer);
        foreach (var player in hitPlayer)
        {
            if (player.CompareTag("Player"))
            {
                Debug.Log("Player hit!");
                var playerController = player.GetComponent<PlayerController>();
                if (playerController != null && playerController.TakeDamage(damage)){
                    Debug.Log("Player died");
                }
                // Stops after the first collider tagged Player, so one swing damages the player at
                // most once.
                break;
            }
        }
    }

    void DissableMovement(){
        GetComponent<EnemyMovement>().enabled = false;
    }

    void EnableMovement(){
        GetComponent<EnemyMovement>().enabled = true;
    }

    private int Die(){
        Debug.Log("Enemy killed");
        AudioManager.instance.Play(AudioManager.SoundType.EnemyDie);
        DissableMovement();
        // The score reaches the player through the return value of TakeDamage(Weapon).
        return score_giving;

    }
    
    /// <summary>
    /// Succeeds when the roll is at most the probability. It then spawns two copies 0.215 left and
    /// right of the spawn point, with the right one turned 180 degrees about the y axis.
    /// </summary>
    bool SpawnTreassure(int treassureProbability, int roll, GameObject treassure){
        if (treassureProbability >= roll){
            var delta = new Vector3(0.215f, 0, 0);
            Instantiate(treassure, treassureSpawnPoint.position-delta, Quaternion.identity);
            var treassure2 = Instantiate(treassure, treassureSpawnPoint.position+delta, Quaternion.identity);
            treassure2.transform.Rotate(Vector3.up*180);
            return true;
        }
        return false;
    }
    bool SpawnPotion(int potionProbability, int roll, GameObject potion){
        if(potionProbability >= roll){
            Instantiate(potion, treassureSpawnPoint.position, Quaternion.identity);
            return true;
        }
        return false;
    }

    int CountLuckModifier(){
        // Luck 1 gives 0, and each point above adds 2; Luck 4 gives 6.
        return (PlayerStats.Luck - 1) * 2;
    }
    void DropItems(){
        foreach(var item in dropItems){
            var potionComponent = item.GetComponent<IPotion>();
            // An item with a potion component is handled as a potion first. The treasure lookup
            // also searches children.
            var treassureComponent = item.GetComponentInChildren<Treassure>();

            if (potionComponent != null){
                // The roll is 1..100 minus the luck modifier. With a modifier of 6 the rolls run
                // -5..94, so a 40 probability passes on 46 of 100 rolls.
                SpawnPotion(potionComponent.GetProbabilityOfDrop(), Random.Range(1, 101) - CountLuckModifier() , item);
            }
            else if (treassureComponent != null){
                SpawnTreassure(treassureComponent.probabilityOfDrop, Random.Range(1, 101) - CountLuckModifier(), item);
            }
        }
    }
    void DestroyEnemy(){
        DropItems();
        GameController.instance.EnemyDead();
        Destroy(gameObject);
    }

    int CountStrModifier(){
        // Strength 1 adds nothing, and each further point adds 5, plus any potion BonusAttack. For
        // example, Strength 3 with BonusAttack 10 gives 20.
        return (PlayerStats.Strength - 1) * 5 + PlayerStats.BonusAttack;
    }
    void TakeDamage(int damage){
        // The bar shrinks by damage as a fraction of MAX_HP: 25 damage on 100 HP takes 0.25 off
        // its x scale. A negative scale is clamped to zero below.
        float progress = (float)damage / MAX_HP; 
        cur_hp -= damage;
        healthBar.localScale -= new Vector3(progress, 0, 0);

        if (healthBar.localScale.x < 0){
            healthBar.localScale = new Vector3(0, 0, 0);
        }

        animator.SetTrigger("hit");
        animator.SetInteger("health", cur_hp);
        // Pauses EnemyMovement for its hit recovery time.
        GetComponent<EnemyMovement>().HitRecovery();
    }
    public int TakeDamage(Weapon weapon){
        // Hits on an enemy already at 0 HP do nothing and return 0, so Die runs once.
        if (cur_hp > 0){
            int damageModifier = CountStrModifier();
            int damage = weapon.Damage + damageModifier;
            Debug.Log("Enemy took " + damage + " damage");
            TakeDamage(damage);
            if (cur_hp <= 0){
                return Die();
            }
        }
        return 0;
    }
    void Start()
    {
        // Runs once per enemy, so the static bonuses in force at spawn are fixed for its lifetime.
        MAX_HP += healthBonus;
        damage += attackBonus;
        cur_hp = MAX_HP;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(attackPos2.position, attackRadius);
    }

}
