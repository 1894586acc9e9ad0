using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections;

/// Simple visual effect to enable fading between scenes
public class VRCameraFade : MonoBehaviour
{
    //Canvas which contains the image we want to use for the fade
    [SerializeField]
    private Canvas m_FadeCanvas;

    //Image we want to use to create the fade effect. This should be child of the above canvas
    [SerializeField]
    private Image m_FadeImage;

    //Set whether the fade in effect will activate on the start of a new scene
    [SerializeField]
    private bool m_FadeInOnSceneLoad;

    //Set whether the fade in effect will activate on the start of the application. This can be used if there is a loading screen and you 
    //want this function to work in tandem with FadeIn() and FadeIn(float) functions + their coroutine variants
    [SerializeField]
    private bool m_FadeInOnStart;

    //Colour multiplier for the fade effect. Defaulted to black but can set to any colour in inspector
    //Alpha channel will slide between 0-1 depending on function call
    [SerializeField]
    private Color m_FadeColor = Color.black;

    //Fade effect duration in seconds. This can be passed through using the FadeIn() and FadeOut() functions to 
    //override at runtime
    [SerializeField]
    private float m_FadeDuration = 2f;

    //Event to trigger when fade effect is complete. Can be used to perform actions that you want to 
    //occur once the screen is black such as scene changes etc.
    public event System.Action OnFadeComplete;


    //Holds state of fade effect. Auto-checked throughout 
    bool m_IsFading;

    //Holds state of fade effect. Auto-checked throughout
    public bool IsFading
    {
        get { return m_IsFading; }
    }

    //Variable to hold when the last fade started, 
    //not in use - development only
    float m_FadeStartTime;

    //Variable to hold the colour when we want the background to be black
    //This we will animate the alpha to and from through the functions.
    //Alpha goes from 0 to 1
    Color m_FadeOutColor;

    /// <summary>
    /// Transparent white and black, used as start colours for the game-over and restart fades.
    /// </summary>
    Color m_GameOverFadeOutColor;
    Color m_GameRestartFadeOutColor;

    fadeState fadeType;
    private enum fadeState { fadeIn, fadeOut };

    //Function called on application start and populates the FadeOutColor variable as the value of the FadeColor variable with an alpha value of 0
    void Awake()
    {
        // Same hue as m_FadeColor with alpha 0, so the default fades change only opacity.
        m_FadeOutColor = new Color(m_FadeColor.r, m_FadeColor.g, m_FadeColor.b, 0);
        m_GameOverFadeOutColor = new Color(1, 1, 1, 0);
        m_GameRestartFadeOutColor = new Color(0, 0, 0, 0);
        // Enabled in Awake so the image is present for a fade-in on the first frames.
        m_FadeImage.enabled = true;
        fadeType = fadeState.fadeIn;
        SceneManager.sceneLoaded += sceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= sceneLoaded;
    }

    //Function called on application start
    void Start()
    {
        if (m_FadeInOnStart)
        {
            m_FadeImage.color = m_FadeColor; // set background to black
            FadeIn();    // black to clear
        }
    }

    void sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (m_FadeInOnSceneLoad)
        {
            m_FadeImage.color = m_FadeColor; // set background to black
            FadeIn();    // black to clear
        }
    }

    //Public function to start translation of background to black, uses the m_FadeDuration variable to 
    //affect how long it will take to fade that way
    public void FadeOut()
    {
        FadeOut(m_FadeDuration);
    }

    //Public function to start translation of background to black, uses the duration variable to 
    //affect how long it will take to fade that way
    public void FadeOut(float duration)
    {

        // A running fade wins, and a second call of any kind is ignored. Callers can check
        // IsFading first.
        if (m_IsFading)
            return;

        fadeType = fadeState.fadeOut;

        StartCoroutine(BeginFade(m_FadeOutColor, m_FadeColor, duration));
    }

    public void GameOverFadeOut()
    {
        GameOverFadeOut(m_FadeDuration);
    }

    //Public function to start translation of background to white, uses the duration variable to 
    //affect how long it will take to fade that way
    public void GameOverFadeOut(float duration)
    {

        if (m_IsFading)
            return;

        fadeType = fadeState.fadeOut;

        // Ends at opaque white whatever m_FadeColor is set to.
        StartCoroutine(BeginFade(m_GameOverFadeOutColor, Color.white, duration));
    }

    public void FadeOutBlack(float duration)
    {

        if (m_IsFading)
            return;

        fadeType = fadeState.fadeOut;

        // Ends at opaque black whatever m_FadeColor is set to.
        StartCoroutine(BeginFade(m_GameRestartFadeOutColor, Color.black, duration));
    }
    //Public function to start translation of background to transparent, uses the m_FadeDuration variable to 
    //affect how long it will take to fade that way
    public void FadeIn()
    {
        FadeIn(m_FadeDuration);
    }

    //Public function to start translation of background to transparent, uses the duration variable to 
    //affect how long it will take to fade that way
    public void FadeIn(float duration)
    {

        if (m_IsFading)
            return;

        fadeType = fadeState.fadeIn;

        StartCoroutine(BeginFade(m_FadeColor, m_FadeOutColor, duration));
    }

    //BEGIN COROUTINE METHODS

    //Public function to start translation of background to black 
    //can be used with other coroutines in a sequence 
    public IEnumerator BeginFadeOut()
    {
        // The coroutine variants neither set fadeType nor check m_IsFading, so enabling the image
        // follows whichever fade ran last.
        yield return StartCoroutine(BeginFade(m_FadeOutColor, m_FadeColor, m_FadeDuration));
    }

    //Public function to start translation of background to black 
    //can be used with other coroutines in a sequence, allows developer to set the 
    //duration of the animation a runtime
    public IEnumerator BeginFadeOut(float duration)
    {
        yield return StartCoroutine(BeginFade(m_FadeOutColor, m_FadeColor, duration));
    }

    //Public function to start translation of background to transparent 
    //can be used with other coroutines in a sequence 
    public IEnumerator BeginFadeIn()
    {
        yield return StartCoroutine(BeginFade(m_FadeColor, m_FadeOutColor, m_FadeDuration));
    }

    //Public function to start translation of background to transparent 
    //can be used with other coroutines in a sequence, allows developer to set the 
    //duration of the animation a runtime
    public IEnumerator BeginFadeIn(float duration)
    {
        yield return StartCoroutine(BeginFade(m_FadeColor, m_FadeOutColor, duration));
    }

    //Main coroutine for fade functionality. 
    IEnumerator BeginFade(Color startCol, Color endCol, float duration)
    {

        // Only fade-outs enable the image here. A fade-in disables it at the end, so nothing is
        // left drawn.
        if (fadeType == fadeState.fadeOut)
        {
            m_FadeImage.enabled = true;
        }
        // m_IsFading stays true for the whole loop. FadeOutBlack, GameOverFadeOut and
        // GameOverStats' Escape check rely on it.
        m_IsFading = true;
        float timer = 0;
        while (timer <= duration)
        {
            m_FadeImage.color = Color.Lerp(startCol, endCol, timer / duration);
            timer += Time.deltaTime;
            yield return null;
        }
        m_IsFading = false;

        // Raised after every fade, in or out.
        if (OnFadeComplete != null)
        {
            OnFadeComplete();
        }

        if(fadeType == fadeState.fadeIn)
        {
            m_FadeImage.enabled = false;
        }
    }
}
