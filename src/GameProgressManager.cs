/*
 * Holds the game progress for the whole game. Awake reads it from a JSON file in the persistent
 * data folder, or starts a new progress when no file exists yet; quitting writes it back.
 */
using System.IO;
using UnityEngine;

public class GameProgressManager : SingletonMonoBehaviour<GameProgressManager> {

    private const string PROGRESS_FILE_NAME = "progress.json";

    public GameProgress progress;

    void Awake() {
        string path = GetProgressFilePath();
        if (File.Exists(path)) {
            progress = FileIO.JSONFileToObject<GameProgress>(path);
        }
        else {
            progress = new GameProgress();
        }
    }

    void OnApplicationQuit() {
        FileIO.ObjectToJSONFile(GetProgressFilePath(), progress);
    }

    private static string GetProgressFilePath() {
        return Path.Combine(Application.persistentDataPath, PROGRESS_FILE_NAME);
    }

}
