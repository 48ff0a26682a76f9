/*
 * Tracks the player's health, gold and timed potion bonuses, and mirrors them to the health text,
 * gold text and health bar. HP, max HP, gold and both bonus lists are static, so they carry over
 * when a scene loads. Start refills HP and removes bonuses left running. Potions are picked up by
 * trigger and treasure by collision. Update ticks bonus timers, draws nearby treasure toward the
 * player and, on death, shows the death screen, disables movement and plays the death sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public Text health;
    public Text goldText;
    public GameObject youDiedUI;
    public HealthBar healthBar;
    public LayerMask whatIsTreassure;
    public Animator animator;
    private static int remainingHP = 100;
    private static int gold = 0;
    private static int MAX_HP = 100;
    private float checkTreassureRadius = 1.5f;
    /// <summary>
    /// Each entry holds the bonus amount and the seconds left; a Tuple cannot be changed, so each
    /// tick replaces the entry. Static like the MAX_HP and attack bonus they raise, so the next
    /// player can take them off.
    /// </summary>
    private static List<Tuple<int, float>> increaseHealthBonusList = new List<Tuple<int, float>>();
    private static List<Tuple<int, float>> attackBonusList = new List<Tuple<int, float>>();
    
    public static PlayerController instance;

    /// <summary>
    /// Takes every running bonus off before clearing both lists, so MAX_HP and BonusAttack fall
    /// back to their unboosted values. Start calls it, and so does GameController at every fifth
    /// wave end.
    /// </summary>
    public void ResetBonuses(){
        foreach(var item in increaseHealthBonusList){
            WearOfIncreaseHPPotion(item.Item1);
        }
        foreach(var item in attackBonusList){
            WearOfIncreasedAttackPotion(item.Item1);
        }
        increaseHealthBonusList.Clear();
        attackBonusList.Clear();
    }
    
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        // HP is refilled to the boosted max before ResetBonuses lowers the max and clamps HP. For
        // example, 150 max with a 50 bonus ends at 100/100.
        remainingHP = MAX_HP;
        animator.SetInteger("health", remainingHP);
        health.text = remainingHP + " / " + MAX_HP;
        goldText.text = "Gold: " + gold;
        healthBar.SetStartHealth(remainingHP);
        // Bonuses still running when the last scene ended wear off here.
        ResetBonuses();
    }

    /// <summary>
    /// Permanent: raises max and current HP equally with no timer. The overload below also records
    /// the bonus so that it wears off.
    /// </summary>
    public void IncreaseMaxHP(int increaseBy){
        MAX_HP += increaseBy;
        remainingHP += increaseBy;
        health.text = remainingHP + " / " + MAX_HP;
        healthBar.IncreaseMaxHealth(increaseBy);
    }
    void IncreaseMaxHP(int increaseBy, float duration){
        MAX_HP += increaseBy;
        remainingHP += increaseBy;
        health.text = remainingHP + " / " + MAX_HP;
        healthBar.IncreaseMaxHealth(increaseBy);
        increaseHealthBonusList.Add(new Tuple<int, float>(increaseBy, duration));
    }
    
    bool CollectHealPotion(HealPotion potion){
        if (potion == null){
            return false;
        }
        // A heal potion is refused at full health, so it stays in the scene.
        if (remainingHP == MAX_HP){
            return false;
        }
        RecieveHealing(potion.GetPotionValue());
        return true;
    }

    bool CollectIncreaseHealthPotion(IncreaseHealthPotion potion){
    
        if (potion == null){
            return false;
        }
        IncreaseMaxHP(potion.GetPotionValue(), potion.GetPotionDuration());
        return true;
    }

    bool CollectBonusAttackPotion(AttackBonusPotion potion) {
        if (potion == null){
            return false;
        }
        int increaseBonus = potion.GetPotionValue();
        // The bonus goes straight into PlayerStats.BonusAttack, which Enemy adds to weapon damage.
        // The list entry remembers how much to take back.
        PlayerStats.BonusAttack += increaseBonus;
        attackBonusList.Add(new Tuple<int, float>(increaseBonus, potion.GetPotionDuration()));
        return true;
    }

    void WearOfIncreaseHPPotion(int increasedBy){
        MAX_HP -= increasedBy;
        // Lowers the max and clamps current HP without raising it. At 130/150, losing a 50 bonus
        // gives 100/100; at 80/150 it gives 80/100.
        if (remainingHP > MAX_HP){
            remainingHP = MAX_HP;
        }
        health.text = remainingHP + " / " + MAX_HP;
        healthBar.DecreaseMaxHealth(increasedBy);
    }

    void WearOfIncreasedAttackPotion(int increasedBy){
        PlayerStats.BonusAttack -= increasedBy;
        // Floored at zero, so BonusAttack never goes negative.
        if (PlayerStats.BonusAttack < 0){
            PlayerStats.BonusAttack = 0;
        }
    }

    void DecreaseTimeOnBonusPotions(){
        for (int i = 0; i < increaseHealthBonusList.Count; i++){
            increaseHealthBonusList[i] = new Tuple<int, float>(increaseHealthBonusList[i].Item1, increaseHealthBonusList[i].Item2 - Time.deltaTime);
            if (increaseHealthBonusList[i].Item2 <= 0){
                WearOfIncreaseHPPotion(increaseHealthBonusList[i].Item1);
                // Removing at i shifts the next entry into i, so i steps back to visit it.
                increaseHealthBonusList.RemoveAt(i);
                i--;
            }
        }
        // Same countdown and removal as the health loop, for attack bonuses.
        for (int i = 0; i < attackBonusList.Count; i++){
            attackBonusList[i] = new Tuple<int, float>(attackBonusList[i].Item1, attackBonusList[i].Item2 - Time.deltaTime);
            if(attackBonusList[i].Item2 <= 0){
                WearOfIncreasedAttackPotion(attackBonusList[i].Item1);
                attackBonusList.RemoveAt(i);
                i--;
            }
        }
    }

    bool CollectPotion(IPotion potion){
        var type = potion.GetPotionType();
        switch (type){
            case PotionType.Healing:
                // Each cast relies on GetPotionType matching the potion's class; a mismatch throws
                // InvalidCastException.
                return CollectHealPotion((HealPotion)potion);
            case PotionType.HealthIncrease:
                return CollectIncreaseHealthPotion((IncreaseHealthPotion)potion);
            case PotionType.AttackBonus:
                return CollectBonusAttackPotion((AttackBonusPotion)potion);
            default:
                return false;
        }
    }
    
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Treassure")){
            Debug.Log("Treassure collected");
            var treassure = collision.gameObject.GetComponent<Treassure>();
            if (treassure){
                RecieveGold(treassure.GoldValue);
                AudioManager.instance.Play(AudioManager.SoundType.Gold);
            }
            // Destroyed even without a Treassure component, so a tagged object never lingers.
            Destroy(collision.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {

        
        if (collision.gameObject.CompareTag("Potion")){
            Debug.Log("Potion found");
            var potion = collision.gameObject.GetComponent<IPotion>();
            var result = CollectPotion(potion);
            // Only collected potions are destroyed; a refused one stays to be picked up later.
            if (result){
                Debug.Log("Potion collected");
                Destroy(collision.gameObject);
            }
        }
    }

    void RecieveGold(int goldRecieved){
        Debug.Log("Gold recieved: " + goldRecieved);
        gold += goldRecieved;
        goldText.text = "Gold: " + gold;
    }
    public void GoldRecieve(int recieved){
        RecieveGold(recieved);
    }
    public int GetGold(){
        return gold;
    }
    public bool SpendGold(int goldSpent){
        // Refuses and changes nothing when gold is short. Spending exactly all the gold is
        // allowed.
        if (goldSpent > gold){
            return false;
        }
        Debug.Log("Gold spent: " + goldSpent);
        gold -= goldSpent;
        goldText.text = "Gold: " + gold;
        return true;
    }

    void RecieveHealing(int healingRecieved)
    {
        Debug.Log("HP Recieved: " + healingRecieved);
        // Heals only the missing amount: at 80/100 a 30-point heal gives 20.
        var healEmpty = MAX_HP - remainingHP;
        if (healEmpty < healingRecieved){
            healingRecieved = healEmpty;
        }
        remainingHP += healingRecieved;
        healthBar.SetHealth(remainingHP);
        health.text = remainingHP + " / " + MAX_HP;
    }
    public void RecieveDamage(){
        TakeDamage(40);
    }

    int CountDefModifier(){
        return (PlayerStats.Defence - 1) * 5;
    }
    public bool TakeDamage(int damage) {
        if (remainingHP > 0) {
            // Defence 1 blocks nothing, and each further point blocks 5, floored at zero. For
            // example, 20 damage at Defence 4 becomes 5.
            damage = damage - CountDefModifier();
            if (damage < 0){
                damage = 0;
            }
            var newHealth = remainingHP - damage;
            remainingHP = newHealth <= 0 ? 0 : newHealth;
            healthBar.SetHealth(remainingHP);
            health.text = remainingHP + " / " + MAX_HP;
            animator.SetTrigger("isHit");
            animator.SetInteger("health", remainingHP);
            // Returns true when this hit kills the player. An already dead player also gets true
            // below, with nothing changed.
            return remainingHP <= 0;
        }
        return true;
    }

    void CheckForTreassure(){
        Collider2D[] treassureFound = Physics2D.OverlapCircleAll(transform.position, checkTreassureRadius, whatIsTreassure);
        if (treassureFound.Length == 0){
            return;
        }
        Debug.Log("Treassure found!");
        foreach (Collider2D col in treassureFound){
            var treassure = col.GetComponent<Treassure>();
            // Treasure already moving keeps its target; only resting pieces are given the player's
            // transform.
            if (!treassure.IsMoving){
                treassure.SetPlayerPos(transform);
            }
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        DecreaseTimeOnBonusPotions();
        CheckForTreassure();
        animator.SetInteger("health", remainingHP);
        // Runs once, in the frame the player dies, so PlayerDead plays once.
        if (remainingHP <= 0 && !youDiedUI.activeSelf)
        {
            youDiedUI.SetActive(true);
            GetComponent<PlayerMovement>().enabled = false;
            AudioManager.instance.Play(AudioManager.SoundType.PlayerDead);
            
        }
    }
}
