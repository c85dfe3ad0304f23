/*
 * Spawns the player. Awake switches the input system on, then instantiates the player prefab at a
 * point found by casting a ray straight down from this object. It gives every renderer in the
 * hierarchy the configured material and moves the whole hierarchy to InitialLayer. In the editor,
 * the spawner and the computed point are drawn as gizmos.
 */
using UnityEngine;

public class PlayerInit: MonoBehaviour {
    public GameObject playerPrefab;
    public float verticalOffset;
    [LayerIndex]
    public int InitialLayer;
    public Material material;

    void Awake() {
        EnableInput();
        InstantiatePlayer();
    }

    void InstantiatePlayer() {
        var position = GetPlayerPosition();
        var player = Instantiate(playerPrefab,position,Quaternion.identity) as GameObject;
        SetPlayerMaterial(player);
        ChangeObjectLayerDeep(player);
    }

    void EnableInput() {
        IInput inputSystem = SingletonMonoBehaviour<InputChooser>.Instance.GetInputManager();
        inputSystem.EnableInput();
    }

    void SetPlayerMaterial(GameObject player) {
        var renderers = player.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers) {
            renderer.sharedMaterial = material;
        }
    }

    void ChangeObjectLayerDeep(GameObject objectToChangeLayer) {
        objectToChangeLayer.layer = InitialLayer;
        // Recursion reaches every descendant, not only direct children.
        foreach (Transform child in objectToChangeLayer.transform) {
            ChangeObjectLayerDeep(child.gameObject);
        }
    }

    Vector3 GetPlayerPosition() {
        RaycastHit hit;
        var targetPosition = Physics.Raycast(transform.position,Vector3.down,out hit) ? hit.point : transform.position;
        // A hit on a room object is ignored in favour of the spawner's own position, as when
        // nothing is hit. For example, a spawner at y 5 with offset 1 yields y 6 over a room
        // object, but y 1 over plain ground at y 0.
        if (hit.collider != null && hit.collider.gameObject.GetComponent<RoomObject>() != null) {
            targetPosition = transform.position;
        }
        targetPosition.y += verticalOffset;
        return targetPosition;
    }

    void OnDrawGizmos() {
        var position = GetPlayerPosition();
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position,0.5f);
        Gizmos.DrawLine(transform.position,position);
        Gizmos.color = Color.magenta;
        Gizmos.DrawCube(position,Vector3.one * 0.5f);
    }
}
