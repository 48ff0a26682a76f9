/*
 * Drives the player each frame from keyboard input: horizontal moves shift the transform directly,
 * while jumps and dodges set the Rigidbody2D velocity. Update runs the dodge timer and the ground
 * check first, so input handled in the same frame sees fresh state, and it skips all input while
 * the static IsAttacking flag is set. The class also feeds animator booleans and plays the running
 * sound. It turns the shared PlayerAttack.CanAttack flag off on jumps and dodges and back on when
 * landing.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float speed = 5;
    public Transform checkGroundPos;
    public LayerMask whatIsGround;

    public Animator playerAnimator;
    public float dodgeSpeed = 25;
    public float jumpSpeed = 25;
    public float checkRadius = 0.5f;
    public float dodgeDuration = 1;
    /// <summary>
    /// Static, so one value is shared across all instances; while true, Update skips movement, jump
    /// and dodge input.
    /// </summary>
    public static bool IsAttacking { get; set; }

    private bool facingRight = true;
    private bool isRunning;
    private bool isJumping;
    private bool isFalling;
    private bool isDodging;
    private bool isOnGround;
    /// <summary>
    /// jumpsLeft starts at this value and each jump uses one, so two presses give a jump from the
    /// ground and one more in the air.
    /// </summary>
    private const int MAX_JUMPS = 2;
    private int jumpsLeft = MAX_JUMPS;
    private float dodgeDurRemaining;


    private void CheckMovement()
    {
        // A dodge locks out walking and jumping until its timer ends; CheckDodge still runs, so a
        // new dodge can restart the timer while grounded.
        if (!isDodging)
        {
            CheckMove();
            CheckJump();
        }
        CheckDodge();
    }

    private void DodgeUpdate()
    {
        // The flag is cleared on the frame after the timer reaches zero, so with dodgeDuration 1
        // the dodge lasts about one second plus a frame.
        if (dodgeDurRemaining <= 0)
        {
            isDodging = false;
        }
        if (isDodging)
        {
            dodgeDurRemaining -= Time.deltaTime;
        }
    }
    void Update()
    {
        DodgeUpdate();
        CheckGround();
        if (!IsAttacking)
        {
            CheckMovement();
        }
        // isRunning is only true when grounded, so the running sound is not requested in the air.
        if (isRunning)
        {
            AudioManager.instance.Play(AudioManager.SoundType.PlayerMove);
        }
        // Any downward velocity, from a jump's peak or from walking off a ledge, switches the
        // animator to falling.
        if (GetComponent<Rigidbody2D>().velocity.y < 0)
        {
            isJumping = false;
            isFalling = true;
            playerAnimator.SetBool("isJumping", false);
            playerAnimator.SetBool("isFalling", true);
        }
    }

    private void Flip() 
    {
        facingRight = !facingRight;
        // Turns the whole transform 180 degrees about Y instead of flipping its scale, so child
        // objects turn with it.
        transform.Rotate(Vector3.up * 180);
    }

    private void CheckMove()
    {
        if (Input.GetAxisRaw("Horizontal") > 0)
        {

            if (!facingRight)
            {
                Flip();
            }

            // Moves the transform directly at speed units per second, leaving the Rigidbody2D's
            // horizontal velocity as it is.
            transform.position += new Vector3(Time.deltaTime * speed, 0, 0);

            playerAnimator.SetBool("isRunning", true);
            // The animator shows running whenever there is input, but isRunning, which drives the
            // sound, is set only when grounded.
            isRunning = isOnGround;
        }

        else if (Input.GetAxisRaw("Horizontal") < 0)
        {

            if (facingRight)
            {
                Flip();
            }

            transform.position -= new Vector3(Time.deltaTime * speed, 0, 0);

            playerAnimator.SetBool("isRunning", true);
            isRunning = isOnGround;
        }
        else
        {
            isRunning = false;
            playerAnimator.SetBool("isRunning", false);
        }
    }

    private void CheckJump()
    {
        if (Input.GetKeyDown(KeyCode.Space) && jumpsLeft > 0)
        {
            // Replaces the vertical velocity outright and keeps the horizontal one, so a mid-air
            // jump gets the full jumpSpeed even while falling.
            GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, jumpSpeed);

            jumpsLeft--;
            isJumping = true;
            isRunning = false;
            playerAnimator.SetBool("isJumping", true);
            playerAnimator.SetBool("isFalling", false);
            PlayerAttack.CanAttack = false;
        }
    }

    private void CheckDodge()
    {
        if (isOnGround && Input.GetKeyDown(KeyCode.LeftShift))
        {
            // Dodges in the facing direction by setting horizontal velocity and keeping vertical
            // velocity; it is only possible while grounded.
            GetComponent<Rigidbody2D>().velocity = new Vector2(facingRight ? dodgeSpeed : -dodgeSpeed, GetComponent<Rigidbody2D>().velocity.y);
            dodgeDurRemaining = dodgeDuration;
            isDodging = true;
            PlayerAttack.CanAttack = false;
        }
    }

    private void CheckGround()
    {
        // Being on the ground refills both jumps every frame, so the double jump only counts while
        // airborne; a body still rising from a jump has not landed yet.
        isOnGround = Physics2D.OverlapCircle(checkGroundPos.position, checkRadius, whatIsGround);
        if (isOnGround && GetComponent<Rigidbody2D>().velocity.y <= 0)
        {
            jumpsLeft = MAX_JUMPS;
            isJumping = false;
            isFalling = false;
            PlayerAttack.CanAttack = true;
            playerAnimator.SetBool("isJumping", false);
            playerAnimator.SetBool("isFalling", false);
        }
    }

    /// <summary>
    /// Shows the ground-check circle in the Scene view; it needs checkGroundPos assigned.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(checkGroundPos.position, checkRadius);
    }
}
