// The game's start. This example plays Unity's part with the stand-in: it registers the game's
// scenes, loads the loading scene and runs frames while it reads commands, one a line:
//   go X Z    a left click at the screen point where the ground point X, Z shows
//   left      the left arrow key; right: the right arrow key
//   wait S    S seconds of play
//   menu      the menu button; close: the main menu's close button
//   volume V  the volume slider moved to V
//   exit      the exit button (in the open menu): quits and saves progress
// After each it prints the scene, the player's position, the current room, the camera's angle state
// and whether the menu shows. The end of input quits the same way. Progress is kept in the folder
// given as the first argument (./save by default), named as Application.persistentDataPath.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
    static MainMenu menu;

    static void Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        Scenes.Register();
        UnityHost.LoadFirstScene(Scenes.LoadingScenePath);
        for (int i = 0; i < 1200 && SceneManager.GetActiveScene().path == Scenes.LoadingScenePath; i++) UnityHost.Frame();
        UnityHost.Run(1);
        Report();
        string line;
        while (!UnityHost.HasQuit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Command(words[0], words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 0, words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0);
            Report();
        }
        Application.Quit();
    }

    static void Command(string command, float a, float b)
    {
        switch (command)
        {
            case "go":
                UnityHost.Click(Camera.main.WorldToScreenPoint(new Vector3(a, 0, b)));
                UnityHost.Run(0.2f);
                for (int i = 0; i < 100 && Object.FindObjectOfType<Player>() is Player p && p.playerNavigation.IsPlayerMoving(); i++) UnityHost.Run(0.2f);
                break;
            case "left": UnityHost.PressKey(KeyCode.LeftArrow); UnityHost.Run(1); break;
            case "right": UnityHost.PressKey(KeyCode.RightArrow); UnityHost.Run(1); break;
            case "wait": UnityHost.Run(a); break;
            case "menu": menu.MenuButton.GetComponent<Button>().Press(); UnityHost.Run(1); break;
            case "close": Press("CloseButton"); UnityHost.Run(1); break;
            case "volume": menu.GetComponentInChildren<Slider>(true).value = a; UnityHost.Frame(); break;
            case "exit": Press("ExitButton"); if (!UnityHost.HasQuit) Console.WriteLine("The exit button is in the menu: open it with 'menu'."); break;
            default: Console.WriteLine("Commands: go X Z, left, right, wait S, menu, close, volume V, exit"); break;
        }
    }

    static void Press(string button)
    {
        foreach (var b in menu.GetComponentsInChildren<Button>(true)) if (b.name == button) b.Press();
    }

    static void Report()
    {
        if (menu == null) menu = GameObject.FindWithTag(Constants.MainMenuTag)?.GetComponent<MainMenu>();
        var player = Object.FindObjectOfType<Player>();
        var rooms = Object.FindObjectOfType<RoomManager>();
        var camera = Object.FindObjectOfType<CameraMovement>();
        bool menuShows = menu != null && menu.gameObject.activeInHierarchy && menu.GetComponent<CanvasRenderer>().GetAlpha() > 0.5f;
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name + " | player " + (player != null ? player.transform.position.ToString() : "-")
            + " | room " + (rooms != null ? rooms.currentRoomName.ToString() : "-") + " | camera " + (camera != null ? camera.CurrentCameraAngleState.ToString() : "-")
            + " | menu " + (menuShows ? "shown" : "hidden"));
    }
}
