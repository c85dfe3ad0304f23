/*
 * Keeps the artefact progress panel inactive until the player first selects a navigation target,
 * then fades it in. After that it fades out while the main menu is visible and fades back in when
 * the menu reports it is hidden. The menu is found by tag and the player by type at Start.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class ArtefactProgressUI : FadingUI{

    private MainMenu mainMenu;
    private PlayerNavigation playerNavigation;
    
	// Use this for initialization
	void Start () {
	    GameObject mainMenuObject = GameObject.FindWithTag(Constants.MainMenuTag);
	    mainMenu = mainMenuObject.GetComponent<MainMenu>();
	    mainMenu.OnChangedVisibilityState += OnMainMenuVisibilityStateChange;
        Player player = FindObjectOfType<Player>();
	    playerNavigation = player.playerNavigation;
	    playerNavigation.OnPlayerNavigationTargetSelected += PlayerNavigationTargetChangeHandler;
        gameObject.SetActive(false);
	}

    private void PlayerNavigationTargetChangeHandler(NavigationTarget target) {
        FadeIn();
        // One-shot: only the first selection triggers this fade-in.
        playerNavigation.OnPlayerNavigationTargetSelected -= PlayerNavigationTargetChangeHandler;
    }

    private void OnMainMenuVisibilityStateChange(MainMenu.VisibilityState state) {
        if (state == MainMenu.VisibilityState.Visible) {
            FadeOut();
        }
        else {
            FadeIn();
        }
    }

    private void OnDestroy() {
        if (mainMenu != null) {
            mainMenu.OnChangedVisibilityState -= OnMainMenuVisibilityStateChange;
        }
    }
}
