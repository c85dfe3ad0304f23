/*
 * Slides the in-game menu panel up into view while fading it in, and slides it back down while
 * fading it out. A separate fading background and an input blocker image change along with it.
 * Listeners receive the state when showing starts, and again only once hiding has finished fading.
 * When the hide completes, the menu button is shown again. Start must run before ShowMenu or
 * HideMenu, because it builds the tween tables.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(CanvasRenderer))]
public class MainMenu : SceneSingletonMonoBehaviour<MainMenu> {

    public enum VisibilityState {Visible, Invisible} 
    public delegate void ChangedVisibilityState(VisibilityState state);
    public event ChangedVisibilityState OnChangedVisibilityState;
    public Image InputBlockerImage;
    public GameMenuToggler MenuButton;
    public FadingUI FadingBackgroundImage;
    private VisibilityState visibilityState;
    private RectTransform myRectTransform;
    private CanvasRenderer myCanvasRenderer;
    private CanvasRenderer[] childCanvasRenderers;
    private Vector2 visiblePosition;
    private Vector2 hidenPosition;
    public float TransitionDuration = 1;
    private Hashtable showAnimation = iTween.Hash("easetype", iTween.EaseType.easeOutCubic);
    private Hashtable hideAnimation = iTween.Hash("easetype", iTween.EaseType.easeOutCubic);
    private Hashtable fadeInAnimation = iTween.Hash("easetype", iTween.EaseType.easeOutQuint);
    private Hashtable fadeOutAnimation = iTween.Hash("easetype", iTween.EaseType.easeOutQuint);
    
    private void Start() {
        FadingBackgroundImage.gameObject.SetActive(false);
        myRectTransform = GetComponent<RectTransform>();
        myCanvasRenderer = GetComponent<CanvasRenderer>();
        childCanvasRenderers = GetComponentsInChildren<CanvasRenderer>();
        InitStatePositions();
        InitAnimations();
        visibilityState = VisibilityState.Invisible;
    }

    private void InitStatePositions() {
        visiblePosition = myRectTransform.anchoredPosition;
        // The hidden position is lowered by the panel's bottom offset. For example, anchored y 0
        // with offsetMin.y 300 gives a hidden y of -300, which puts the panel's bottom edge on its
        // lower anchor.
        hidenPosition = new Vector2(visiblePosition.x, visiblePosition.y - myRectTransform.offsetMin.y);
        myRectTransform.anchoredPosition = hidenPosition;
    }

    private void InitAnimations() {
        showAnimation.Add("from", hidenPosition.y);
        showAnimation.Add("to", visiblePosition.y);
        showAnimation.Add("time", TransitionDuration);
        showAnimation.Add("onupdate", "OnMenuMoved");
        hideAnimation.Add("from", visiblePosition.y);
        hideAnimation.Add("to", hidenPosition.y);
        hideAnimation.Add("time", TransitionDuration);
        hideAnimation.Add("onupdate", "OnMenuMoved");
        fadeInAnimation.Add("from", 0f);
        fadeInAnimation.Add("to", 1f);
        fadeInAnimation.Add("time", TransitionDuration);
        fadeInAnimation.Add("onupdate", "Fade");
        fadeOutAnimation.Add("from", 1f);
        fadeOutAnimation.Add("to", 0f);
        fadeOutAnimation.Add("time", TransitionDuration);
        fadeOutAnimation.Add("onupdate", "Fade");
        fadeOutAnimation.Add("oncomplete", "FadingOutCompleted");
    }


    public void ShowMenu() {
        gameObject.SetActive(true);
        // Zeroing alpha before the tweens run makes the panel start transparent, and the fade-in
        // then brings it up.
        Fade(0);
        FadeInBackground();
        // The state is broadcast at the start of showing, so listeners such as the progress panel
        // react while the menu animates in.
        visibilityState = VisibilityState.Visible;
        BroadcastVisibilityStateChange();
        // The blocker image is off while the menu is open and is turned back on when hiding
        // begins.
        InputBlockerImage.gameObject.SetActive(false);
        iTween.ValueTo(gameObject, showAnimation);
        iTween.ValueTo(gameObject, fadeInAnimation);
    }

    public void HideMenu() {
        InputBlockerImage.gameObject.SetActive(true);
        FadeOutBackground();
        // Invisible is set here but broadcast only from FadingOutCompleted, after the fade-out
        // ends.
        visibilityState = VisibilityState.Invisible;
        iTween.ValueTo(gameObject, hideAnimation);
        iTween.ValueTo(gameObject, fadeOutAnimation);
    }

    private void BroadcastVisibilityStateChange() {
        if (OnChangedVisibilityState != null) {
            OnChangedVisibilityState(visibilityState);
        }
    }


    private void OnMenuMoved(float value) {
        Vector2 position = myRectTransform.anchoredPosition;
        position.y = value;
        myRectTransform.anchoredPosition = position;
    }

    /// <summary>
    /// Applies the same alpha to this panel and to every child renderer collected at Start.
    /// </summary>
    private void Fade(float value) {
        myCanvasRenderer.SetAlpha(value);
        foreach (var canvasRenderer in childCanvasRenderers) {
            canvasRenderer.SetAlpha(value);
        }
    }

    private void FadingOutCompleted() {
        gameObject.SetActive(false);
        MenuButton.ShowButton();
        BroadcastVisibilityStateChange();
    }

    public void FadeInBackground() {
        FadingBackgroundImage.FadeIn();
    }

    public void FadeOutBackground() {
        FadingBackgroundImage.FadeOut();
    }
    
}
