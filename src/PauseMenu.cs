/*
 * Escape toggles pause. Pausing shows the menu, blocks player attacks through
 * PlayerAttack.CanAttack and freezes scaled time, and resuming undoes all three. The other buttons
 * restart, open the main menu or quit, and each clears the paused flag. Restart also flags
 * GameController to reset its statics.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class PauseMenu : MonoBehaviour
{
    public static bool GamePaused = false;
    public GameObject pauseMenuUI;
    public void Resume (){
        GamePaused = false;
        pauseMenuUI.SetActive(false);
        PlayerAttack.CanAttack = true;
        Time.timeScale = 1;
        AudioManager.instance.Play(AudioManager.SoundType.Click);
    }
    public void Pause(){
        GamePaused = true;
        pauseMenuUI.SetActive(true);
        PlayerAttack.CanAttack = false;
        Time.timeScale = 0;
    }

    public void RestartGame(){
        GameController.shouldReset = true;
        GamePaused = false;
        // Time.timeScale persists across scene loads, so it is restored before loading.
        Time.timeScale = 1f;
        SceneManager.LoadScene(1);
        AudioManager.instance.Play(AudioManager.SoundType.Click);
    }
    public void LoadMenu(){
        Debug.Log("Load main menu");
        GamePaused = false;
        SceneManager.LoadScene("MainMenu");
        AudioManager.instance.Play(AudioManager.SoundType.Click);
    }
    public void QuitGame(){
        Debug.Log("Quit game");
        Application.Quit();
        AudioManager.instance.Play(AudioManager.SoundType.Click);
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GamePaused){
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }
}
