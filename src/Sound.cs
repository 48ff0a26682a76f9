/*
 * Inspector-editable audio entry; Source is an auto-property, which Unity does not serialize.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public AudioClip clip;
    public AudioManager.SoundType type;

    [Range(0f, 1f)]
    public float volume;
    [Range(.1f, 3f)]
    public float pitch;

    public bool loop;

    public AudioSource Source { get; set; }
}
