/*
 * Plays sound effects by SoundType through one shared instance. Awake keeps the first AudioManager
 * as the static instance, destroys later copies, and gives each configured Sound its own
 * AudioSource with its clip, volume, pitch and loop. Play first asks CanPlaySound, which throttles
 * PlayerMove and TimeLow and stops the main theme for PlayerDead. It then starts the source of the
 * first Sound whose type matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour {

    [Serializable]
    public enum SoundType {
        Click,
        PlayerAttack1,
        PlayerAttack2,
        Gold,
        EnemyHit,
        PlayerHit,
        EnemyDie,
        PlayerDead,
        PlayerMove,
        TimeLow,
        WaveStart,
        WaveEnd
    }
    public Sound[] sounds;
    public static AudioManager instance;
    public AudioSource mainTheme;

    void Awake() {
        if (instance == null) {
            instance = this;
        }
        else {
            Destroy(gameObject);
            return;
        }

        // Only types given a timer here are throttled. The timers start at 0, so the first request
        // plays only once Time.time passes the offset.
        soundTimerDictionary = new Dictionary<AudioManager.SoundType, float>();
        soundTimerDictionary[AudioManager.SoundType.PlayerMove] = 0f;
        soundTimerDictionary[AudioManager.SoundType.TimeLow] = 0f;
        foreach (Sound s in sounds) {
            s.Source = gameObject.AddComponent<AudioSource>();
            s.Source.clip = s.clip;
            s.Source.volume = s.volume;
            s.Source.pitch = s.pitch;
            s.Source.loop = s.loop;
        }
    }

    /// <summary>
    /// Returns true and stamps the current time when more than playTimeOffset seconds have passed
    /// since the last stamp. Example: last stamp 2.0 and offset 0.3. A call at 2.2 is refused, and
    /// one at 2.31 plays and moves the stamp to 2.31. Types without a timer always pass.
    /// </summary>
    private bool CanPlaySpecialSound(SoundType soundType, float playTimeOffset) {
        if (soundTimerDictionary.ContainsKey(soundType)) {
            if (soundTimerDictionary[soundType] + playTimeOffset < Time.time) {
                soundTimerDictionary[soundType] = Time.time;
                return true;
            }
            return false;
        }
        return true;
    }
    private bool CanPlaySound(SoundType soundType) {
        switch(soundType){
            case SoundType.PlayerMove:
                return CanPlaySpecialSound(soundType, 0.3f);
            case SoundType.TimeLow:
                return CanPlaySpecialSound(soundType, 1f);
            // Stops the theme, then falls through to return true so the death sound itself still
            // plays.
            case SoundType.PlayerDead:
                mainTheme.Stop();
                break;
        }
        return true;
    }
    public void Stop(SoundType type){
        Sound s = Array.Find(sounds, sound => sound.type == type);
        s.Source.Stop();
    }
    public void Play(SoundType type) {
        if (CanPlaySound(type)){
            Sound s = Array.Find(sounds, sound => sound.type == type);
            if (s == null) {
                Debug.LogWarning("Sound " + type + " not found!");
                return;
            }
            s.Source.Play();
        }
    }

    private Dictionary<SoundType, float> soundTimerDictionary;
}
