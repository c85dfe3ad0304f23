/*
 * Keeps a volume slider in step with progress. Start shows the stored volume, and SetVolume
 * applies a new value to the global audio listener and stores it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SoundVolumeSpinerController : MonoBehaviour {
	
    private void Start() {
	    var spiner = GetComponent<Slider>();
	    spiner.value = SingletonMonoBehaviour<GameProgressManager>.Instance.progress.volume;
	}

    public void SetVolume(float value) {
        AudioListener.volume = value;
        SingletonMonoBehaviour<GameProgressManager>.Instance.progress.volume = value;
    }

}
