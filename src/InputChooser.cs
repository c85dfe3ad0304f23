/*
 * Picks the input for the platform: touch input on mobile platforms, mouse and keyboard input
 * elsewhere. The input is made at the first request and the same object is returned afterwards.
 */
using UnityEngine;

public class InputChooser : SingletonMonoBehaviour<InputChooser> {

    private IInput inputManager;

    public static bool IsMobilePlatform() {
        return Application.isMobilePlatform;
    }

    public IInput GetInputManager() {
        if (inputManager == null) {
            if (IsMobilePlatform()) {
                inputManager = new TouchInput();
            }
            else {
                inputManager = new MouseInput();
            }
        }
        return inputManager;
    }

}
