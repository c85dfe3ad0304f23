/*
 * Marks a scene object as belonging to one or more rooms and switches its visibility. Enabling
 * moves it to the current-room layer and turns its renderer and box collider on. Disabling
 * restores its original layer and turns both off. Every object is hidden after Awake until
 * RoomManager enables its room.
 */
using UnityEngine;

public class RoomObject: MonoBehaviour {
    [EnumFlag("Rooms that object appears")]
    public RoomNames room;
    int defaultLayer;
    Renderer rendererComponent;
    BoxCollider boxCollider;

    void Awake() {
        InitRoomObject();
        DisableRoomObject();
    }

    public void InitRoomObject() {
        // Captured before any switch so that DisableRoomObject can restore it.
        defaultLayer = gameObject.layer;
        rendererComponent = GetComponent<Renderer>();
        boxCollider = GetComponent<BoxCollider>();
    }

    public void EnableRoomObject() {
        gameObject.layer = LayerMask.NameToLayer(Constants.CurrentRoomLayerName);
        if (rendererComponent != null) {
            rendererComponent.enabled = true;
        }
        if (boxCollider != null) {
            boxCollider.enabled = true;
        }
    }

    public void DisableRoomObjectIfNecesary(RoomNames newRoom) {
        if (room.ContainsRoom(newRoom)) {
            return;
        }
        DisableRoomObject();
    }

    public void DisableRoomObject() {
        gameObject.layer = defaultLayer;
        if (rendererComponent != null) {
            rendererComponent.enabled = false;
        }
        if (boxCollider != null) {
            boxCollider.enabled = false;
        }
    }

}
