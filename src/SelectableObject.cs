/*
 * Marks an object the player can select. Selecting it sends the player to
 * NavigationTargetWhenSelected and invokes onSelected, which the scene wires to its reaction.
 */
using UnityEngine;
using UnityEngine.Events;

public class SelectableObject : MonoBehaviour {

    public Transform NavigationTargetWhenSelected;
    public UnityEvent onSelected = new UnityEvent();

    public void OnObjectSelected() {
        onSelected.Invoke();
    }

}
