/*
 * Walks the enemy along x toward the object tagged Player and fires its attack trigger within 1.3
 * units. Update has three phases. Hit recovery follows HitRecovery, a waitTime pause follows
 * reaching the player, and the chase runs otherwise.
 */
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    public float speed = 3.5f;
    public float waitTime = 1;
    public Animator animator;
    private float waitRemaining;
    private float recoveryRemaining;
    private const float RECOVERY_TIME = 0.4f;

    private bool facingLeft = true;
    private bool isMoving = true;

    private Transform targetPos;
    public GameObject healthBar;

    void Start()
    {

        targetPos = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void TurnAround(){
        transform.Rotate(Vector3.up*180);
        facingLeft = !facingLeft;
        // Mirrors the health bar's x and z scale so it still reads correctly after the body turns
        // 180 degrees.
        healthBar.transform.localScale = new Vector3(-healthBar.transform.localScale.x, healthBar.transform.localScale.y, -healthBar.transform.localScale.z);
    }

    void CheckFacing(int modifier)
    {
        if (modifier > 0)
        {
            if (facingLeft)
            {
                TurnAround();
            }

        }
        else
        {
            if (!facingLeft)
            {
                TurnAround();
            }
        }
    }

    public void HitRecovery(){
        recoveryRemaining = RECOVERY_TIME;
        isMoving = false;
    }
    bool CheckPosReached(){
        // On reaching range it stops and starts the wait timer, and CheckAndMove then fires the
        // attack. The range is checked again only after the wait ends, so with waitTime 1 the
        // enemy attacks about once per second while the player stays close.
        if (Vector3.Distance(transform.position, targetPos.position) <= 1.3){
            Debug.Log("Enemy reached the target");
            isMoving = false;
            waitRemaining = waitTime;
            animator.SetBool("isWalking", false);
            return true;
        } 
        return false;
    }

    void HandleMovement()
    {
        Debug.Log("Enemy is moving");
        // Direction is +1 when the player is to the right and -1 otherwise, scaled by speed and
        // frame time.
        int modifier = targetPos.position.x > transform.position.x ? 1 : -1;
        CheckFacing(modifier);
        transform.position += new Vector3(modifier * speed * Time.deltaTime, 0 , 0);
        animator.SetBool("isWalking", true);
        
    }

    void CheckAndMove(){
        if (waitRemaining <= 0)
        {
            if (CheckPosReached()){
                animator.SetTrigger("attacks");
                return;
            }
            if (isMoving){
                HandleMovement();
            }
        }
        else
        {
            waitRemaining -= Time.deltaTime;
            if (waitRemaining <= 0){
                isMoving = true;                
            }
        }
    }
    void Update()
    {
        if (recoveryRemaining <= 0){
            CheckAndMove();
        }
        else
        {
            recoveryRemaining -= Time.deltaTime;
            // HitRecovery cleared isMoving and nothing sets it during recovery, so this switches
            // the walk animation off. Movement is then re-enabled for the next frame.
            if (recoveryRemaining <= 0){
                animator.SetBool("isWalking", isMoving);
                isMoving = true;                
            }
        }
    }
}
