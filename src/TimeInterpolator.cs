/*
 * Tracks elapsed frame time against a target duration as a fraction starting at zero; nothing
 * clamps it, so it can pass one.
 */
using UnityEngine;

public class TimeInterpolator {
    private float runningTime;
    private float targetTime = 1.0f;

    public TimeInterpolator() {

    }

    public TimeInterpolator(float targetTime) {
        this.SetTargetTime(targetTime);
    }

    public float Percentage { get; private set; }

    public void SetTargetTime(float targetTime) {
        this.targetTime = targetTime;
        this.Reset();
    }

    public void Reset() {
        Percentage = 0.0f;
        runningTime = 0.0f;
    }

    public float Step() {
        // Computed before this frame's delta is added, so the first Step after a Reset returns 0.
        Percentage = runningTime/targetTime;
        Update();

        return Percentage;
    }

    private void Update() {
        runningTime += Time.deltaTime;
    }
}
