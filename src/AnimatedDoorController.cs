/*
 * Swings a door open when the player heads through it and shut again after timeOpen seconds. A
 * vertical door turns 90 degrees about its up axis, a horizontal one about its own x axis. A new
 * request while the door is open or opening keeps it open for timeOpen again; one while it swings
 * shut swings it back open from where it is.
 */
using System.Collections;
using UnityEngine;

public class AnimatedDoorController : MonoBehaviour {

    private const float OPENING_ANGLE = 90f;

    public float DistancePlayerCrossing = 1;
    public AnimatedDoorOrientation orientation;
    public float openingTime;
    public float timeOpen;

    private bool isOpen;
    private bool isClosing;
    private float openingEndTime;
    private Quaternion openRotation;
    private IEnumerator closingCoroutine;

    public void RegisterOpeningOfDoor() {
        // A door swinging shut stops and swings back open over the part of openingTime its angle takes.
        if (isClosing) {
            isClosing = false;
            iTween.Stop(gameObject);
            float angleToOpen = Quaternion.Angle(transform.rotation, openRotation);
            float reopeningTime = openingTime * angleToOpen / OPENING_ANGLE;
            openingEndTime = Time.time + reopeningTime;
            RotateDoor(angleToOpen, reopeningTime, null);
        }
        if (!isOpen) {
            isOpen = true;
            openingEndTime = Time.time + openingTime;
            RotateDoor(OPENING_ANGLE, openingTime, null);
        }
        if (closingCoroutine != null) {
            StopCoroutine(closingCoroutine);
        }
        closingCoroutine = CloseAfterTimeOpen();
        StartCoroutine(closingCoroutine);
    }

    private IEnumerator CloseAfterTimeOpen() {
        // Counted from the moment the door is fully open, so the two swings never overlap.
        float remainingOpeningTime = Mathf.Max(openingEndTime - Time.time, 0f);
        yield return new WaitForSeconds(remainingOpeningTime + timeOpen);
        closingCoroutine = null;
        isClosing = true;
        openRotation = transform.rotation;
        RotateDoor(-OPENING_ANGLE, openingTime, "OnDoorClosed");
    }

    private void OnDoorClosed() {
        isClosing = false;
        isOpen = false;
    }

    private void RotateDoor(float angle, float time, string onComplete) {
        Vector3 axis = orientation == AnimatedDoorOrientation.Vertical ? Vector3.up : Vector3.right;
        Hashtable rotation = iTween.Hash("amount", axis * angle, "time", time, "easetype", iTween.EaseType.linear);
        if (onComplete != null) {
            rotation.Add("oncomplete", onComplete);
        }
        iTween.RotateAdd(gameObject, rotation);
    }

}
