/*
 * Plays looping rain, plus thunder on each lightning strike, while the player is in a storm room,
 * at a reduced level in the distant storm rooms. Start subscribes to room changes and treats the
 * start room as just entered. Each change compares the old and new rooms, then fades the sounds
 * in, out, or between full and distant levels over fadingTime. The fades are iTween value tweens
 * whose onupdate callbacks set the AudioSource volumes. The distant rooms must be a subset of the
 * storm rooms, which Start checks and logs.
 */
using System.Collections;
using UnityEngine;
public class StormSoundEffect: MonoBehaviour {
    public AudioSource rainSound;
    public AudioSource thunderSound;
    [EnumFlag]
    public RoomNames roomsToPlayStormSound;
    [Range(0,1)]
    public float volumeRain;
    [Range(0,1)]
    public float volumeThunder;

    const float volumeDisable = 0f;
    RoomManager roomManager;
    LightningEffect lightingEffect;
    /// <summary>
    /// Whether the room last entered is a storm room; it starts false, so a storm start room fades
    /// in.
    /// </summary>
    bool shouldPlaySounds;
    public float fadingTime = 1f;
    [EnumFlag]
    public RoomNames roomsToPlayDistantStormSound;
    [Range(0,1)]
    public float distantSoundRainPercent = 0.5f;
    [Range(0,1)]
    public float distantSoundThunderPercent = 0.5f;
    /// <summary>
    /// Room before the latest change, needed to tell whether sounds are leaving from the full or
    /// the distant level.
    /// </summary>
    RoomNames previousRoom;
    /// <summary>
    /// Only the rain fade-out has a completion callback, which stops the rain once it is silent;
    /// thunder needs none because it only plays on strikes.
    /// </summary>
    Hashtable soundFadingOutRainAnimation = iTween.Hash(
                                                "onupdate","AdjustRainVolume",
                                                "oncomplete","StopRainSound",
                                                "looptype",iTween.LoopType.none,
                                                "easetype",iTween.EaseType.linear
                                            );
    Hashtable soundFadingInRainAnimation = iTween.Hash(
                                               "onupdate","AdjustRainVolume",
                                               "looptype",iTween.LoopType.none,
                                               "easetype",iTween.EaseType.linear
                                           );
    Hashtable soundFadingOutThunderAnimation = iTween.Hash(
                                                   "onupdate","AdjustThunderVolume",
                                                   "looptype",iTween.LoopType.none,
                                                   "easetype",iTween.EaseType.linear
                                               );
    Hashtable soundFadingInThunderAnimation = iTween.Hash(
                                                  "onupdate","AdjustThunderVolume",
                                                  "looptype",iTween.LoopType.none,
                                                  "easetype",iTween.EaseType.linear
                                              );

    void Start() {
        // Given this argument order, every bit of the distant set must also be in the storm set.
        if (!RoomNamesMethods.ContainsRoom(roomsToPlayStormSound,roomsToPlayDistantStormSound)) {
            Debug.LogError("Rooms to play storm should contain the rooms to play distant storm");
        }

        lightingEffect = FindObjectOfType<LightningEffect>();
        roomManager = FindObjectOfType<RoomManager>();
        roomManager.OnChangeRoom += OnChangeRoom;
        previousRoom = roomManager.startRoom;
        OnChangeRoom(roomManager.startRoom);

    }

    void PlayFadingOut(float currentRainVolume,float currentThunderVolume) {
        // The indexer overwrites keys left by earlier calls, whereas Hashtable.Add would throw on
        // a duplicate key.
        soundFadingOutRainAnimation["from"] = currentRainVolume;
        soundFadingOutRainAnimation["to"] = volumeDisable;
        soundFadingOutRainAnimation["time"] = fadingTime;
        soundFadingOutThunderAnimation["from"] = currentThunderVolume;
        soundFadingOutThunderAnimation["to"] = volumeDisable;
        soundFadingOutThunderAnimation["time"] = fadingTime;
        iTween.ValueTo(gameObject,soundFadingOutRainAnimation);
        iTween.ValueTo(gameObject,soundFadingOutThunderAnimation);
        // Unsubscribing right away stops new thunder during the fade, while thunder already
        // playing fades down.
        DisableSounds();

    }

    void PlayFadingIn(float targetRainVolume,float targetThunderVolume) {
        soundFadingInRainAnimation["from"] = volumeDisable;
        soundFadingInRainAnimation["to"] = targetRainVolume;
        soundFadingInRainAnimation["time"] = fadingTime;
        soundFadingInThunderAnimation["from"] = volumeDisable;
        soundFadingInThunderAnimation["to"] = targetThunderVolume;
        soundFadingInThunderAnimation["time"] = fadingTime;
        EnableSounds();
        iTween.ValueTo(gameObject,soundFadingInRainAnimation);
        iTween.ValueTo(gameObject,soundFadingInThunderAnimation);
    }

    void TransitionVolume(float currentRainVolume,float currentThunderVolume,float targetRainVolume,float targetThunderVolume) {
        // This reuses the fade-in tables, which have no completion callback, so the rain keeps
        // playing at the new level.
        soundFadingInRainAnimation["from"] = currentRainVolume;
        soundFadingInRainAnimation["to"] = targetRainVolume;
        soundFadingInRainAnimation["time"] = fadingTime;
        soundFadingInThunderAnimation["from"] = currentThunderVolume;
        soundFadingInThunderAnimation["to"] = targetThunderVolume;
        soundFadingInThunderAnimation["time"] = fadingTime;
        iTween.ValueTo(gameObject,soundFadingInRainAnimation);
        iTween.ValueTo(gameObject,soundFadingInThunderAnimation);
    }

    void OnLightningStruck() {
        thunderSound.Play();
    }

    void OnChangeRoom(RoomNames newlyEnteredRoom) {
        var previouslyWasPlayingSounds = shouldPlaySounds;
        // Example with volumeRain 0.8 and distantSoundRainPercent 0.5: entering a distant storm
        // room from outside fades rain from 0 to 0.4. Moving on to a full storm room fades it from
        // 0.4 to 0.8, and leaving from there fades it from 0.8 to 0.
        shouldPlaySounds = RoomNamesMethods.ContainsRoom(roomsToPlayStormSound,newlyEnteredRoom);
        if (!previouslyWasPlayingSounds && shouldPlaySounds) {
            if (RoomNamesMethods.ContainsRoom(roomsToPlayDistantStormSound,newlyEnteredRoom)) {
                PlayFadingIn(volumeRain * distantSoundRainPercent,volumeThunder * distantSoundThunderPercent);
            }
            else {
                PlayFadingIn(volumeRain,volumeThunder);
            }
        }
        else if (previouslyWasPlayingSounds && !shouldPlaySounds) {
            // The fade starts from the level the previous room was playing at.
            if (RoomNamesMethods.ContainsRoom(roomsToPlayDistantStormSound,previousRoom)) {
                PlayFadingOut(volumeRain * distantSoundRainPercent,volumeThunder * distantSoundThunderPercent);
            }
            else {
                PlayFadingOut(volumeRain,volumeThunder);
            }
        }
        else if (previouslyWasPlayingSounds && shouldPlaySounds &&
                 RoomNamesMethods.ContainsRoom(roomsToPlayDistantStormSound,previousRoom) != RoomNamesMethods.ContainsRoom(roomsToPlayDistantStormSound,newlyEnteredRoom)) {
            // Reached only when both rooms are storm rooms but just one of them is distant; moving
            // between two rooms of the same kind changes nothing.
            if (RoomNamesMethods.ContainsRoom(roomsToPlayDistantStormSound,previousRoom)) {
                TransitionVolume(volumeRain * distantSoundRainPercent,volumeThunder * distantSoundThunderPercent,volumeRain,volumeThunder);
            }
            else {
                TransitionVolume(volumeRain,volumeThunder,volumeRain * distantSoundRainPercent,volumeThunder * distantSoundThunderPercent);
            }
        }
        previousRoom = newlyEnteredRoom;
    }

    void AdjustRainVolume(float newVolume) {
        rainSound.volume = newVolume;
    }

    void AdjustThunderVolume(float newVolume) {
        thunderSound.volume = newVolume;
    }

    void EnableSounds() {
        // Subscribing here and unsubscribing in DisableSounds ties thunder to the storm being
        // audible.
        lightingEffect.OnLightningStruck += OnLightningStruck;
        PlayRainSound();
    }

    void DisableSounds() {
        lightingEffect.OnLightningStruck -= OnLightningStruck;
    }

    void PlayRainSound() {
        rainSound.loop = true;
        rainSound.Play();
    }

    void StopRainSound() {
        if (rainSound.isPlaying && rainSound.volume == 0) {
            rainSound.Stop();
        }
    }
}
