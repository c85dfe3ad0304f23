/// <summary>
/// Two orientations an animated door can take: horizontal or vertical.
/// </summary>
public enum AnimatedDoorOrientation			{ Horizontal, Vertical };
