/*
 * Pairs a transform, fixed at construction, with a hide flag that callers may change later.
 */
using UnityEngine;

public class FadeObjectNode {
	private bool shouldHide;
	private Transform fadeObject;

	public FadeObjectNode(bool shouldHide, Transform fadeObject) {
		this.shouldHide = shouldHide;
		this.fadeObject = fadeObject;
	}

	public bool ShouldHide {
		get { return shouldHide; }
		set { shouldHide = value; }
	}

	public Transform FadeObject {
		get { return fadeObject; }
	}
}
