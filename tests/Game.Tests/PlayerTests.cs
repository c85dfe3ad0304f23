// Tests the player: spawn, waking up, walking by click or tap, doors, selectables and target picking.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Spawn is the player's start in both levels. CameraStart is the camera position OnSight aims
    /// along.
    /// </summary>
    static readonly Vector3 Spawn = new Vector3(-5, 0, 0), CameraStart = new Vector3(-12, 10, -7);

    /// <summary>
    /// Compares by distance rather than per axis, with a 0.05 default tolerance. The failure
    /// message shows both vectors.
    /// </summary>
    internal static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + ", got " + actual);
    }

    /// <summary>
    /// A unit box, tagged and put on the current room layer.
    /// </summary>
    static GameObject Put(string name, string tag, Vector3 center, params Type[] components)
    {
        var go = Scenes.Box(name, center, Vector3.one, components);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(Constants.CurrentRoomLayerName);
        return go;
    }

    // A box on the line from the start camera to a floor point, at a share of the way to the camera.
    static GameObject OnSight(string name, string tag, Vector3 floor, float share, params Type[] components)
    {
        // Lerp from the floor point toward the camera. With share 0.5 and floor (-8, 0, -3), the
        // box centre is (-10, 5, -5), halfway up the sight line.
        return Put(name, tag, Vector3.Lerp(floor, CameraStart, share), components);
    }

    /// <summary>
    /// A swipe is only a Began touch then an Ended touch, one frame each, with no Moved phase.
    /// </summary>
    static void Swipe(Vector2 from, Vector2 to)
    {
        UnityHost.Touch(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began });
        UnityHost.Frame();
        UnityHost.Touch(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended });
        UnityHost.Frame();
    }

    [Fact]
    public void J3_PlayerSpawnsOnTheGroundWithItsMaterialLayerAndInput()
    {
        var input = SingletonMonoBehaviour<InputChooser>.Instance.GetInputManager();
        // Input is disabled before spawning. The final click then shows that spawning turns it
        // back on.
        input.DisableInput();
        var material = Scenes.PlainMaterial();
        var prefab = UnityHost.Prefab(() =>
        {
            var player = Scenes.PlayerPrefab();
            Scenes.Make("Hat", new Vector3(0, 2, 0), player.transform, typeof(MeshRenderer));
            return player;
        });
        UnityHost.Build(() =>
        {
            foreach (float x in new[] { -3f, 3f })
            {
                // Two spawn points at x -3 and 3, 4 units up, each placing the player 0.5 above
                // whatever it lands on.
                var init = Scenes.Make("SpawnPoint", new Vector3(x, 4, 0), null, typeof(PlayerInit)).GetComponent<PlayerInit>();
                init.playerPrefab = prefab;
                init.material = material;
                init.verticalOffset = 0.5f;
                init.InitialLayer = 8;
            }
            // The rock's top is y 1, so the left player lands at 1 + 0.5 = 1.5.
            Scenes.Box("Rock", new Vector3(-3, 0.5f, 0), new Vector3(2, 1, 2));
            // The right player stays at 4 + 0.5 = 4.5, so the box marked RoomObject is not landed
            // on.
            Scenes.Box("RoomFloor", new Vector3(3, 0.5f, 0), new Vector3(2, 1, 2), typeof(RoomObject));
        });

        var players = UnityEngine.Object.FindObjectsOfType<Player>().OrderBy(p => p.transform.position.x).ToArray();
        Near(new Vector3(-3, 1.5f, 0), players[0].transform.position);
        Near(new Vector3(3, 4.5f, 0), players[1].transform.position);
        var renderers = players[0].GetComponentsInChildren<Renderer>();
        // Two renderers, the prefab's own and the Hat's. Both get the spawn material and layer 8.
        Assert.Equal(2, renderers.Length);
        Assert.All(renderers, r => Assert.Same(material, r.sharedMaterial));
        Assert.All(renderers, r => Assert.Equal(8, r.gameObject.layer));
        UnityHost.Click(Vector3.zero);
        Assert.True(input.GetMovementButton());
    }

    [Fact]
    public void J4_FadedPlayerWakesAtTheFirstClickThenWalks()
    {
        LoadLevel(Level.GasStation);
        var animator = ThePlayer.GetComponent<Animator>();
        var target = new Vector3(-3, 0, 2);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Faded"));

        // The first click only starts WakingUp. A click during waking leaves the player at spawn,
        // and only the third click walks.
        ClickAt(target);
        UnityHost.Run(1, 1f / 30);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("WakingUp"));
        ClickAt(target);
        UnityHost.Run(1, 1f / 30);
        Near(Spawn, ThePlayer.transform.position);

        ClickAt(target);
        UnityHost.Run(1.5f, 1f / 30);
        Near(target, ThePlayer.transform.position);
    }

    [Fact]
    public void J5_ClickedPlayerWalksThereFacingItsWayWithSteps()
    {
        LoadLevel(Level.AlternateReality);
        var player = ThePlayer;
        var animator = player.GetComponent<Animator>();
        var steps = player.GetComponent<AudioSource>();
        NavigationTarget heard = null;
        var destination = Vector3.zero;
        player.playerNavigation.OnPlayerNavigationTargetSelected += t => heard = t;
        player.playerNavigation.OnPlayerDestinationChanged += d => destination = d;
        var target = new Vector3(-2, 0, -3);

        ClickAt(target);
        UnityHost.Run(0.5f);
        Near(target, heard.position);
        Near(target, destination);
        // From (-5, 0, 0) to (-2, 0, -3) the way is (3, 0, -3), and atan2(3, -3) gives a 135° yaw.
        Assert.Equal(135, player.transform.eulerAngles.y, 1);
        Assert.True(animator.GetBool("isWalking"));
        // Footsteps play on loop while walking and stop on arrival.
        Assert.True(steps.isPlaying && steps.loop);

        UnityHost.Run(1);
        Near(target, player.transform.position);
        Assert.False(animator.GetBool("isWalking"));
        Assert.False(steps.isPlaying);
    }

    [Fact]
    public void J5_TapWalksAndSwipeTurnsTheCameraOnMobile()
    {
        // On mobile, touches drive input instead of mouse clicks.
        Application.isMobilePlatform = true;
        LoadLevel(Level.AlternateReality);
        var target = new Vector3(-3, 0, 2);
        Vector2 point = Camera.main.WorldToScreenPoint(target);

        // A 5-pixel swipe (4, 3) ending on the target counts as a tap and walks the player there.
        Swipe(point + new Vector2(4, 3), point);
        UnityHost.Run(1);
        Near(target, ThePlayer.transform.position);

        // A 400-pixel mostly horizontal swipe turns the camera from its starting 45° yaw to 135°.
        Swipe(new Vector2(300, 300), new Vector2(700, 320));
        UnityHost.Run(1);
        Assert.Equal(135, Camera.main.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void J5_ClicksAndKeysDoNothingWhileInputIsDisabled()
    {
        LoadLevel(Level.AlternateReality);
        SingletonMonoBehaviour<InputChooser>.Instance.GetInputManager().DisableInput();
        ClickAt(new Vector3(-3, 0, 2));
        UnityHost.PressKey(KeyCode.RightArrow);
        UnityHost.Run(1);
        Near(Spawn, ThePlayer.transform.position);
        // Neither the click nor the key moved the player or turned the camera from 45°.
        Assert.Equal(45, Camera.main.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void J5_DoorsSelectablesAndMatchTargetsAnswerClicks()
    {
        var second = Scenes.PlainMaterial();
        Renderer chest = null, sign = null;
        LoadLevelWith(() =>
        {
            // Clicking the chest walks the player to ChestSpot (-8, 0, 3). Its onSelected then
            // swaps the chest's material.
            var selectable = Put("Chest", Constants.SelectableObjectTag, new Vector3(-8, 0.5f, 1), typeof(MeshRenderer), typeof(MaterialSwapper), typeof(SelectableObject)).GetComponent<SelectableObject>();
            selectable.NavigationTargetWhenSelected = Scenes.Make("ChestSpot", new Vector3(-8, 0, 3), null).transform;
            selectable.onSelected.AddPersistentListener(selectable.GetComponent<MaterialSwapper>(), "SwapMaterial");
            var match = Put("Sign", "Untagged", new Vector3(-8, 0.5f, -3), typeof(MeshRenderer), typeof(MaterialSwapper), typeof(MatchTarget)).GetComponent<MatchTarget>();
            // The sign is found on the matcher layer rather than by tag. Its onActivated swaps its
            // material.
            match.gameObject.layer = LayerMask.NameToLayer(Constants.ObjectMatcherLayerName);
            match.onActivated.AddPersistentListener(match.GetComponent<MaterialSwapper>(), "SwapMaterial");
            chest = selectable.GetComponent<Renderer>();
            sign = match.GetComponent<Renderer>();
            chest.GetComponent<MaterialSwapper>().secondMaterial = sign.GetComponent<MaterialSwapper>().secondMaterial = second;
        });
        var player = ThePlayer.transform;
        var door = GameObject.Find("Door").transform;

        // A click at the top-left screen row leaves the player at spawn.
        UnityHost.Click(new Vector3(0, Screen.height - 1));
        UnityHost.Run(1);
        Near(Spawn, player.position);

        ClickAt(new Vector3(-8, 1, 1));
        UnityHost.Run(1.5f);
        Near(new Vector3(-8, 0, 3), player.position);
        Assert.Same(second, chest.sharedMaterial);

        ClickAt(new Vector3(-8, 1, -3));
        UnityHost.Run(2);
        Assert.Same(second, sign.sharedMaterial);

        // The door reaches 45° at 0.25 seconds and 90° at 0.6 seconds, and the player walks
        // through to (1.9, 0, 0.2).
        ClickAt(new Vector3(-0.1f, 1.25f, 0.2f));
        UnityHost.Run(0.25f);
        Assert.Equal(45, door.eulerAngles.y, 0);
        UnityHost.Run(0.35f);
        Assert.Equal(90, door.eulerAngles.y, 1);
        UnityHost.Run(3);
        Near(new Vector3(1.9f, 0, 0.2f), player.position);

        // Clicked again while it swings shut, it swings back open and stays open for timeOpen.
        ClickAt(new Vector3(0, 1.25f, 0));
        // 2.75 seconds later the door is partway shut, between 30° and 60°.
        UnityHost.Run(2.75f);
        Assert.InRange(door.eulerAngles.y, 30, 60);
        ClickAt(new Vector3(0, 1.25f, 0));
        UnityHost.Run(0.3f);
        Assert.Equal(90, door.eulerAngles.y, 1);
        // It holds at 90° for another 1.9 seconds. It is closed to within 0.1° 0.6 seconds after
        // that.
        UnityHost.Run(1.9f);
        Assert.Equal(90, door.eulerAngles.y, 1);
        UnityHost.Run(0.6f);
        Assert.True(Quaternion.Angle(Quaternion.identity, door.rotation) < 0.1f);
    }

    [Fact]
    public void J5_TargetPriorities()
    {
        Vector3 doorLine = new Vector3(-8, 0, -3), wallFirstLine = new Vector3(-8, 0, 3), nearestLine = new Vector3(-2, 0, -3),
            wallLine = new Vector3(-2, 0, 3), fadingLine = new Vector3(-5, 0, -4);
        FadeComponent fading = null;
        LoadLevelWith(() =>
        {
            // Puts the player on the same layer as the boxes placed below.
            UnityEngine.Object.FindObjectOfType<PlayerInit>().InitialLayer = LayerMask.NameToLayer(Constants.CurrentRoomLayerName);
            // A door, then a nearer wall and a nearer crate; a wall, then a farther door.
            OnSight("DoorA", "Door", doorLine, 0.3f, typeof(AnimatedDoorController));
            OnSight("WallA", "Wall", doorLine, 0.45f);
            OnSight("CrateA", "Untagged", doorLine, 0.6f);
            OnSight("WallB", "Wall", wallFirstLine, 0.5f);
            OnSight("DoorB", "Door", wallFirstLine, 0.3f, typeof(AnimatedDoorController));
            // A selectable, then a farther wall; a wall alone.
            var chest = OnSight("ChestC", "SelectableObject", nearestLine, 0.5f, typeof(SelectableObject));
            chest.GetComponent<SelectableObject>().NavigationTargetWhenSelected = chest.transform;
            OnSight("WallC", "Wall", nearestLine, 0.3f);
            OnSight("WallD", "Wall", wallLine, 0.4f);
            // A room object of the current room that is fading out.
            var ghost = OnSight("Ghost", "Untagged", fadingLine, 0.4f, typeof(RoomObject), typeof(FadeComponent));
            // Marked as a gas station room object and faded out before the clicks. On its line the
            // pick falls through to the floor.
            ghost.GetComponent<RoomObject>().room = RoomNames.GAS_STATION_OUTSIDE;
            fading = ghost.GetComponent<FadeComponent>();
        });
        var picks = new List<string>();
        ThePlayer.playerNavigation.OnPlayerNavigationTargetSelected += t => picks.Add(t.type + " " + t.gameObject.name);
        fading.FadeOut();

        // The first click, just above the player's spawn, gives an Object Floor pick.
        foreach (var point in new[] { Spawn + Vector3.up, doorLine, wallFirstLine, nearestLine, wallLine, fadingLine })
            ClickAt(point);

        Assert.Equal(new[] { "Object Floor", "Door DoorA", "Door DoorB", "SelectableObject ChestC", "Wall WallD", "Object Floor" }, picks);
    }
}
