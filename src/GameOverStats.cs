/*
 * Runs the game-over screen. It reads the last score and the stored best from PlayerPrefs, raises
 * and saves the best when it is beaten, shows both, reports the score through GooglePlayScript and
 * logs analytics events. A coroutine then polls GooglePlayScript's static rank fields before
 * showing the rank panel. Escape starts a black fade and reloads scene 0 once fadeDuration has
 * passed.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Fabric.Answers;
using UnityEngine.Analytics;
using System.Collections;

public class GameOverStats : MonoBehaviour
{
    public Text keyboardScoreText;
    public Text ne_HighestScoreText;
    public Text ne_ScoreText;
    public Text ne_RankPositionText;

    private float fadeDuration = 2f;

    [SerializeField]
    private GameObject m_NotEnoughView;

    [SerializeField]
    private Text m_HighscorePositionsText;

    [SerializeField]
    private Text m_HighscorePlayersText;

    [SerializeField]
    private Text m_HighscoresText;

    [SerializeField]
    private Canvas m_MainCanvas;

    [SerializeField]
    private CanvasGroup m_MainCanvasGroup;

    bool loadingScene { get; set; }

    // Use this for initialization
    void Start()
    {
        // The panel is hidden by zero scale until the rank is known; ActivateNotEnough restores
        // scale one.
        DeactivateNotEnough();
        loadingScene = false;
        int score = PlayerPrefs.GetInt("YourScore");
        int highestScore = PlayerPrefs.GetInt("HighestScore");

        keyboardScoreText.text = "Your score: " + score;
        ne_ScoreText.text = "" + score;

        // A score equal to the best writes nothing, so PlayerPrefs is saved only when the best
        // actually rises.
        if (score > highestScore)
        {
            highestScore = score;
            PlayerPrefs.SetInt("HighestScore", highestScore);
            PlayerPrefs.Save();
        }

        ne_HighestScoreText.text = "" + highestScore;

        // This must come before StartCoroutine, because it clears the static rankLoaded. The
        // coroutine's first check runs at once and would otherwise accept a rank left over from an
        // earlier game.
        GooglePlayScript.ReportTheScore(score);


        StartCoroutine(DisplayMainCanvas());

        Analytics.CustomEvent("gameOver", new System.Collections.Generic.Dictionary<string, object>
        {
            { "score", score },
            { "highest score", highestScore }
        });

        Answers.LogCustom("Game Over", new System.Collections.Generic.Dictionary<string, object>{
            {"score", score},
            { "highest score", highestScore}
        });

        Answers.LogCustom("Level Started", new System.Collections.Generic.Dictionary<string, object>{
            {"Level name", SceneManager.GetActiveScene().name}
        });


    }

    void Update()
    {

        // loadingScene allows only one restart per scene, and the IsFading check ignores Escape
        // while any fade is still running.
        if (Input.GetKeyDown(KeyCode.Escape) && !loadingScene && !Camera.main.GetComponent<VRCameraFade>().IsFading)
        {
            loadingScene = true;
            PlayerPrefs.SetInt("GameRestarted", 1);
            PlayerPrefs.Save();
            StartCoroutine(changeLevel());
        }
    }

    private IEnumerator changeLevel()
    {
        Camera.main.GetComponent<VRCameraFade>().FadeOutBlack(fadeDuration);
        yield return new WaitForSeconds(fadeDuration);
        SceneManager.LoadScene(0);
    }

    public void ActivateNotEnough()
    {
        m_NotEnoughView.GetComponent<RectTransform>().localScale = Vector3.one;
    }

    public void DeactivateNotEnough()
    {
        m_NotEnoughView.GetComponent<RectTransform>().localScale = Vector3.zero;
    }

    private IEnumerator DisplayMainCanvas()
    {
        while (!GooglePlayScript.rankLoaded)
        {
            yield return null;
        }
        // -1 is the value GooglePlayScript stores when no rank could be read, so it is shown as
        // "-".
        if (GooglePlayScript.rank == -1)
        {
            ne_RankPositionText.text = "-";

        }
        else
        {
            ne_RankPositionText.text = "" + GooglePlayScript.rank;
        }
        ActivateNotEnough();
    }

    private IEnumerator canvasFade(float duration)
    {
        float timer = 0;
        while (timer < duration)
        {
            // Alpha rises linearly with elapsed time, for example 0.5 after 1 second of a 2-second
            // fade. The loop can end before alpha reaches exactly 1.
            m_MainCanvasGroup.alpha = Mathf.Lerp(0, 1, timer / duration);
            timer += Time.deltaTime;
            yield return null;
        }
    }

}
