/*
 * Melee hit check: Attack finds colliders on the given layers within radius of checkAttackPos,
 * damages each one not tagged Player through IDamagable, and returns the summed scores.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public int Damage { get; set; } = 15;
    public Transform checkAttackPos;
    public float radius = 0.45f;
    public float attackDelay = 0.2f;
    public float AttackDelay { get; set; }

    public int Attack(LayerMask whatIsHitable, int str, int dex)
    {
        int totalScore = 0;
        Collider2D[] hitCollider = Physics2D.OverlapCircleAll(checkAttackPos.position, radius, whatIsHitable);
        foreach (var hit in hitCollider)
        {
            if (!hit.CompareTag("Player"))
            {
                Debug.Log("Hit " + hit.tag);
                // Each such collider must carry a component implementing IDamagable, as TakeDamage
                // is called on whatever GetComponent returns.
                totalScore += hit.GetComponent<IDamagable>().TakeDamage(this);
            }
        }
        return totalScore;
    }

    public int Attack(LayerMask whatIsHitable)
    {
        return Attack(whatIsHitable, 0, 0);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
    }
}
