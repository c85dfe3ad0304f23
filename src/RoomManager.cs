/*
 * Tracks which room the player is in and shows only that room's objects. Start caches the
 * RoomObjects tagged with each single room flag, then enables the start room. PlayerEnterRoom
 * hides old-room objects that do not belong to the new room, enables the new room's objects and
 * wall fades, and raises OnChangeRoom. RoomNamesMethods supplies the flag tests these lookups rely
 * on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoomManager: SceneSingletonMonoBehaviour<RoomManager> {

    public RoomNames startRoom;
    [ShowOnly]
    public RoomNames currentRoomName;
    public delegate void ChangeRoom(RoomNames newlyEnteredRoom);
    public event ChangeRoom OnChangeRoom;

    Dictionary<RoomNames,List<GameObject>> roomObjects;

    void Start() {
        currentRoomName = startRoom;
        CacheRoomObjects();
        EnableCurrentRoom();

    }

    /// <summary>
    /// Built once in Start, so room objects created afterwards belong to no room list.
    /// </summary>
    void CacheRoomObjects() {
        roomObjects = new Dictionary<RoomNames,List<GameObject>>();
        var allRoomObjects =  FindObjectsOfType(typeof(RoomObject)) as RoomObject[];
        foreach (var currentRoomObject in allRoomObjects) {
            // An object tagged with several rooms is added to the list of each of them.
            var rooms = currentRoomObject.room.GetAllRooms();
            foreach (var room in rooms) {
                var containsRoom = roomObjects.ContainsKey(room);
                var roomObjectsOfTheRoom = containsRoom ? roomObjects[room] : new List<GameObject>();
                if (!containsRoom) {
                    roomObjects[room] = roomObjectsOfTheRoom;
                }
                roomObjectsOfTheRoom.Add(currentRoomObject.gameObject);
            }
        }
    }

    public void PlayerEnterRoom(RoomNames roomName) {
        // This runs before currentRoomName changes, so it walks the old room's objects; objects
        // also tagged with the new room stay visible.
        DisableCurrentRoom(roomName);
        currentRoomName = roomName;
        EnableCurrentRoom();
        if (OnChangeRoom != null) {
            OnChangeRoom(currentRoomName);
        }
    }

    IEnumerable<RoomObject> GetCurrentRoomObjects() {
        if (!roomObjects.ContainsKey(currentRoomName)) {
            yield break;
        }
        var currentRoomObjects = roomObjects[currentRoomName];
        foreach (var roomObject in currentRoomObjects) {
            // Destroyed objects compare equal to null in Unity and are skipped here rather than
            // removed from the cache.
            if (roomObject == null) {
                continue;
            }
            var roomObjectComponent = roomObject.GetComponent<RoomObject>();
            if (roomObjectComponent) {
                yield return roomObjectComponent;
            }
        }
    }

    void DisableCurrentRoom(RoomNames newRoomName) {
        foreach (var roomObject in GetCurrentRoomObjects()) {
            roomObject.DisableRoomObjectIfNecesary(newRoomName);
            var wallController = roomObject.GetComponent<WallFade>();
            if (wallController) {
                wallController.CleanUpIfNecesary(newRoomName);
            }
        }
    }

    void EnableCurrentRoom() {
        foreach (var roomObject in GetCurrentRoomObjects()) {
            roomObject.EnableRoomObject();
            var wallController = roomObject.GetComponent<WallFade>();
            if (wallController) {
                wallController.InitWall(currentRoomName);
            }
        }
    }

}

static class RoomNamesMethods {

    public static bool ContainsRoom(this RoomNames myRoom,RoomNames otherRoom) {
        // True when every bit of otherRoom is also set in myRoom; for example, with bits 1 and 4
        // set, 4 matches but 4 combined with 2 does not.
        return (myRoom & otherRoom) == otherRoom;
    }

    public static List<RoomNames> GetAllRooms(this RoomNames myRoom) {
        var containedRooms = new List<RoomNames>();
        // Returns every declared enum member, combined members included, whose bits all lie within
        // myRoom.
        foreach (RoomNames room in Enum.GetValues(typeof(RoomNames))) {
            if (myRoom.ContainsRoom(room)) {
                containedRooms.Add(room);

            }
        }
        return containedRooms;
    }

}
