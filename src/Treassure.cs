/*
 * A gold pickup worth GoldValue that, once SetPlayerPos gives it a target, glides toward that
 * transform at speed units per second.
 */
using UnityEngine;

public class Treassure : MonoBehaviour
{
    public float speed = 0.5f;
    private Transform playerPos;
    public bool IsMoving { get; private set; }
    public int GoldValue = 10;
    public int probabilityOfDrop = 60; // percentage

    public void SetPlayerPos(Transform playerPosition)
    {
        playerPos = playerPosition;
        IsMoving = true;
    }

    void Update()
    {
        if (IsMoving)
        {
            // MoveTowards stops exactly at the target rather than overshooting it.
            transform.position = Vector3.MoveTowards(transform.position, playerPos.position, speed * Time.deltaTime);
        }
    }

}
