/*
 * Fading menu button that opens the main menu. Hiding disables interaction before fading out, and
 * showing re-enables it before fading in.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class GameMenuToggler : FadingUI {

    public MainMenu mainMenu;
    private Button myButton;

    protected override void Awake() {
        base.Awake();
        myButton = GetComponent<Button>();
    }

    public void ShowButton() {
        myButton.interactable = true;
        FadeIn();
    }


    public void HideButton() {
        myButton.interactable = false;
        FadeOut();
    }

    public void ShowMainMenu() {
        mainMenu.ShowMenu();
    }
}
