/*
 * Drives the main menu. Start sets the global gravity and time scale the game scene runs under,
 * resets the egg choice to "none" and hides character selection. The buttons switch between the
 * menu, character selection and login panels. Each egg button stores a fixed name in the static
 * eggSelected, which EggScript matches to pick a sprite, and then reveals the play button.
 * Previous_UI and Next_UI step the collection scrollbar through six positions with wraparound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuScript : MonoBehaviour {
    public Scrollbar eggCollectionScrollbar;
    /// <summary>
    /// Step index for the scrollbar, kept in step with the value 0 that Start assigns.
    /// </summary>
    float scrollValue;
    public GameObject mainMenuScreen;
    public GameObject characterSelectionScreen;
    //Login panel screen
    public GameObject loginPanelScreen;
    public static string eggSelected;
    public GameObject playButton;

    void Start() {
        // Physics.gravity is a global setting and stays after a scene load, so the Egg scene's
        // jumps fall under this pull of -800.
        Physics.gravity = new Vector3(0, -800, 0);
        eggCollectionScrollbar.value = 0;
        // Six steps make the scrollbar snap to 0, 0.2, 0.4, 0.6, 0.8 and 1, the same values
        // Previous_UI and Next_UI compute.
        eggCollectionScrollbar.numberOfSteps = 6;
        Time.timeScale = 1;
        // With "none" the game scene keeps its default egg sprite unless an egg button is pressed
        // first.
        eggSelected = "none";
        characterSelectionScreen.SetActive(false);
    }

    void Update() { }

    public void Start_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        characterSelectionScreen.SetActive(true);
        mainMenuScreen.SetActive(false);
    }

    public void Back_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        mainMenuScreen.SetActive(true);
        characterSelectionScreen.SetActive(false);
    }
    public void BackLogin_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        mainMenuScreen.SetActive(true);
        loginPanelScreen.SetActive(false);
    }
    public void Play_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        // eggSelected is not checked here; whatever it holds is read by EggScript's Start in the
        // new scene.
        SceneManager.LoadScene("Egg");
    }

    public void Quit_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        Application.Quit();
    }

    public void GreenEgg_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        eggSelected = "Green Egg";
        playButton.SetActive(true);
    }

    public void YellowEgg_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        eggSelected = "Yellow Egg";
        playButton.SetActive(true);
    }

    public void OrangeEgg_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        eggSelected = "Orange Egg";
        playButton.SetActive(true);
    }

    public void PurpleEgg_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        eggSelected = "Purple Egg";
        playButton.SetActive(true);
    }

    public void GreenishYellowEgg_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        eggSelected = "Greenish Yellow Egg";
        playButton.SetActive(true);
    }

    public void BrownEgg_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        eggSelected = "Brown Egg";
        playButton.SetActive(true);
    }

    public void Previous_UI() {
        // scrollValue runs 0 to 5, one for each of the six steps, and value is scrollValue / 5,
        // e.g. 2 gives 0.4. From 0 it wraps: 6, then 5 after the decrement, giving 1.0.
        if (scrollValue == 0) {
            scrollValue = 6.0f;
        }

        scrollValue--;
        eggCollectionScrollbar.value = scrollValue / (eggCollectionScrollbar.numberOfSteps - 1);
    }

    public void Next_UI() {
        // From 5 it wraps: -1, then 0 after the increment, giving 0.
        if (scrollValue == 5) {
            scrollValue = -1;
        }

        scrollValue++;
        eggCollectionScrollbar.value = scrollValue / (eggCollectionScrollbar.numberOfSteps - 1);
    }
}
