/*
 * Keeps two rain particle systems around the player by leapfrogging them. When the player leaves a
 * box around the active rain, the other rain moves to the player's position plus offset and
 * becomes active. Rain runs only in rooms flagged in roomsToShow, checked at start and on each
 * RoomManager room change.
 */
using UnityEngine;

public class RainFollower : MonoBehaviour {

    public Vector3 offset;

	public bool copyX;
    public bool copyY;
    public bool copyZ;

    Transform player;
    
    public ParticleSystem rain1;
    Transform rain1Transform;

    public ParticleSystem rain2;
    Transform rain2Transform;

    RoomManager roomManager;
    [EnumFlag]
    public RoomNames roomsToShow;

    public float distanceToSwapRains = 5f;
    bool isFirstRain = true;

	// Use this for initialization
	void Start () {
        roomManager = FindObjectOfType<RoomManager>();
        GameObject playerObj = GameObject.FindGameObjectWithTag(Constants.PlayerTag);

        player = playerObj.transform;
        rain1Transform = rain1.transform;
        rain2Transform = rain2.transform;

        // The start room is checked directly, because the subscription on the next line only
        // catches later room changes.
        CheckRainVisibility(roomManager.startRoom);
        roomManager.OnChangeRoom += CheckRainVisibility;
	}

    void CheckRainVisibility(RoomNames newlyEnteredRoom)
    {
        bool isThisTheRoom = RoomNamesMethods.ContainsRoom(roomsToShow, newlyEnteredRoom);
        // Both systems are judged by rain1's state alone, so they are always stopped and started
        // together.
        if (!isThisTheRoom && rain1.isPlaying)
        {
            rain1.Stop();
            rain2.Stop();

            rain1Transform.gameObject.SetActive(false);
            rain2Transform.gameObject.SetActive(false);
        }
        else if (isThisTheRoom && rain1.isStopped)
        {
            rain1Transform.gameObject.SetActive(true);
            rain2Transform.gameObject.SetActive(true);

            rain1.Play();
            rain2.Play();
        }
    }
	
	void LateUpdate () {
        if(rain1.isStopped) {return;}

        if (ShouldChangeRain())
        {
            UpdateRainPosition();
        }
	}

    private bool ShouldChangeRain()
    {
        Transform currentRain = isFirstRain ? rain1Transform : rain2Transform;
        // The box is twice distanceToSwapRains wide on X and Z and 100 tall. With the default 5,
        // the player must stray more than 5 units horizontally, or 50 vertically, from the active
        // rain's centre to trigger a move.
        Bounds currentRainBounds = new Bounds(
            currentRain.position, 
            new Vector3(
                distanceToSwapRains * 2,
                100,
                distanceToSwapRains * 2
            )
        );

        return !currentRainBounds.Contains(player.position);
    }

    private void UpdateRainPosition()
    {
        // Axes that are not copied keep only the offset, so offset (0,10,0) with only copyX and
        // copyZ set places the rain at (playerX, 10, playerZ).
        Vector3 newPosition = offset;

        if(copyX) {
            newPosition.x += player.position.x;
        }

        if(copyY) {
            newPosition.y += player.position.y;
        }

        if(copyZ) {
            newPosition.z += player.position.z;
        }

        // The rain that is not active is the one repositioned, then the flag flips so the next
        // bounds test uses it.
        if (isFirstRain)
        {
            rain2Transform.position = newPosition;
            isFirstRain = false;
        }
        else
        {
            rain1Transform.position = newPosition;
            isFirstRain = true;
        }
    }
}
