/*
 * Creates one AudioSource per clip on this object at Start and publishes them in static fields.
 * Any script can then play a sound through the class name without holding a reference. Only the
 * background source plays on awake and loops, at volume 0.8; the rest play once at full volume.
 */
using UnityEngine;

public class SoundManagerScript : MonoBehaviour {
    public AudioClip buttonAudioClip;
    public AudioClip EggInBowlAudioClip;
    public AudioClip EggSpawnAudioClip;
    public AudioClip gameOverAudioClip;
    public AudioClip backgroundAudioClip;
    public AudioClip jumpAudioClip;
    public AudioClip eggFallAudio;
    public static AudioSource buttonAudioSource, EggInBowlAudioSource, EggSpawnAudioSource, gameOverAudioSource, backgroundAudioSource;
    public static AudioSource jumpAudioSource;
    public static AudioSource eggFallAudioSource;

    /// <summary>
    /// Each call adds a fresh component to this GameObject. The caller must keep the returned
    /// source, because GetComponent cannot tell several AudioSources on one object apart.
    /// </summary>
    AudioSource AddAudio(AudioClip clip, bool playOnAwake, bool loop, float volume) {
        AudioSource newAudio = gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.playOnAwake = playOnAwake;
        newAudio.loop = loop;
        newAudio.volume = volume;

        return newAudio;
    }
    // Use this for initialization
    void Start() {
        buttonAudioSource = AddAudio(buttonAudioClip, false, false, 1f);
        EggInBowlAudioSource = AddAudio(EggInBowlAudioClip, false, false, 1f);
        EggSpawnAudioSource = AddAudio(EggSpawnAudioClip, false, false, 1f);
        gameOverAudioSource = AddAudio(gameOverAudioClip, false, false, 1f);
        backgroundAudioSource = AddAudio(backgroundAudioClip, true, true, 0.8f);
        jumpAudioSource = AddAudio(jumpAudioClip, false, false, 1f);
        eggFallAudioSource = AddAudio(eggFallAudio, false, false, 1f);
    }
}
