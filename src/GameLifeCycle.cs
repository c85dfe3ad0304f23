/*
 * Logs a message and quits the application when Quit is called.
 */
using UnityEngine;

public class GameLifeCycle : MonoBehaviour {

    public void Quit() {
        Debug.Log("Button pressed");
        Application.Quit();
    }
}
