/*
 * Fades a UI element and all its child canvas renderers between two alpha levels using iTween
 * value tweens. Fading in activates the object first, and fading out deactivates it on completion.
 * Subclasses build on FadeIn and FadeOut.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasRenderer))]
public class FadingUI : MonoBehaviour {

	[Range(0, 1)]
	public float InvisibleValue;
	public float FadingTime = 1;
	[Range(0, 1)]
	public float VisibleValue = 1;
    protected CanvasRenderer myCanvasRenderer;
    protected CanvasRenderer[] childCanvasRenderers;
    protected Hashtable fadeInAnimation = iTween.Hash("easetype", iTween.EaseType.easeOutQuint);
    protected Hashtable fadeOutAnimation = iTween.Hash("easetype", iTween.EaseType.easeOutQuint);

    protected virtual void Awake() {
        myCanvasRenderer = GetComponent<CanvasRenderer>();
        // Renderers are collected once in Awake, so ones added later are not faded. The array also
        // contains this object's own renderer.
        childCanvasRenderers = GetComponentsInChildren<CanvasRenderer>();
        fadeInAnimation.Add("from", InvisibleValue);
        fadeInAnimation.Add("to", VisibleValue);
        fadeInAnimation.Add("time", FadingTime);
        fadeInAnimation.Add("onupdate", "Fade");
        fadeOutAnimation.Add("from", VisibleValue);
        fadeOutAnimation.Add("to", InvisibleValue);
        fadeOutAnimation.Add("time", FadingTime);
        fadeOutAnimation.Add("onupdate", "Fade");
        fadeOutAnimation.Add("oncomplete", "FadingOutCompleted");
    }

    public void FadeIn() {
	    gameObject.SetActive(true);
	    // Setting the starting alpha right away keeps the element from showing at its old alpha
	    // before the tween's first update.
	    Fade(InvisibleValue);
        iTween.ValueTo(gameObject, fadeInAnimation);
    }

    public void FadeOut() {
        iTween.ValueTo(gameObject, fadeOutAnimation);
    }

    protected void Fade(float value) {
        myCanvasRenderer.SetAlpha(value);
        foreach (var canvasRenderer in childCanvasRenderers) {
            canvasRenderer.SetAlpha(value);
        }
    }

    protected void FadingOutCompleted() {
	    gameObject.SetActive(false);
    }

}
