/// <summary>
/// Shared constants naming the layers, tags, nav mesh areas and scene paths the game's scripts look
/// up, plus a render queue value for room overlays. For example, the main menu is found by the
/// MainMenu tag. Each value must match the name set in the project exactly.
/// </summary>
public class Constants {

    public const string ObjectsToHideLayerName = "ObjectsToHide";
    public const string OverlayLayerName = "OverlayRoof";
	public const string IgnoreRaycastLayerName = "Ignore Raycast";
	public const string CurrentRoomLayerName = "CurrentRoom";
	public const string OpenableDoorsTagName = "Door";
	public const string NoTagName = "Untagged";
	public const string WallTagName = "Wall";
    public const string SelectableObjectTag = "SelectableObject";
    public const string WalkableObjectsTagName = "WalkableObjects";
    public const string UnityNavMeshAreNameForWalkableObjects = "Walkable";
    public const string UnityNavMeshAreNameForNotWalkableObjects = "Not Walkable";
    public const int   RoomOverlayRenderQueue = 3001;
    public const string PlayerTag = "Player";
    public const string NavigationBlockingObjectTag = "NavigationBlockingObject";
    public const string ObjectMatcherLayerName = "DestinationMatcher";
    public const string AlternativeLevelPath = "StaticAssets/Scenes/Level2/AlternateRealityLevel";
    public const string GasStationLevelPath = "StaticAssets/Scenes/GastStation2/GasStationLevel";
    public const string MainMenuTag = "MainMenu";
}
