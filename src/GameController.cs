/*
 * Runs the wave loop with static counters that persist across scene loads. Each Update does one of
 * three things: counts down the pause between waves, ends the wave once no enemies remain, or
 * spawns enemies in batches. EndWave raises enemy bonuses every 10th wave. Every 5th wave it opens
 * the buy menu and clears IsWaveRunning instead of starting a countdown, so the next countdown
 * waits for StartCountdown. A finished countdown calls StartNewWave.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public GameObject playerStatsUI;
    public bool IsWaveRunning { get; set; } = true;
    /// <summary>
    /// Static, so wave progress survives LoadNewLevel. Only RestartGame puts these back.
    /// </summary>
    static int waveNum = 1;
    static int enemiesRemaining = 2;
    static int enemiesWaiting = 0;
    static float timeTillNextWave = 0;
    static float timeTillNextSpawn = 0;
    const int scenesMax = 2;
    public Animator waveAnimator;
    public Text wave;
    public Text waveCountdown;
    public SpawnEnemyController spawnEnemyController;

    const float ENEMIES_WAIT_TIME = 1f;
    const float spawnTimeOut = 2f;
    const float waveTimeout = 5f;
    public static bool shouldReset = true;
    public static GameController instance;

    public void LoadNewLevel(){
        int curIdx = SceneManager.GetActiveScene().buildIndex;
        // Build indices 1..scenesMax cycle: after the last one the next level is scene 1 again,
        // and index 0 is never loaded from here.
        if (curIdx == scenesMax){
            SceneManager.LoadScene(1);
        } else {
            SceneManager.LoadScene(curIdx + 1);
        }
    }
    public void StartNewWave()
    {
        waveNum += 1;
        // Wave n holds 3n enemies; wave 4 holds 12. One enemy spawns at once, and WaveController
        // spawns the rest.
        enemiesRemaining = waveNum * 3;
        wave.text = "Wave " + waveNum;
        waveAnimator.SetTrigger("newWave");
        waveCountdown.text = "Enemies remaining " + enemiesRemaining;
        spawnEnemyController.SpawnEnemy(1);
        AudioManager.instance.Stop(AudioManager.SoundType.TimeLow);
        AudioManager.instance.Play(AudioManager.SoundType.WaveStart);
    }

    public void EnemyDead(){
        enemiesRemaining -= 1;
        waveCountdown.text = "Enemies remaining " + enemiesRemaining;
    }
    public void StartCountdown(){
        timeTillNextWave = waveTimeout;
        IsWaveRunning = true;
        OpenCloseBuyMenu();
    }
    void EndWave()
    {
        AudioManager.instance.Play(AudioManager.SoundType.WaveEnd);
        // On wave 10 both checks hold, so enemy bonuses rise and the buy menu opens at the same
        // wave end.
        if (waveNum % 10 == 0){
            Enemy.IncreaseBonuses();
        }
        if (waveNum % 5 == 0){
            OpenCloseBuyMenu();
            IsWaveRunning = false;
            PlayerController.instance.ResetBonuses();
            return;
        } 
        timeTillNextWave = waveTimeout;
    }

    public void RecieveGoldH(){
        GameObject.FindGameObjectWithTag("Player")
        .GetComponent<PlayerController>()
        .GoldRecieve(100);
    }
    public void RecieveGoldTH(){
        GameObject.FindGameObjectWithTag("Player")
        .GetComponent<PlayerController>()
        .GoldRecieve(200);
    }

    public void RestartGame(){
        wave.text = "Wave 1";
        waveNum = 1;
        enemiesRemaining = 2;
        enemiesWaiting = 0;
        timeTillNextWave = 0;
        waveCountdown.text = "Enemies remaining " + enemiesRemaining;
        PlayerStats.ResetStats();
        Enemy.ResetBonuses();
        
    }
    private void OpenCloseBuyMenu(){
        
        var playerAttack = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerAttack>();
        // Attacking is switched off while the stats menu shows and back on when it hides. The P
        // key and the wave logic flip the same state.
        playerAttack.enabled = !playerAttack.isActiveAndEnabled;
        playerStatsUI.SetActive(!playerStatsUI.activeSelf);
    }

    void MoveWaitTime(){
        timeTillNextWave -= Time.deltaTime;
        waveCountdown.text = "Next wave in " + (int)Math.Ceiling(timeTillNextWave);
        // TimeLow is requested every frame from 3 seconds left, and AudioManager throttles it to
        // once a second.
        if (timeTillNextWave <= 3){
            AudioManager.instance.Play(AudioManager.SoundType.TimeLow);
        }
        if (timeTillNextWave <= 0){
            StartNewWave();
        }
    }
    bool ShouldSpwanEnemy(){
        // Spawning goes on while queued enemies wait, or when no enemy is on the field.
        return (enemiesWaiting != 0) || (GameObject.FindGameObjectsWithTag("Enemy").Length == 0);
    }

    int CountBaseValue(){
        int valueToSpawn;
        if (enemiesWaiting > 0){
            valueToSpawn = enemiesWaiting > 1 ? 2: 1;
            enemiesWaiting -= valueToSpawn;
        } else {
            // Without a queue the batch grows as the wave is cleared. Wave 4 with 4 left gives
            // (12-4)/4+1 = 3, capped at the number remaining.
            valueToSpawn = (waveNum * 3 - enemiesRemaining)/4 + 1;
        }
        if (valueToSpawn > enemiesRemaining){
            valueToSpawn = enemiesRemaining;
        }
        return valueToSpawn;
    }
    int CountEnemiesToSpawn(){
        int valueToSpawn = CountBaseValue();
        // Caps each spawn at 2, queues the surplus and shortens the next delay to
        // ENEMIES_WAIT_TIME. For example, 3 becomes 2 now and 1 a second later.
        if (valueToSpawn > 2){
            enemiesWaiting += valueToSpawn - 2;
            valueToSpawn = 2;
            timeTillNextSpawn = ENEMIES_WAIT_TIME;
        }
        return valueToSpawn;
    }

    void WaveController(){
        waveCountdown.text = "Enemies remaining " + enemiesRemaining;
        if (ShouldSpwanEnemy()){

            if (timeTillNextSpawn <= 0){
                int spawnCount = CountEnemiesToSpawn();
                spawnEnemyController.SpawnEnemy(spawnCount);
                // Keeps the one-second delay set for a queued batch; otherwise waits spawnTimeOut.
                if (timeTillNextSpawn <= 0){
                    timeTillNextSpawn = spawnTimeOut;
                }
            } else {
                timeTillNextSpawn -= Time.deltaTime;
            }
        }
        
    }

    void Awake(){
        // shouldReset starts true and the pause menu sets it again. Counters therefore reset on
        // the first load and on restart, but not on level changes.
        if (shouldReset){
            RestartGame();
            shouldReset = false;
        }
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            OpenCloseBuyMenu();
        }
        // While the countdown runs, no wave ends and nothing spawns.
        if (timeTillNextWave > 0){
            MoveWaitTime();
            return;
        }
        if (enemiesRemaining == 0 && IsWaveRunning){
            EndWave();
            return;
        }

        WaveController();
    }
}
