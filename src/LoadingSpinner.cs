/*
 * Rotates two UI halves in turn by 90 degrees around z. Each rotation starts the next through
 * iTween's oncomplete, which is sent back to this object. After numberOfSpinsBeforeLoading
 * rotations, it tells the first level loader to let its scene activate.
 */
using System.Collections;
using UnityEngine;

public class LoadingSpinner : MonoBehaviour {

    public float SpinDuration = 0.8f;
    public FirstLevelLoader levelLoaderManager;
    public int numberOfSpinsBeforeLoading = 4;
    public RectTransform firstHalf;
    public RectTransform secondHalf;
    RectTransform currentHalf;
    int currentSpins;
    Hashtable spinningAnimation =
        iTween.Hash("z", 90f,
                    "delay",.5f,
                    "easetype", iTween.EaseType.easeOutQuart,
                    "looptype", iTween.LoopType.none,
                    "oncomplete","Spin"
                   );
    void Start () {
        currentHalf = secondHalf;
        spinningAnimation.Add("oncompletetarget",gameObject);
        spinningAnimation.Add("time", SpinDuration);
        Spin();
    }

    void Spin () {
        // With the defaults of 4 spins, each taking a 0.5 s delay plus 0.8 s, this branch is
        // reached about 5.2 s after Start.
        if (currentSpins == numberOfSpinsBeforeLoading) {
            levelLoaderManager.StartFirstLevel();
            return;
        }
        currentHalf = currentHalf == firstHalf ? secondHalf : firstHalf;
        iTween.RotateAdd(currentHalf.gameObject,spinningAnimation);
        currentSpins++;
    }
}
