/*
 * Puts the game's input behind one interface. It offers a pointer position for raycasting,
 * true-or-false queries for movement, action, left and right camera rotation and pause, and calls
 * to disable or re-enable input. Implementations decide which device feeds each query, so callers
 * can read input without depending on that device.
 */
using UnityEngine;

/// <summary>
/// Only the queries are declared here; what the getters return while input is disabled is left to
/// each implementation.
/// </summary>
public interface IInput
{
	/// <summary>
	/// Gets the pointer position.
	/// If mouse button is pressed and is dragged
	/// Returns the Pointer Position which is passed to the UnityRay to make a raycast 
	/// </summary>
	/// <returns>The pointer position.</returns>
	Vector3 GetPointerPosition();
	/// <summary>
	/// Gets the movement button.
	/// Also a check if navigation button is clicked
	/// </summary>
	/// <returns><c>true</c>, if movement button was gotten, <c>false</c> otherwise.</returns>
	bool GetMovementButton();
	/// <summary>
	/// Gets the action button.
	/// Check if the Action button is clicked
	/// </summary>
	/// <returns><c>true</c>, if action button was gotten, <c>false</c> otherwise.</returns>
	bool GetActionButton();
	/// <summary>
	/// Gets the camera rorate left button.
	/// Returns if the rotate left button (Mouse left click) is clicked
	/// </summary>
	/// <returns><c>true</c>, if camera rorate left button was gotten, <c>false</c> otherwise.</returns>
	bool GetCameraRorateLeftButton();
	/// <summary>
	/// Gets the camera rorate right button.
	/// Returns if the rotate right button (Mouse Right click) is clicked
	/// </summary>
	/// <returns><c>true</c>, if camera rorate right button was gotten, <c>false</c> otherwise.</returns>
	bool GetCameraRorateRightButton();
	/// <summary>
	/// Gets the pause button.
	/// Returns if the Pause button is clicked
	/// </summary>
	/// <returns><c>true</c>, if pause button was gotten, <c>false</c> otherwise.</returns>
	bool GetPauseButton();
	/// <summary>
	/// Disables the input.
	/// to diable the inputs of the game
	/// </summary>
	void DisableInput();
	/// <summary>
	/// Enables the input.
	/// Enable the inputs to the game.
	/// </summary>
	void EnableInput();
}
