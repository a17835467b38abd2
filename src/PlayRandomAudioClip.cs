/*
 * Plays one clip chosen at random from audioClips through audioSource, with the option of playing
 * on Awake.
 */
using UnityEngine;

public class PlayRandomAudioClip : MonoBehaviour {

    public AudioSource audioSource;
    public AudioClip[] audioClips;

    public bool playOnAwake = false;
    public bool playIfAlreadyPlaying = false;

    void Awake()
    {
        if (playOnAwake)
        {
            playRandomClip();
        }
    }

    public void playRandomClip()
    {
        if (audioClips.Length > 0)
        {
            // Unless playIfAlreadyPlaying is set, a call while the source is busy does nothing.
            if (playIfAlreadyPlaying || !audioSource.isPlaying)
            {
                audioSource.PlayOneShot(audioClips[Random.Range(0, audioClips.Length)]);
            }
        }
    }
}
