/*
 * Keeps pooled copies of a ruby effect prefab parented to this object and shows one at a world
 * position on request. ObjectPool creates two copies at Start and draws later copies through the
 * same particleList.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animate ruby as per ruby earned.
/// </summary>
public class RubyParticleManager : MonoBehaviour
{
    /// <summary>
    /// The ruby particle manager instance.
    /// </summary>
    public static RubyParticleManager Instance;
    /// <summary>
    /// The prefab of the ruby.
    /// </summary>
    public GameObject prefab;

    /// <summary>
    /// List of all ruby objects.
    /// </summary>
    private List<GameObject> particleList = new List<GameObject>();

    /// <summary>
    /// Initialize.
    /// </summary>
    void Awake()
    {
        // The first instance wins; later ones stay alive but are not reachable through Instance.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Start event.
    /// </summary>
    void Start()
    {
        ObjectPool.PreloadObjects(2, prefab, transform, particleList);
    }

    /// <summary>
    /// Animate particles at a world position.
    /// </summary>
    public void ShowParticle(Vector3 position)
    {
        GameObject go = ObjectPool.Get.Object(prefab, transform, particleList);
        // Position is set before activation, so RubyParticle's OnEnable restarts the effect at the
        // new spot.
        go.transform.position = position;
        go.SetActive(true);
    }
}
