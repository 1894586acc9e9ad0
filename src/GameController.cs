using UnityEngine;
using System.Collections;

/// <summary>
/// State of the game scene: started, paused and over, and the score, the lanes the player has
/// advanced. The pause and resume buttons call PauseGame and ResumeGame.
/// </summary>
public class GameController : MonoBehaviour
{
    public bool gameStarted;
    public bool gameOver;
    public bool gamePaused;

    // Set on resume, so the release of the resume tap does not move the taxi. PlayerAnimation
    // clears it.
    public bool prevGamePaused;

    public GameObject player;

    private float startPosition;
    private float furthestPosition;

    // The vehicle-spawning coroutines, stopped when the run ends.
    private ArrayList coroutines = new ArrayList();

    void Awake()
    {
        // Taken before any Start, because LaneSpawner asks for the score in its Start.
        startPosition = player.transform.position.z;
        furthestPosition = startPosition;
    }

    void Start()
    {
        gameStarted = true;
    }

    public int getScore()
    {
        if (player.transform.position.z > furthestPosition)
        {
            furthestPosition = player.transform.position.z;
        }
        return (int)Mathf.Round(furthestPosition - startPosition);
    }

    public void setGameOver()
    {
        gameOver = true;
        // The game-over screen reads it.
        PlayerPrefs.SetInt("YourScore", getScore());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// True while the game is over or paused; no input is read then.
    /// </summary>
    public bool getGameStatus()
    {
        return gameOver || gamePaused;
    }

    public void addCoroutine(Coroutine coroutine)
    {
        coroutines.Add(coroutine);
    }

    public ArrayList getCoroutines()
    {
        return coroutines;
    }

    public void PauseGame()
    {
        gamePaused = true;
        Time.timeScale = 0;
    }

    public void ResumeGame()
    {
        gamePaused = false;
        prevGamePaused = true;
        Time.timeScale = 1;
    }
}
