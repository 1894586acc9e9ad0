// The start: does Unity's part for the game's scripts and no more. It lays out the three scenes in
// code, as the scene files would, plays the taxi's move clip and feeds typed input to the frames.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Taxi
{
    /// <summary>
    /// Seconds per simulated frame. Every frame a command runs uses it, so "wait 1" runs 30 frames.
    /// </summary>
    public const float Step = 1 / 30f;

    /// <summary>
    /// Attached in the static constructor, so this log line is subscribed once per process, before
    /// Main's first Boot.
    /// </summary>
    static Taxi() => SceneManager.sceneLoaded += (scene, mode) => Debug.Log("Scene " + scene.buildIndex + " loaded: " + scene.name);

    /// <summary>
    /// Nothing runs between commands, so game time only advances through the frames each command
    /// runs.
    /// </summary>
    public static void Main()
    {
        Boot(0);
        string line;
        while ((line = Console.ReadLine()) != null)
            Command(line);
    }

    // Starts the application at the given scene.
    public static void Boot(int scene)
    {
        // Reset comes first because it clears the scene table, so scenes added before it would be
        // lost.
        Host.Reset();
        Host.AddScene(0, "Loading", Loading);
        Host.AddScene(1, "Game", Game);
        Host.AddScene(2, "GameOver", GameOver);
        // The frame after the request carries out a pending load. Host.Frame builds the scene near
        // its end, so the new scene's Start and Update calls come in the next command's frames.
        SceneManager.LoadScene(scene);
        Host.Frame(Step);
    }

    /// <summary>
    /// "wait" needs exactly one number, so "wait", "wait x" or "wait 1 2" falls through to the
    /// unknown-command message; other commands ignore extra words.
    /// </summary>
    public static void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            // An empty or all-space line has no words, so FirstOrDefault gives null.
            case null:
                break;
            // Input.EndFrame remembers the held button, so the first frame of the wait sees
            // GetButtonUp("Fire1") true. Waiting MoveTime runs 6 frames (0 to 0.1667 in steps of
            // 1/30), enough for the move clip to end.
            case "tap":
                Input.mouseHeld = true;
                Host.Frame(Step);
                Input.mouseHeld = false;
                Wait(MoveClip.MoveTime);
                break;
            // The invariant culture makes a dot the decimal mark whatever the locale. A zero or
            // negative number passes the guard, but Wait then runs no frame.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Wait(seconds);
                break;
            case "esc":
                // Input.EndFrame clears the key at the end of this frame, so GetKeyDown sees
                // Escape for this one frame only.
                Input.keyPressed = KeyCode.Escape;
                Host.Frame(Step);
                break;
            case "pause":
                Button(controller => controller.PauseGame());
                break;
            case "resume":
                Button(controller => controller.ResumeGame());
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("Unknown command: " + line.Trim());
                break;
        }
    }

    /// <summary>
    /// The 1e-4 tolerance absorbs rounding in the running float sum: for 1 second the sum after 30
    /// steps may land just under 1, which would otherwise cost a 31st frame. While paused, frames
    /// still run but game time stands still.
    /// </summary>
    static void Wait(float seconds)
    {
        for (float waited = 0; waited < seconds - 1e-4f; waited += Step)
            Host.Frame(Step);
    }

    // An on-screen button: pressed, clicked and released.
    static void Button(Action<GameController> click)
    {
        // The Loading and GameOver scenes have no object with this tag, so there the command
        // prints its message and runs no frame.
        var controller = GameObject.FindGameObjectWithTag("GameController")?.GetComponent<GameController>();
        if (controller == null)
        {
            Console.WriteLine("No pause button in this scene");
            return;
        }
        // The click runs before the held frame, so that frame already sees the new pause state.
        // The second frame sees the release as GetButtonUp, the case prevGamePaused guards after a
        // resume.
        Input.mouseHeld = true;
        click(controller);
        Host.Frame(Step);
        Input.mouseHeld = false;
        Host.Frame(Step);
    }

    // The texts, and the lanes from 5 ahead of the taxi to 2 behind: the first letter of each tile
    // (grass, trees, pond, road, sidewalk, lamp), C a car and T the taxi.
    static void Show()
    {
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        foreach (var text in Host.Live.SelectMany(o => o.GetComponents<Text>()))
            Console.WriteLine(text.gameObject.name + ": " + text.text);
        var taxi = GameObject.FindGameObjectWithTag("Player");
        // Without a tagged Player, as in Loading and GameOver, only the texts are printed.
        if (taxi == null)
            return;
        // Rows run from top down to top - 7, and columns cover x = -10 to 10. Example: a taxi at z
        // = 3 gives top 8, and an object at z = 3, x = 0 lands in row 5, column 10.
        int top = (int)Math.Round(taxi.transform.position.z) + 5;
        var rows = Enumerable.Range(0, 8).Select(_ => Enumerable.Repeat(' ', 21).ToArray()).ToArray();
        foreach (var o in Host.Live)
        {
            int row = top - (int)Math.Round(o.transform.position.z), column = (int)Math.Round(o.transform.position.x) + 10;
            // Only direct children of the object named "Lanes" get a tile letter, such as g for
            // "Grass(Clone)". Every other object is blank and skipped.
            char mark = o == taxi ? 'T' : o.GetComponent<VehicleMover>() != null ? 'C' : o.transform.parent?.gameObject.name == "Lanes" ? char.ToLower(o.name[0]) : ' ';
            // An upper-case mark is never replaced, so the taxi or a car stays visible over its
            // lane's tile. Positions off the grid are dropped.
            if (row >= 0 && row < 8 && column >= 0 && column < 21 && mark != ' ' && !char.IsUpper(rows[row][column]))
                rows[row][column] = mark;
        }
        for (int row = 0; row < 8; row++)
            Console.WriteLine((top - row).ToString().PadLeft(4) + " |" + new string(rows[row]) + "|");
    }

    static GameObject Make(string name, string tag = "Untagged", GameObject parent = null)
    {
        var gameObject = new GameObject(name) { tag = tag };
        if (parent != null)
            gameObject.transform.parent = parent.transform;
        return gameObject;
    }

    // Sets a serialized field, as a scene file does.
    static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// The camera is tagged MainCamera so that Camera.main finds it. fadeIn names the one bool
    /// field of VRCameraFade that is set to true.
    /// </summary>
    static void MainCamera(string fadeIn)
    {
        var camera = Make("Main Camera", "MainCamera");
        camera.AddComponent<Camera>();
        var canvas = Make("Fade Canvas");
        var fade = camera.AddComponent<VRCameraFade>();
        Set(fade, "m_FadeCanvas", canvas.AddComponent<Canvas>());
        Set(fade, "m_FadeImage", Make("Fade Image", parent: canvas).AddComponent<Image>());
        Set(fade, fadeIn, true);
    }

    public static void Loading()
    {
        MainCamera("m_FadeInOnStart");
        var text = Make("Loading Text").AddComponent<Text>();
        text.text = "Loading...";
        var loader = Make("Scene Loader").AddComponent<SceneLoader>();
        Set(loader, "scene", 1);
        Set(loader, "loadingText", text);
        Make("Google Play").AddComponent<GooglePlayScript>();
    }

    public static void Game()
    {
        MainCamera("m_FadeInOnSceneLoad");
        var taxi = Make("Taxi", "Player");
        var controllerObject = Make("Game Controller", "GameController");
        var controller = controllerObject.AddComponent<GameController>();
        // Host.Load runs the build before any Awake, so fields set here are in place when
        // GameController.Awake reads player.
        controller.player = taxi;
        // MoveClip reads this Animator with no null check.
        taxi.AddComponent<Animator>();
        var animation = taxi.AddComponent<PlayerAnimation>();
        animation.gameController = controllerObject;
        Set(animation, "characterAnimator", Make("Driver", parent: taxi).AddComponent<Animator>());
        // Taxi (0.8 by 0.6) and car (1.6 by 0.6) overlap only when x differs by under 1.2 and z by
        // under 0.6.
        taxi.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1, 0.6f);
        taxi.AddComponent<MoveClip>();

        var spawner = Make("Lane Spawner").AddComponent<LaneSpawner>();
        spawner.vehicles = new[] { Car() };
        spawner.grass = new[] { Tile("Grass"), Tile("Trees"), Tile("Pond") };
        spawner.road = new[] { Tile("Road", "RoadComponent") };
        spawner.sidewalk = new[] { Tile("Sidewalk"), Tile("Lamp") };
        spawner.laneWeights = new[] { 40, 30, 30 };
        spawner.grassComponentsWeight = new[] { 7, 2, 1 };
        spawner.sidewalkComponetsWeight = new[] { 9, 1 };
        spawner.player = taxi;
        // Show marks tiles by this parent name, "Lanes".
        spawner.spawnerParent = Make("Lanes").transform;
        spawner.gameController = controller;

        var margins = Make("Margins Spawner").AddComponent<MarginsSpawner>();
        // Prefab takes each object out of the scene, so these mountains are never live themselves.
        var left = Host.Prefab(Make("Mountains Left"));
        left.transform.position = new Vector3(-20, 0, 250);
        var right = Host.Prefab(Make("Mountains Right"));
        right.transform.position = new Vector3(20, 0, 250);
        Set(margins, "leftMountainsPrefab", left);
        Set(margins, "rightMountainsPrefab", right);
        Set(margins, "forwardPlanePrefab", Host.Prefab(Make("Ground")));
    }

    static GameObject Tile(string name, string tag = "Untagged") => Host.Prefab(Make(name, tag));

    static GameObject Car()
    {
        var car = Make("Car");
        car.AddComponent<VehicleMover>();
        car.AddComponent<PlayerCollision>();
        for (int i = 0; i < 3; i++)
            car.AddComponent<AudioSource>();
        car.AddComponent<BoxCollider>().size = new Vector3(1.6f, 1, 0.6f);
        Make("Wheel", parent: car).AddComponent<WheelRotation>();
        // Prefab recurses into children, so the Wheel also leaves the scene.
        return Host.Prefab(car);
    }

    public static void GameOver()
    {
        MainCamera("m_FadeInOnSceneLoad");
        var stats = Make("Game Over Stats").AddComponent<GameOverStats>();
        var view = Make("Not Enough View");
        view.AddComponent<RectTransform>();
        Set(stats, "m_NotEnoughView", view);
        stats.keyboardScoreText = Make("Keyboard Score").AddComponent<Text>();
        stats.ne_ScoreText = Make("Score", parent: view).AddComponent<Text>();
        stats.ne_HighestScoreText = Make("Best Score", parent: view).AddComponent<Text>();
        stats.ne_RankPositionText = Make("Rank", parent: view).AddComponent<Text>();
    }
}

// The taxi's move clip, played as the Animator would: while moveStart is set, one lane forward
// over MoveTime, then the clip's event animationFinished.
public class MoveClip : MonoBehaviour
{
    public const float MoveTime = 0.2f;
    /// <summary>
    /// played is -1 while no move is under way. fromZ is the z where the current move began.
    /// </summary>
    float played = -1, fromZ;

    void Update()
    {
        var animator = GetComponent<Animator>();
        // A disabled Animator or a cleared moveStart freezes the move, and played is kept.
        if (!animator.enabled || !animator.GetBool("moveStart"))
            return;
        if (played < 0)
        {
            played = 0;
            fromZ = transform.position.z;
        }
        // Time.deltaTime is scaled, so with timeScale 0 the taxi stops mid-move.
        played += Time.deltaTime;
        var position = transform.position;
        // Min caps the move at one unit. Example: after 3 frames played is 0.1, so z is fromZ +
        // 0.5.
        position.z = fromZ + Math.Min(played / MoveTime, 1);
        transform.position = position;
        // The tolerance lets the sixth frame end the move even if the float sum falls a hair short
        // of 0.2. If moveStart is still set on the next Update, a new move starts from the current
        // z.
        if (played >= MoveTime - 1e-4f)
        {
            played = -1;
            gameObject.SendMessage("animationFinished");
        }
    }
}
