/*
 * Flashes a global directional light white at random intervals and announces each strike through
 * an event. A looping coroutine waits, raises OnLightningStruck, then starts an iTween value tween
 * from 0 to 1 whose updates call Lighting. When that tween completes, FadeLighting starts a tween
 * back to 0, which ends in ResetGlobalLightingSource restoring black. Begin and End start and stop
 * the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SixColorLighting;

public class LightningEffect : SceneSingletonMonoBehaviour<LightningEffect>
{

    public delegate void LightningStruck();
    public event LightningStruck OnLightningStruck;

    public GlobalDirectionalLight globalLightingSource;

    public int minTimeBetweenLighting = 3;
    public int maxTimeBetweenLighting = 3;


    IEnumerator lightingCoroutine;

    Color defaultGlobalLightingSourceColor = Color.black;

    /// <summary>
    /// iTween calls onupdate and oncomplete by method name on this gameObject, so Lighting,
    /// FadeLighting and ResetGlobalLightingSource must keep these names and signatures.
    /// </summary>
    Hashtable lightingAnimationProperties = iTween.Hash(
        "from", 0f,
        "to", 1f,
        "time", 1f,
        "onupdate", "Lighting",
        "oncomplete", "FadeLighting",
        "looptype", iTween.LoopType.none,
        "easetype", iTween.EaseType.easeInOutBounce
    );
    Hashtable lightingFadingAnimationProperties = iTween.Hash(
        "from", 1f,
        "to", 0f,
        "time", 0.5f,
        "onupdate", "Lighting",
        "oncomplete", "ResetGlobalLightingSource",
        "looptype", iTween.LoopType.none,
        "easetype", iTween.EaseType.linear
    );

    void Start()
    {
        if (globalLightingSource == null)
        {
            Debug.LogError("Assign a global lighting source component first");
        }
        ResetGlobalLightingSource();
        Begin();
    }



    void OnDestroy()
    {
        StopAllCoroutines();
    }

    public void End()
    {
        StopCoroutine(lightingCoroutine);
    }

    public void Begin()
    {
        lightingCoroutine = LightingCoroutine();
        StartCoroutine(lightingCoroutine);
    }

    IEnumerator LightingCoroutine()
    {
        while (true)
        {
            // The int overload of Random.Range excludes its maximum, so min 3 and max 5 waits 3 or
            // 4 seconds. When both are equal, as with the defaults of 3 and 3, it always waits 3
            // seconds.
            yield return new WaitForSeconds(Random.Range(minTimeBetweenLighting, maxTimeBetweenLighting));
            BroadcastLightningStruckEvent();
            iTween.ValueTo(gameObject, lightingAnimationProperties);
        }
    }

    private void Lighting(float newValue)
    {
        // Every channel, alpha included, is scaled by the tween value, so 0.5 gives (0.5, 0.5,
        // 0.5, 0.5).
        Color color = Color.white * newValue;
        globalLightingSource.LightColor = color;
    }

    private void FadeLighting()
    {
        iTween.ValueTo(gameObject, lightingFadingAnimationProperties);
    }

    private void ResetGlobalLightingSource()
    {
        globalLightingSource.LightColor = defaultGlobalLightingSourceColor;

    }

    private void BroadcastLightningStruckEvent()
    {
        if (OnLightningStruck != null)
        {
            OnLightningStruck();
        }
    }
}
