/*
 * Launches child particle systems at random local positions on a repeating timer, reusing
 * whichever are inactive. Systems that have stopped are deactivated so they can be picked again.
 * After Disable is called, no new launches happen, and the whole object deactivates once every
 * child is inactive.
 */
using UnityEngine;

public class CelebrationParticleSystem : MonoBehaviour
{
    public ParticleSystem[] particleSystems;
    public float maxWaitForNextParticle = 1;
    public float minRandomXRange = -1;
    public float maxRandomXRange = 1;
    public float minRandomYRange = 0;
    public float maxRandomYRange = 2;

    float time;
    bool isDisable = false;

    void Update()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            if (particleSystems[i].gameObject.activeSelf)
            {
                if (particleSystems[i].isStopped)
                {
                    particleSystems[i].gameObject.SetActive(false);
                }
            }
        }

        if (time > 1 && !isDisable)
        {
            PlayParticle();
            time = 0;
        }
        else
        {
            // time is normalized, so it passes 1 after about maxWaitForNextParticle seconds: with
            // 0.5 it grows by 2 per second and fires roughly every half second. On the firing
            // frame it is reset and nothing is added.
            time += Time.deltaTime / maxWaitForNextParticle;
        }

        if (isDisable)
        {

            bool isAllChildDisable = true;
            for (int i = 0; i < particleSystems.Length; i++)
            {
                if (particleSystems[i].gameObject.activeSelf)
                {
                    isAllChildDisable = false;
                }
            }

            // Deactivation waits until the running effects finish, so Disable never cuts a burst
            // off.
            if (isAllChildDisable)
            {
                gameObject.SetActive(false);
            }
        }
    }
    void PlayParticle()
    {
        var particle = GetInactiveParticle();

        // When every system is active, this tick is skipped and the timer still resets.
        if (particle != null)
        {
            particle.gameObject.SetActive(true);
            // Random.Range for floats includes both ends. The Vector2 becomes a position with z =
            // 0.
            particle.transform.localPosition = new Vector2(Random.Range(minRandomXRange, maxRandomXRange), Random.Range(minRandomYRange, maxRandomYRange));
            particle.Play();

        }
    }

    ParticleSystem GetInactiveParticle()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            if (!particleSystems[i].gameObject.activeSelf)
            {
                return particleSystems[i];
            }
        }
        return null;
    }

    public void Disable()
    {
        isDisable = true;
    }
}
