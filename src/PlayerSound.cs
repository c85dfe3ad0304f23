/*
 * Loops this object's audio while the watched PlayerNavigation reports movement and stops it when
 * movement ends; checking isPlaying keeps Play from restarting the clip every frame.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayerSound : MonoBehaviour {

	public PlayerNavigation playerNavigation;

	private AudioSource audioSource;

	// Use this for initialization
	void Start () {
			audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		bool wasStartedMoving = playerNavigation.IsPlayerMoving() && !audioSource.isPlaying;
		bool wasStoppedMoving = !playerNavigation.IsPlayerMoving() && audioSource.isPlaying;

		if(wasStartedMoving){
			audioSource.loop = true;
			audioSource.Play();
		}
		else if (wasStoppedMoving){
			audioSource.Stop();
		}
	}
}
