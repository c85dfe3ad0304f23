/*
 * Fades out objects sitting between the main camera and the player, and fades them back in once
 * they are clear. On frames where the player moves or the camera rotates, every tracked node is
 * first unmarked. Rays from the camera to the player's feet and head then mark hit objects whose
 * FadeComponent fades automatically. Marked objects and their children fade out, while unmarked
 * ones fade in and leave the list unless their parent is still hidden. objectsToHide carries that
 * state from frame to frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisibilityObjectManager : MonoBehaviour
{
    Transform player;
    PlayerNavigation playerNavigation;

    CameraMovement cameraMovement;

    private Vector3 playerHeadOffset;
    private Vector3 playerFeetOffset;

    List<FadeObjectNode> objectsToHide = new List<FadeObjectNode>();

    /// <summary>
    /// Static and rebuilt in Awake from three named layers; both raycast hits and the fade-in check
    /// are limited to these layers.
    /// </summary>
    private static int LAYER_MASK_TO_FIND_FADING_OBJECTS;

    void Awake()
    {
        LAYER_MASK_TO_FIND_FADING_OBJECTS = (1 << LayerMask.NameToLayer(Constants.ObjectsToHideLayerName)) | (1 << LayerMask.NameToLayer(Constants.CurrentRoomLayerName)) | (1 << LayerMask.NameToLayer(Constants.OverlayLayerName));
    }

    void Start()
    {

        Player player = FindObjectOfType<Player>();
        this.player = player.transform;
        playerNavigation = player.playerNavigation;
        if (playerNavigation == null)
        {
            Debug.LogError("Player doesn't have PlayerNavigation component.");
        }
        InitPlayerOffset();

        cameraMovement = Camera.main.GetComponent<CameraMovement>();
        if(cameraMovement == null)
        {
            Debug.LogError("Main Camera doesn't have CameraMovement component.");
        }
    }

    private void InitPlayerOffset()
    {
        BoxCollider playerCollider = player.GetComponent<BoxCollider>();

        // The head and feet points are the top and bottom centres of the player's box collider.
        // For example, center y 1 and size y 2 give offsets of y 2 and y 0.
        playerHeadOffset = playerCollider.center;
        playerHeadOffset.y += playerCollider.size.y / 2f;

        playerFeetOffset = playerCollider.center;
        playerFeetOffset.y -= playerCollider.size.y / 2f;
    }

    // Update is called once per frame
    void Update()
    {
        // When neither the player moves nor the camera rotates, the list and all fades stay as
        // they were.
        if (!ShouldCheckObjects())
        {
            return;
        }
        // Flags must be cleared before raycasting so that only this frame's hits stay marked.
        // Hiding runs before showing so that parent states are final when children are tested.
        ResetHidingAllObjects();
        FindAllObjectsBetweenPlayerAndCamera();
        HideAllObjectsBetweenPlayerAndCamera();
        ShowAllHidingObjectsThatAreLeft();
    }

    private bool ShouldCheckObjects()
    {
        return playerNavigation.IsPlayerMoving() || cameraMovement.isRotating;
    }

    private void FindAllObjectsBetweenPlayerAndCamera()
    {
        Vector3 feetPosition = player.position + playerFeetOffset;
        Vector3 headPosition = player.position + playerHeadOffset;

        CheckVisibility(feetPosition);
        CheckVisibility(headPosition);
    }

    private void CheckVisibility(Vector3 position)
    {
        Vector3 screenPosition = Camera.main.WorldToScreenPoint(position);

        // Converting to a screen point and back yields a ray from the camera through that world
        // point.
        Ray fromCameraToPlayer = Camera.main.ScreenPointToRay(screenPosition);
        Debug.DrawRay(fromCameraToPlayer.origin, fromCameraToPlayer.direction * 100f);

        // The ray is cut at the camera-to-point distance, so objects behind the player are not
        // hit.
        float distance = Vector3.Distance(Camera.main.transform.position, position);

        RaycastHit[] hits;
        hits = Physics.RaycastAll(fromCameraToPlayer, distance, LAYER_MASK_TO_FIND_FADING_OBJECTS);
        foreach (RaycastHit hit in hits)
        {
            Transform objectHit = hit.transform;
            if (shouldMark(objectHit))
            {
                MarkObjectToHide(objectHit);
            }

        }
    }

    private bool shouldMark(Transform obj)
    {
        FadeComponent fade = obj.GetComponent<FadeComponent>();
        if (fade)
        {
            return fade.shouldFadeAutomatically;
        }
        return false;
    }


    private RoomNames GetObjectRoomName(GameObject roomObject)
    {
        RoomNames roomName = RoomNames.NONE;

        RoomObject roomObj = roomObject.GetComponent<RoomObject>();

        if (roomObj != null)
        {
            roomName = roomObj.room;
        }
        return roomName;
    }

    private void MarkObjectToHide(Transform transform)
    {
        // Matching by instance ID keeps each transform in the list at most once, so a second hit
        // from the other ray only re-sets its flag.
        FadeObjectNode fadeObject = objectsToHide.Find((node) => { return node.FadeObject.GetInstanceID() == transform.GetInstanceID(); });

        if (fadeObject != null)
        {
            fadeObject.ShouldHide = true;
        }
        else
        {
            fadeObject = new FadeObjectNode(true, transform);
            objectsToHide.Add(fadeObject);
        }
    }

    private void HideAllObjectsBetweenPlayerAndCamera()
    {
        foreach (FadeObjectNode objectToHide in objectsToHide)
        {
            if (objectToHide.ShouldHide)
            {
                HideObject(objectToHide.FadeObject);
            }
        }
    }
    private void ShowAllHidingObjectsThatAreLeft()
    {
        foreach (FadeObjectNode objectToHide in objectsToHide)
        {

            // An object whose layer has left the mask is not faded in here, though the RemoveAll
            // below still drops it from the list.
            if (!objectToHide.ShouldHide && !isObjectChildOfHiddenParent(objectToHide) && isHiddenObjectStillInValidLayer(objectToHide))
            {
                ShowObject(objectToHide.FadeObject);
            }
        }

        // remove all objects already shown and which parent are shown
        objectsToHide.RemoveAll((fadeObject) => { return !fadeObject.ShouldHide && !isObjectChildOfHiddenParent(fadeObject); });
    }

    private bool isHiddenObjectStillInValidLayer(FadeObjectNode fadeObjectNode)
    {
        // OR-ing the object's layer bit into the mask changes nothing only when that bit is
        // already set. For example, layer 9 in a mask holding bits 8, 9 and 10 returns true.
        return LAYER_MASK_TO_FIND_FADING_OBJECTS == (LAYER_MASK_TO_FIND_FADING_OBJECTS | (1 << fadeObjectNode.FadeObject.gameObject.layer));
    }

    private bool isObjectChildOfHiddenParent(FadeObjectNode child)
    {
        // Only the direct parent counts, and only when that parent is itself a tracked node marked
        // to hide.
        Transform parent = child.FadeObject.parent;
        foreach (FadeObjectNode obj in objectsToHide)
        {
            if (obj.FadeObject == parent && obj.ShouldHide)
            {
                return true;
            }
        }
        return false;
    }



    private void ResetHidingAllObjects()
    {
        foreach (FadeObjectNode objectToHide in objectsToHide)
        {
            objectToHide.ShouldHide = false;
        }
    }

    private void ShowObject(Transform transform)
    {
        FadeComponent fade = transform.gameObject.GetComponent<FadeComponent>();
        if (fade == null)
        {
            Debug.LogWarning("Cannot find fading component on object:" + transform.name);
            return;
        }
        fade.FadeIn();
        // Recurses through all descendants. A child without a FadeComponent logs a warning, and
        // its own children are skipped.
        foreach (Transform child in transform)

        {
            ShowObject(child);
        }
    }

    private void HideObject(Transform transform)
    {
        FadeComponent fade = transform.gameObject.GetComponent<FadeComponent>();
        if (fade == null)
        {
            Debug.LogWarning("Cannot find fading component on object" + transform.name);
            return;
        }
        fade.FadeOut();
        foreach (Transform child in transform)
        {
            HideObject(child);
        }
    }
}
