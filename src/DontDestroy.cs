/*
 * Keeps the first instance alive across scene loads and destroys the object of any later copy.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    static DontDestroy self;

    void Awake()
    {
        if (self == null)
        {
            self = this;
            DontDestroyOnLoad(this);
        }
        else if (self != this)
        {
            Destroy(gameObject);
        }
    }
}
