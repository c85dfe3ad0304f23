/*
 * Swings a door open when the player heads through it and shut again after timeOpen seconds. A
 * vertical door turns 90 degrees about its up axis, a horizontal one about its own x axis. A new
 * request while the door is open or opening keeps it open for timeOpen again.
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
    private IEnumerator closingCoroutine;

    public void RegisterOpeningOfDoor() {
        // A door already swinging shut finishes closing; a later request opens it again.
        if (isClosing) {
            return;
        }
        if (!isOpen) {
            isOpen = true;
            openingEndTime = Time.time + openingTime;
            RotateDoor(OPENING_ANGLE, null);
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
        RotateDoor(-OPENING_ANGLE, "OnDoorClosed");
    }

    private void OnDoorClosed() {
        isClosing = false;
        isOpen = false;
    }

    private void RotateDoor(float angle, string onComplete) {
        Vector3 axis = orientation == AnimatedDoorOrientation.Vertical ? Vector3.up : Vector3.right;
        Hashtable rotation = iTween.Hash("amount", axis * angle, "time", openingTime, "easetype", iTween.EaseType.linear);
        if (onComplete != null) {
            rotation.Add("oncomplete", onComplete);
        }
        iTween.RotateAdd(gameObject, rotation);
    }

}
