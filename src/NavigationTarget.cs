/*
 * What the player's click or tap selected: the kind of target, the hit point, its surface normal,
 * its distance from the camera and the object hit. Clear resets it to no object at infinite
 * distance, so any hit is closer.
 */
using UnityEngine;

public class NavigationTarget {

    public NavigationTargetType type;
    public float distance;
    public Vector3 position;
    public Vector3 normal;
    public GameObject gameObject;

    public NavigationTarget() {
        Clear();
    }

    public void UpdateTarget(RaycastHit hit) {
        position = hit.point;
        normal = hit.normal;
        distance = hit.distance;
        gameObject = hit.collider.gameObject;
    }

    public void Clear() {
        type = NavigationTargetType.Object;
        distance = float.PositiveInfinity;
        gameObject = null;
    }

}
