/*
 * Runs screen shake, text shake, slow motion, UI wobble and text breathing as coroutines on this
 * component, reached through the static Instance. The shake routines share restPositions and
 * shakeCounts, so overlapping shakes of one transform return it to where it was before the first
 * began. Wobble and breathing loops run until their Stop method removes the element from its set.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class VFXManager : MonoBehaviour
{
    public static VFXManager Instance;

    // The elements whose wobble or breathing loop runs until its Stop call.
    readonly HashSet<RectTransform> wobbling = new HashSet<RectTransform>();
    readonly HashSet<TMP_Text> breathing = new HashSet<TMP_Text>();

    // Where each shaken transform rests and how many shakes are moving it, so that a shake that
    // starts during another one goes back to the same place.
    readonly Dictionary<Transform, Vector3> restPositions = new Dictionary<Transform, Vector3>();
    readonly Dictionary<Transform, int> shakeCounts = new Dictionary<Transform, int>();

    void Awake()
    {
        Instance = this;
    }

    public void StartWobble(RectTransform ui, float intensity, float speed)
    {
        wobbling.Add(ui);
        // Calling this twice for one element starts two loops, and a single StopWobble ends both
        // because both check the same set entry.
        StartCoroutine(Wobble(ui, intensity, speed));
    }

    public void StopWobble(RectTransform ui)
    {
        wobbling.Remove(ui);
        ui.localRotation = Quaternion.identity; // reset rotation
    }

    /// <summary>
    /// Loops until StopWobble is called for ui or coroutines on this component are stopped.
    /// </summary>
    IEnumerator Wobble(RectTransform ui, float intensity, float speed)
    {
        while (wobbling.Contains(ui))
        {
            // Swings between -intensity and +intensity degrees on scaled Time.time, so it slows
            // down during slow motion.
            float angle = Mathf.Sin(Time.time * speed) * intensity;
            ui.localRotation = Quaternion.Euler(0, 0, angle);
            yield return null;
        }
    }

    public void ScreenShake(float intensity, float duration)
    {
        StartCoroutine(ShakeRoutine(intensity, duration));
    }

    IEnumerator ShakeRoutine(float intensity, float duration)
    {
        // Offsets are relative to the position when the first running shake started, and that
        // position is restored at the end.
        Transform shaken = Camera.main.transform;
        shakeCounts[shaken] = shakeCounts.GetValueOrDefault(shaken) + 1;
        // Example: shake A starts with the camera at P, count 1. Shake B starts during A, count 2,
        // and TryAdd keeps P. A ends and puts the camera at P, count 1. B ends at P, count 0, and
        // the entry is removed.
        restPositions.TryAdd(shaken, shaken.localPosition);
        Vector3 originalPos = restPositions[shaken];
        float elapsed = 0f;

        while (elapsed < duration)
        {
            float x = Random.Range(-1f, 1f) * intensity;
            float y = Random.Range(-1f, 1f) * intensity;

            Camera.main.transform.localPosition = originalPos + new Vector3(x, y, 0);

            elapsed += Time.unscaledDeltaTime; // unscaled for slow-mo
            yield return null;
        }

        Camera.main.transform.localPosition = originalPos;
        if (--shakeCounts[shaken] == 0)
            restPositions.Remove(shaken);
    }

    public void SlowMo(float ratio, float duration)
    {
        StartCoroutine(SlowMoRoutine(ratio, duration));
    }

    public void TextShake(TMP_Text text, float intensity, float duration)
    {
        StartCoroutine(ShakeTextRoutine(text, intensity, duration));
    }

    public void StartBreathing(TMP_Text text, float intensity)
    {
        breathing.Add(text);
        StartCoroutine(TextBreatheRoutine(text, intensity));
    }

    public void StopBreathing(TMP_Text text)
    {
        breathing.Remove(text);
        text.transform.localScale = Vector3.one; // reset scale
    }

    /// <summary>
    /// Sets timeScale directly with no timer; StopSlowMo or a finishing SlowMoRoutine sets it back
    /// to 1.
    /// </summary>
    public void SetSlowMo(float ratio)
    {
        Time.timeScale = ratio;
    }

    public void StopSlowMo()
    {
        Time.timeScale = 1f;
    }

    IEnumerator SlowMoRoutine(float ratio, float duration)
    {
        // WaitForSecondsRealtime counts real seconds, so a ratio of 0.2 for 0.5 s lasts 0.5 s of
        // wall time. Afterwards timeScale is set to 1, whatever other code set in between.
        Time.timeScale = ratio;
        yield return new WaitForSecondsRealtime(duration);
        Time.timeScale = 1f;
    }

    IEnumerator ShakeTextRoutine(TMP_Text text, float intensity, float duration)
    {
        shakeCounts[text.transform] = shakeCounts.GetValueOrDefault(text.transform) + 1;
        restPositions.TryAdd(text.transform, text.transform.localPosition);
        Vector3 originalPos = restPositions[text.transform];
        float elapsed = 0f;

        while (elapsed < duration)
        {
            float x = Random.Range(-1f, 1f) * intensity;
            float y = Random.Range(-1f, 1f) * intensity;
            text.transform.localPosition = originalPos + new Vector3(x, y, 0);
            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        text.transform.localPosition = originalPos;
        if (--shakeCounts[text.transform] == 0)
            restPositions.Remove(text.transform);
    }

    IEnumerator TextBreatheRoutine(TMP_Text text, float intensity)
    {
        while (breathing.Contains(text))
        {
            // Scale moves between 1 - 0.05 × intensity and 1 + 0.05 × intensity, e.g. 0.9 to 1.1
            // for intensity 2, with one cycle about every 3.14 s.
            float scale = 1f + Mathf.Sin(Time.time * 2f) * 0.05f * intensity;
            text.transform.localScale = new Vector3(scale, scale, 1f);
            yield return null;
        }
    }

    
}
