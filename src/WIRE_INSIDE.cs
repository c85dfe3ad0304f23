/// <summary>
/// A two-way choice between Color and Tangent; its default value is Color.
/// </summary>
public enum WIRE_INSIDE					{ Color, Tangent };
