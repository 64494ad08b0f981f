/*
 * Drives the character: it slides sideways every frame, hops one step up and forward on tap, and
 * ends the run on a fall or hazard. Update casts a ray down every frame. A new platform under the
 * character scores and retargets the camera. An empty-layer hit, or leaving the x range of ±5.8,
 * sets isFallen and schedules game over. The first tap only enables movement, and later taps start
 * JumpTo, which flips moveSide on landing. SetPlayer must run first: through StartMoving it seeds
 * targetPosition and the jump values, then sets isPlayerSet so taps are accepted.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {

	[HideInInspector]
	public static Player Instance;

	/// <summary>
	/// Overwritten by SetMoveSpeedDifficulty on every scoring landing.
	/// </summary>
	public float moveSpeed = 10f;

	public float jumpDuration = 1f;
	
	public float boostJumpDuration = 0.4f;

	public float jumpHeight = 1f;
	
	public float boostJumpHeight = 2f;

	public float fallSpeed = 2f;

	public GameObject playerMeshParent;
	
	public GameObject playerMeshObject;

	public ParticleSystem destroyEffect;

	public Rigidbody rb;
	
	public LayerMask platformCollisionLayerMask;

	public LayerMask emptyLayerMask;
	
	float jumpTime = 1f;

	float currentJumpHeight;
	
	float currentJumpDuration;
	
	/// <summary>
	/// Either 1 or -1, multiplying the sideways translation; Awake picks it at random.
	/// </summary>
	int moveSide = 1;

	[HideInInspector]
	public bool isFallen;

	[HideInInspector]
	public bool isToMove;

	[HideInInspector]
	public bool isCharacter;

	[HideInInspector]
	public bool isPlayerSet;

	bool isFallenSoundPlayed;

	bool isLearned;

	/// <summary>
	/// Accumulates: each tap adds 1.5 to y and z, and a boost adds 1.5 per platform skipped, so
	/// jumps stay on the step grid wherever the last one ended.
	/// </summary>
	Vector3 targetPosition;

	Quaternion targetRotation;

	/// <summary>
	/// A change of this object is what counts as a landing.
	/// </summary>
	GameObject lastPlatform;

	Platform lastPlatformInstance;

	void Awake() {
		// Only the first instance becomes Instance; later ones never replace it.
		if(Instance == null) {
			Instance = this;
		}
		moveSide = Random.Range(0, 2) == 0 ? 1 : -1;
	}
	
	void Update() {
		if(!GlobalData.isInGameOver && !GlobalData.isInPause) {
			CheckCollision();
			if((lastPlatform != null) && GlobalData.isInGamePlay) {
				CheckGround();
			}
			if(Input.GetMouseButtonDown(0) && isPlayerSet && !isFallen) {
				// The first accepted tap only enables movement and returns, so it never jumps.
				if(!GlobalData.isToMove) {
					GlobalData.isToMove = true;
					return;
				}
				else {
					isLearned = true;
					ContextMenu.Instance.tutorialParent.SetActive(false);
					// Sliding stops during the jump; JumpTo turns it back on after landing.
					isToMove = false;
					currentJumpHeight = jumpHeight;
					currentJumpDuration = jumpDuration;
					targetPosition.x = transform.position.x;
					targetPosition.y += 1.5f;
					targetPosition.z += 1.5f;
					// Cancels an unfinished jump so the new one starts from the current position.
					StopAllCoroutines();
					StartCoroutine(JumpTo(targetPosition));
				}
			}
			if(isToMove && GlobalData.isToMove && isLearned) {
				Move();
			}
		}
		// Checked outside the game-over guard, so the fall keeps animating after FallPlayer sets
		// isInGameOver.
		if(isFallen) {
			FallPlayer();
		}
	}

	public IEnumerator SetPlayer() {
		PurchaseManager.Instance.selectedPlayerMeshObject.transform.parent = playerMeshParent.transform;
		PurchaseManager.Instance.selectedPlayerMeshObject.transform.localRotation = Quaternion.Euler (PV.V_0_0_0);
		playerMeshObject = PurchaseManager.Instance.selectedPlayerMeshObject;
		yield return StartCoroutine(Actions.MoveTo(playerMeshObject, Vector3.zero, 0.2f));
		Vector3 size = new Vector3(111.1478f, 111.1478f, 111.1478f);
		Actions.ZoomTo(this, playerMeshObject, size, 0.2f);
		// The base rotation; each jump turns it a further 90° about x.
		targetRotation = playerMeshParent.transform.rotation;
		StartCoroutine(StartMoving());
		ContextMenu.Instance.tutorialText.text = Localize.Instance.GetTextValue("tap_to_jump");
	}

	public IEnumerator StartMoving() {
		yield return PV.P2;
		isPlayerSet = true;
		isToMove = true;
		currentJumpHeight = jumpHeight;
		currentJumpDuration = jumpDuration;
		// Seeds y and z from the start position, so the first jump lands 1.5 higher and 1.5
		// further forward.
		targetPosition.y = transform.position.y;
		targetPosition.z = transform.position.z;
		playerMeshObject.GetComponent<TrailRenderer> ().enabled = true;
	}
	
	void Move() {
		transform.Translate(moveSide * Vector3.right * moveSpeed * Time.deltaTime, Space.Self);
	}
	
	/// <summary>
	/// t runs from 0 to 1 over currentJumpDuration seconds, moving in a straight lerp plus a
	/// sin(πt) lift. With a duration of 1 and a height of 1, the character is lifted a full unit at
	/// t=0.5 and lands on target at t=1.
	/// </summary>
	IEnumerator JumpTo(Vector3 targetPosition) {
		float t = 0f;
		Vector3 currentPosition = transform.position;
		
		targetRotation = Quaternion.AngleAxis(90, Vector3.right) * targetRotation;
		
		while (t < 1f) {
			t += Time.deltaTime / currentJumpDuration;

			Vector3 height = PV.V_0_1_0 * Mathf.Sin(Mathf.PI * t);
			// On the last frame t can pass 1 and the sine turns negative; clamping keeps the
			// landing from dipping below the target.
			height.y = height.y < 0f ? 0f : height.y;
			

			transform.position = Vector3.Lerp(currentPosition, targetPosition, t) + height * currentJumpHeight;
			
			if(!isCharacter) {
				playerMeshParent.transform.rotation = Quaternion.Slerp(playerMeshParent.transform.rotation, targetRotation, t);
			}
			
			yield return null;
		}
		isToMove = true;
		ToggleSide();
	}
	
	void CheckCollision() {
		RaycastHit hit;
		Vector3 start = transform.position;
		Vector3 direction = -PV.V_0_1_0;
		float length = 10f;
		// Only when the platform ray misses is the empty layer tried, and then the x bounds.
		if(Physics.Raycast(start, direction, out hit,  length, platformCollisionLayerMask.value)) {
				if(hit.collider != null) {
					GameObject platformGameObject = hit.collider.gameObject;
				if(lastPlatform != platformGameObject) {
				lastPlatform = platformGameObject;
				if(lastPlatform != null) {
				// Landing on the initial platform gives no score.
				if(lastPlatform != PlatformManager.Instance.initialPlatform) {
					SoundManager.Instance.PlaySound(SoundManager.Instance.score);
					ScoreManager.Instance.IncreaseScore();
					SetMoveSpeedDifficulty();
				}
			CameraService.Instance.target = lastPlatform.transform;
				return;
						}
					}
				}
			}
		else if(Physics.Raycast(start, direction, out hit,  length, emptyLayerMask.value)) {
				if(hit.collider != null && !isFallen) {
				StopAllCoroutines();
				isFallen = true;
				StartCoroutine(GoToGameOver());
				}
			}
		else if(Instance.gameObject.transform.position.x > 5.8f || Instance.gameObject.transform.position.x < -5.8f) {
			if(!isFallen) {
				isFallen = true;
				StopAllCoroutines();
				StartCoroutine(GoToGameOver());
			}
		} 
	}

	/// <summary>
	/// The one-second delay lets the fall play out first.
	/// </summary>
	IEnumerator GoToGameOver() {
		yield return new WaitForSeconds(1f);
		GameManager.Instance.DoGameOver();
	}
	
	/// <summary>
	/// Runs every frame while a platform is underfoot. It boosts only when CheckPlayerDrop returns
	/// a cell that is not already boosting.
	/// </summary>
	void CheckGround() {
		Platform platform = lastPlatform.GetComponent<Platform>();
		BoostPlayer boostCell = platform.CheckPlayerDrop();
		platform.isStep = true;
		if(boostCell != null && !boostCell.isBoosting) {		
			boostCell.Boost();
			SoundManager.Instance.PlaySound(SoundManager.Instance.jump);
			currentJumpHeight = boostJumpHeight;
			currentJumpDuration = boostJumpDuration;		
			targetPosition.x = boostCell.nextPlatform.position.x;
			// For example, with totalPlatformToJump 3, y and z each gain 4.5, landing three steps
			// ahead.
			targetPosition.y += 1.5f * boostCell.totalPlatformToJump;
			targetPosition.z += 1.5f * boostCell.totalPlatformToJump;
			StopAllCoroutines();
			StartCoroutine(JumpTo(targetPosition));
		}
	}
	
	void ToggleSide(BoostPlayer boostCell=null) {
		// With no cell given, it alternates between 1 and -1.
		moveSide = (boostCell != null) ? boostCell.moveSide: (moveSide == 1) ? -1 : 1;
	}

	void FallPlayer() {
		if(!isFallenSoundPlayed) {
			isFallenSoundPlayed = true;
			SoundManager.Instance.PlaySound(SoundManager.Instance.gameOver);
		}
		GlobalData.isInGameOver = true;
		transform.Translate(Vector3.down * fallSpeed * Time.deltaTime, Space.Self);
	}
	
	void OnTriggerEnter(Collider info) {
		// Hiding the object stops it being collected twice.
		if(info.gameObject.layer == 11) {
			info.gameObject.SetActive(false);
			SoundManager.Instance.PlaySound(SoundManager.Instance.ruby);
			IStore.Give("vc", 1);
			RubyParticleManager.Instance.ShowParticle(info.gameObject.transform.position);
		}
		// The game-over check limits this to the first hazard hit.
		if(info.gameObject.layer == 12 && !GlobalData.isInGameOver) {
			StartCoroutine(DestroyPlayer());
		}
	}

	IEnumerator DestroyPlayer() {
		SoundManager.Instance.PlaySound(SoundManager.Instance.destroy);
		playerMeshObject.SetActive(false);
		GlobalData.isInGameOver = true;
		// Stopping first makes the effect restart from the beginning.
		destroyEffect.Stop();
		destroyEffect.Play();
		CameraService.Instance.DoShake();
		yield return PV.S1;
		GameManager.Instance.DoGameOver();
	}

	void SetMoveSpeedDifficulty() {
		// Up to 10 points the speed is a fixed 7. From 11 to 25 it is a random integer from 6 to 9
		// (the integer Range excludes its maximum), and above 25 it is from 7 to 10.
		if(ScoreManager.score <= 10) {
			moveSpeed = 7f;
		}
		else if(ScoreManager.score <= 25) {
			moveSpeed = UnityEngine.Random.Range(6, 10);
		}
		else {
			moveSpeed = UnityEngine.Random.Range(7, 11);
		}
	}
}
