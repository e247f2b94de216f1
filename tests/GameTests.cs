/*
 * Each test drives the game through Game.Command strings ("click", "type", "wait", "key", "focus")
 * and checks scene names, engine statics, saved prefs and the lines the game prints. The
 * constructor sends Console output into a StringWriter, and Count tallies printed markers such as
 * "sound jumpAudioClip" in it. The helpers build on each other: Play enters a round as Ann, Land
 * and Jump decide how one jump ends by moving nests, and GameOver combines Play and Jump with no
 * lives left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using admob;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Plays the game as example/ starts it, through its commands. The tests share the engine's statics,
// so they stay in this one class, which xunit runs one test at a time; each starts on the Main Menu
// with no saved prefs, in a data folder of its own, and leaves time running.
public class GameTests : IDisposable {
    /// <summary>
    /// xunit builds a new instance for each test, so this log starts empty per test and holds
    /// everything printed since the constructor, including Game.Start's own lines.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    static GameTests() {
        // CreateDirectory does nothing when the folder already exists, so every run reuses it and
        // relies on the Delete calls to start clean.
        var data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "egg-jump-tests")).FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
    }

    public GameTests() {
        // File.Delete does nothing when the file is missing, so this also works on the first run.
        File.Delete(Prefs);
        // This must come before Game.Start so that start-up lines, such as the ad choice counted
        // in the last test, land in this writer.
        Console.SetOut(output);
        Game.Start();
    }

    public void Dispose() {
        // Home and game over pause time, and Time is static, so without this reset the next test
        // would start frozen.
        Time.timeScale = 1;
        Engine.quit = false;
        File.Delete(Prefs);
        File.Delete(Shot);
    }

    /// <summary>
    /// Derived from Application.persistentDataPath each time, so it follows whatever the static
    /// constructor set up.
    /// </summary>
    static string Prefs => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
    static string Shot => Path.Combine(Application.persistentDataPath, "screenshot.png");
    /// <summary>
    /// First throws if no object is tagged "egg", so this is only usable once the Egg scene is
    /// loaded.
    /// </summary>
    static GameObject Egg => Engine.Objects.First(o => o.tag == "egg");
    static float Y(string name) => GameObject.Find(name).transform.position.y;
    /// <summary>
    /// Inactive pooled nests are left out, and the list is a snapshot: moving its nests changes
    /// their positions but not which nests are in it.
    /// </summary>
    static List<GameObject> Nests => Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<NestScript>() != null).ToList();
    static bool Shown(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// Throws when no engine object has a T component.
    /// </summary>
    static T Get<T>() => Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);
    /// <summary>
    /// Regex.Escape keeps '(' and '.' literal, so this counts non-overlapping copies of the exact
    /// text.
    /// </summary>
    int Count(string printed) => Regex.Matches(output.ToString(), Regex.Escape(printed)).Count;

    static void Do(params string[] commands) {
        foreach (var c in commands) Game.Command(c);
    }

    /// <summary>
    /// The closing 0.3 s wait lets the first nest arrive (at about 0.2 s) so Nests is not empty
    /// when a test goes on.
    /// </summary>
    static void Play(string egg = "GreenEgg") => Do("click Start", "click " + egg, "click Play", "type Ann", "click Submit", "wait 0.3");

    // Jumps, then brings the nest ahead under the egg on its way down, as a well-timed jump would.
    static GameObject Land(string jump = "click TapToJump") {
        // After 1.2 s the egg is taken to be coming down; the nest picked is the highest one still
        // below it (ascending order, then Last). For example, nests at y -240 and 60 under an egg
        // at 150 give the one at 60.
        Do(jump, "wait 1.2");
        var nest = Nests.Where(n => n.transform.position.y < Egg.transform.position.y).OrderBy(n => n.transform.position.y).Last();
        // Only x changes, so the nest keeps its height and the egg meets it during the last 0.3 s.
        nest.transform.position = new Vector3(Egg.transform.position.x, nest.transform.position.y, 0);
        Do("wait 0.3");
        return nest;
    }

    // Jumps with every nest moved out of reach.
    static void Jump() {
        Do("click TapToJump");
        // Every active nest is shifted 1000 units right straight after the tap, so none lies under
        // the egg's way down.
        Nests.ForEach(n => n.transform.position += new Vector3(1000, 0, 0));
    }

    static void GameOver() {
        Play();
        // With no lives, the next miss ends the round instead of spending a life.
        EggScript.totalLifes = 0;
        Jump();
        Do("wait 2");
    }

    [Fact]
    public void MenuButtonsSwitchScreensAndQuit() {
        Do("click BackLogin");
        Assert.False(Shown("LoginPanel"));
        Do("click Start");
        Assert.True(Shown("EggSelectionScreen"));
        Assert.False(Shown("MainMenuScreen"));
        Do("click Back");
        Assert.True(Shown("MainMenuScreen"));
        Assert.False(Shown("EggSelectionScreen"));
        Do("click Quit");
        Assert.True(Engine.quit);
        // One sound for each of the four clicks: BackLogin, Start, Back and Quit.
        Assert.Equal(4, Count("sound buttonAudioClip"));
    }

    [Fact]
    public void EachEggButtonShowsPlayAndColoursTheEgg() {
        foreach (var egg in new[] { "Green", "Yellow", "Orange", "Purple", "GreenishYellow", "Brown" }) {
            // Restarting returns to the Main Menu, so each egg is picked on a fresh selection
            // screen.
            Game.Start();
            Do("click Start");
            Assert.False(Shown("Play"));
            Do("click " + egg + "Egg", "click Play");
            Assert.Equal("Egg", Engine.Scene);
            Assert.Equal(egg, Egg.GetComponent<Image>().sprite.name, ignoreCase: true);
        }
    }

    [Fact]
    public void CarouselStepsOverSixPlaces() {
        Do("click Start", "click Next", "click Next");
        // Six places give five steps from 0 to 1, so each Next adds 1/5: two give 0.4, then
        // Previous gives 0.2. Four decimals absorb float rounding.
        Assert.Equal(2 / 5f, Get<Scrollbar>().value, 4);
        Do("click Previous");
        Assert.Equal(1 / 5f, Get<Scrollbar>().value, 4);
    }

    [Fact]
    public void CarouselWrapsAtBothEnds() {
        Do("click Start", "click Previous");
        // Previous from the first place (0) wraps to 1, and Next from the last wraps back to 0.
        Assert.Equal(1f, Get<Scrollbar>().value);
        Do("click Next");
        Assert.Equal(0f, Get<Scrollbar>().value);
    }

    [Fact]
    public void TypedNameClosesTheLoginPanel() {
        Do("click Start", "click GreenEgg", "click Play", "type Ann", "click Submit");
        Assert.False(Shown("LoginPanel"));
        Assert.Equal("Ann", EggScript.LogName);
    }

    [Fact]
    public void EmptyNameKeepsTheLoginPanelOpen() {
        Do("click Start", "click GreenEgg", "click Play", "click Submit");
        Assert.True(Shown("LoginPanel"));
    }

    [Fact]
    public void TapJumpsSpinsAndSendsANestToTheSpawnPoint() {
        Play();
        var spawn = GameObject.Find("NestGenPoint").transform.position;
        Do("click TapToJump");
        Assert.Equal(1, Count("sound jumpAudioClip"));
        Assert.True(Egg.transform.position.y > 0);
        Assert.NotEqual(0f, Egg.transform.rotation.eulerAngles.z);
        // A nest must sit exactly at the spawn height, anywhere within 80 units of the spawn x.
        Assert.Contains(Nests, n => n.transform.position.y == spawn.y && Math.Abs(n.transform.position.x - spawn.x) <= 80);
    }

    [Fact]
    public void FallDetectorGoes100BelowTheLastNestForATapAnd235ForSpace() {
        Play();
        var first = Land();
        var second = Land();
        // The second Land taps from the first nest, so the detector sits 100 below that nest; the
        // space jump then starts from the second nest and puts it 235 below.
        Assert.Equal(first.transform.position.y - 100, Y("EggFallDetection"));
        Land("key space");
        Assert.Equal(second.transform.position.y - 235, Y("EggFallDetection"));
    }

    [Fact]
    public void FirstNestComesAtPointTwoSecondsAndSlides() {
        Do("click Start", "click GreenEgg", "click Play", "wait 0.16");
        // No nest at 0.16 s, and exactly one by 0.26 s, placed 240 below NestGenPoint.
        Assert.Empty(Nests);
        Do("wait 0.1");
        var nest = Assert.Single(Nests).transform;
        Assert.Equal(Y("NestGenPoint") - 240, nest.position.y);
        var x = nest.position.x;
        Do("wait 0.5");
        // A shift of 40 to 75 units in 0.5 s means a sideways speed between 80 and 150 per second.
        Assert.InRange(Math.Abs(nest.position.x - x), 0.5f * 80, 0.5f * 150);
    }

    [Fact]
    public void NestTurnsAtEachSideWallAndGoesBackToThePoolAtTheBottom() {
        Play();
        var nest = Nests.Single();
        foreach (var side in new[] { 1, -1 }) {
            // Put at x = ±110, after 0.2 s the nest must have moved back inward, so side * x is
            // below 110.
            nest.transform.position = new Vector3(side * 110, 200, 0);
            Do("wait 0.2");
            Assert.True(side * nest.transform.position.x < 110);
        }
        nest.transform.position = GameObject.Find("BottomWall").transform.position;
        Do("wait 0.02");
        Assert.False(nest.activeSelf);
        // Going inactive at BottomWall returns the nest, and it is the first object the pool hands
        // out again.
        Assert.Same(nest, NewObjectPoolingScript.current.GetPooledObject());
    }

    [Fact]
    public void PoolGrowsOnlyWithWillGrow() {
        Play();
        var pool = NewObjectPoolingScript.current;
        pool.willGrow = false;
        // i starts at 1 because Play already activated one nest; activating pooledAmount - 1 more
        // leaves nothing to hand out while willGrow is false.
        for (int i = 1; i < pool.pooledAmount; i++) pool.GetPooledObject().SetActive(true);
        Assert.Null(pool.GetPooledObject());
        pool.willGrow = true;
        Assert.False(pool.GetPooledObject().activeSelf);
    }

    [Fact]
    public void LandingScoresMakesTheNestSolidAndRidesIt() {
        Play();
        var nest = Land();
        Assert.Contains("Score: 10", Game.Screen());
        Assert.Equal(1, Count("sound EggInBowlAudioClip"));
        // The egg's lastPlatform becomes a child of the nest it landed in, and its collider turns
        // solid instead of a trigger.
        Assert.Same(nest.transform, EggScript.lastPlatform.transform.parent);
        Assert.False(EggScript.lastPlatform.GetComponent<BoxCollider>().isTrigger);
        var offset = Egg.transform.position - nest.transform.position;
        Do("wait 0.5");
        // The nest keeps sliding, but the egg's x offset from it stays the same, so the egg rides
        // along.
        Assert.Equal(offset.x, (Egg.transform.position - nest.transform.position).x, 3);
        Assert.Contains("High Score: 10", Game.Screen());
        Assert.Equal(10, PlayerPrefs.GetInt("highScore", 0));
    }

    [Fact]
    public void FallPutsTheEggBackOnTheLastNestAfterPointEightSeconds() {
        Play();
        var nest = Land().transform;
        Jump();
        while (Egg.transform.position.y > Y("EggFallDetection") + 40) Do("wait 0.02");
        Assert.True(Egg.GetComponent<BoxCollider>().isTrigger);
        Do("wait 0.76");
        // Still 3 lives at 0.76 s and 2 at 0.82 s, so the respawn falls between them, putting the
        // egg 40 to 41 above the last nest at its x.
        Assert.Equal(3, EggScript.totalLifes);
        Do("wait 0.06");
        Assert.Equal(2, EggScript.totalLifes);
        Assert.Equal(1, Count("sound EggSpawnAudioClip"));
        Assert.Equal(nest.position.x, Egg.transform.position.x, 3);
        Assert.InRange(Egg.transform.position.y - nest.position.y, 40, 41);
    }

    [Fact]
    public void ComingBackDownOnTheStartSpendsALifeOrEndsTheGameAtNone() {
        Play();
        Jump();
        Do("wait 2");
        Assert.Equal(2, EggScript.totalLifes);
        // Coming back down at the start height 0 spends a life without ending the round.
        Assert.Equal(0, Egg.transform.position.y, 3);
        Assert.False(Shown("GameOverScreen"));
        EggScript.totalLifes = 0;
        Jump();
        Do("wait 2");
        Assert.True(Shown("GameOverScreen"));
    }

    [Fact]
    public void GameOverShowsTheRoundThenPlayAgainOrMainMenu() {
        Play();
        Land();
        EggScript.totalLifes = 0;
        Jump();
        Do("wait 4");
        Assert.Equal(0, Time.timeScale);
        // Spacing differs between "Score: 10" and "High Score:10", so the text is matched exactly.
        Assert.Contains("| Score: 10 | High Score:10 | Player:  Ann |", Game.Screen());
        Assert.Equal(1, Count("sound gameOverAudioClip"));
        Do("click PlayAgain");
        Assert.Equal(3, EggScript.totalLifes);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("GameOverScreen"));
        Assert.Contains("Score: 0", Game.Screen());
        // As in Play, this waits for the first nest before jumping again.
        Do("wait 0.3");
        EggScript.totalLifes = 0;
        Jump();
        Do("wait 2", "click MainMenu");
        Assert.Equal("Main Menu", Engine.Scene);
    }

    [Fact]
    public void HomePausesNoResumesYesLeaves() {
        Play();
        Do("click Home");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("ConfirmScreen"));
        Do("click No");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("ConfirmScreen"));
        Do("click Home", "click Yes");
        Assert.Equal("Main Menu", Engine.Scene);
    }

    [Fact]
    public void CameraKeepsAboveTheEggStaysInAFallAndFencesScroll() {
        Play();
        Land();
        var camera = Y("Camera");
        // After a landing the camera sits 100 above the egg, and both fence textures scroll by
        // -0.0015 times the camera's y; a camera at 400 gives -0.6.
        Assert.Equal(Egg.transform.position.y + 100, camera, 3);
        var fence = Get<FenceScript>();
        Assert.Equal(-camera * 0.0015f, fence.fence_rightMat.mainTextureOffset.y, 4);
        Assert.Equal(-camera * 0.0015f, fence.fence_leftMat.mainTextureOffset.y, 4);
        Jump();
        while (!EggScript.isEggFalling) Do("wait 0.02");
        camera = Y("Camera");
        Do("wait 0.3");
        // Once the egg is falling, the camera holds its height and the egg drops more than 100
        // below it.
        Assert.Equal(camera, Y("Camera"));
        Assert.True(Egg.transform.position.y + 100 < camera);
    }

    [Fact]
    public void EachSceneMakesOneSourcePerClipAndLoopsTheBackground() {
        void Check() {
            // GetValue(null) reads these as static fields. There must be seven distinct clips, all
            // on the SoundManager object, and only the background one loops.
            var sources = typeof(SoundManagerScript).GetFields().Where(f => f.FieldType == typeof(AudioSource))
                .Select(f => (AudioSource)f.GetValue(null)).ToList();
            Assert.Equal(7, sources.Select(s => s.clip).Distinct().Count());
            Assert.All(sources, s => Assert.Same(GameObject.Find("SoundManager"), s.gameObject));
            Assert.Equal(new[] { "backgroundAudioClip" }, sources.Where(s => s.loop).Select(s => s.clip.name));
        }
        // Checking before and after Play shows that each scene sets the sources up again.
        Check();
        Play();
        Check();
    }

    [Fact]
    public void HighScoreOutlivesTheRoundAndTheRun() {
        Play();
        Land();
        // One landing already writes highScore=10 to the prefs file, which a fresh Game.Start and
        // Play then show again.
        Assert.Contains("highScore=10", File.ReadAllText(Prefs));
        Game.Start();
        Play();
        Assert.Contains("High Score: 10", Game.Screen());
    }

    [Fact]
    public void HighScoreChangesOnlyWhenTheScoreReachesIt() {
        // Starting at 15, one landing (10) leaves it unchanged and the second (20) replaces it.
        PlayerPrefs.SetInt("highScore", 15);
        Play();
        Land();
        Assert.Contains("High Score: 15", Game.Screen());
        Land();
        Assert.Contains("High Score: 20", Game.Screen());
        Assert.Equal(20, PlayerPrefs.GetInt("highScore", 0));
    }

    [Fact]
    public void ShareSavesAScreenshotAndSendsTheChooserUntilFocusReturns() {
        GameOver();
        Do("click Share");
        var canvas = Get<AdMobScript>().CanvasShareObj;
        Assert.True(canvas.activeSelf);
        Do("wait 2");
        Assert.True(File.Exists(Shot));
        Assert.Equal(1, Count("java android.content.Intent.putExtra(android.content.Intent.EXTRA_STREAM, android.net.Uri.parse(file://" + Shot + "))"));
        Assert.Equal(1, Count("java android.content.Intent.putExtra(android.content.Intent.EXTRA_TEXT, "));
        Assert.Equal(1, Count(".startActivity(android.content.Intent.createChooser("));
        Assert.True(canvas.activeSelf);
        Do("focus on", "wait 0.1");
        Assert.False(canvas.activeSelf);
        Assert.Equal("Egg", Engine.Scene);
    }

    [Fact]
    public void SecondSharePressWhileSharingDoesNothing() {
        GameOver();
        Do("click Share", "wait 0.1", "click Share", "wait 2");
        // The second press changes nothing: one screenshot line and one activity start.
        Assert.Equal(1, Count("screenshot "));
        Assert.Equal(1, Count(".startActivity("));
    }

    [Fact]
    public void LinkButtonsOpenTheirPages() {
        GameOver();
        // Clearing drops GameOver's output, so the counts cover only the five link clicks: five
        // different https pages and a single button sound between them.
        output.GetStringBuilder().Clear();
        Do("click Link1", "click Link2", "click Link3", "click Link4", "click Link5");
        Assert.Equal(5, output.ToString().Split('\n').Where(l => l.StartsWith("open https://")).Distinct().Count());
        Assert.Equal(1, Count("sound buttonAudioClip"));
    }

    [Fact]
    public void MenuStartPicksAnInterstitialARewardedVideoOrABanner() {
        // Restarts up to 100 times, stopping early once all three ad kinds have been printed;
        // after each start the interstitial must not be ready yet.
        for (int i = 0; i < 100 && (Count("ad interstitial") == 0 || Count("ad rewarded video") == 0 || Count("ad banner") == 0); i++) {
            Game.Start();
            Assert.False(Admob.Instance().isInterstitialReady());
        }
        Assert.True(Count("ad interstitial") > 0);
        Assert.True(Count("ad rewarded video") > 0);
        Assert.True(Count("ad banner") > 0);
    }
}
