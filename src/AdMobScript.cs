/*
 * Opens external pages from menu buttons and shares a screenshot of the game through the Android
 * share sheet. ShareBtnPress shows the share canvas and starts ShareScreenshot. That coroutine
 * captures the screen and waits for the file. Outside the editor it builds and launches a send
 * intent. It then waits for the application to regain focus before hiding the canvas. The
 * isProcessing flag is set for the coroutine's whole run and blocks a second share, and
 * OnApplicationFocus keeps isFocus current for the final wait.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class AdMobScript : MonoBehaviour {
    public GameObject CanvasShareObj;

    private bool isProcessing;
    private bool isFocus;

    /// <summary>
    /// Only this button also plays the click sound, which needs SoundManagerScript's Start to have
    /// filled the static source first.
    /// </summary>
    public void btnOne() {
        Application.OpenURL("https://youtu.be/6Xr08NP6O6w");
        SoundManagerScript.buttonAudioSource.Play();
    }

    public void btnTwo() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.telraren.easterfrog");
    }

    public void btnThree() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.telraren.maths");
    }

    public void btnFour() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.telraren.game.rocketjumb");
    }

    public void btnFive() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.telraren.snake.ladder");
    }

    public void ShareBtnPress() {
        if (!isProcessing) {
            CanvasShareObj.SetActive(true);

            StartCoroutine(ShareScreenshot());
        }
    }

    private IEnumerator ShareScreenshot() {
        isProcessing = true;

        // Waiting for the end of the frame captures the fully rendered image; the factor 2 in the
        // next call doubles the capture resolution.
        yield return new WaitForEndOfFrame();

        ScreenCapture.CaptureScreenshot("screenshot.png", 2);
        string destination = Path.Combine(Application.persistentDataPath, "screenshot.png");

        // The capture is written to disk after the call returns, so a short pause gives the file
        // time to exist before the intent points at it. Real time keeps this wait working even
        // when timeScale is 0.
        yield return new WaitForSecondsRealtime(0.3f);

        if (!Application.isEditor) {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            // The file URI names the same persistentDataPath location that the capture writes to.
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"),
                "👫EGG TOSS ..🚀💥https://play.google.com/store/apps/details?id=com.telraren.egg.toss   Download  ചെയ്യൂ  🌟Share  ചെയ്യൂ😀");
            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            // The chooser lets the user pick a target app, and startActivity on Unity's current
            // activity opens it over the game.
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your new score");
            currentActivity.Call("startActivity", chooser);

            // Without this pause isFocus could still be true from before the chooser opened, and
            // the next wait would end at once.
            yield return new WaitForSecondsRealtime(1f);
        }

        yield return new WaitUntil(() => isFocus);

        CanvasShareObj.SetActive(false);

        isProcessing = false;
    }

    void OnApplicationFocus(bool focus) {
        isFocus = focus;
    }
}
