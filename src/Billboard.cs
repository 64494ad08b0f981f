/*
 * Turns the object's forward axis toward the main camera every frame, with world down used as the
 * up hint.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    void Update()
    {
        transform.LookAt(Camera.main.transform.position, -Vector3.up);        
    }
}
