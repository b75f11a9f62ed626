/*
 * Switches scenes behind a fade. The full overload creates an overlay from a cached prefab and
 * keeps it across the load, then runs a coroutine on the overlay's SceneReplaceView. The coroutine
 * fades the CanvasGroup in over half the duration, loads the scene, fades out over the other half,
 * destroys the overlay and then calls the callback. LastSceneName holds the scene that was active
 * when a faded switch began.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneUtils
{
    public static string LastSceneName = string.Empty;

    static GameObject s_ReplaceScenePrefab = null;

    public static void loadScene(string sceneName, float duration = 0.5f, UnityAction callback = null)
    {
        // This overload uses a black fade and a synchronous load.
        loadScene(sceneName, Color.black, duration, callback);
    }

    public static void loadScene(string sceneName, Color color, float duration = 0.5f, UnityAction callback = null, bool isAsync = false)
    {
        // A zero duration loads right away with no overlay, leaves LastSceneName as it was and
        // does not call the callback.
        if (duration < Mathf.Epsilon)
        {
            SceneManager.LoadScene(sceneName);
            return;
        }

        LastSceneName = SceneManager.GetActiveScene().name;

        // Get scene replace fx, create new one
        if (s_ReplaceScenePrefab == null)
        {
            // The prefab is loaded once from Resources and reused on later switches.
            s_ReplaceScenePrefab = Resources.Load<GameObject>("Prefabs/ReplaceSceneFx");
        }
        GameObject sceneReplaceObj = GameObject.Instantiate(s_ReplaceScenePrefab);
        // The overlay hosts the coroutine, so it must survive the scene change for the fade-out
        // and the callback to run.
        GameObject.DontDestroyOnLoad(sceneReplaceObj);

        CanvasGroup imgFx = sceneReplaceObj.GetComponent<CanvasGroup>();
        imgFx.alpha = 0;
        // Start coroutine to replace scene
        sceneReplaceObj.GetComponent<SceneReplaceView>().StartCoroutine(coroutinLoadScene(sceneReplaceObj, imgFx, sceneName, duration, callback, isAsync));
    }

    static IEnumerator coroutinLoadScene(GameObject rootObj, CanvasGroup imgFx, string sceneName, float duration = 0.5f, UnityAction callback = null, bool isAsync = false)
    {
        // -> Alpha: 0 to 1
        yield return fadeImage(imgFx, duration / 2, 0, 1);

        // -> Load waiting, Realease previous scene memory
        if (isAsync)
        {
            // Waits until the asynchronous load has finished before fading out.
            yield return SceneManager.LoadSceneAsync(sceneName);
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }

        // Resumes on a later frame, so the new scene gets a frame before the fade-out starts.
        yield return new WaitForSeconds(0f);
        // -> Alpha: 1 to 0
        yield return fadeImage(imgFx, duration / 2, 1, 0);

        // Clean up
        GameObject.Destroy(rootObj);

        // Callback
        if (callback != null)
        {
            callback();
        }
    }

    static IEnumerator fadeImage(CanvasGroup image, float duration, float from, float to)
    {
        // from only sets the direction; stepping starts at the current alpha. Example: 0 to 1 over
        // 0.25 s gives a rate of 4 per second, and the loop ends once alpha reaches 1, possibly
        // overshooting slightly on the last step.
        var direct = (to > from ? 1 : -1) / duration;
        var alpha = image.alpha;
        while ((alpha - to) * direct < 0)
        {
            alpha += direct * Time.deltaTime;
            image.alpha = alpha;
            yield return new WaitForEndOfFrame();
        }
    }
}
