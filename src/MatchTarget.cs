/*
 * An object on the DestinationMatcher layer that reacts when the player picks it as a navigation
 * target, by invoking onActivated.
 */
using UnityEngine;
using UnityEngine.Events;

public class MatchTarget : MonoBehaviour {

    public UnityEvent onActivated = new UnityEvent();

    public void Activate() {
        onActivated.Invoke();
    }

}
