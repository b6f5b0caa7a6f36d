/*
 * Starts asynchronous scene loads. PreloadRoutine loads a scene by name and waits until its
 * progress reaches 0.9, and ActivateScene loads build index 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadManager : MonoBehaviour
{
    public void PreloadNextScene(string sceneName)
    {
        StartCoroutine(PreloadRoutine(sceneName));
    }

    public void ActivateScene()
    {
        SceneManager.LoadSceneAsync(1);
        
    }

    IEnumerator PreloadRoutine(string sceneName)
    {
        var op = SceneManager.LoadSceneAsync(sceneName);

        // yükleme tamamlanana kadar bekle
        while (op.progress < 0.9f)
            yield return null;
    }
}
