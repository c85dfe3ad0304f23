// Tests the ordering puzzle (J10) with its checker's order rules, and the artefacts (J11).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its own scene through UnityHost or LoadLevelWith and checks the result through
/// the components' public fields and the global Progress flags.
/// </summary>
public class PuzzleTests : GameTest
{
    /// <summary>
    /// Set inside BuildPuzzle's build callback, so these are only valid after BuildPuzzle has run.
    /// </summary>
    PuzzleOrderingChecker checker;
    PuzzleProgressIndicator right, wrong;
    PuzzleOrderingTrigger[] buttons;
    GroundRotation ground;
    /// <summary>
    /// Set by LoadLevelWithArtefacts; icons are in the order left wing, head, right wing, which is
    /// not the order the artefacts are placed in, so AssertIcons matches icons by type rather than
    /// by index.
    /// </summary>
    ArtefactProgressUI panel;
    ArtefactImage[] icons;

    // The player at the origin; buttons 1, 2, 3 at x = 2, 4, 6 (z = 3), lying as imported models
    // lie (local z up); a ground turning about its box centre (2, -0.5, 0).
    void BuildPuzzle()
    {
        UnityHost.Build(() =>
        {
            // The spawn point at the origin gets the player prefab, so ThePlayer exists for Step
            // to move.
            var spawn = Scenes.Make("Spawn", Vector3.zero, null, typeof(PlayerInit)).GetComponent<PlayerInit>();
            spawn.playerPrefab = Scenes.PlayerPrefab();
            spawn.material = Scenes.PlainMaterial();
            checker = Scenes.Make("Checker", Vector3.zero, null, typeof(PuzzleOrderingChecker)).GetComponent<PuzzleOrderingChecker>();
            // With target 3, pressing 3 right after 1 and 2 solves the puzzle.
            checker.target = 3;
            checker.rightIndicator = right = Indicator("Right");
            checker.wrongIndicator = wrong = Indicator("Wrong");
            // Each order number also sets the button's x position: order 2 sits at x = 4, z = 3,
            // which is where Step(2) puts the player.
            buttons = Enumerable.Range(1, 3).Select(order =>
            {
                var button = Scenes.Trigger("Button", new Vector3(order * 2, 0, 3), new Vector3(1, 1, 0.2f), typeof(AudioSource), typeof(PuzzleOrderingTrigger));
                button.transform.parent = checker.transform;
                // A -90° turn about x maps local z onto world up, so the 0.2-thin side of the
                // scale becomes the button's height, and the 0.08 press shows as a drop in world
                // y.
                button.transform.rotation = Quaternion.Euler(-90, 0, 0);
                button.GetComponent<PuzzleOrderingTrigger>().order = order;
                return button.GetComponent<PuzzleOrderingTrigger>();
            }).ToArray();
            ground = Scenes.Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(8, 1, 8), typeof(AudioSource), typeof(GroundRotation)).GetComponent<GroundRotation>();
            // The box centre is the position plus this offset: (0, -0.5, 0) + (2, 0, 0) = (2,
            // -0.5, 0), the pivot that Turned uses.
            ground.GetComponent<BoxCollider>().center = new Vector3(2, 0, 0);
            ground.puzzleController = checker;
            // J10 waits 1 + 1.1 = 2.1 s after solving, just past this turning time, before
            // checking the turned state.
            ground.rotationTime = 2;
            // Plain empty objects are enough here, since AssertTurned only reads their active
            // state.
            ground.pathBlockerToPrison = new GameObject("ToPrison");
            ground.pathBlockerAdjacent = new GameObject("Adjacent");
        });
        // One frame lets the new components run once before any assertion reads their state.
        UnityHost.Frame();
    }

    static PuzzleProgressIndicator Indicator(string name)
    {
        // Both indicators share one spot; the MeshRenderer is needed because Alpha reads the
        // renderer's material.
        return Scenes.Box(name, new Vector3(0, 2, 6), Vector3.one, typeof(MeshRenderer), typeof(PuzzleProgressIndicator)).GetComponent<PuzzleProgressIndicator>();
    }

    /// <summary>
    /// Reads the _Alpha float of the shared material; half a second after a press the tests expect
    /// a value between 0.2 and 0.8, that is, mid-fade.
    /// </summary>
    static float Alpha(Component indicator) { return indicator.GetComponent<Renderer>().sharedMaterial.GetFloat("_Alpha"); }

    static void Step(int button)
    {
        // Step(0) puts the player back at the origin, off every button; Step(3) moves them to (6,
        // 0, 3), onto button 3.
        ThePlayer.transform.position = new Vector3(button * 2, 0, button == 0 ? 0 : 3);
        UnityHost.Frame();
    }

    /// <summary>
    /// Rotates a point -90° about y around the pivot (2, -0.5, 0); for example, the ground's start
    /// position (0, -0.5, 0) is offset (-2, 0, 0), which turns to (0, 0, -2) and lands at (2, -0.5,
    /// -2).
    /// </summary>
    static Vector3 Turned(Vector3 point) { return Quaternion.Euler(0, -90, 0) * (point - new Vector3(2, -0.5f, 0)) + new Vector3(2, -0.5f, 0); }

    void AssertTurned(bool turned)
    {
        var rotation = turned ? Quaternion.Euler(0, -90, 0) : Quaternion.identity;
        // Checks the rotation to within 0.01° and the position to within 1e-3, then checks that
        // the blockers swap: ToPrison is active only while unturned and Adjacent only once turned.
        Assert.True(Quaternion.Angle(rotation, ground.transform.rotation) < 0.01f);
        Assert.True(Vector3.Distance(turned ? Turned(new Vector3(0, -0.5f, 0)) : new Vector3(0, -0.5f, 0), ground.transform.position) < 1e-3f);
        Assert.Equal(!turned, ground.pathBlockerToPrison.activeSelf);
        Assert.Equal(turned, ground.pathBlockerAdjacent.activeSelf);
    }

    [Fact]
    public void J10_PressingTheButtonsInOrderTurnsTheGround()
    {
        BuildPuzzle();
        var agent = ThePlayer.GetComponent<NavMeshAgent>();
        var input = SingletonMonoBehaviour<InputChooser>.Instance.GetInputManager();
        var button = buttons[0].transform;
        // The button's resting height, compared against the pressed height of up - 0.08 and the
        // height after release.
        float up = button.position.y;
        AssertTurned(false);
        Assert.False(right.gameObject.activeSelf || wrong.gameObject.activeSelf);

        Step(1);
        // The click sound starts in the same frame the player steps on the button.
        Assert.True(button.GetComponent<AudioSource>().isPlaying);
        UnityHost.Run(0.5f);
        Assert.True(right.gameObject.activeSelf);
        Assert.InRange(Alpha(right), 0.2f, 0.8f);
        Assert.False(wrong.gameObject.activeSelf);
        Assert.Equal(up - 0.08f, button.position.y, 4);
        Step(0);
        UnityHost.Run(0.5f);
        Assert.Equal(up, button.position.y, 4);

        // Pressing 3 after 1 is out of order, so the wrong indicator shows, but the count stays at
        // 1.
        Step(3);
        UnityHost.Run(0.5f);
        Assert.True(wrong.gameObject.activeSelf);
        Assert.InRange(Alpha(wrong), 0.2f, 0.8f);
        Assert.False(Progress.isPuzzleSolved);

        // Because the wrong press left the count at 1, pressing 2 advances it and pressing 3 then
        // solves the puzzle within that same frame.
        Step(2);
        Step(3);
        Assert.True(Progress.isPuzzleSolved);
        var player = ThePlayer.transform;
        // Captured before the turn so it can be compared with where the ground carries the player.
        var onButton = player.position;
        UnityHost.Run(1);
        // While the ground turns, the player rides it as a child, the NavMeshAgent is off and the
        // action key is ignored.
        Assert.Same(ground.transform, player.parent);
        Assert.False(agent.enabled);
        UnityHost.PressKey(KeyCode.Space);
        Assert.False(input.GetActionButton());
        UnityHost.Run(1.1f);
        // After the turn, the player sits at the rotated button position, is unparented, and has
        // walking and input back.
        AssertTurned(true);
        Assert.True(Vector3.Distance(Turned(onButton), player.position) < 1e-3f);
        Assert.Null(player.parent);
        Assert.True(agent.enabled);
        UnityHost.PressKey(KeyCode.Space);
        Assert.True(input.GetActionButton());
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void J10_SolvedPuzzleStartsTurnedWithThePathOpen()
    {
        // The flag is set before building, so the ground is expected to be turned already in its
        // first frame, with no wait.
        Progress.isPuzzleSolved = true;
        BuildPuzzle();
        AssertTurned(true);
    }

    [Fact]
    public void CheckerOrderRules()
    {
        BuildPuzzle();
        string Press(int order)
        {
            // Both indicators are hidden before each press so the returned word reflects only that
            // press.
            right.gameObject.SetActive(false);
            wrong.gameObject.SetActive(false);
            // Called directly, this skips the trigger colliders, so only the checker's counting is
            // tested.
            checker.ActivatedOrderingNumber(order);
            return (right.gameObject.activeSelf ? "right" : wrong.gameObject.activeSelf ? "wrong" : "none") + (Progress.isPuzzleSolved ? "!" : "");
        }
        // 1 restarts the count, the next number advances it, anything else is wrong; the target
        // solves it and later presses are ignored.
        Assert.Equal("wrong right right right wrong right wrong right right! none! none!",
            string.Join(" ", new[] { 2, 1, 1, 2, 2, 1, 3, 2, 3, 1, 4 }.Select(Press)));
    }

    // The alternate level with the head artefact at (-3, 0.5, 2), the first `pieces` artefacts of
    // head, left wing and right wing, and the artefact panel with an icon for each piece.
    void LoadLevelWithArtefacts(int pieces = 3)
    {
        LoadLevelWith(() =>
        {
            // Take(pieces) keeps the first entries; with pieces = 2 the right wing at (5, 0.5, -4)
            // is left out.
            foreach (var (type, x, z) in new[] { (ArtefactType.Head, -3, 2), (ArtefactType.LeftWing, 5, 4), (ArtefactType.RightWing, 5, -4) }.Take(pieces))
                Scenes.Box(type.ToString(), new Vector3(x, 0.5f, z), Vector3.one, typeof(Artefact)).GetComponent<Artefact>().type = type;
            panel = Scenes.Make("ArtefactPanel", Vector3.zero, null, typeof(RectTransform), typeof(ArtefactProgressUI)).GetComponent<ArtefactProgressUI>();
            icons = new[] { ArtefactType.LeftWing, ArtefactType.Head, ArtefactType.RightWing }.Select(type =>
            {
                var icon = Scenes.Make(type + "Icon", Vector3.zero, panel.transform, typeof(RectTransform), typeof(ArtefactImage)).GetComponent<ArtefactImage>();
                icon.type = type;
                return icon;
            }).ToArray();
        });
    }

    void AssertIcons(bool headFound)
    {
        foreach (var icon in icons)
            Assert.Equal(headFound && icon.type == ArtefactType.Head ? icon.foundColor : icon.NotFoundColor, icon.GetComponent<Image>().color);
    }

    [Fact]
    public void J11_WalkingIntoAnArtefactPicksIt()
    {
        LoadLevelWithArtefacts();
        var canvas = panel.GetComponent<CanvasRenderer>();
        Assert.False(panel.gameObject.activeSelf);

        // Clicking where the head lies walks the player into it.
        ClickAt(new Vector3(-3, 0, 2));
        UnityHost.Run(0.2f);
        Assert.True(panel.gameObject.activeSelf);
        // At 0.2 s the panel is shown and still fading in, and the icons are not coloured yet.
        Assert.InRange(canvas.GetAlpha(), 0.01f, 0.99f);
        AssertIcons(false);
        UnityHost.Run(1.3f);
        // By 1.5 s the head is picked up: the flag is set, the artefact is gone from the scene,
        // its icon is coloured and the panel is fully opaque.
        Assert.True(Progress.isTotemHeadFound);
        Assert.DoesNotContain(Object.FindObjectsOfType<Artefact>(), a => a.type == ArtefactType.Head);
        AssertIcons(true);
        Assert.Equal(1, canvas.GetAlpha());

        // Opening the game menu hides the panel, and closing it shows the panel again at full
        // alpha.
        Object.FindObjectOfType<GameMenuToggler>().GetComponent<Button>().Press();
        UnityHost.Run(1.1f);
        Assert.False(panel.gameObject.activeSelf);
        GameObject.Find("CloseButton").GetComponent<Button>().Press();
        UnityHost.Run(1.2f);
        Assert.True(panel.gameObject.activeSelf);
        UnityHost.Run(1);
        Assert.Equal(1, canvas.GetAlpha());
    }

    [Fact]
    public void J11_FoundArtefactStartsFound()
    {
        Progress.isTotemHeadFound = true;
        // The right wing, not found yet, lies in another level.
        LoadLevelWithArtefacts(2);
        // With the flag already set, loading the level leaves no head artefact in the scene.
        Assert.DoesNotContain(Object.FindObjectsOfType<Artefact>(), a => a.type == ArtefactType.Head);
        // Clicking the empty spot must log no errors, and the head icon still shows as found.
        ClickAt(new Vector3(-3, 0, 2));
        UnityHost.Frame();
        AssertIcons(true);
        Assert.Empty(UnityHost.Errors);
    }
}
