using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scenes and plays them with the host's commands.
public class GameTests
{
    const int Seed = 9;

    /// <summary>
    /// ToList takes a snapshot, so a result stays the same while later commands spawn or destroy
    /// objects.
    /// </summary>
    static IEnumerable<T> All<T>() => Host.Live.SelectMany(o => o.GetComponents<T>()).ToList();
    static T One<T>() => All<T>().First();
    /// <summary>
    /// Looked up on every use, so it follows the Player of the current scene, and is null when no
    /// live object is tagged Player.
    /// </summary>
    static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// First throws if no live Text sits on an object of that name.
    /// </summary>
    static string Label(string name) => All<Text>().First(t => t.gameObject.name == name).text;
    static VRCameraFade Fade => Camera.main.GetComponent<VRCameraFade>();
    /// <summary>
    /// Takes the first live Image, so the test counts on the fade overlay being the only Image.
    /// </summary>
    static Image FadeImage => One<Image>();

    static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Taxi.Command(command);
    }

    static void StartGame()
    {
        Taxi.Boot(1);
        UnityEngine.Random.InitState(Seed);
        Run("wait 0.1");
    }

    // Tile names by lane z, ordered by x.
    static Dictionary<int, string[]> Lanes() => Host.Live.Where(o => o.transform.parent?.gameObject.name == "Lanes")
        .GroupBy(o => (int)Mathf.Round(o.transform.position.z))
        .ToDictionary(g => g.Key, g => g.OrderBy(o => o.transform.position.x).Select(o => o.name.Replace("(Clone)", "")).ToArray());

    [Fact]
    public void LoadingTextPulsesThenTheGameLoads()
    {
        Taxi.Boot(0);
        var text = One<Text>();
        // Alpha must be near 0.3 at 0.25 s and near 0.2 at 0.75 s; at 1.85 s the scene is still
        // Loading, and by 2.05 s Game is active.
        Run("wait 0.25");
        Assert.InRange(text.color.a, 0.25f, 0.35f);
        Run("wait 0.5");
        Assert.InRange(text.color.a, 0.15f, 0.25f);
        Run("wait 1.1");
        Assert.Equal("Loading", Scene);
        Run("wait 0.2");
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void PlayGamesSignInIsKeptAcrossScenes()
    {
        Taxi.Boot(0);
        Run("wait 0.1");
        var google = One<GooglePlayScript>();
        bool reported = false;
        // With no Social.Active the stub answers false at once, so reported turning true shows
        // that the booted scene set a platform that accepted the score within 2 s.
        Social.ReportScore(1, GPGSIds.leaderboard_high_scores, ok => reported = ok);
        Run("wait 2");
        Assert.True(reported);
        Assert.Equal("Game", Scene);
        SceneManager.LoadScene(0);
        Run("wait 0.1");
        Assert.Equal("Loading", Scene);
        // Reloading scene 0 must leave exactly one GooglePlayScript, and it must be the first
        // instance, so the kept object is neither lost nor duplicated.
        Assert.Same(google, Assert.Single(All<GooglePlayScript>()));
    }

    [Fact]
    public void LanesAreSpawnedAheadOfTheTaxi()
    {
        StartGame();
        var lanes = Lanes();
        // Eight lanes, z 0 to 7, exist at the start, and lane 0 holds only Sidewalk and Lamp
        // tiles; after two taps the lanes reach z 9, each 21 tiles wide.
        Assert.Equal(Enumerable.Range(0, 8), lanes.Keys.OrderBy(z => z));
        Assert.All(lanes[0], name => Assert.Contains(name, new[] { "Sidewalk", "Lamp" }));
        Run("tap", "tap");
        lanes = Lanes();
        Assert.Equal(Enumerable.Range(0, 10), lanes.Keys.OrderBy(z => z));
        Assert.All(lanes.Values, tiles => Assert.Equal(21, tiles.Length));
    }

    [Fact]
    public void CarsCrossTheRoads()
    {
        StartGame();
        Run("wait 3");
        var lanes = Lanes();
        var car = One<VehicleMover>();
        // The car's z is truncated to find its lane, whose leftmost tile must be Road.
        Assert.All(All<VehicleMover>(), c => Assert.Equal("Road", lanes[(int)c.transform.position.z][0]));
        var wheel = All<WheelRotation>().First(w => w.transform.parent == car.transform).transform;
        float x = car.transform.position.x;
        Run("wait 0.5");
        // x must move by speed × 0.5 within two decimals, so speed is signed units per second
        // along x; the wheel must have turned as well.
        Assert.Equal(x + car.speed * 0.5f, car.transform.position.x, 2);
        Assert.NotEqual(0, wheel.localRotation.x);
        // Volume falls linearly with z: a car at z 5 must play at (15 − 5) × 0.1 / 15 ≈ 0.0667,
        // and one at z 15 at 0.
        Assert.Equal((15 - car.transform.position.z) * 0.1f / 15, car.GetComponent<AudioSource>().volume, 4);
    }

    [Fact]
    public void MarginsAppearAfterHalfASecond()
    {
        StartGame();
        Run("wait 0.3");
        // At 0.4 s (0.1 + 0.3) no Mountains exist, and by 0.6 s two do. Ground clones must appear
        // in Host.Live order at z 0, 100, … 500, since Assert.Equal compares sequences in order.
        Assert.DoesNotContain(Host.Live, o => o.name.StartsWith("Mountains"));
        Run("wait 0.2");
        Assert.Equal(2, Host.Live.Count(o => o.name.StartsWith("Mountains")));
        Assert.Equal(new float[] { 0, 100, 200, 300, 400, 500 }, Host.Live.Where(o => o.name == "Ground(Clone)").Select(o => o.transform.position.z));
    }

    [Fact]
    public void ATapMovesOneLaneAndScoresIt()
    {
        StartGame();
        Run("tap");
        // A tap moves the taxi one lane at once, and moveStart is already false when Run returns;
        // three taps in all score 3.
        Assert.Equal(1, Player.transform.position.z);
        Assert.False(Player.GetComponent<Animator>().GetBool("moveStart"));
        Run("tap", "tap");
        Assert.Equal(3, One<GameController>().getScore());
    }

    [Fact]
    public void PauseFreezesTrafficAndTheResumeTapDoesNotMove()
    {
        StartGame();
        Run("wait 3", "pause");
        var car = One<VehicleMover>();
        float x = car.transform.position.x;
        // While paused, a tap neither moves the taxi nor lets traffic run, and car volume is 0.
        // The resume must not count as a move, so the player stays at z 0 until the next tap takes
        // it to z 1, by which point cars have moved again.
        Run("tap", "wait 1");
        Assert.Equal(x, car.transform.position.x);
        Assert.Equal(0, car.GetComponent<AudioSource>().volume);
        Assert.Equal(0, Player.transform.position.z);
        Run("resume");
        Assert.Equal(0, Player.transform.position.z);
        Assert.False(One<GameController>().prevGamePaused);
        Run("tap");
        Assert.NotEqual(x, car.transform.position.x);
        Assert.Equal(1, Player.transform.position.z);
    }

    [Fact]
    public void ACarHittingTheTaxiEndsTheRun()
    {
        PlayerPrefs.DeleteAll();
        StartGame();
        // This is the z of the nearest lane whose leftmost tile is Road; one tap per lane puts the
        // taxi on it, so road 3 takes three taps.
        int road = Lanes().Where(lane => lane.Value[0] == "Road").Min(lane => lane.Key);
        for (int lane = 0; lane < road; lane++)
            Run("tap");
        var controller = One<GameController>();
        // Waits in 0.1 s steps for at most 30 s; if gameOver never comes, the assertions below
        // fail instead of the loop running on.
        for (int i = 0; i < 300 && !controller.gameOver; i++)
            Run("wait 0.1");
        // Only the car that hit has speed 0. Its second and third AudioSource must each have
        // played once, and the saved YourScore must equal the lanes crossed.
        var car = All<VehicleMover>().Single(c => c.speed == 0);
        var sounds = car.GetComponents<AudioSource>();
        Assert.Equal(new[] { 1, 1 }, new[] { sounds[1].playCount, sounds[2].playCount });
        Assert.Equal(road, PlayerPrefs.GetInt("YourScore"));
        Assert.False(Player.GetComponent<Animator>().enabled);
        int cars = All<VehicleMover>().Count();
        Run("wait 1");
        // One second after game over a white fade is half done. At 1.9 s the scene is still Game
        // with the same car count, and by 2.1 s GameOver is active.
        Assert.Equal((1f, 1f, 1f), (FadeImage.color.r, FadeImage.color.g, FadeImage.color.b));
        Assert.InRange(FadeImage.color.a, 0.4f, 0.6f);
        Run("wait 0.9");
        Assert.Equal("Game", Scene);
        Assert.Equal(cars, All<VehicleMover>().Count());
        Run("wait 0.2");
        Assert.Equal("GameOver", Scene);
    }

    [Fact]
    public void GameOverShowsScoreBestScoreRankAndEvents()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("YourScore", 7);
        var log = new StringWriter();
        Console.SetOut(log);
        Taxi.Boot(0);
        Run("wait 0.1");
        // Here scene 2 is reached from scene 0; the next test boots scene 2 directly and shows "-"
        // for the rank.
        SceneManager.LoadScene(2);
        Run("wait 0.2");
        // With YourScore 7 and no stored best, the best becomes 7 and is saved as HighestScore.
        Assert.Equal(new[] { "Your score: 7", "7", "7", "1" }, new[] { "Keyboard Score", "Score", "Best Score", "Rank" }.Select(Label));
        Assert.Equal(7, PlayerPrefs.GetInt("HighestScore"));
        Assert.Equal(1, One<RectTransform>().localScale.x);
        Assert.Contains("Analytics event gameOver: score = 7, highest score = 7", log.ToString());
        Assert.Contains("Answers event Game Over: score = 7, highest score = 7", log.ToString());
        Assert.Contains("Answers event Level Started: Level name = GameOver", log.ToString());
    }

    [Fact]
    public void GameOverKeepsAHigherBestAndShowsADashWhenTheReportFails()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("HighestScore", 50);
        PlayerPrefs.SetInt("YourScore", 7);
        Taxi.Boot(2);
        Run("wait 0.1");
        // A stored best of 50 beats 7, so it stays and is shown; the rank shows "-" when the score
        // report fails.
        Assert.Equal(new[] { "7", "50", "-" }, new[] { "Score", "Best Score", "Rank" }.Select(Label));
        Assert.Equal(50, PlayerPrefs.GetInt("HighestScore"));
        // Signed in, the next game over in the session waits for its own rank.
        SceneManager.LoadScene(0);
        Run("wait 0.1");
        SceneManager.LoadScene(2);
        Run("wait 0.2");
        Assert.Equal("1", Label("Rank"));
    }

    [Fact]
    public void EscapeRestartsAfterABlackFadeButNotWhileAFadeRuns()
    {
        PlayerPrefs.DeleteAll();
        Taxi.Boot(2);
        // The esc at 0.5 s comes while the opening fade-in runs and is ignored, so GameOver is
        // still active at 3 s. The next esc starts a black fade that is half done after 1 s and
        // sets GameRestarted to 1, and Loading is active 1.1 s later.
        Run("wait 0.5", "esc", "wait 2.5");
        Assert.Equal("GameOver", Scene);
        Run("esc", "wait 1");
        Assert.Equal((0f, 0f, 0f), (FadeImage.color.r, FadeImage.color.g, FadeImage.color.b));
        Assert.InRange(FadeImage.color.a, 0.4f, 0.6f);
        Assert.Equal(1, PlayerPrefs.GetInt("GameRestarted"));
        Run("wait 1.1");
        Assert.Equal("Loading", Scene);
    }

    [Fact]
    public void TheCameraFadesInOnStartAndOnSceneLoad()
    {
        Taxi.Boot(0);
        Run("wait 0.1");
        // The fade-in starts with alpha near 1 and is about half done at 1 s; loading Game at
        // about 2.1 s starts a new fade-in.
        Assert.True(Fade.IsFading);
        Assert.InRange(FadeImage.color.a, 0.9f, 1f);
        Run("wait 0.9");
        Assert.InRange(FadeImage.color.a, 0.4f, 0.6f);
        Run("wait 1.1");
        Assert.Equal("Game", Scene);
        Assert.True(Fade.IsFading);
        Assert.InRange(FadeImage.color.a, 0.9f, 1f);
    }

    [Fact]
    public void FadesCompleteAndACallIsIgnoredWhileAnotherRuns()
    {
        Taxi.Boot(2);
        int completed = 0;
        Fade.OnFadeComplete += () => completed++;
        Run("wait 2.1");
        // The opening fade-in completes once within 2.1 s and leaves the image disabled.
        Assert.Equal(1, completed);
        Assert.False(FadeImage.enabled);
        Fade.FadeOut(1);
        // GameOverFadeOut is called while FadeOut runs and is ignored: the colour stays black (r
        // 0), and alpha ends near 1 after 1.1 s.
        Fade.GameOverFadeOut(1);
        Run("wait 0.5");
        Assert.True(FadeImage.enabled);
        Assert.Equal(0, FadeImage.color.r);
        Run("wait 0.6");
        Assert.Equal(0, FadeImage.color.r);
        Assert.InRange(FadeImage.color.a, 0.9f, 1f);
        Fade.StartCoroutine(Fade.BeginFadeIn(0.5f));
        Run("wait 0.6");
        Assert.InRange(FadeImage.color.a, 0f, 0.1f);
        // Three completions: the opening fade-in, the FadeOut, and the fade-in started by hand,
        // which clears alpha within 0.6 s.
        Assert.Equal(3, completed);
    }

    [Fact]
    public void LaneWeightsShiftWithTheScoreAndTheDivisorGrows()
    {
        StartGame();
        var spawner = One<LaneSpawner>();
        for (int i = 0; i < 12; i++)
            Run("tap");
        // Checked first so that the weights belong to a run that reached score 12, not one a car
        // ended.
        Assert.False(One<GameController>().gameOver);
        Assert.Equal(new[] { 39, 31, 29 }, spawner.laneWeights);
    }

    [Fact]
    public void EdgeTilesAreTheSecondPrefabAndTheCentreTheFirst()
    {
        StartGame();
        foreach (var tiles in Lanes().Values)
        {
            // Index 10 is the centre of 21 tiles. The three tiles at each edge (0–2 and 18–20)
            // must be Trees for Grass, Lamp for Sidewalk and Road for Road.
            var (centre, edge) = (tiles[10], tiles[10] == "Grass" ? "Trees" : tiles[10] == "Sidewalk" ? "Lamp" : "Road");
            Assert.Contains(centre, new[] { "Grass", "Sidewalk", "Road" });
            Assert.All(tiles.Take(3).Concat(tiles.Skip(18)), tile => Assert.Equal(edge, tile));
        }
    }

    [Fact]
    public void CarSpeedsAreCappedAndTheSpawnIntervalShrinks()
    {
        StartGame();
        // Far to the side, so no car reaches it: every new lane is spawned at score 100.
        Player.transform.position = new Vector3(-1000, 0, 100);
        Run("wait 9");
        // Only lanes beyond z 8, past the eight that exist at the start, are checked; their speeds
        // must lie in 2.6 to 6, with at least one under 3.5.
        var speeds = All<VehicleMover>().Where(c => c.transform.position.z > 8).Select(c => Math.Abs(c.speed)).ToList();
        Assert.All(speeds, speed => Assert.InRange(speed, 2.6f, 6f));
        Assert.Contains(speeds, speed => speed < 3.5f);
        // At score 100 every lane sends its cars 4 s apart, so the gaps in a lane are whole
        // multiples of 4 s of travel.
        var gaps = All<VehicleMover>().Where(c => c.transform.position.z > 8).GroupBy(c => c.transform.position.z)
            .Select(lane => (speed: Math.Abs(lane.First().speed), xs: lane.Select(c => c.transform.position.x).OrderBy(x => x).ToList()))
            .SelectMany(lane => lane.xs.Skip(1).Zip(lane.xs, (next, x) => (next - x) / (lane.speed * 4))).ToList();
        // Each gap is divided by 4 s of travel: at speed 3, a gap of 24 gives 24 / 12 = 2, which
        // must be whole to two decimals. NotEmpty keeps the test from passing when no lane holds
        // two cars.
        Assert.NotEmpty(gaps);
        Assert.All(gaps, gap => Assert.Equal(Math.Round(gap), gap, 2));
    }
}
