/*
 * Plays a ruby particle effect each time its object is enabled and deactivates the object once the
 * system stops, so the same pooled copy can be enabled again.
 */
using UnityEngine;

/// <summary>
/// Animate a single ruby particle.
/// </summary>
public class RubyParticle : MonoBehaviour
{
    /// <summary>
    /// The particle system of a ruby.
    /// </summary>
    public ParticleSystem particle;

    /// <summary>
    /// Ruby publish animation is playing or not.
    /// </summary>
    private bool isPlaying;

    /// <summary>
    /// On enable event.
    /// </summary>
    void OnEnable()
    {
        isPlaying = true;

        // Stop and play again to make sure, system is actually Playing.
        particle.Stop();
        particle.Play();
    }

    /// <summary>
    /// Update every frame.
    /// </summary>
    void Update()
    {
        // isPlaying makes the deactivation happen once per play started in OnEnable.
        if (particle.isStopped && isPlaying)
        {
            isPlaying = false;
            this.gameObject.SetActive(false);
        }
    }
}
