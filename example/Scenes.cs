// Plays Unity's part for the example and the tests: builds the game's scenes and prefabs in code
// from the project's real components, with the field values a scene file would hold. Art is a blank
// placeholder: a plain material with _Alpha on an empty shader.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code when its path is loaded. Program calls Register before LoadFirstScene,
/// so every path is already known when the first scene is asked for.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Program runs frames while the active scene still has this path, so it knows when the first
    /// level has replaced the loading scene.
    /// </summary>
    public const string LoadingScenePath = "StaticAssets/Scenes/LoadingScene";

    public static void Register()
    {
        // Each path maps to a builder delegate. The level builders are lambdas, so each one's
        // Level value is fixed here and only used when that scene is built.
        UnityHost.RegisterScene(LoadingScenePath, BuildLoadingScene);
        UnityHost.RegisterScene(Constants.GasStationLevelPath, () => BuildLevel(Level.GasStation));
        UnityHost.RegisterScene(Constants.AlternativeLevelPath, () => BuildLevel(Level.AlternateReality));
    }

    public static Material PlainMaterial()
    {
        // Every call makes a new Material, so no two objects given one share its _Alpha or any
        // other property.
        var material = new Material(Shader.Find("Placeholder"));
        material.SetFloat("_Alpha", 1);
        return material;
    }

    public static GameObject Make(string name, Vector3 position, Transform parent, params Type[] components)
    {
        // Setting transform.position after the parent is assigned puts the object at a world
        // position. UI passes Vector3.zero for every child, which places each child at the world
        // origin.
        var go = new GameObject(name, components);
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    // A box collider on its own object, with its own plain material where it has a renderer.
    public static GameObject Box(string name, Vector3 center, Vector3 size, params Type[] components)
    {
        var go = Make(name, center, null, components);
        (go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>()).size = size;
        // Only builders that list MeshRenderer get a renderer and a material. Ground lists none,
        // so it has a collider but no renderer.
        var renderer = go.GetComponent<Renderer>();
        if (renderer != null) renderer.sharedMaterial = PlainMaterial();
        return go;
    }

    public static GameObject Trigger(string name, Vector3 center, Vector3 size, params Type[] components)
    {
        var go = Box(name, center, size, components);
        // As a trigger, the player passes through it and only gets enter events.
        go.GetComponent<BoxCollider>().isTrigger = true;
        // The built-in Ignore Raycast layer keeps clicks using the default mask from stopping on
        // the trigger, so they reach the floor behind it.
        go.layer = LayerMask.NameToLayer("Ignore Raycast");
        return go;
    }

    static GameObject UI(string name, Transform parent, params Type[] components)
    {
        // RectTransform is put first in the component list. For example, UI("Spinner", parent,
        // typeof(LoadingSpinner)) creates the object with RectTransform and LoadingSpinner.
        return Make(name, Vector3.zero, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
    }

    static void BuildLoadingScene()
    {
        var canvas = Make("Canvas", Vector3.zero, null, typeof(Canvas));
        var spinner = UI("Spinner", canvas.transform, typeof(LoadingSpinner)).GetComponent<LoadingSpinner>();
        // The loader lives on its own root object, and the spinner only holds a reference to it.
        spinner.levelLoaderManager = Make("LevelLoader", Vector3.zero, null, typeof(FirstLevelLoader)).GetComponent<FirstLevelLoader>();
        spinner.firstHalf = UI("FirstHalf", spinner.transform, typeof(Image)).GetComponent<RectTransform>();
        spinner.secondHalf = UI("SecondHalf", spinner.transform, typeof(Image)).GetComponent<RectTransform>();
    }

    // Two rooms side by side on the ground, a wall with a door between them, and the level trigger in
    // the second room leading to the other level.
    public static void BuildLevel(Level level)
    {
        bool gasStation = level == Level.GasStation;
        // The gas station uses the diner and the office. The other level uses the outside and the
        // prison.
        RoomNames first = gasStation ? RoomNames.GAS_STATION_DINER : RoomNames.GAS_STATION_OUTSIDE;
        RoomNames second = gasStation ? RoomNames.GAS_STATION_OFFICE : RoomNames.HIDDEN_WORLD_PRISON;

        Make("RoomManager", Vector3.zero, null, typeof(RoomManager)).GetComponent<RoomManager>().startRoom = first;
        // The center is at y -0.5 and the height is 1, so the top face lies at y 0. That is the
        // plane Program's "go X Z" projects onto.
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(24, 1, 12));
        foreach (var room in new[] { first, second })
        {
            // The first room is centred at x -5 and the second at x 5. Each 10 wide floor spans x
            // -10..0 and 0..10. Each 8 wide trigger spans x -9..-1 and 1..9, which leaves x -1..1
            // around the wall in neither room trigger.
            float x = room == first ? -5 : 5;
            Box("Floor", new Vector3(x, -0.05f, 0), new Vector3(10, 0.1f, 10), typeof(MeshRenderer), typeof(RoomObject)).GetComponent<RoomObject>().room = room;
            Trigger("RoomTrigger", new Vector3(x, 1.5f, 0), new Vector3(8, 3, 10), typeof(EnteringRoomTrigger)).GetComponent<EnteringRoomTrigger>().roomName = room;
        }
        // RoomNames values are combined with |, so the wall belongs to both rooms. The wall covers
        // z -5..-1, the door z -1..1 and the fading wall z 1..5, which together match the floor's
        // depth of 10.
        Box("Wall", new Vector3(0, 1.25f, -3), new Vector3(0.2f, 2.5f, 4), typeof(MeshRenderer), typeof(RoomObject)).GetComponent<RoomObject>().room = first | second;
        var fadingWall = Box("FadingWall", new Vector3(0, 1.25f, 3), new Vector3(0.2f, 2.5f, 4), typeof(RoomObject), typeof(WallFade));
        fadingWall.GetComponent<RoomObject>().room = first | second;
        var wallFade = fadingWall.GetComponent<WallFade>();
        // These two angle states are combined as flags, the form CameraAngleStateMethods tests
        // with a bitwise and.
        wallFade.referenceCameraAngleStatesToHide = CameraAngleState.ZERO | CameraAngleState.NINETY;
        wallFade.referenceRoomForCameraAngleStates = first;
        wallFade.wallObjectFadeComponents = new System.Collections.Generic.List<FadeComponent>();
        // The door sits in the wall's gap at z 0 and is tagged as an openable door.
        var door = Box("Door", new Vector3(0, 1.25f, 0), new Vector3(0.2f, 2.5f, 2), typeof(MeshRenderer), typeof(RoomObject), typeof(AnimatedDoorController));
        door.tag = Constants.OpenableDoorsTagName;
        door.GetComponent<RoomObject>().room = first | second;
        var doorController = door.GetComponent<AnimatedDoorController>();
        doorController.DistancePlayerCrossing = 2;
        doorController.orientation = AnimatedDoorOrientation.Vertical;
        doorController.openingTime = 0.5f;
        // A request on a shut door swings it for 0.5 s and starts the close 0.5 + 2 = 2.5 s later.
        doorController.timeOpen = 2;

        // The spawn point is 3 units above the first room's floor centre at x -5.
        var spawn = Make("SpawnPoint", new Vector3(-5, 3, 0), null, typeof(PlayerInit)).GetComponent<PlayerInit>();
        spawn.playerPrefab = PlayerPrefab();
        spawn.material = PlainMaterial();
        // Only the gas station level gets PlayerInitFaded and the puzzle.
        if (gasStation)
        {
            Make("PlayerInitFaded", Vector3.zero, null, typeof(PlayerInitFaded));
            BuildPuzzle();
        }

        var camera = Make("Main Camera", new Vector3(-12, 10, -7), null, typeof(Camera), typeof(AudioListener), typeof(CameraMovement), typeof(ScreenFadeEffect));
        // The MainCamera tag is what makes this the camera Program reaches through Camera.main.
        camera.tag = "MainCamera";
        // A yaw of 45 lies in 0..90, so CurrentCameraAngleState starts as ZERO.
        camera.transform.rotation = Quaternion.Euler(45, 45, 0);
        var screenFade = camera.GetComponent<ScreenFadeEffect>();
        screenFade.screenFaderShader = Shader.Find("Hidden/ScreenFader");
        screenFade.fadeInInterpolation = AnimationCurve.Linear(0, 0, 1, 1);
        screenFade.fadeOutInterpolation = AnimationCurve.Linear(0, 0, 1, 1);
        Make("VisibilityObjectManager", Vector3.zero, null, typeof(VisibilityObjectManager));
        var uiFader = Make("ScreenFader", Vector3.zero, null, typeof(ScreenUIFader)).GetComponent<ScreenUIFader>();
        uiFader.fadeImage = UI("FadeImage", uiFader.transform, typeof(RawImage)).GetComponent<RawImage>();
        uiFader.timeToFadeInBeginning = 1;

        var setup = Make("LevelSetup", Vector3.zero, null, typeof(LevelSetup)).GetComponent<LevelSetup>();
        // This is an empty array rather than null, so nothing is created at startup.
        setup.objectsToInstantiateAtStartup = new GameObject[0];
        setup.GameMenuPrefab = GameMenuPrefab();
        setup.tutorialPrefab = TutorialPrefab();
        setup.secondsToFadeInSound = 1;

        // At x 8, the 2 unit cube lies inside the second room's trigger span of x 1..9.
        var trigger = Trigger("NextLevelTrigger", new Vector3(8, 1, 0), new Vector3(2, 2, 2), typeof(LoadingNewLevelTrigger), typeof(PlayerLoadingNextLevelState), typeof(CameraLoadingLevelState));
        var playerState = trigger.GetComponent<PlayerLoadingNextLevelState>();
        playerState.animationToPlay = PlayerLoadingNextLevelState.PlayerLoadingAnimation.Fading;
        var cameraState = trigger.GetComponent<CameraLoadingLevelState>();
        cameraState.sceneActivationDelay = 1;
        cameraState.screenFades = new[] { screenFade };
        cameraState.UIFader = uiFader;
        var loader = trigger.GetComponent<LevelLoader>();
        // Each level leads to the other, so crossing the trigger twice returns to the start.
        loader.levelToLoad = gasStation ? Level.AlternateReality : Level.GasStation;
        loader.LoadingStates = new FsmState[] { playerState, cameraState };
    }

    // Three buttons to step on in order, at x = 3, 5, 7 on z = -3, on a turntable that turns once
    // the puzzle is solved.
    static void BuildPuzzle()
    {
        var checker = Make("Puzzle", Vector3.zero, null, typeof(PuzzleOrderingChecker)).GetComponent<PuzzleOrderingChecker>();
        // The target equals the number of buttons made below.
        checker.target = 3;
        checker.rightIndicator = Box("RightIndicator", new Vector3(9, 2, -4), Vector3.one, typeof(PuzzleProgressIndicator)).GetComponent<PuzzleProgressIndicator>();
        checker.wrongIndicator = Box("WrongIndicator", new Vector3(9, 2, -2), Vector3.one, typeof(PuzzleProgressIndicator)).GetComponent<PuzzleProgressIndicator>();
        for (int order = 1; order <= 3; order++)
        {
            // x = 1 + order * 2 gives 3, 5 and 7 for orders 1 to 3. All three lie on z -3, and the
            // pad is 0.2 high, spanning y 0..0.2.
            var button = Trigger("Button" + order, new Vector3(1 + order * 2, 0.1f, -3), new Vector3(1, 0.2f, 1), typeof(PuzzleOrderingTrigger));
            // The checker sits at the origin, so reparenting under it leaves the buttons' world
            // positions as built.
            button.transform.parent = checker.transform;
            button.GetComponent<PuzzleOrderingTrigger>().order = order;
        }
        // The turntable is 6 wide at x 5, spanning x 2..8 and z -4..-2, which lies under all three
        // buttons.
        var turntable = Box("Turntable", new Vector3(5, -0.05f, -3), new Vector3(6, 0.1f, 2), typeof(GroundRotation)).GetComponent<GroundRotation>();
        turntable.puzzleController = checker;
        turntable.rotationTime = 2;
        // Both blockers are bare objects with no components or position.
        turntable.pathBlockerToPrison = new GameObject("PathBlockerToPrison");
        turntable.pathBlockerAdjacent = new GameObject("PathBlockerAdjacent");
    }

    public static GameObject PlayerPrefab()
    {
        return UnityHost.Prefab(() =>
        {
            var player = new GameObject("Player", typeof(NavMeshAgent), typeof(Animator), typeof(Rigidbody), typeof(MeshRenderer), typeof(Player), typeof(PlayerSound));
            player.tag = Constants.PlayerTag;
            var box = player.AddComponent<BoxCollider>();
            // A center of y 1 and a height of 2 span y 0..2, so the object's origin is at the
            // feet.
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(1, 2, 1);
            // A kinematic rigidbody is not moved by physics. It still lets the player's collider
            // raise trigger events in the room triggers, buttons and level trigger.
            player.GetComponent<Rigidbody>().isKinematic = true;
            var animator = player.GetComponent<Animator>();
            animator.AddState("Idle", "isIdle", 0);
            animator.AddState("Walking", "isWalking", 0);
            animator.AddState("Faded", "isFaded", 0);
            animator.AddState("WakingUp", "shouldWake", 1.5f);
            animator.AddState("Fading", "Fade", 1);
            player.GetComponent<PlayerSound>().playerNavigation = player.GetComponent<PlayerNavigation>();
            return player;
        });
    }

    // The menu button, the main menu with its close button, volume slider and exit button, its
    // background and the input blocker, wired as the scene wires them.
    public static GameObject GameMenuPrefab()
    {
        return UnityHost.Prefab(() =>
        {
            var root = new GameObject("GameMenu", typeof(Canvas));
            var menuButton = UI("MenuButton", root.transform, typeof(Image), typeof(GameMenuToggler)).GetComponent<GameMenuToggler>();
            var background = UI("Background", root.transform, typeof(Image), typeof(FadingUI)).GetComponent<FadingUI>();
            // The menu starts with its alpha at 0. Program's report counts the menu as shown only
            // above 0.5.
            background.VisibleValue = 0.6f;
            var menu = UI("MainMenu", root.transform, typeof(Image), typeof(MainMenu)).GetComponent<MainMenu>();
            // Program finds the menu through this tag.
            menu.tag = Constants.MainMenuTag;
            menu.GetComponent<RectTransform>().sizeDelta = new Vector2(0, -600);
            menu.GetComponent<CanvasRenderer>().SetAlpha(0);
            menu.InputBlockerImage = UI("InputBlocker", root.transform, typeof(Image)).GetComponent<Image>();
            menu.MenuButton = menuButton;
            menu.FadingBackgroundImage = background;
            menuButton.mainMenu = menu;
            // Persistent listeners run in the order added, so the button hides itself before the
            // menu is shown.
            menuButton.GetComponent<Button>().onClick.AddPersistentListener(menuButton, "HideButton");
            menuButton.GetComponent<Button>().onClick.AddPersistentListener(menuButton, "ShowMainMenu");
            UI("CloseButton", menu.transform, typeof(Button)).GetComponent<Button>().onClick.AddPersistentListener(menu, "HideMenu");
            var slider = UI("VolumeSlider", menu.transform, typeof(SoundVolumeSpinerController)).GetComponent<Slider>();
            slider.onValueChanged.AddPersistentListener(slider.GetComponent<SoundVolumeSpinerController>(), "SetVolume");
            var exit = UI("ExitButton", menu.transform, typeof(Button), typeof(ExitButtonController));
            // Program's exit command presses this button by its object name, "ExitButton". It then
            // checks whether the application quit.
            exit.GetComponent<Button>().onClick.AddPersistentListener(exit.GetComponent<ExitButtonController>(), "ExitApplication");
            return root;
        });
    }

    public static GameObject TutorialPrefab()
    {
        return UnityHost.Prefab(() =>
        {
            var tutorial = new GameObject("Tutorial", typeof(Canvas), typeof(Tutorial)).GetComponent<Tutorial>();
            tutorial.TapIconState = UI("TapHint", tutorial.transform, typeof(TapState)).GetComponent<TapState>();
            tutorial.SwipeIconState = UI("SwipeHint", tutorial.transform, typeof(SwipeState)).GetComponent<SwipeState>();
            // Only the tap hint starts active. The swipe hint is turned off.
            tutorial.SwipeIconState.gameObject.SetActive(false);
            return tutorial.gameObject;
        });
    }
}
