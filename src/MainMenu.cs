/*
 * Handles the UI button callbacks. It shows and hides the activate and cancel pair for a painting,
 * passes activation to Player, starts the game by releasing the start camera lock, and quits.
 */
using UnityEngine; 

public class MainMenu : MonoBehaviour {
    public GameObject player;
    public GameObject startButton;
    public GameObject quitButton; 
    public GameObject activateButton;
    public GameObject cancelButton;
    public bool MenuActive;

    public void activateMenu() {
        MenuActive = true;
        activateButton.SetActive(true);
        cancelButton.SetActive(true);
    }
    public void Activate() {

        player.GetComponent<Player>().activatePainting();
        Cancel();

    }

    public void Cancel() {
        MenuActive = false;
        activateButton.SetActive(false);
        cancelButton.SetActive(false);
        // Clearing Dialogue lets Player.Update dequeue the next line, and MenuActive false lets
        // dialogue be advanced again.
        player.GetComponent<Player>().Dialogue = "";
    }

    public void StartGame() {
        player.GetComponent<Player>().cameraLocktoStart = false;
        Destroy(startButton);
        Destroy(quitButton);
    }
    public void QuitGame() {
        print("Quits");
        Application.Quit();
    }

}
