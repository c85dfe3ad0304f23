/*
 * A totem piece lying in the level. When the player walks into it, progress records the piece as
 * found, OnArtefactPicked is raised and the artefact disappears. A piece already found is removed
 * at load.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Artefact : MonoBehaviour {

    public ArtefactType type;

    public delegate void ArtefactPicked();
    public event ArtefactPicked OnArtefactPicked;

    void Awake() {
        if (IsFound()) {
            Destroy(gameObject);
            return;
        }
        GetComponent<BoxCollider>().isTrigger = true;
    }

    void OnTriggerEnter(Collider other) {
        if (!other.CompareTag(Constants.PlayerTag)) {
            return;
        }
        RecordAsFound();
        if (OnArtefactPicked != null) {
            OnArtefactPicked();
        }
        Destroy(gameObject);
    }

    private bool IsFound() {
        GameProgress progress = SingletonMonoBehaviour<GameProgressManager>.Instance.progress;
        switch (type) {
            case ArtefactType.LeftWing: return progress.isTotemLeftWingFound;
            case ArtefactType.Head: return progress.isTotemHeadFound;
            case ArtefactType.RightWing: return progress.isTotemRightWingFound;
        }
        return false;
    }

    private void RecordAsFound() {
        GameProgress progress = SingletonMonoBehaviour<GameProgressManager>.Instance.progress;
        switch (type) {
            case ArtefactType.LeftWing: progress.isTotemLeftWingFound = true; break;
            case ArtefactType.Head: progress.isTotemHeadFound = true; break;
            case ArtefactType.RightWing: progress.isTotemRightWingFound = true; break;
        }
    }

}
