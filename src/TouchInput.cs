/*
 * Touch input. A finger lifted near where it touched down is a tap, which moves to that point; a
 * mainly horizontal swipe turns the camera the way the finger moved. A second finger touching down
 * is the action, and the back button (reported as escape) pauses. Touches are read once per frame
 * because several callers query in the same frame. While disabled every button query answers false.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchInput : IInput {

    /// <summary>
    /// In pixels: a touch that moves less than this is a tap, a horizontal move farther than this
    /// is a swipe.
    /// </summary>
    public float tapMaxDistance = 20f;

    private bool isInputEnabled = true;
    private Dictionary<int, Vector2> touchStartPositions = new Dictionary<int, Vector2>();
    private int lastEvaluatedFrame = -1;
    private bool isTap;
    private bool isSwipeLeft;
    private bool isSwipeRight;
    private bool isSecondFingerDown;
    private Vector3 pointerPosition;

    public Vector3 GetPointerPosition() {
        EvaluateTouches();
        return pointerPosition;
    }

    public bool GetMovementButton() {
        EvaluateTouches();
        return isInputEnabled && isTap;
    }

    public bool GetActionButton() {
        EvaluateTouches();
        return isInputEnabled && isSecondFingerDown;
    }

    public bool GetCameraRorateLeftButton() {
        EvaluateTouches();
        return isInputEnabled && isSwipeLeft;
    }

    public bool GetCameraRorateRightButton() {
        EvaluateTouches();
        return isInputEnabled && isSwipeRight;
    }

    public bool GetPauseButton() {
        return isInputEnabled && Input.GetKeyDown(KeyCode.Escape);
    }

    public void DisableInput() {
        isInputEnabled = false;
    }

    public void EnableInput() {
        isInputEnabled = true;
    }

    private void EvaluateTouches() {
        if (lastEvaluatedFrame == Time.frameCount) {
            return;
        }
        lastEvaluatedFrame = Time.frameCount;
        isTap = false;
        isSwipeLeft = false;
        isSwipeRight = false;
        isSecondFingerDown = false;

        for (int i = 0; i < Input.touchCount; i++) {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began) {
                touchStartPositions[touch.fingerId] = touch.position;
                if (Input.touchCount == 2) {
                    isSecondFingerDown = true;
                }
            }
            else if (touch.phase == TouchPhase.Ended) {
                EvaluateEndedTouch(touch);
            }
        }
    }

    private void EvaluateEndedTouch(Touch touch) {
        Vector2 startPosition;
        if (!touchStartPositions.TryGetValue(touch.fingerId, out startPosition)) {
            return;
        }
        touchStartPositions.Remove(touch.fingerId);

        Vector2 movement = touch.position - startPosition;
        if (movement.magnitude < tapMaxDistance) {
            isTap = true;
            pointerPosition = touch.position;
        }
        else if (Mathf.Abs(movement.x) > Mathf.Abs(movement.y) && Mathf.Abs(movement.x) > tapMaxDistance) {
            if (movement.x < 0) {
                isSwipeLeft = true;
            }
            else {
                isSwipeRight = true;
            }
        }
    }

}
