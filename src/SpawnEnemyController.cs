/*
 * Spawns a given number of enemyPrefab copies at randomly chosen spawn points, with identity
 * rotation.
 */
using UnityEngine;

public class SpawnEnemyController : MonoBehaviour
{
    public GameObject enemyPrefab;
    public Transform[] spawnPoints;

    public void SpawnEnemy(int enemiesToSpwan, int[] levels)
    {
        for (int i = 0; i < enemiesToSpwan; i++)
        {
            // Integer Random.Range excludes its upper bound, so the index is 0 or 1 and
            // spawnPoints needs at least two entries.
            Instantiate(enemyPrefab, spawnPoints[Random.Range(0, 2)].position, Quaternion.identity);

        }
    }
    public void SpawnEnemy(int enemiesToSpwan)
    {
        for (int i = 0; i < enemiesToSpwan; i++)
        {
            Instantiate(enemyPrefab, spawnPoints[Random.Range(0, 2)].position, Quaternion.identity);

        }
    }
    void Update()
    {
        
    }
}
