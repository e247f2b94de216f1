/*
 * Runs the egg-jumping round. Start resets the shared statics, which outlive scene reloads,
 * applies the egg sprite chosen in the menu and places a first nest from the object pool. Each
 * jump, from the space key in Update or from TapToJump_UI, sets an upward velocity and spin. When
 * every generated nest has been covered, the jump also spawns the next pooled nest at a random
 * horizontal offset. Update detects a drop below lastPlatform, saves the high score and turns
 * isGameOver into a paused game-over screen once. LateUpdate makes the camera follow the egg until
 * it falls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EggScript : MonoBehaviour {
    MainMenuScript MainMenuScriptInstance;
    public Text eggLeftText;
    public GameObject gameOverScreen;
    public GameObject confirmScreen;

    public static int totalLifes;

    public static int score;

    public Text scoreText;
    public Text scoreText_GameOver;

    int highScore = 0;
    public Text highScoreText;
    public Text highScoreText_GameOver;

    //Login panel screen
    public GameObject loginPanelScreen;
    public GameObject name;
    public GameObject submit;
    public Button btnSubmit;
    public static string LogName;
    public Text GameOver_PlayerNameText;


    public GameObject canvas;

    public Rigidbody eggRB;
    public BoxCollider eggCollider;

    public Transform nestGenPoint;

    public GameObject nestPrefab;

    GameObject tempNestPrefab;

    GameObject gameCamera;

    float genInterval;
    float xBound;
    float yBound;

    Vector3 screenPos;

    bool isGameFinished;
    public static bool isGameOver;
    public static bool isEggFalling;

    public static Vector3 eggLastPos;

    public static GameObject lastPlatform;
    public static bool isGameStarted;

    /// <summary>
    /// Counts nests spawned by jumps; comparing it with totalBowlsCovered means a new nest appears
    /// only after the egg has covered the newest one.
    /// </summary>
    int totalBowlGenerated;
    public static int totalBowlsCovered;

    public static GameObject eggFallDetection;

    GameObject lastBowlGenerated;

    public static bool isJumping;
    public static bool isPlatformCollision;

    public Sprite green;
    public Sprite yellow;
    public Sprite orange;
    public Sprite purple;
    public Sprite greenishYellow;
    public Sprite brown;

    public Image egg;

    public void MainMenu_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        SceneManager.LoadScene("Main Menu");
    }

    public void PlayAgain_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        loginPanelScreen.SetActive(false);
        SceneManager.LoadScene("Egg");
    }

    public void Home_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        // A timeScale of 0 freezes physics and scaled time while the confirm screen shows. No_UI
        // restores 1, and after Yes_UI the menu's Start sets it back.
        Time.timeScale = 0;
        confirmScreen.SetActive(true);
    }

    public void Yes_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        SceneManager.LoadScene("Main Menu");
    }

    public void No_UI() {
        SoundManagerScript.buttonAudioSource.Play();
        confirmScreen.SetActive(false);
        Time.timeScale = 1;
    }

    public GameObject startingPoint;

    System.Collections.IEnumerator CreatePlatforms() {
        // The first nest goes 240 units below nestGenPoint with no x offset and is not counted in
        // totalBowlGenerated, unlike the nests spawned by jumps.
        yield return new WaitForSeconds(0.2f);
        GameObject pooledObject = NewObjectPoolingScript.current.GetPooledObject();
        pooledObject.transform.position = nestGenPoint.position + new Vector3(0f, -240f, 0f);
        pooledObject.SetActive(true);
    }

    void Start() {
        // The field's initial 0 serves as the default when nothing has been saved yet.
        highScore = PlayerPrefs.GetInt("highScore", highScore);
        highScoreText.text = highScore.ToString();
        isPlatformCollision = false;
        isGameStarted = false;

        // A previous round may have ended with timeScale 0 on the game-over screen, so normal time
        // is restored here.
        Time.timeScale = 1;
        totalLifes = 3;

        isGameOver = false;
        isJumping = false;
        gameOverScreen.SetActive(false);
        confirmScreen.SetActive(false);

        eggFallDetection = GameObject.Find("EggFallDetection");
        totalBowlsCovered = 0;

        eggLastPos = eggRB.transform.position;
        isEggFalling = false;
        isGameFinished = false;

        score = 0;

        canvas.GetComponent<Canvas>().sortingLayerName = "UI";

        gameCamera = GameObject.Find("Camera");

        // Cases match the exact strings MainMenuScript assigns; "none" or any other value leaves
        // the Image with the sprite set in the scene.
        switch (MainMenuScript.eggSelected) {
            case "Green Egg":
                egg.sprite = green;
                break;

            case "Yellow Egg":
                egg.sprite = yellow;
                break;

            case "Orange Egg":
                egg.sprite = orange;
                break;

            case "Purple Egg":
                egg.sprite = purple;
                break;

            case "Greenish Yellow Egg":
                egg.sprite = greenishYellow;
                break;

            case "Brown Egg":
                egg.sprite = brown;
                break;
        }

        StartCoroutine("CreatePlatforms");
    }

    void Update() {
        // Runs every frame. Removing validateLogin before adding it keeps it registered once
        // instead of stacking a copy per frame.
        LogName = name.GetComponent<InputField>().text;
        btnSubmit = submit.GetComponent<Button>();
        btnSubmit.onClick.RemoveListener(validateLogin);
        btnSubmit.onClick.AddListener(validateLogin);


        // While the egg is falling, the rest of Update is skipped, including the game-over check,
        // the text refresh and jump input.
        if (isEggFalling) return;

        if (isGameFinished) {
            Debug.Log("Game Over");
            return;
        }


        if (lastPlatform) {
            // Dropping below the last platform's height marks a fall. Turning the collider into a
            // trigger stops it colliding, so the egg passes through nests instead of landing.
            if (eggCollider.gameObject.transform.position.y < lastPlatform.transform.position.y) {
                isEggFalling = true;
                eggCollider.isTrigger = true;
            }

            // The high score is updated only after a platform has been set. The >= comparison
            // writes PlayerPrefs again on every frame that ties.
            if (score >= highScore) {
                highScore = score;
                PlayerPrefs.SetInt("highScore", highScore);
            }
        }

        // Clearing isGameOver and setting isGameFinished makes the screen and sound fire once;
        // later frames return early above.
        if (isGameOver) {
            Time.timeScale = 0;
            highScoreText_GameOver.text = "High Score:" + highScore;
            scoreText_GameOver.text = "Score: " + score;
            GameOver_PlayerNameText.text = "Player:  " +  LogName;
            gameOverScreen.SetActive(true);
            SoundManagerScript.gameOverAudioSource.Play();
            isGameOver = false;
            isGameFinished = true;
        }

        eggLeftText.text = totalLifes.ToString();
        scoreText.text = "Score: " + score;
        highScoreText.text = "High Score: " + highScore;

        if (Input.GetKeyDown(KeyCode.Space)) {
            if (!isJumping) {
                isGameStarted = true;
                isJumping = true;
                SoundManagerScript.jumpAudioSource.Play();
                // Velocity is replaced, not added, so each jump starts at 700 upward whatever the
                // prior motion. With the menu's gravity of -800 the egg peaks after 700/800 =
                // 0.875 s, at 700²/1600 ≈ 306 units higher.
                eggRB.velocity = new Vector3(0, 700, 0);

                if (totalBowlGenerated == totalBowlsCovered) {
                    GameObject pooledObject = NewObjectPoolingScript.current.GetPooledObject();
                    pooledObject.SetActive(true);
                    // Random.Range with int bounds gives an x offset from -80 to 79.
                    pooledObject.transform.position = nestGenPoint.position + new Vector3(Random.Range(-80, 80), 0, 0);
                    pooledObject.transform.rotation = Quaternion.identity;
                    pooledObject.transform.parent = canvas.transform;
                    totalBowlGenerated++;

                    if (lastPlatform) eggFallDetection.transform.position = new Vector3(0, lastPlatform.transform.position.y - 235, 0);
                }

                // Reparenting to the canvas detaches the egg from its previous parent before the
                // spin impulse is applied.
                eggRB.transform.parent = canvas.transform;
                eggRB.AddTorque(new Vector3(0f, 0f, 760f), ForceMode.Impulse);
            }
        }
    }

    void validateLogin() {
        // The panel hides only once a name is typed; Update keeps LogName equal to the field's
        // text.
        if (LogName != string.Empty) {
            print("Login Succsess");
            SoundManagerScript.buttonAudioSource.Play();
            loginPanelScreen.SetActive(false);
        }
    }


    void LateUpdate() {
        if (!isEggFalling) {
            // The camera sits 100 above the egg after the frame's movement and stops following
            // once a fall begins, leaving the view where the fall started.
            gameCamera.transform.position = new Vector3(0, 100 + eggRB.transform.position.y, 0);
        }
    }

    public void TapToJump_UI() {
        if (!isJumping) {
            isGameStarted = true;
            isJumping = true;
            SoundManagerScript.jumpAudioSource.Play();
            eggRB.velocity = new Vector3(0, 700, 0);

            if (totalBowlGenerated == totalBowlsCovered) {
                GameObject pooledObject = NewObjectPoolingScript.current.GetPooledObject();
                pooledObject.SetActive(true);
                pooledObject.transform.position = nestGenPoint.position + new Vector3(Random.Range(-80, 80), 0, 0);
                pooledObject.transform.rotation = Quaternion.identity;
                pooledObject.transform.parent = canvas.transform;
                totalBowlGenerated++;

                // This tap path puts the fall detector 100 below the last platform, where the key
                // path in Update uses 235.
                if (lastPlatform) eggFallDetection.transform.position = new Vector3(0, lastPlatform.transform.position.y - 100, 0);
            }

            eggRB.transform.parent = canvas.transform;
            eggRB.AddTorque(new Vector3(0f, 0f, 760f), ForceMode.Impulse);
        }
    }
}
