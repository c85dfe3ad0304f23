/// <summary>
/// Rooms as single-bit flags that can be OR-ed into sets; NONE takes bit 1, so zero has no name.
/// </summary>
[System.Flags]
public enum RoomNames {						NONE = 1,
												GAS_STATION_DINER = 2,
												GAS_STATION_OFFICE = 4, 
												GAS_STATION_HALLWAY = 8,
												GAS_STATION_WC = 16,
												HIDDEN_WORLD_PRISON = 32,
												GAS_STATION_KITCHEN = 64,
												GAS_STATION_OUTSIDE = 128
												}
