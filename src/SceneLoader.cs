using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Fabric.Answers;
using UnityEngine.Analytics;
using System.Collections.Generic;

/// <summary>
/// Loading screen: pulses the loading text, then after 2 seconds loads build index `scene`
/// asynchronously.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    [SerializeField]
    int scene;

    [SerializeField]
    private Text loadingText;

    AsyncOperation async;

    bool loadScene = true;

    void Start()
    {
        // Low priority gives the running frames precedence over the background load.
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        StartCoroutine(LoadNewScene());

    }

    void Update()
    {
        if (loadScene == true)
        {
            // Alpha ping-pongs between 0 and 0.5, one full cycle per second.
            loadingText.color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.PingPong(Time.time, 0.5f));
        }
    }

    // The coroutine runs on its own at the same time as Update() and loads the scene set in 'scene'.
    IEnumerator LoadNewScene()
    {
        // This line waits for 2 seconds before executing the next line in the coroutine.
        yield return new WaitForSeconds(2);

        // Start an asynchronous operation to load the scene set in 'scene'.
        async = SceneManager.LoadSceneAsync(scene);

        // While the asynchronous operation to load the new scene is not yet complete, continue waiting until it's done.
        while (!async.isDone)
        {
            // Unity activates the scene itself when loading completes. This loop only waits.
            yield return new WaitForEndOfFrame();
        }
    }


}
