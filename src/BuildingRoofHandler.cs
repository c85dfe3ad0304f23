/*
 * Shows a roof and its whole child hierarchy only while the current room is among roomsToShow, and
 * fades it out otherwise. Start subscribes to RoomManager.OnChangeRoom, moves the object to the
 * overlay layer, raises its shared materials' render queue and applies the start room at once.
 * Show and Hide switch the layer between overlay and ignore-raycast, toggle automatic fading when
 * requested, then walk the hierarchy enabling or disabling box colliders and calling FadeIn or
 * FadeOut.
 */
using UnityEngine;

[RequireComponent(typeof(FadeComponent))]
[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(BoxCollider))]
public class BuildingRoofHandler : MonoBehaviour {
	
	public RoomNames roomsToShow;
	public bool shouldFadeAutomaticallyWhenShown;

	private FadeComponent fadeObjectComponent;
	
	private int IGNORE_RAYCAST_LAYER;
	private int OVERLAY_LAYER;

	private Renderer rendererComponent;
	private Material[] materials;
	private int defaultRenderQueue;

	private RoomManager roomManager;

	void Start () {
		IGNORE_RAYCAST_LAYER = LayerMask.NameToLayer(Constants.IgnoreRaycastLayerName);
		OVERLAY_LAYER        = LayerMask.NameToLayer(Constants.OverlayLayerName);

		roomManager = FindObjectOfType<RoomManager>();
		roomManager.OnChangeRoom += RoomChangeHandler;

		fadeObjectComponent = GetComponent<FadeComponent>();

		if(fadeObjectComponent == null){
			Debug.LogError("Couldn't find Fade Object Component in the game object.");
		}

		rendererComponent = GetComponent<Renderer>();
		materials         = rendererComponent.sharedMaterials;

		gameObject.layer = OVERLAY_LAYER;
		ChangeRenderQueueToBeAfterOthersObjects();

		RoomChangeHandler(roomManager.startRoom);
	}
	
	/// <summary>
	/// Every material gets the first material's queue plus one, so the roof draws after objects at
	/// that queue; because these are shared materials, the change reaches every renderer that uses
	/// them.
	/// </summary>
	private void ChangeRenderQueueToBeAfterOthersObjects (){
		defaultRenderQueue = materials[0].renderQueue;
		foreach(Material mat in materials){
			mat.renderQueue = defaultRenderQueue + 1;
		}
	}

	/// <summary>
	/// Puts the shared materials back to the stored queue, which is the first material's original
	/// value for all of them.
	/// </summary>
	private void OnDestroy (){
		foreach(Material mat in materials){
			mat.renderQueue = defaultRenderQueue;
		}
	}
	
	private void RoomChangeHandler (RoomNames currentRoom){
		bool thisObjectShouldBeVisible = RoomNamesMethods.ContainsRoom(roomsToShow, currentRoom);
		if(thisObjectShouldBeVisible){
			Show();
		}
		else{
			Hide();
		}
	}

	void Show (){
		
		gameObject.layer = OVERLAY_LAYER;
		
		if(shouldFadeAutomaticallyWhenShown){
			fadeObjectComponent.shouldFadeAutomatically = true;
		}
		
		ShowAll(gameObject);
	}
	
	void Hide (){
		gameObject.layer = IGNORE_RAYCAST_LAYER;
		
		// Automatic fading is switched off only for roofs that switch it on in Show.
		if(shouldFadeAutomaticallyWhenShown){
			fadeObjectComponent.shouldFadeAutomatically = false;
		}
		
		HideAll(gameObject);
	}
	
	
	/// <summary>
	/// Depth-first over the hierarchy: an object without FadeComponent logs an error, but its
	/// children are still visited.
	/// </summary>
	void HideAll (GameObject obj) {
		var fadeObjectComponent = obj.GetComponent<FadeComponent>();
		var boxColider = obj.GetComponent<BoxCollider>();
		if(boxColider)
		{
			boxColider.enabled = false;
		}
		
		if(fadeObjectComponent == null){
			Debug.LogError("Couldn't find Fade Object Component in the game object " + obj.name);
		}
		else{
			fadeObjectComponent.FadeOut();
		}
		
		Transform objTransform = obj.transform;
		foreach(Transform childTransform in objTransform){
			HideAll(childTransform.gameObject);
		}
	}
	
	void ShowAll (GameObject obj) {
		var fadeObjectComponent = obj.GetComponent<FadeComponent>();
		var boxColider = obj.GetComponent<BoxCollider>();
		if(boxColider)
		{
			boxColider.enabled = true;
		}
		
		if(fadeObjectComponent == null){
			Debug.LogError("Couldn't find Fade Object Component in the game object " + obj.name);
		}
		else{
			fadeObjectComponent.FadeIn();
		}
		
		Transform objTransform = obj.transform;
		foreach(Transform childTransform in objTransform){
			ShowAll(childTransform.gameObject);
		}
	}
}
