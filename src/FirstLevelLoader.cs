/// <summary>
/// Starts loading the saved current level at once but holds its activation until StartFirstLevel is
/// called, which LoadingSpinner does after its last spin.
/// </summary>
public class FirstLevelLoader: SceneLoader {

    bool shouldWait = true;

    void Start() {
        levelToLoad = SingletonMonoBehaviour<GameProgressManager>.Instance.progress.currentLevel;
        StartCoroutine(LoadGameScene());
    }

    protected override bool ShouldWaitForSetup() {
        return shouldWait;
    }

    public void StartFirstLevel() {
        shouldWait = false;
    }
}
