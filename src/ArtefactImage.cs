/*
 * Colours a totem-piece icon light if progress records its piece type as found, and dark
 * otherwise. While the piece is not found, it listens for the matching artefact in the scene, if
 * there is one, being picked and switches to the found colour at the first pick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

[RequireComponent(typeof(Image))]
public class ArtefactImage : MonoBehaviour {

    public ArtefactType type;
	public Color foundColor = new Color(.8f, .8f, .8f);
	public Color NotFoundColor = new Color(.11f, .11f, .11f);
	private Artefact artefact;
	private Image myImage;
	
	void Start () {
	    myImage = GetComponent<Image>();
	    if (IsArtefactFound()) {
	        myImage.color = foundColor;
	    }
	    else {
	        myImage.color = NotFoundColor;
	        InitSubscription();
	    }
	}

	private bool IsArtefactFound() {
	    if (type == ArtefactType.LeftWing &&
	        SingletonMonoBehaviour<GameProgressManager>.Instance.progress.isTotemLeftWingFound) {
	        return true;
	    }
	    if (type == ArtefactType.Head &&
	        SingletonMonoBehaviour<GameProgressManager>.Instance.progress.isTotemHeadFound) {
	        return true;
	    }
	    if (type == ArtefactType.RightWing &&
	        SingletonMonoBehaviour<GameProgressManager>.Instance.progress.isTotemRightWingFound) {
	        return true;
	    }
        return false;
	}

	private void InitSubscription() {
	    Artefact[] artifactObjects = FindObjectsOfType<Artefact>();
	    // When several artefacts share the type, the last match in the search is the one tracked.
	    foreach (var artifactObject in artifactObjects) {
	        if (artifactObject.type == type) {
	            artefact = artifactObject;
	        }
	    }
	    if (artefact != null) {
	        artefact.OnArtefactPicked += OnArtefactsPickedHandler;
	    }
	}

	private void OnArtefactsPickedHandler() {
	    myImage.color = foundColor;
        // Unsubscribing after the first pick makes this handler run only once.
        artefact.OnArtefactPicked -= OnArtefactsPickedHandler;
	}
}
