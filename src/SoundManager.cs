/*
 * Awake publishes the instance; PlayMeetButton plays meetClip once on audioSource without stopping
 * other sounds.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioSource audioSource;
    public AudioClip meetClip;

    void Awake()
    {
        Instance = this;
    }

    public void PlayMeetButton()
    {
        audioSource.PlayOneShot(meetClip);
    }
}
