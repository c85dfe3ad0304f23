/*
 * Switches a renderer between its original shared material and material2 according to the room
 * RoomManager reports. It checks the start room on enable and follows OnChangeRoom until disabled.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class RoomMaterialSwapper : MonoBehaviour {

    Material defaultMaterial;
    [EnumFlag]
    public RoomNames roomDefaultMaterial;

    public Material material2;
    [EnumFlag]
    public RoomNames roomMaterial2;

    Renderer myRenderer;
    RoomManager roomManager;

	void OnEnable () {
        myRenderer = GetComponent<Renderer>();
        defaultMaterial = myRenderer.sharedMaterial;

        roomManager = FindObjectOfType<RoomManager>();
        ChooseMaterial(roomManager.startRoom);
        roomManager.OnChangeRoom += ChooseMaterial;

	}

    void OnDisable()
    {
        if (roomManager != null)
        {
            roomManager.OnChangeRoom -= ChooseMaterial;
        }
    }

    private void ChooseMaterial(RoomNames newlyEnteredRoom)
    {
        // The default material wins when a room is flagged in both masks. A room flagged in
        // neither leaves whatever material is currently shown.
        if (RoomNamesMethods.ContainsRoom(roomDefaultMaterial, newlyEnteredRoom))
        {
            myRenderer.sharedMaterial = defaultMaterial;
        }
        else if(RoomNamesMethods.ContainsRoom(roomMaterial2, newlyEnteredRoom))
        {
            myRenderer.sharedMaterial = material2;
        }
    }
}
