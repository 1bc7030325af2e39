/*
 * Counts Unity frame time toward a duration: the caller runs UpdateTimer each frame, checks
 * IsFinished, and calls Restart to zero it.
 */
using UnityEngine;

public class Timer {
    public float Duration { get; private set; }
    public float Elapsed { get; private set; }
    public bool IsFinished => Elapsed >= Duration;
    
    public Timer(float duration) {
        Duration = duration;
    }
    
    public void UpdateTimer() {
        if (IsFinished) return;
        
        // Elapsed can overshoot Duration by up to one frame's deltaTime.
        Elapsed += Time.deltaTime;
    }

    public void Restart(float? duration = null) {
        if (duration.HasValue) {
            Duration = duration.Value;
        }
        
        Elapsed = 0f;
    }
}
