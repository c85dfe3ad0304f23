// Tests the game's flow: start, level setup, game menu, volume, quit and progress, next level, tutorial.
using System;
using System.Collections.Generic;
using System.Linq;
using SixColorLighting;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FlowTests : GameTest
{
    /// <summary>
    /// Reads the scene name afresh on each call, so a comparison made after a frame sees any scene
    /// switch that frame caused.
    /// </summary>
    static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }
    /// <summary>
    /// Returns the first loaded object of the type, or null when there is none. The tests call it
    /// only after a scene has loaded and run.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    // Runs frames while the active scene stays the same, calling eachFrame after each one that kept it.
    static void RunUntilSceneChanges(float maxSeconds, Action eachFrame)
    {
        // The starting name is captured once. The loop ends at the first frame where a different
        // scene is active, even if time remains.
        string scene = ActiveScene;
        // The time counter steps 1/60 per frame, so maxSeconds caps the frame count. For example,
        // 20 seconds allows at most 1200 frames and 5 seconds at most 300.
        for (float t = 0; t < maxSeconds && ActiveScene == scene; t += 1 / 60f)
        {
            UnityHost.Frame();
            // eachFrame is skipped on the frame that switched scenes. What the callbacks keep is
            // therefore the last state of the old scene, read before its objects are gone.
            if (ActiveScene == scene) eachFrame();
        }
    }

    [Fact]
    public void J1_StartSpinsThenLoadsTheLevelInProgress()
    {
        // The saved level is set before the loading scene starts. The final assert can then tell
        // it apart from a new game, which starts at GasStation (see J14).
        Progress.currentLevel = Level.AlternateReality;
        Scenes.Register();
        UnityHost.LoadFirstScene(Scenes.LoadingScenePath);
        var spinner = Find<LoadingSpinner>();
        // The spin count is set right after the scene loads and before its first frame runs.
        spinner.numberOfSpinsBeforeLoading = 3;
        float first = 0, second = 0;
        // Records both halves' z angles on every frame the loading scene stays active. The asserts
        // check the values from its last frame.
        RunUntilSceneChanges(20, () => { first = spinner.firstHalf.eulerAngles.z; second = spinner.secondHalf.eulerAngles.z; });
        Assert.Equal(180, first, 1);
        Assert.Equal(90, second, 1);
        Assert.Equal("AlternateRealityLevel", ActiveScene);
        Assert.NotNull(ThePlayer);
        // Assert.False uses a Unity object's bool conversion, which is false once the object is
        // destroyed. This checks that the spinner went away with the loading scene.
        Assert.False(spinner);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void J2_LevelSetupPreparesTheLevel()
    {
        Progress.volume = 0.5f;
        LoadLevel(Level.AlternateReality);
        UnityHost.Frame();
        // One frame after loading, the listener is near silent even though the saved volume is
        // 0.5. After 2 more seconds it is back at 0.5.
        Assert.True(AudioListener.volume < 0.05f);
        Assert.NotNull(Find<Tutorial>());
        Assert.Equal(Level.AlternateReality, Progress.currentLevel);
        // The button is captured before time runs, so the later asserts check the same object as
        // it turns active.
        var button = Find<MainMenu>().MenuButton;
        UnityHost.Run(2);
        Assert.Equal(0.5f, AudioListener.volume, 3);
        Assert.False(button.gameObject.activeSelf);
        // The menu button stays hidden until this first click, then shows fully opaque and
        // interactable 1.1 seconds later.
        ClickAt(new Vector3(-3, 0, 1));
        UnityHost.Run(1.1f);
        Assert.True(button.gameObject.activeSelf);
        Assert.True(button.GetComponent<Button>().interactable);
        Assert.Equal(1, button.GetComponent<CanvasRenderer>().GetAlpha(), 3);
    }

    [Fact]
    public void J2_CompletedTutorialIsNotShownAgain()
    {
        Progress.isTutorialCompleted = true;
        Progress.currentLevel = Level.AlternateReality;
        // The stored level was AlternateReality. Loading GasStation rewrites currentLevel, and the
        // tutorial is absent because the flag is set.
        LoadLevel(Level.GasStation);
        Assert.Null(Find<Tutorial>());
        Assert.Equal(Level.GasStation, Progress.currentLevel);
    }

    [Fact]
    public void J12_MenuButtonOpensAndClosesTheMainMenu()
    {
        LoadLevel(Level.AlternateReality);
        // The same first click as in J2 is needed to make the menu button show before it is
        // pressed.
        ClickAt(new Vector3(-3, 0, 1));
        UnityHost.Run(1.1f);
        var menu = Find<MainMenu>();
        var rect = menu.GetComponent<RectTransform>();
        var heard = new List<MainMenu.VisibilityState>();
        // Subscribed before opening, so heard records every visibility change in order.
        menu.OnChangedVisibilityState += heard.Add;
        // Closed, the panel sits at y -300. After 0.2 seconds it is partway up, and after 1.2
        // seconds it is at 0.
        Assert.Equal(-300, rect.anchoredPosition.y, 1);
        menu.MenuButton.GetComponent<Button>().Press();
        UnityHost.Run(0.2f);
        Assert.InRange(rect.anchoredPosition.y, -290, -1);
        UnityHost.Run(1);
        Assert.Equal(0, rect.anchoredPosition.y, 1);
        Assert.Equal(1, menu.GetComponent<CanvasRenderer>().GetAlpha(), 3);
        Assert.Equal(0.6f, menu.FadingBackgroundImage.GetComponent<CanvasRenderer>().GetAlpha(), 3);
        Assert.False(menu.InputBlockerImage.gameObject.activeSelf);
        Assert.False(menu.MenuButton.gameObject.activeSelf);
        // Opening raises exactly one event, Visible. Closing appends Invisible.
        Assert.Equal(new[] { MainMenu.VisibilityState.Visible }, heard);

        // The close button is found by its object name among the menu's child buttons.
        menu.GetComponentsInChildren<Button>().First(b => b.name == "CloseButton").Press();
        UnityHost.Run(1.1f);
        Assert.Equal(-300, rect.anchoredPosition.y, 1);
        Assert.Equal(0, menu.GetComponent<CanvasRenderer>().GetAlpha(), 3);
        Assert.False(menu.gameObject.activeSelf);
        Assert.True(menu.MenuButton.gameObject.activeSelf);
        Assert.Equal(new[] { MainMenu.VisibilityState.Visible, MainMenu.VisibilityState.Invisible }, heard);
    }

    [Fact]
    public void J13_VolumeSliderShowsAndSetsTheVolume()
    {
        Progress.volume = 0.4f;
        LoadLevel(Level.AlternateReality);
        // The slider is read after 1.5 seconds of level time.
        UnityHost.Run(1.5f);
        var slider = Find<SoundVolumeSpinerController>().GetComponent<Slider>();
        Assert.Equal(0.4f, slider.value, 3);
        // Setting the slider's value updates the listener volume and the saved volume at once,
        // with no frame run in between.
        slider.value = 0.7f;
        Assert.Equal(0.7f, AudioListener.volume, 3);
        Assert.Equal(0.7f, Progress.volume, 3);
    }

    /// <summary>
    /// Runs twice: once quitting through GameLifeCycle.Quit and once through
    /// ExitButtonController.ExitApplication.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J14_QuitSavesProgressAndTheNextStartReadsIt(bool viaGameLifeCycle)
    {
        LoadLevel(Level.AlternateReality);
        // Both changes are made just before quitting. Quitting must persist them, because the
        // world is reset before they are read back.
        Progress.isPuzzleSolved = true;
        Find<SoundVolumeSpinerController>().GetComponent<Slider>().value = 0.3f;
        // A GameLifeCycle is created on the spot, since the level loaded here is not relied on to
        // hold one.
        if (viaGameLifeCycle) new GameObject("Quit", typeof(GameLifeCycle)).GetComponent<GameLifeCycle>().Quit();
        else Find<ExitButtonController>().ExitApplication();
        Assert.True(UnityHost.HasQuit);

        // The world is cleared and the loading scene starts again. Its first frame reads progress
        // from what the quit wrote.
        UnityHost.Reset();
        Scenes.Register();
        UnityHost.LoadFirstScene(Scenes.LoadingScenePath);
        UnityHost.Frame();
        Assert.True(Progress.isPuzzleSolved);
        Assert.Equal(0.3f, Progress.volume, 3);
        Assert.Equal(Level.AlternateReality, Progress.currentLevel);
    }

    [Fact]
    public void J14_WithoutAFileAStartGetsNewProgress()
    {
        // The constructor gave this test a new, empty folder, so no progress file exists. The
        // defaults expected are GasStation, all flags false and volume 1.
        Scenes.Register();
        UnityHost.LoadFirstScene(Scenes.LoadingScenePath);
        UnityHost.Frame();
        Assert.Equal(Level.GasStation, Progress.currentLevel);
        Assert.False(Progress.isTutorialCompleted || Progress.isPuzzleSolved || Progress.isTotemHeadFound);
        Assert.Equal(1, Progress.volume);
    }

    [Fact]
    public void J15_LevelTriggerLoadsTheNextLevel()
    {
        LoadLevel(Level.AlternateReality);
        var strikes = 0;
        UnityHost.Build(() =>
        {
            var lightning = new GameObject("Lightning", typeof(GlobalDirectionalLight), typeof(LightningEffect)).GetComponent<LightningEffect>();
            lightning.globalLightingSource = lightning.GetComponent<GlobalDirectionalLight>();
            // Zero minimum and maximum intervals let lightning strike as often as the component
            // allows. Each strike is counted.
            lightning.minTimeBetweenLighting = lightning.maxTimeBetweenLighting = 0;
            lightning.OnLightningStruck += () => strikes++;
        });
        UnityHost.Run(1.5f);
        var player = ThePlayer;
        var agent = player.GetComponent<NavMeshAgent>();
        var input = SingletonMonoBehaviour<InputChooser>.Instance.GetInputManager();
        var camera = Camera.main.transform;
        float cameraY = camera.position.y, volume = AudioListener.volume, fade = 0, uiAlpha = 0;
        // The destination lies past the level trigger, in the second room (x > 0).
        agent.SetDestination(new Vector3(8, 0, 0));
        // Runs at most 600 frames, stopping once the trigger has disabled the agent. One more
        // frame then lets the animator enter Fading.
        for (int i = 0; i < 600 && agent.enabled; i++) UnityHost.Frame();
        UnityHost.Frame();
        Assert.False(agent.enabled);
        Assert.True(player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fading"));
        // A click after the trigger no longer registers as a movement press.
        UnityHost.Click(Vector3.zero);
        Assert.False(input.GetMovementButton());

        RunUntilSceneChanges(5, () =>
        {
            // The counter is zeroed on every frame where the volume did not change. It therefore
            // holds only strikes since the volume last held still, and the final check expects it
            // at 0.
            if (AudioListener.volume == volume) strikes = 0;
            // Takes _FadeProgress from the last recorded blit, or 0 when no blit happened that
            // frame.
            fade = Graphics.blits.Select(b => b.material.GetFloat("_FadeProgress")).DefaultIfEmpty(0).Last();
            uiAlpha = Find<ScreenUIFader>().fadeImage.color.a;
            volume = AudioListener.volume;
            cameraY = camera.position.y;
        });
        Assert.Equal(1, fade, 3);
        Assert.Equal(1, uiAlpha, 3);
        // Expected height is 10 plus the y of (0, 6, 0) rotated by the camera. With no rotation
        // that would be 10 + 6 = 16.
        Assert.Equal(10 + (camera.rotation * new Vector3(0, 6, 0)).y, cameraY, 3);
        Assert.Equal(0, volume, 3);
        Assert.Equal(0, strikes);
        Assert.Equal("GasStationLevel", ActiveScene);
        // The old player was destroyed with its scene. A new player exists in GasStationLevel.
        Assert.False(player);
        Assert.NotNull(ThePlayer);
        Assert.Empty(UnityHost.Errors);
    }

    [Fact]
    public void J16_TutorialTeachesTapThenSwipe()
    {
        LoadLevel(Level.AlternateReality);
        var tutorial = Find<Tutorial>();
        var tap = tutorial.TapIconState.GetComponent<Image>();
        var swipe = tutorial.SwipeIconState.gameObject;
        UnityHost.Run(2);
        // Two seconds in, the tap icon is still nearly transparent. By 3.5 seconds it has faded in
        // past 0.6 alpha.
        Assert.True(tap.color.a < 0.1f);
        UnityHost.Run(1.5f);
        Assert.True(tap.color.a > 0.6f);
        Assert.False(swipe.activeSelf);

        // The first click ends the tap step. After 2.1 seconds the tap icon is hidden and the
        // swipe icon is shown.
        ClickAt(new Vector3(-3, 0, 1));
        UnityHost.Run(2.1f);
        Assert.False(tap.gameObject.activeSelf);
        Assert.True(swipe.activeSelf);
        // Without a swipe, the swipe icon stays and the tutorial is not marked complete.
        UnityHost.Run(3);
        Assert.True(swipe.activeSelf);
        Assert.False(Progress.isTutorialCompleted);

        // The right arrow key completes the step. Three seconds later the flag is saved and the
        // Tutorial object is destroyed.
        UnityHost.PressKey(KeyCode.RightArrow);
        UnityHost.Run(3);
        Assert.True(Progress.isTutorialCompleted);
        Assert.False(tutorial);
    }
}
