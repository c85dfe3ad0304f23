/*
 * Loads the next level through this object's LevelLoader when anything enters the trigger,
 * disabling its own box collider first so further entries cannot fire the load again.
 */
using UnityEngine;

[RequireComponent(typeof(LevelLoader))]
[RequireComponent(typeof(BoxCollider))]
public class LoadingNewLevelTrigger : MonoBehaviour {

	private BoxCollider boxCollider;
	private LevelLoader loadingNewLevel;

	void Start () {
		boxCollider = GetComponent<BoxCollider>();
		loadingNewLevel = GetComponent<LevelLoader>();
	}

	void OnTriggerEnter () {
		boxCollider.enabled = false;
		loadingNewLevel.Load();
	}
}
