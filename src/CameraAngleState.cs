/// <summary>
/// @AngleManipulation
/// Enumeration type for states of angles that are 
/// executed by manipulation holding 
/// left or right mouse button.
/// </summary>

[System.FlagsAttribute]
public enum CameraAngleState { ZERO = 1, NINETY = 2, ONE_HUNDRED_EIGHTY = 4, TWO_HUNDRED_SEVENTY = 8 }
