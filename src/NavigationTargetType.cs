/// <summary>
/// Four kinds of navigation target: object, wall, door, selectable object.
/// </summary>
public enum NavigationTargetType	{ Object, Wall, Door, SelectableObject }
