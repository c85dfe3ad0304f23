/*
 * Hides a wall by disabling its box collider and fading it and its listed extra FadeComponents out
 * when the camera is at one of a set of angle states, and shows it otherwise. InitWall picks the
 * set for the current room: the reference set in the reference room, its complement elsewhere. It
 * then applies that set to the current angle and subscribes to angle changes. CleanUpIfNecesary
 * hides and unsubscribes walls that don't belong to the current room. Automatic fading is switched
 * off so the visibility raycasts skip this wall.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(FadeComponent))]
public class WallFade : MonoBehaviour
{
    public CameraAngleState referenceCameraAngleStatesToHide;
    public RoomNames referenceRoomForCameraAngleStates;
    public RoomNames roomsInWhichNotToFade;
    public List<FadeComponent> wallObjectFadeComponents;
    private CameraAngleState currentCameraAngleStateToHide;
    private CameraAngleState flippedCameraAngleStatesToHide;

    private CameraMovement cameraMovement;
    private FadeComponent fade;
    private BoxCollider boxCollider;

    private RoomObject roomComponent;

    bool isSubscribed;



    void Awake()
    {
        gameObject.tag = Constants.WallTagName;
        cameraMovement = Camera.main.GetComponent<CameraMovement>();
        if (cameraMovement == null) {
            Debug.LogError("WallFade cannot found CameraMovement component attached to the main camera.");
        }

        roomComponent = GetComponent<RoomObject>();

        boxCollider = GetComponent<BoxCollider>();

        fade = GetComponent<FadeComponent>();
        fade.shouldFadeAutomatically = false;

        // The complement is computed once, so later edits to the reference set only change the
        // gizmos.
        flippedCameraAngleStatesToHide = CameraAngleStateMethods.ComplementAngles(referenceCameraAngleStatesToHide);
    }


    private void cameraAngleChangeStateHandler(CameraAngleState newState)
    {
        if (CameraAngleStateMethods.ContainsAngleState(currentCameraAngleStateToHide, newState))
        {
            HideWall();
        }
        else
        {
            ShowWall();
        }
    }

    private void HideWall()
    {
        boxCollider.enabled = false;
        fade.FadeOut();
        foreach(FadeComponent wallFadeObject in wallObjectFadeComponents)
        {
            wallFadeObject.FadeOut();
        }
    }

    private void ShowWall()
    {
        boxCollider.enabled = true;
        // Fading in only starts from fadingOut, so a wall already visible or fading in is not
        // restarted. The collider is re-enabled either way.
        if (fade.FadeState == FadeState.fadingOut)
        {
            fade.FadeIn();
            foreach(FadeComponent wallFadeObject in wallObjectFadeComponents)
            {
                wallFadeObject.FadeIn();
            }
        }
    }

    public void InitWall(RoomNames currentRoom)
    {
        // Walls in rooms listed as non-fading are forced visible and stop following camera angles.
        if (RoomNamesMethods.ContainsRoom(roomsInWhichNotToFade, currentRoom)) {
            ShowWall();
            Unsubscribe();
            return;
        }
        
        if(RoomNamesMethods.ContainsRoom(referenceRoomForCameraAngleStates, currentRoom))
        {
            currentCameraAngleStateToHide = referenceCameraAngleStatesToHide;
        }
        else
        {
            currentCameraAngleStateToHide = flippedCameraAngleStatesToHide;
        }

        // The current angle is applied at once, so the wall is correct before any change event
        // arrives.
        cameraAngleChangeStateHandler(cameraMovement.CurrentCameraAngleState);
        Subscribe();
    }
   
    public void CleanUpIfNecesary(RoomNames currentRoom)
    {
        // A wall whose RoomObject matches the current room is left alone. A wall without a
        // RoomObject is always hidden and unsubscribed here.
        if (roomComponent != null && RoomNamesMethods.ContainsRoom(roomComponent.room, currentRoom)){
            return;
        }
        HideWall();
        Unsubscribe();
    }

    void Subscribe()
    {
        // The flag stops the handler from being added twice when InitWall runs repeatedly, and
        // from being removed when it was never added.
        if (!isSubscribed)
        {
            cameraMovement.OnChangeAngleState += cameraAngleChangeStateHandler;
            isSubscribed = true;
        }
    }

    void Unsubscribe()
    {
        if (isSubscribed)
        {
            cameraMovement.OnChangeAngleState -= cameraAngleChangeStateHandler;
            isSubscribed = false;
        }
    }

    void OnDrawGizmosSelected()
    {

        // Each angle state in the reference set draws its 90-degree sector as two rays in its own
        // colour.
        if (CameraAngleStateMethods.ContainsAngleState(referenceCameraAngleStatesToHide, CameraAngleState.ZERO))
        {
            DrawAnglesToHideObject(Color.red, 0f, 90f);
        }
        if (CameraAngleStateMethods.ContainsAngleState(referenceCameraAngleStatesToHide, CameraAngleState.NINETY))
        {
            DrawAnglesToHideObject(Color.magenta, 90f, 180f);
        }
        if (CameraAngleStateMethods.ContainsAngleState(referenceCameraAngleStatesToHide, CameraAngleState.ONE_HUNDRED_EIGHTY))
        {
            DrawAnglesToHideObject(Color.cyan, 180f, 270f);
        }
        if (CameraAngleStateMethods.ContainsAngleState(referenceCameraAngleStatesToHide, CameraAngleState.TWO_HUNDRED_SEVENTY))
        {
            DrawAnglesToHideObject(Color.yellow, 270f, 0f);
        }
    }

    private void DrawAnglesToHideObject(Color color, float minAngle, float maxAngle)
    {
        Gizmos.color = color;
        DrawRotatedGizmoRay(minAngle);
        DrawRotatedGizmoRay(maxAngle);
    }

    private void DrawRotatedGizmoRay(float angle)
    {
        Vector3 direction = new Vector3(0, 0, -1);
        Vector3 gizmoLength = direction * 10;
        // Rotates a 10-unit ray pointing down -Z about the Y axis, so an angle of 90 turns
        // (0,0,-10) into (-10,0,0).
        gizmoLength = Quaternion.Euler(0, angle, 0) * gizmoLength;
        Gizmos.DrawRay(transform.position, gizmoLength);
    }
}
