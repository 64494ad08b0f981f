/*
 * A boost cell lying on a platform. When the player is over it, Player calls Boost and hops
 * totalPlatformToJump rows at once onto nextPlatform; the rows between lie under the hop.
 */
using UnityEngine;

public class BoostPlayer : MonoBehaviour {

	public int totalPlatformToJump = 3;

	[HideInInspector]
	public bool isBoosting;

	/// <summary>
	/// The platform totalPlatformToJump rows ahead, set by PlatformManager.
	/// </summary>
	[HideInInspector]
	public Transform nextPlatform;

	/// <summary>
	/// The side the player slides to after landing on nextPlatform.
	/// </summary>
	[HideInInspector]
	public int moveSide = 1;

	void OnEnable() {
		isBoosting = false;
	}

	/// <summary>
	/// Fires once.
	/// </summary>
	public void Boost() {
		isBoosting = true;
	}
}
