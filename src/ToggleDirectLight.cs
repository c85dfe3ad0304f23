/*
 * Switches the SC_DIRECTIONAL_LIGHT shader keyword on this object's shared material by room: on
 * when DirectLightON includes the room entered, off otherwise. The starting keyword state is
 * remembered in Start and written back on destroy.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ToggleDirectLight: MonoBehaviour {

    const string DIRECTIONAL_LIGHT_KEYWORD = "SC_DIRECTIONAL_LIGHT";
    [EnumFlag]
    public RoomNames DirectLightON;
    Material myMaterial;
    bool isDirectionalLightEnabledByDefault;
    RoomManager roomManager;

    void Start () {
        roomManager = FindObjectOfType<RoomManager>();
        var myRenderer = GetComponent<Renderer>();
        // Keyword changes on the shared material affect every renderer using that material, and in
        // the editor they persist in the material asset.
        myMaterial = myRenderer.sharedMaterial;
        isDirectionalLightEnabledByDefault = myMaterial.IsKeywordEnabled(DIRECTIONAL_LIGHT_KEYWORD);
        roomManager.OnChangeRoom += RoomChangeHandler;
    }

    void OnDestroy() {
        if (roomManager != null) {
            roomManager.OnChangeRoom -= RoomChangeHandler;
        }
        ToggleDirectLightKeyword(isDirectionalLightEnabledByDefault); // Restore the default value when exiting play mode
    }

    void RoomChangeHandler(RoomNames currentRoom) {
        ToggleDirectLightKeyword(RoomNamesMethods.ContainsRoom(DirectLightON,currentRoom));
    }

    void ToggleDirectLightKeyword(bool isDirectLightOn) {
        if (isDirectLightOn) {
            myMaterial.EnableKeyword(DIRECTIONAL_LIGHT_KEYWORD);
        }
        else {
            myMaterial.DisableKeyword (DIRECTIONAL_LIGHT_KEYWORD);
        }
    }

}
