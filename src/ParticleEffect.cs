/*
 * Deactivates its own object once its ParticleSystem has stopped, so pools that look for inactive
 * objects can reuse it.
 */
using UnityEngine;

public class ParticleEffect : MonoBehaviour
{
    
    private ParticleSystem ps;
    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        // A system that is not playing also counts as stopped, so without Play on Awake the object
        // deactivates on its first frame.
        if (ps.isStopped)
        {
            gameObject.SetActive(false);
        }
    }
}
