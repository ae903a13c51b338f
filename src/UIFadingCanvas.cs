/*
 * Fades a CanvasGroup's alpha in a coroutine: it sets the start value at once, holds it for the
 * delay, moves it by Lerp each frame and finally sets the target exactly.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades its CanvasGroup's alpha.
/// </summary>
public class UIFadingCanvas : MonoBehaviour {

    public void Fade(float from, float to, float duration, float delay) {
        StartCoroutine(Fading(from, to, duration, delay));
    }

    IEnumerator Fading(float from, float to, float duration, float delay) {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = from;
        yield return new WaitForSeconds(delay);

        // A zero duration skips the loop and jumps straight to the target.
        for (float time = 0; time < duration; time += Time.deltaTime) {
            canvasGroup.alpha = Mathf.Lerp(from, to, time / duration);
            yield return null;
        }

        canvasGroup.alpha = to;
    }
}
