using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One music source that remembers where each track stopped, one source for one-shot sounds, and looping
/// sources by id.
/// </summary>
public class AudioManager : MonoBehaviour, IService
{
    /// <summary>
    /// Seconds into each track where it was left, so switching back resumes it there.
    /// </summary>
    public Dictionary<AudioClip, float> _trackPositions = new Dictionary<AudioClip, float>();

    private AudioSource _music;
    private AudioSource _sound;
    private readonly Dictionary<int, AudioSource> _loops = new Dictionary<int, AudioSource>();
    private int _lastLoopId;
    private float _musicVolume = 1f;
    private float _soundVolume = 1f;

    public void Init()
    {
        _music = gameObject.AddComponent<AudioSource>();
        _music.loop = true;
        _sound = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySound(AudioClip clip, float addedPitch)
    {
        _sound.pitch = 1f + addedPitch;
        _sound.PlayOneShot(clip, _soundVolume);
    }

    /// <summary>
    /// The same clip keeps playing. Another clip stores the current one's time and starts from its own.
    /// </summary>
    public void PlayMusic(AudioClip clip)
    {
        if (_music.clip == clip && _music.isPlaying) return;

        if (_music.clip != null && _music.clip != clip)
        {
            _trackPositions[_music.clip] = _music.time;
        }

        _music.clip = clip;
        _music.volume = _musicVolume;
        _music.time = _trackPositions.TryGetValue(clip, out var position) ? position : 0f;
        _music.Play();
    }

    public void RemoveMusic()
    {
        if (_music.clip != null)
        {
            _trackPositions[_music.clip] = _music.time;
        }

        _music.Stop();
        _music.clip = null;
    }

    public int PlayLoop(AudioClip clip, float addedPitch = 0f)
    {
        var source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = true;
        source.pitch = 1f + addedPitch;
        source.volume = _soundVolume;
        source.Play();

        _lastLoopId++;
        _loops[_lastLoopId] = source;
        return _lastLoopId;
    }

    public void RemoveLoop(int id)
    {
        if (!_loops.Remove(id, out var source)) return;

        source.Stop();
        Destroy(source);
    }

    public void SetMusicVolume(float volume)
    {
        _musicVolume = volume;
        _music.volume = volume;
    }

    public void SetSoundVolume(float volume)
    {
        _soundVolume = volume;
        foreach (var loop in _loops.Values)
        {
            loop.volume = volume;
        }
    }
}
