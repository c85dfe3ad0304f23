/*
 * Base for tutorial hints shown as a blinking Image. The image scales up and down in a ping-pong
 * loop while its alpha alternates between fade-out and fade-in tweens, and each tween's completion
 * callback starts the other. A subclass calls PlayFinalFade to stop the blinking and fade to zero,
 * after which OnFinalFadingCompleted runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public abstract class TutorialState : FsmState {

    [Range(0, 1)]
    public float maxScaleAnimation = .2f;
    public float AnimationCycleDuration = 2;
    protected bool isTutorialStateCompleted;
    protected Image ImageComponent;
    /// <summary>
    /// The option tables are built per instance. Amounts and times are added in Start because they
    /// depend on inspector values.
    /// </summary>
    protected Hashtable scalingAnimation = iTween.Hash("looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear);
    protected Hashtable fadingInAnimation = iTween.Hash("easetype", iTween.EaseType.linear, "from", 0.0f, "to", 1.0f, "onupdate", "OnChangeImageAlpha",
        "oncomplete", "PlayFadingOutAnimation");
    protected Hashtable fadingOutAnimation = iTween.Hash("easetype", iTween.EaseType.linear, "from", 1.0f, "to", 0.0f, "onupdate", "OnChangeImageAlpha",
        "oncomplete", "PlayFadingInAnimation");
    protected Hashtable finalFadingAnimation = iTween.Hash("easetype", iTween.EaseType.linear, "to", 0f, "onupdate", "OnChangeImageAlpha",
        "oncomplete", "OnFinalFadingCompleted");

    protected abstract void OnFinalFadingCompleted();

    protected void PlayBlinkingAnimation() {
        iTween.ScaleBy(gameObject, scalingAnimation);
        PlayFadingOutAnimation();
    }

    private void Start() {
        ImageComponent = GetComponent<Image>();
        InitAnimations();
    }

    private void InitAnimations() {
        // With maxScaleAnimation 0.2, the amount is (1.2, 1.2, 1.2), so each cycle the image grows
        // by a fifth and back.
        Vector3 scaleAnimationAmount = Vector3.one + Vector3.one * maxScaleAnimation;
        scalingAnimation.Add("amount", scaleAnimationAmount);
        scalingAnimation.Add("time", AnimationCycleDuration);
        fadingInAnimation.Add("time", AnimationCycleDuration);
        fadingOutAnimation.Add("time", AnimationCycleDuration);
        // The final fade starts from the alpha the image had at Start, not the alpha at the moment
        // the fade begins.
        finalFadingAnimation.Add("from", ImageComponent.color.a);
        finalFadingAnimation.Add("time", AnimationCycleDuration);
    }

    protected void PlayFadingOutAnimation() {
        iTween.ValueTo(gameObject, fadingOutAnimation);
    }

    protected void PlayFadingInAnimation() {
        iTween.ValueTo(gameObject, fadingInAnimation);
    }

    protected void PlayFinalFade() {
        isTutorialStateCompleted = true;
        // Stopping every tween on this object ends both the scale loop and the alpha ping-pong, so
        // their callbacks cannot restart the blinking.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, finalFadingAnimation);
    }

    protected void OnChangeImageAlpha(float value) {
        Color color = ImageComponent.color;
        color.a = value;
        ImageComponent.color = color;
    }
    
}
