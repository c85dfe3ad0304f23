/*
 * While a collider tagged as the player is inside this box, sets WireFollowerManager's diameter to
 * newDiameter, and restores the value read at Start on exit.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class WireFollowerDiameterChanger : MonoBehaviour {

    public float newDiameter;

    float originalDiameter;
    WireFollowerManager wireManager;

	void Start () {
        wireManager = FindObjectOfType<WireFollowerManager>();
        // The value is captured once at Start, so on exit overlapping changers restore this start
        // value rather than each other's.
        originalDiameter = wireManager.diameter; }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(Constants.PlayerTag))
            wireManager.diameter = newDiameter;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(Constants.PlayerTag))
            wireManager.diameter = originalDiameter;
    }
}
