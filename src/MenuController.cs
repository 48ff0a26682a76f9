/*
 * Menu button handlers: one starts a run in build scene 1, the other exits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    private const int PLAYER_SCENE = 1;

    public void StartGame()
    {
        // LoadScene completes on a later frame, so the two lines below still run first, restoring
        // normal time speed and flagging GameController to reset.
        SceneManager.LoadScene(PLAYER_SCENE);
        Time.timeScale = 1f;
        GameController.shouldReset = true;
    }

    public void Quit()
    {
        Debug.Log("Quit the game");
        Application.Quit();
    }
}
