// Tests the rooms and what follows them (J7), the storm sound (J8) and the lightning (J18).
using System;
using System.Linq;
using SixColorLighting;
using UnityEngine;
using Xunit;

public class RoomTests : GameTest
{
    /// <summary>
    /// RoomNames values combine as flags, as in Outside | Prison, which marks an object that
    /// belongs to both floors.
    /// </summary>
    const RoomNames Outside = RoomNames.GAS_STATION_OUTSIDE, Prison = RoomNames.HIDDEN_WORLD_PRISON;
    /// <summary>
    /// The shader keyword that ToggleDirectLight switches on the lamp's material.
    /// </summary>
    const string DirectLight = "SC_DIRECTIONAL_LIGHT";

    static void PutPlayerAt(float x, float z)
    {
        ThePlayer.transform.position = new Vector3(x, 0, z);
        // One frame is enough for room triggers and the rain follower to react to the new
        // position.
        UnityHost.Frame();
    }

    static LightningEffect Lightning(int seconds)
    {
        var lightning = Scenes.Make("Lightning", Vector3.zero, null, typeof(LightningEffect)).GetComponent<LightningEffect>();
        lightning.globalLightingSource = Scenes.Make("Light", Vector3.zero, null, typeof(GlobalDirectionalLight)).GetComponent<GlobalDirectionalLight>();
        // Setting the minimum equal to the maximum gives a fixed interval, so Lightning(2) strikes
        // every 2 s.
        lightning.minTimeBetweenLighting = lightning.maxTimeBetweenLighting = seconds;
        return lightning;
    }

    static GameObject Child(string name, Component parent, Type component)
    {
        // Children start at (5, 5, 0), which is why rain1 is still expected there after rain2
        // moves.
        return Scenes.Make(name, new Vector3(5, 5, 0), parent.transform, component);
    }

    static void AssertInRoom(RoomObject roomObject, bool current)
    {
        // A current object sits on the CurrentRoom layer with its renderer and collider on; any
        // other object sits on layer 0 with both off.
        Assert.Equal(current ? LayerMask.NameToLayer("CurrentRoom") : 0, roomObject.gameObject.layer);
        Assert.Equal(current, roomObject.GetComponent<Renderer>().enabled);
        Assert.Equal(current, roomObject.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void J7_EnteringARoomMakesItCurrent()
    {
        // Assigned inside the LoadLevelWith callback and read afterwards.
        BuildingRoofHandler roof = null;
        ParticleSystem sparks = null;
        RainFollower rain = null;
        Renderer sign = null;
        Material lamp = Scenes.PlainMaterial(), prisonSign = Scenes.PlainMaterial();
        LoadLevelWith(() =>
        {
            roof = Scenes.Box("Roof", new Vector3(-5, 4, 0), new Vector3(10, 0.2f, 10), typeof(MeshRenderer), typeof(FadeComponent), typeof(BuildingRoofHandler)).GetComponent<BuildingRoofHandler>();
            roof.roomsToShow = Outside;
            sparks = Scenes.Make("Sparks", Vector3.zero, null, typeof(ParticleSystem), typeof(ParticleSystemRoomToggle)).GetComponent<ParticleSystem>();
            sparks.GetComponent<ParticleSystemRoomToggle>().roomsToShow = Prison;
            rain = Scenes.Make("Rain", Vector3.zero, null, typeof(RainFollower)).GetComponent<RainFollower>();
            rain.rain1 = Child("Rain1", rain, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            rain.rain2 = Child("Rain2", rain, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            rain.roomsToShow = Prison;
            rain.offset = new Vector3(0, 5, 0);
            rain.copyX = rain.copyZ = true;
            // A rain is only swapped once the player is more than 2 units from it.
            rain.distanceToSwapRains = 2;
            sign = Scenes.Make("Sign", Vector3.zero, null, typeof(MeshRenderer), typeof(RoomMaterialSwapper)).GetComponent<Renderer>();
            var swapper = sign.GetComponent<RoomMaterialSwapper>();
            swapper.roomDefaultMaterial = Outside;
            swapper.roomMaterial2 = Prison;
            swapper.material2 = prisonSign;
            sign.sharedMaterial = Scenes.PlainMaterial();
            var lampObject = Scenes.Make("Lamp", Vector3.zero, null, typeof(MeshRenderer), typeof(ToggleDirectLight));
            lampObject.GetComponent<ToggleDirectLight>().DirectLightON = Prison;
            lampObject.GetComponent<Renderer>().sharedMaterial = lamp;
        });
        var roomObjects = UnityEngine.Object.FindObjectsOfType<RoomObject>();
        // Single throws unless the level has exactly one floor for each room, so the floors come
        // from the loaded level.
        RoomObject outsideFloor = roomObjects.Single(r => r.room == Outside), prisonFloor = roomObjects.Single(r => r.room == Prison);
        var signMaterial = sign.sharedMaterial;
        AssertInRoom(outsideFloor, true);
        AssertInRoom(prisonFloor, false);
        Assert.Equal(LayerMask.NameToLayer("OverlayRoof"), roof.gameObject.layer);
        Assert.False(sparks.isPlaying || rain.rain1.isPlaying || rain.rain2.gameObject.activeSelf);

        // (5, 0) is on the prison floor; 1.2 s leaves time for the roof and room fades to finish.
        PutPlayerAt(5, 0);
        UnityHost.Run(1.2f);
        AssertInRoom(prisonFloor, true);
        AssertInRoom(outsideFloor, false);
        // An object flagged for both rooms stays current in either one.
        AssertInRoom(roomObjects.First(r => r.room == (Outside | Prison)), true);
        Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), roof.gameObject.layer);
        Assert.False(roof.GetComponent<Renderer>().enabled || roof.GetComponent<BoxCollider>().enabled);
        // The roof ends up on Ignore Raycast, hidden and uncollidable, with its alpha faded to
        // near zero.
        Assert.InRange(roof.GetComponent<Renderer>().sharedMaterial.GetFloat("_Alpha"), 0, 0.05f);
        Assert.True(sparks.isPlaying && rain.rain1.isPlaying && rain.rain2.isPlaying && rain.rain2.gameObject.activeSelf);
        Assert.Same(prisonSign, sign.sharedMaterial);
        Assert.True(lamp.IsKeywordEnabled(DirectLight));

        // Out of the current rain's bounds, the other rain moves to the player.
        PutPlayerAt(8, 3);
        // The player is well over 2 units from rain1 at (5, 5, 0), so rain2 jumps to the player's
        // x and z plus the offset (0, 5, 0), and rain1 stays where it was.
        Assert.Equal(new Vector3(8, 5, 3), rain.rain2.transform.position);
        Assert.Equal(new Vector3(5, 5, 0), rain.rain1.transform.position);
        PutPlayerAt(2, -3);
        // Now rain2 at (8, 5, 3) is far away, so rain1 takes the player's position.
        Assert.Equal(new Vector3(2, 5, -3), rain.rain1.transform.position);

        PutPlayerAt(-5, 0);
        // Going back outside reverses everything within one frame: roof, sparks, rain, sign
        // material and lamp keyword.
        Assert.Equal(LayerMask.NameToLayer("OverlayRoof"), roof.gameObject.layer);
        Assert.True(roof.GetComponent<Renderer>().enabled && roof.GetComponent<BoxCollider>().enabled);
        Assert.False(sparks.isPlaying || rain.rain1.isPlaying || rain.rain1.gameObject.activeSelf);
        Assert.Same(signMaterial, sign.sharedMaterial);
        Assert.False(lamp.IsKeywordEnabled(DirectLight));
        Assert.Empty(UnityHost.Errors);
    }

    // The porch is the one distant room of the level; another distant room elsewhere changes nothing.
    [Theory]
    [InlineData(RoomNames.GAS_STATION_WC)]
    [InlineData(RoomNames.GAS_STATION_WC | RoomNames.GAS_STATION_KITCHEN)]
    public void J8_StormSoundFollowsTheRooms(RoomNames distantRooms)
    {
        StormSoundEffect storm = null;
        LoadLevelWith(() =>
        {
            // The porch is a WC trigger at z = 9 and the yard is a hallway trigger at z = -9; the
            // player starts outside, between them.
            Scenes.Trigger("Porch", new Vector3(0, 1.5f, 9), new Vector3(4, 3, 4), typeof(EnteringRoomTrigger)).GetComponent<EnteringRoomTrigger>().roomName = RoomNames.GAS_STATION_WC;
            Scenes.Trigger("Yard", new Vector3(0, 1.5f, -9), new Vector3(4, 3, 4), typeof(EnteringRoomTrigger)).GetComponent<EnteringRoomTrigger>().roomName = RoomNames.GAS_STATION_HALLWAY;
            // One strike a second keeps thunder coming in the storm rooms.
            Lightning(1);
            storm = Scenes.Make("Storm", Vector3.zero, null, typeof(StormSoundEffect)).GetComponent<StormSoundEffect>();
            storm.rainSound = Child("Rain", storm, typeof(AudioSource)).GetComponent<AudioSource>();
            storm.thunderSound = Child("Thunder", storm, typeof(AudioSource)).GetComponent<AudioSource>();
            // The distant rooms are included in the storm rooms, so they play the storm as well,
            // but at the distant volume.
            storm.roomsToPlayStormSound = Prison | RoomNames.GAS_STATION_HALLWAY | distantRooms;
            storm.roomsToPlayDistantStormSound = distantRooms;
            storm.volumeRain = 0.8f;
            storm.volumeThunder = 0.6f;
        });
        AudioSource rain = storm.rainSound, thunder = storm.thunderSound;
        UnityHost.Run(1.5f);
        // Outside, neither sound plays even though lightning is striking.
        Assert.False(rain.isPlaying || thunder.isPlaying);

        PutPlayerAt(0, 9);
        UnityHost.Run(0.5f);
        Assert.True(rain.isPlaying && rain.loop);
        // The rain fades in over about a second, so at 0.5 s its volume is partway.
        Assert.InRange(rain.volume, 0.1f, 0.3f);
        UnityHost.Run(0.6f);
        // Distant rooms play at half volume: 0.8 / 2 = 0.4 for rain and 0.6 / 2 = 0.3 for thunder.
        Assert.Equal(0.4, rain.volume, 4);
        Assert.Equal(0.3, thunder.volume, 4);
        Assert.True(thunder.isPlaying);

        PutPlayerAt(5, 0);
        UnityHost.Run(1.1f);
        // In the prison, a full storm room, both sounds reach their full set volumes.
        Assert.Equal(0.8, rain.volume, 4);
        Assert.Equal(0.6, thunder.volume, 4);
        // From one full-storm room to another the volume stays.
        PutPlayerAt(0, -9);
        UnityHost.Run(1.1f);
        Assert.Equal(0.8, rain.volume, 4);
        PutPlayerAt(0, 9);
        UnityHost.Run(1.1f);
        // Going back to the porch halves the volume again.
        Assert.Equal(0.4, rain.volume, 4);

        PutPlayerAt(-5, 0);
        UnityHost.Run(0.5f);
        // Leaving the storm rooms fades the rain out over about a second; it stops, and both
        // volumes end at 0.
        Assert.InRange(rain.volume, 0.1f, 0.3f);
        UnityHost.Run(0.6f);
        Assert.False(rain.isPlaying);
        Assert.Equal(0, rain.volume);
        Assert.Equal(0, thunder.volume);
        // The thunder is stopped by hand, and no strike may restart it while the player is
        // outside.
        thunder.Stop();
        UnityHost.Run(1.5f);
        Assert.False(thunder.isPlaying);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void J18_LightningFlashesTheGlobalLight()
    {
        LightningEffect lightning = null;
        UnityHost.Build(() => lightning = Lightning(2));
        int strikes = 0;
        // Counts strikes through the event, so it can be checked that exactly one happens.
        lightning.OnLightningStruck += () => strikes++;
        // Reads the global shader colour that the directional light writes.
        Func<Color> light = () => Shader.GetGlobalColor("_DirectionalLightColor");
        UnityHost.Run(1.9f);
        Assert.Equal(0, strikes);
        Assert.Equal(Color.black, light());

        float peak = 0;
        // The test steps one frame at a time and keeps the highest red value, so the short flash
        // is caught even though it is back to black by the end.
        for (int frame = 0; frame < 114; frame++)
        {
            UnityHost.Frame();
            peak = Mathf.Max(peak, light().r);
        }
        Assert.Equal(1, strikes);
        Assert.Equal(1, peak);
        Assert.Equal(Color.black, light());

        // After End, five more seconds pass with no new strike and the light stays black.
        lightning.End();
        UnityHost.Run(5);
        Assert.Equal(1, strikes);
        Assert.Equal(Color.black, light());
    }
}
