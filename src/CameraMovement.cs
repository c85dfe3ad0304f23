/*
 * Moves the main camera with the player by adding the player's displacement each frame, so other
 * camera motion adds to it. The rotate buttons turn the camera 90 degrees about the player's
 * vertical axis; when a turn ends in a new angle state, OnChangeAngleState is raised.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {

    private const float TURN_ANGLE = 90f;

    public float rotationTime = 0.5f;
    public bool isRotating;

    public delegate void ChangeAngleState(CameraAngleState newState);
    public event ChangeAngleState OnChangeAngleState;

    private Transform player;
    private Vector3 lastPlayerPosition;
    private IInput inputManager;
    private float lastTurnValue;
    private CameraAngleState angleStateBeforeTurn;

    /// <summary>
    /// The quarter of the circle the camera's yaw lies in: 0 to 90 degrees is ZERO, 90 to 180 is
    /// NINETY and so on, each including its lower bound.
    /// </summary>
    public CameraAngleState CurrentCameraAngleState {
        get {
            float yaw = MathUtils.AngleClamp(transform.eulerAngles.y);
            if (MathUtils.IsAngleBetween(yaw, 270f, 360f)) {
                return CameraAngleState.TWO_HUNDRED_SEVENTY;
            }
            if (MathUtils.IsAngleBetween(yaw, 180f, 270f)) {
                return CameraAngleState.ONE_HUNDRED_EIGHTY;
            }
            if (MathUtils.IsAngleBetween(yaw, 90f, 180f)) {
                return CameraAngleState.NINETY;
            }
            return CameraAngleState.ZERO;
        }
    }

    void Start() {
        player = FindObjectOfType<Player>().transform;
        lastPlayerPosition = player.position;
        inputManager = SingletonMonoBehaviour<InputChooser>.Instance.GetInputManager();
    }

    void Update() {
        if (isRotating) {
            return;
        }
        if (inputManager.GetCameraRorateRightButton()) {
            Turn(TURN_ANGLE);
        }
        else if (inputManager.GetCameraRorateLeftButton()) {
            Turn(-TURN_ANGLE);
        }
    }

    void LateUpdate() {
        transform.position += player.position - lastPlayerPosition;
        lastPlayerPosition = player.position;
    }

    private void Turn(float angle) {
        isRotating = true;
        angleStateBeforeTurn = CurrentCameraAngleState;
        lastTurnValue = 0f;
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f,
            "to", angle,
            "time", rotationTime,
            "easetype", iTween.EaseType.linear,
            "onupdate", "OnTurnUpdate",
            "oncomplete", "OnTurnCompleted"));
    }

    private void OnTurnUpdate(float value) {
        transform.RotateAround(player.position, Vector3.up, value - lastTurnValue);
        lastTurnValue = value;
    }

    private void OnTurnCompleted() {
        isRotating = false;
        CameraAngleState newAngleState = CurrentCameraAngleState;
        if (newAngleState != angleStateBeforeTurn && OnChangeAngleState != null) {
            OnChangeAngleState(newAngleState);
        }
    }

}
