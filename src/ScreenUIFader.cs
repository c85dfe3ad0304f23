/*
 * Fades a full-screen image between black and clear in a coroutine driven by a TimeInterpolator.
 * FadeIn goes from opaque black to transparent with the canvas sorted behind other canvases.
 * FadeOut goes from clear to opaque with the canvas in front, blocking raycasts. It can fade in
 * automatically on Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class ScreenUIFader : MonoBehaviour {

    private const int SORTING_ORDER_BG = -1;
    private const int SORTING_ORDER_FG = 1;

    public RawImage fadeImage;

    private Canvas fadeCanvas;
    private TimeInterpolator timeInterpolator;

    public bool shouldFadeAtBeginning = true;
    public float timeToFadeInBeginning = 3;

    void Awake() {
        fadeCanvas = GetComponent<Canvas>();
        fadeImage.raycastTarget = false;
        timeInterpolator = new TimeInterpolator();
        if (shouldFadeAtBeginning) {
            FadeIn(timeToFadeInBeginning);
        }
    }

    public void FadeIn(float fadingTime) {
        fadeImage.color = Color.black;
        fadeImage.raycastTarget = false;
        StartCoroutine(Fade(fadingTime, 0, SORTING_ORDER_BG));
    }

    public void FadeOut(float fadingTime) {
        fadeImage.color = Color.clear;
        // Blocking raycasts while fading out stops clicks from reaching the UI behind the
        // darkening screen.
        fadeImage.raycastTarget = true;
        StartCoroutine(Fade(fadingTime, 1, SORTING_ORDER_FG));
    }

    IEnumerator Fade(float fadingTime, float valueToFade, int sortOrderOfCanvas) {
        fadeCanvas.sortingOrder = sortOrderOfCanvas;
        timeInterpolator.SetTargetTime(fadingTime);
        Color originalColor = fadeImage.color;
        Color targetColor = new Color(originalColor.r, originalColor.g, originalColor.b, valueToFade);
        while (true) {
            fadeImage.color = Color.Lerp(originalColor, targetColor, timeInterpolator.Step());
            // The loop ends once alpha is within 0.005 of the target, then snaps to the exact
            // target.
            if (Mathf.Abs(fadeImage.color.a - targetColor.a) <= .005f) {
                fadeImage.color = targetColor;
                break;
            }
            yield return null;
        }
    }
}
