/*
 * Extension methods that hand an AudioClip to G.AudioManager, either as a sound, as a sound with a
 * random pitch offset, or as music.
 */
using System;
using GameAnalyticsSDK;
using UnityEngine;
using Object = UnityEngine.Object;

public static class AudioExtensions
{
    public static void PlayAsSound(this AudioClip clip, float addedPitch = 0.0f)
    {
        G.AudioManager.PlaySound(clip, addedPitch);
    }

    public static void PlayAsMusic(this AudioClip clip, bool isForceStart)
    {
        // A forced start writes zero into the clip's entry in _trackPositions before PlayMusic;
        // otherwise the stored entry is left untouched.
        if (isForceStart)
            G.AudioManager._trackPositions[clip] = 0.0f;

        G.AudioManager.PlayMusic(clip);
    }

    public static void PlayAsSoundRandomPitch(this AudioClip clip, float deltaPitch)
    {
        // The float overload of Random.Range is used here, so a deltaPitch of 0.2 gives an added
        // pitch between -0.2 and 0.2.
        G.AudioManager.PlaySound(clip, UnityEngine.Random.Range(-deltaPitch, deltaPitch));
        
    }
}
