/*
 * Prepares a freshly loaded level. In Awake it instantiates the startup prefabs, adds the tutorial
 * when the saved progress marks it unfinished, creates the game menu with its toggle button
 * hidden, and records which level is active. In Start it fades the global audio volume in from
 * zero to the saved volume. It also waits for the player's first navigation target, which reveals
 * the menu button once, since the handler unsubscribes itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
public class LevelSetup: SceneSingletonMonoBehaviour<LevelSetup> {

    public GameObject[] objectsToInstantiateAtStartup;
    public GameObject GameMenuPrefab;
    public GameObject tutorialPrefab;
    GameMenuToggler menuButton;
    PlayerNavigation playerNavigation;
    public float secondsToFadeInSound = 2f;
    Hashtable soundFadeInAnimation = iTween.Hash(
                                         "easetype",iTween.EaseType.linear,
                                         "looptype",iTween.LoopType.none,
                                         "onupdate","OnVolumeUpdate",
                                         "from",0f
                                     );

    protected override void Awake() {
        base.Awake();
        LoadObjectsAtStartup();
        LoadTutorialIfNeeded();
        LoadGameMenu();
        SetCurrentLevelInSettings();
    }

    void Start() {
        var thePlayer = FindObjectOfType<Player>();
        playerNavigation = thePlayer.playerNavigation;
        playerNavigation.OnPlayerNavigationTargetSelected += PlayerNavigationTargetChangeHandler;
        // Duration and target are added here rather than in the field initializer, because they
        // come from an inspector field and the saved progress, which a C# field initializer cannot
        // read.
        soundFadeInAnimation.Add("time",secondsToFadeInSound);
        soundFadeInAnimation.Add("to",SingletonMonoBehaviour<GameProgressManager>.Instance.progress.volume);
        iTween.ValueTo(gameObject,soundFadeInAnimation);
    }

    void OnVolumeUpdate(float volume) {
        AudioListener.volume = volume;
    }

    void PlayerNavigationTargetChangeHandler(NavigationTarget target) {
        menuButton.ShowButton();
        playerNavigation.OnPlayerNavigationTargetSelected -= PlayerNavigationTargetChangeHandler;
    }

    void LoadObjectsAtStartup() {
        foreach (var objectToInstantiate in objectsToInstantiateAtStartup) {
            Instantiate(objectToInstantiate);
        }
    }

    void LoadGameMenu() {
        var instantiatedMenu =  (GameObject) Instantiate(GameMenuPrefab);
        menuButton = instantiatedMenu.GetComponentInChildren<GameMenuToggler>();
        menuButton.gameObject.SetActive(false);
    }

    void LoadTutorialIfNeeded() {
        if (!SingletonMonoBehaviour<GameProgressManager>.Instance.progress.isTutorialCompleted) {
            Instantiate(tutorialPrefab);
        }
    }

    void SetCurrentLevelInSettings() {
        // Any scene whose name appears inside the gas station path counts as the gas station
        // level, and every other scene is recorded as the alternate reality level.
        var currentScene = SceneManager.GetActiveScene().name;
        if (Constants.GasStationLevelPath.Contains(currentScene)) {
            SingletonMonoBehaviour<GameProgressManager>.Instance.progress.currentLevel = Level.GasStation;
        }
        else {
            SingletonMonoBehaviour<GameProgressManager>.Instance.progress.currentLevel = Level.AlternateReality;
        }
    }
}
