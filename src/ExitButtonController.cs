/*
 * Quits the application when ExitApplication is invoked, for example by a button.
 */
using UnityEngine;

public class ExitButtonController : MonoBehaviour {

    public void ExitApplication() {
        Application.Quit();
    }
	
}
