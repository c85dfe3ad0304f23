/*
 * Editor helper that draws a room object as a gizmo when its room flags include every room
 * selected in currentRoomsToDisplay. Mesh objects have their renderer hidden while this component
 * is enabled and are drawn as a solid gizmo mesh. The mesh uses the selection's colour, or red
 * when that selection has none. Objects without a mesh filter get a wire sphere instead, and
 * destroying the component turns the renderer back on.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RoomObject))]
[ExecuteInEditMode]
public class RoomObjectGizmo: MonoBehaviour {
    /// <summary>
    /// These are public and hidden from the inspector; this class only reads them.
    /// </summary>
    [HideInInspector]
    public RoomNames currentRoomsToDisplay;
    [HideInInspector]
    public Dictionary<RoomNames,Color> roomsColor;
    const float emptyObjectSphereRadius = 1;
    MeshFilter meshFilter;
    RoomObject roomObject;
    Renderer rendererComponent;

    void OnEnable() {
        if (roomObject == null) {
            roomObject = GetComponent<RoomObject>();
        }
        if (meshFilter == null) {
            meshFilter = GetComponent<MeshFilter>();
            if (meshFilter) {
                rendererComponent = GetComponent<Renderer>();
                if (rendererComponent) {
                    rendererComponent.enabled = false;
                }
            }
        }
    }

    void OnDestroy() {
        if (rendererComponent) {

            rendererComponent.enabled = true;
        }
    }

    void OnDrawGizmos() {

        if (!ContainsRoom(roomObject.room,currentRoomsToDisplay)) {
            return;
        }
        CalculateGizmoColor();
        DrawGizmo();
    }

    void DrawGizmo() {
        if (meshFilter != null) {
            Mesh mesh = meshFilter.sharedMesh;
            Gizmos.DrawMesh(mesh,transform.position,transform.rotation,transform.lossyScale);
        }
        else {
            Gizmos.DrawWireSphere(transform.position,emptyObjectSphereRadius);
        }
    }

    void CalculateGizmoColor() {
        // Colours are keyed by the exact selection value, not by individual room bits.
        if (roomsColor != null && roomsColor.ContainsKey(currentRoomsToDisplay)) {
            Gizmos.color = roomsColor[currentRoomsToDisplay];
        }
        else {
            Gizmos.color = Color.red;
        }
    }

    bool ContainsRoom(RoomNames myRoom,RoomNames otherRoom) {
        return (myRoom & otherRoom) == otherRoom;
    }

}
