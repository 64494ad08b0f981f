using UnityEngine;

public class SimpleRotation : MonoBehaviour {
	public float rotationSpeed = 20f;
	
	// Update is called once per frame
	void Update () {
		gameObject.transform.Rotate (Vector3.up * rotationSpeed * Time.deltaTime);
	}
}
