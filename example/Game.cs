// The start: does the engine's part on the stand-in from stubs/. It builds the Main Menu and Egg
// scenes in code from the scripts in src/ (no art: blank sprites, clips and materials named after
// their fields), runs frames and takes typed commands, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game {
    public static void Main() {
        Start();
        Console.WriteLine(Screen());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            Command(line);
            Console.WriteLine(Screen());
        }
    }

    public static void Start() {
        if (Engine.Scene == null) {
            Engine.AddScene("Main Menu", MainMenu);
            Engine.AddScene("Egg", Egg);
        }
        SceneManager.LoadScene("Main Menu");
        Engine.Frame();
    }

    // Each command but wait is followed by one frame; an unknown one, or a button that isn't
    // shown, changes nothing.
    public static void Command(string line) {
        var words = line.Trim().Split(' ', 2);
        var arg = words.Length > 1 ? words[1] : "";
        switch (words[0]) {
            case "click":
                var button = Shown<Button>().FirstOrDefault(b => b.gameObject.name == arg);
                if (button == null) {
                    Console.WriteLine("no button " + arg + " is shown");
                    return;
                }
                button.onClick.Invoke();
                break;
            case "type" when Shown<InputField>().Any():
                Shown<InputField>().First().text = arg;
                break;
            case "key" when arg == "space":
                Engine.Press(KeyCode.Space);
                break;
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                for (int i = 0; i < Math.Round(seconds / Engine.FrameTime) && !Engine.quit; i++) Engine.Frame();
                return;
            case "focus" when arg == "on" || arg == "off":
                Engine.Focus(arg == "on");
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        Engine.Frame();
    }

    // The scene, the active texts, the carousel, the active buttons, the egg and the active nests.
    public static string Screen() {
        var screen = "[" + Engine.Scene + "]";
        foreach (var text in Shown<Text>().Where(t => t.text != "")) screen += " | " + text.text;
        foreach (var bar in Shown<Scrollbar>()) screen += $" | scroll {bar.value:0.00}";
        screen += " | buttons:" + string.Concat(Shown<Button>().Select(b => " " + b.gameObject.name));
        foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy && (o.tag == "egg" || o.GetComponent<NestScript>() != null))) {
            var p = o.transform.position;
            screen += $" | {(o.tag == "egg" ? "egg " + o.GetComponent<Image>().sprite.name : "nest")} ({p.x:0}, {p.y:0})";
        }
        return screen;
    }

    static IEnumerable<T> Shown<T>() => Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null);

    static void MainMenu() {
        Blank(Make("SoundManager").AddComponent<SoundManagerScript>());
        var menu = Make("Menu").AddComponent<MainMenuScript>();
        menu.mainMenuScreen = Make("MainMenuScreen");
        Buttons(menu.mainMenuScreen, menu.Start_UI, menu.Quit_UI);
        var choice = menu.characterSelectionScreen = Make("EggSelectionScreen");
        menu.eggCollectionScrollbar = Make("EggScrollbar", choice).AddComponent<Scrollbar>();
        Buttons(choice, menu.GreenEgg_UI, menu.YellowEgg_UI, menu.OrangeEgg_UI, menu.PurpleEgg_UI, menu.GreenishYellowEgg_UI,
            menu.BrownEgg_UI, menu.Previous_UI, menu.Next_UI, menu.Back_UI);
        menu.playButton = Buttons(choice, menu.Play_UI);
        menu.playButton.SetActive(false);
        menu.loginPanelScreen = Make("LoginPanel");
        Buttons(menu.loginPanelScreen, menu.BackLogin_UI);
        Make("Ads").AddComponent<AdsmobsScr>();
    }

    // Sizes and places: the egg (40 x 60) rests on the starting platform at 0; nests come 240 apart
    // (a jump rises about 306) and turn between walls 400 apart; the camera holds the walls and
    // the spawn point, 340 above it; the bottom wall takes back the nests left far below.
    static void Egg() {
        Blank(Make("SoundManager").AddComponent<SoundManagerScript>());
        var game = Make("Game").AddComponent<EggScript>();
        Blank(game);
        var canvas = game.canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        var start = Make("StartingPlatform", canvas, 0, -40);
        Box(start, 200, 20, false);
        start.AddComponent<StartingPlatformScript>().canvas = canvas;
        var egg = Make("Egg", canvas);
        egg.tag = "egg";
        game.eggRB = egg.AddComponent<Rigidbody>();
        game.eggCollider = Box(egg, 40, 60, false);
        game.egg = egg.AddComponent<Image>();
        game.egg.sprite = new Sprite { name = "default" };

        var camera = Make("Camera");
        game.nestGenPoint = Make("NestGenPoint", camera, 0, 340).transform;
        Box(Make("LeftWall", camera, -250, 0, "leftwall"), 100, 1400, true);
        Box(Make("RightWall", camera, 250, 0, "rightwall"), 100, 1400, true);
        Box(Make("BottomWall", camera, 0, -600, "bottomwall"), 600, 50, true);
        var fall = Make("EggFallDetection", null, 0, -200);
        fall.AddComponent<EggFallDetectionScript>().eggFallDetectionCollider = Box(fall, 1000, 20, true);

        var nest = game.nestPrefab = Make("Nest");
        var platform = Make("Platform", nest);
        nest.AddComponent<NestScript>().childObject = Box(platform, 40, 20, true);
        Box(nest, 200, 40, true);
        platform.AddComponent<NestPlatformScript>().nestPlatformCollider = platform.GetComponent<BoxCollider>();
        nest.SetActive(false);
        var pool = Make("Pool").AddComponent<NewObjectPoolingScript>();
        pool.pooledObject = nest;
        pool.willGrow = true;
        pool.canvas = canvas;

        var hud = Make("Hud");
        game.eggLeftText = Label(hud);
        game.scoreText = Label(hud);
        game.highScoreText = Label(hud);
        Buttons(hud, game.TapToJump_UI, game.Home_UI);
        var over = game.gameOverScreen = Make("GameOverScreen");
        game.scoreText_GameOver = Label(over);
        game.highScoreText_GameOver = Label(over);
        game.GameOver_PlayerNameText = Label(over);
        Buttons(over, game.MainMenu_UI, game.PlayAgain_UI);
        var share = Make("Share").AddComponent<AdMobScript>();
        share.CanvasShareObj = Make("ShareCanvas");
        share.CanvasShareObj.SetActive(false);
        Buttons(over, share.ShareBtnPress).name = "Share";
        UnityAction[] links = { share.btnOne, share.btnTwo, share.btnThree, share.btnFour, share.btnFive };
        for (int i = 0; i < links.Length; i++) Buttons(over, links[i]).name = "Link" + (i + 1);
        game.confirmScreen = Make("ConfirmScreen");
        Buttons(game.confirmScreen, game.Yes_UI, game.No_UI);
        game.loginPanelScreen = Make("LoginPanel");
        game.name = Make("Name", game.loginPanelScreen);
        game.name.AddComponent<InputField>();
        game.submit = Make("Submit", game.loginPanelScreen);
        game.submit.AddComponent<Button>();

        var fence = Make("Fence").AddComponent<FenceScript>();
        fence.mainCamera = camera;
        Blank(fence);
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged") {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent?.transform;
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    static BoxCollider Box(GameObject g, float width, float height, bool trigger) {
        var box = g.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1);
        box.isTrigger = trigger;
        return box;
    }

    static Text Label(GameObject parent) => Make("Text", parent).AddComponent<Text>();

    // Buttons named after their handlers (Start_UI makes Start); returns the last.
    static GameObject Buttons(GameObject parent, params UnityAction[] clicks) {
        GameObject g = null;
        foreach (var click in clicks) {
            g = Make(click.Method.Name.Replace("_UI", ""), parent);
            g.AddComponent<Button>().onClick.AddListener(click);
        }
        return g;
    }

    // Blank art and sound, named after the fields that hold them.
    static void Blank(Component script) {
        foreach (var f in script.GetType().GetFields())
            if (f.FieldType == typeof(AudioClip) || f.FieldType == typeof(Sprite) || f.FieldType == typeof(Material)) {
                var asset = (UnityEngine.Object)Activator.CreateInstance(f.FieldType);
                asset.name = f.Name;
                f.SetValue(script, asset);
            }
    }
}
