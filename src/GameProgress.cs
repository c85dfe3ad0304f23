/*
 * The player's saved progress: the level to continue from, tutorial and puzzle completion, which
 * totem pieces have been found, and the sound volume.
 */
[System.Serializable]
public class GameProgress {

    public Level currentLevel;
    public bool isTutorialCompleted;
    public bool isPuzzleSolved;
    public bool isTotemLeftWingFound;
    public bool isTotemHeadFound;
    public bool isTotemRightWingFound;
    public float volume = 1;

}
