/*
 * Spins its object about local Z at 100 degrees per second, independent of frame rate.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

//unity functions
// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
	void Update()
	{
		transform.Rotate(Vector3.forward * 100 * Time.deltaTime, Space.Self);
	}
}
