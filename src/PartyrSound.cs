/*
 * Plays clips from the sounds array through the AudioSource on the parent object, which Start must
 * fetch before any other method is called.
 */
using UnityEngine;

public class PartyrSound : MonoBehaviour {
    public AudioClip[] sounds;
    private AudioSource source;
    public float volume = 0.5f;

    // Use this for initialization
    public void Start () {
        source = transform.parent.GetComponent<AudioSource>();
    }
    
    public void playSound (int soundNr) {
        // soundNr indexes the array directly, so an out-of-range value throws.
        AudioClip sound = sounds[soundNr];
        source.audio.PlayOneShot(sound, volume);
    }

    public void changePitch(float newPitch){
        source.audio.pitch = newPitch;
    }
    public void changeVolume(float newVolume){
        source.audio.volume = newVolume;
    }
}
