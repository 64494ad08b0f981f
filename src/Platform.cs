/*
 * One step of the staircase, on the platform layer. Player sets isStep while standing on it; the
 * first time, it takes PlatformManager.touchedMaterial. isShown is set once its row stands in place.
 * Enabling it again from the pool clears all of that.
 */
using UnityEngine;

public class Platform : MonoBehaviour {

	[HideInInspector]
	public bool isStep;

	[HideInInspector]
	public bool isShown;

	/// <summary>
	/// The boost cell lying on this platform, set by PlatformManager.
	/// </summary>
	[HideInInspector]
	public BoostPlayer boostCell;

	Renderer platformRenderer;

	Material normalMaterial;

	bool isTouched;

	void Awake() {
		platformRenderer = GetComponent<Renderer>();
		normalMaterial = platformRenderer.sharedMaterial;
	}

	void OnEnable() {
		isStep = false;
		isShown = false;
		isTouched = false;
		boostCell = null;
		platformRenderer.sharedMaterial = normalMaterial;
	}

	void Update() {
		if(isStep && !isTouched) {
			isTouched = true;
			if(PlatformManager.Instance.touchedMaterial != null) {
				platformRenderer.material = PlatformManager.Instance.touchedMaterial;
			}
		}
	}

	/// <summary>
	/// The boost cell under the player's x, or null.
	/// </summary>
	public BoostPlayer CheckPlayerDrop() {
		if(boostCell == null) {
			return null;
		}
		float x = Player.Instance.transform.position.x;
		Transform cell = boostCell.transform;
		return Mathf.Abs(x - cell.position.x) <= cell.localScale.x / 2f ? boostCell : null;
	}
}
