/*
 * Mouse and keyboard input: left click moves, the left and right arrow keys turn the camera, space
 * is the action and escape pauses. While disabled every button query answers false.
 */
using UnityEngine;

public class MouseInput : IInput {

    private bool isInputEnabled = true;

    public Vector3 GetPointerPosition() {
        return Input.mousePosition;
    }

    public bool GetMovementButton() {
        return isInputEnabled && Input.GetMouseButtonDown(0);
    }

    public bool GetActionButton() {
        return isInputEnabled && Input.GetKeyDown(KeyCode.Space);
    }

    public bool GetCameraRorateLeftButton() {
        return isInputEnabled && Input.GetKeyDown(KeyCode.LeftArrow);
    }

    public bool GetCameraRorateRightButton() {
        return isInputEnabled && Input.GetKeyDown(KeyCode.RightArrow);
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

}
