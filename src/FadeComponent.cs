/*
 * Fades every shared material on the object's renderer by driving its '_Alpha' float from a
 * coroutine, enabling the renderer before a fade in and disabling it after a fade out. FadeIn and
 * FadeOut ignore a call that repeats the current state, stop any running fade and start a new one.
 * Awake must run first to cache the renderer, materials and starting alpha, which OnDestroy writes
 * back.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Component that allows for fading in and out of objects.
/// </summary>
[RequireComponent(typeof(Renderer))]
public class FadeComponent : MonoBehaviour {
    // Constants for the way the the objects are transparent - they have an 'Alpha' property
    private const string ALPHA_PROPERTY_NAME = "_Alpha";

    /// <summary>
    /// A delegate that is invoked on the complition of the transition.
    /// </summary>
    public delegate void OnCompleted();
    /// <summary>
    /// Called only when a fade loop runs to its end; a fade stopped by a later FadeIn or FadeOut
    /// never calls it.
    /// </summary>
    public OnCompleted OnCompletedEvent;

    // The render of the object
    private Renderer objectRenderer;

    // Materials of the object
    private Material[] materials;

    // Time for the transparency to change
    public float fadeTime = 1.0f;

    // Original alpha of the materials
    private float originalAlpha = 1.0f;

    public bool shouldFadeAutomatically = true;

    // State of the transition
    private FadeState fadeState;

    private static readonly float TRANSPARENT = 0.0f;
    private static readonly float OPAQUE = 1.0f;

    public FadeState FadeState {
        get { return fadeState; }
    }

    /// <summary>
    /// Unity messages that sets up the component.
    /// </summary>
    private void Awake() {
        objectRenderer = GetComponent<Renderer>();
        materials = objectRenderer.sharedMaterials;

        // Starting as fadingIn makes a first FadeIn return at once, so only FadeOut can begin the
        // first transition.
        fadeState = FadeState.fadingIn;

        if (!IsObjectMaterialValid()) {
            Debug.LogError("The material on " + transform.name + " has no '_Alpha' property");
            return;
        }
        // The first material's alpha stands for all of them; when any material lacks the property
        // this is skipped and originalAlpha stays 1.
        originalAlpha = GetMaterialsAplha();
    }
    
    /// <summary>
    /// Sets the alpha of the materials.
    /// </summary>
    /// <param name="alpha">The new alpha</param>
    private void SetAlpha(float alpha) {
        foreach (var material in materials) {
            material.SetFloat(ALPHA_PROPERTY_NAME, alpha);
        }
    }

    /// <summary>
    /// Gets the alpha of the current materials.
    /// </summary>
    private float GetMaterialsAplha() {
        return materials[0].GetFloat(ALPHA_PROPERTY_NAME);
    }

    /// <summary>
    /// Whether all materials have the alpha property.
    /// </summary>
    private bool IsObjectMaterialValid() {
        bool isMaterialValid = true;

        foreach (var material in materials) {
            // Using &= checks every material, so one missing property makes the result false; with
            // no materials it stays true.
            isMaterialValid &= material.HasProperty(ALPHA_PROPERTY_NAME);
        }

        return isMaterialValid;
    }

    /// <summary>
    /// The fading transitions.
    /// </summary>
    /// <param name="time">The duration of the fade</param>
    /// <param name="targetState">`OPAQUE` if fading in and `TRANSPARENT` if 
    /// fading out</param>
    private IEnumerator Fade(float time, float targetState) {
        SetInitialAlpha(targetState);

        // t advances by the share of fadeTime each frame covers; with fadeTime 2 and 0.5 second
        // frames it runs at t = 0, 0.25, 0.5, 0.75 and 1.
        for (float t = 0.0f; t <= 1.0f; t += Time.deltaTime/time) {
            float currentAlpha = GetMaterialsAplha();

            if (targetState == OPAQUE && originalAlpha != OPAQUE) {
                // Lerping from the current alpha rather than a fixed start makes the change speed
                // up each frame; a fade in aims at originalAlpha when that differs from opaque.
                currentAlpha = Mathf.Lerp(currentAlpha, originalAlpha, t);
            }
            else { 
                currentAlpha = Mathf.Lerp(currentAlpha, targetState, t);
            }

            SetAlpha(currentAlpha);
            yield return null;
        }

        CleanUpAfterFade(targetState);

        if (OnCompletedEvent != null) {
            OnCompletedEvent();
        }
    }

    /// <summary>
    /// Sets the initial alpha. Fadeing in requires that the component is 
    /// enabled before starting the Fade coroutine, but fading out requires it 
    /// to stay enabled. This allows for both use cases.
    /// </summary>
    private void SetInitialAlpha(float targetState) {
        if (targetState == OPAQUE) {
            objectRenderer.enabled = true;
        }
    }

    /// <summary>
    /// Cleanup after fade. Sets the renderer to be disabled after fade out.
    /// </summary>
    private void CleanUpAfterFade(float targetState) {
        if (targetState == TRANSPARENT) {
            objectRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Fade the object in.
    /// </summary>
    public void FadeIn() { 
        if (fadeState == FadeState.fadingIn) {
            return;
        }

        fadeState = FadeState.fadingIn;

        // Stops a running fade out so its cleanup cannot disable the renderer after this fade in
        // starts.
        StopAllCoroutines();
        objectRenderer.enabled = true;
        StartCoroutine(Fade(fadeTime, OPAQUE));
    }

    /// <summary>
    /// Fade the object out.
    /// </summary>
    public void FadeOut() {
        if (fadeState == FadeState.fadingOut) {
            return;
        }

        fadeState = FadeState.fadingOut;

        StopAllCoroutines();
        StartCoroutine(Fade(fadeTime, TRANSPARENT));
    }

    private void OnDestroy() {
        // Restores the alpha read in Awake on the shared materials.
        SetAlpha(originalAlpha);
    }
}
