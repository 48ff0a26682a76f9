/*
 * Starts a player attack on the left mouse button when no cooldown runs, by firing the animator
 * trigger. Attack flags PlayerMovement, adds the value weapon.Attack returns to the score and
 * plays a sound chosen by animation state. StoppedAttacking clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerAttack : MonoBehaviour
{
    public LayerMask whatIsHitable;
    public Weapon weapon; 
    public Text scoreText;
    public Animator playerAnimator;
    private float attackDelayRemaining;
    private int curScore = 0;
    public static bool CanAttack { get; set; } = true;

    void SetAttackAnimator()
    {
        playerAnimator.SetBool("isRunning", false);
        playerAnimator.SetTrigger("attacks");
    }

    public void Attack()
    {
        Debug.Log("Player attacks!");
        PlayerMovement.IsAttacking = true;

        curScore += weapon.Attack(whatIsHitable);
        scoreText.text = "Score: " + curScore;

        AnimatorStateInfo animatorState = playerAnimator.GetCurrentAnimatorStateInfo(0);
        var sound = animatorState.IsName("Attack") ? AudioManager.SoundType.PlayerAttack1 : AudioManager.SoundType.PlayerAttack2;
        AudioManager.instance.Play(sound);
    }
    
    public void StoppedAttacking()
    {
        PlayerMovement.IsAttacking = false;
    }

    void Update()
    {
        if (attackDelayRemaining <= 0 && CanAttack)
        {
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                // The weapon's attackDelay becomes the cooldown. Clicks are ignored until the else
                // branch has drained it to zero.
                attackDelayRemaining = weapon.attackDelay;
                SetAttackAnimator();
            }
        }
        else{
            attackDelayRemaining -= Time.deltaTime;
        }
    }
}
