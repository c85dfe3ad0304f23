/*
 * Disables the cinemaEffect component during Awake whenever InputChooser.IsMobilePlatform reports
 * a mobile platform; on other platforms it stays as set.
 */
using UnityEngine;

public class AlternateLevelCameraMobileFix : MonoBehaviour {
    public Camera OverlayCamera;
    public CinemaEffect CinematicEffect;
    public ColorfulVignetteEffect ColorfulVignetteEffect;
    public CinemaEffect cinemaEffect;

    void Awake() {
        if (InputChooser.IsMobilePlatform())
        {
            cinemaEffect.enabled = false;
        }
    }
}
