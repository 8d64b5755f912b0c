/*
 * Plays the egg-hatch effect: it resets the character scroller's rotation, then starts the
 * particle system unless it is already playing.
 */
using UnityEngine;

public class EggAnimation : MonoBehaviour
{
    public ParticleSystem particle;

    public void PlayEggHatchAnim()
    {
        CharacterScroller.Instance.StopRotateAndReset();
        if (!particle.isPlaying)
        {
            particle.Play();
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
