/*
 * Base for loaders that load a level asynchronously but hold its activation. Subclasses run setup
 * in BeforeStartLoadingLevel and keep the scene inactive while ShouldWaitForSetup returns true.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class SceneLoader: SceneSingletonMonoBehaviour<SceneLoader> {
    public Level levelToLoad;

    protected IEnumerator LoadGameScene() {
        BeforeStartLoadingLevel();
        var oldScene = SceneManager.GetActiveScene().name;
        var result = SceneManager.LoadSceneAsync(GetLevelPath(),LoadSceneMode.Single);

        result.allowSceneActivation = false;

        // With activation off, Unity stops load progress at 0.9, so this polls every 0.3 s until
        // that point is reached and setup is done.
        while (result.progress < 0.9f || ShouldWaitForSetup()) {
            yield return new WaitForSeconds(0.3f);
        }
        result.allowSceneActivation = true;

        while (!result.isDone) {
            yield return new WaitForEndOfFrame();
        }
        SceneManager.UnloadScene(oldScene);
    }

    protected virtual void BeforeStartLoadingLevel() {
    }

    string GetLevelPath() {
        return levelToLoad == Level.GasStation ? Constants.GasStationLevelPath : Constants.AlternativeLevelPath;
    }

    protected abstract bool ShouldWaitForSetup();
}
