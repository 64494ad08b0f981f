/*
 * Drops an obstacle into place once firstPlatform is stepped on and spawnedPlatform is shown, then
 * tumbles it in hops along negative z. Each enable resets it to height 25 above its initial x and
 * z. SetObstacle then moves it to initialPosition and sets up the first hop, after which Update
 * calls Jump every frame. Once the player is more than 1 unit ahead in z and 3 units above, it
 * stops hopping and sinks.
 */
using UnityEngine;
using System.Collections;

public class FallingObstacle : MonoBehaviour {
  public Platform firstPlatform;
  public Platform spawnedPlatform;
  public Rigidbody rb;
  public GameObject mesh;
  public float jumpDuration = 1.0f;
  public float jumpHeight = 1.0f;

  private float jumpTime = 0;
  private bool isJumped = false;
  private bool isFallen = false;
  private bool isToSet = false;
  public Vector3 initialPosition = Vector3.zero;
  private Vector3 startPosition;
  private Vector3 targetPosition;
  private Quaternion targetRotation;

  void Start () {
  }

  void OnEnable () {
    Init();
  }

	void Init () {
    Vector3 newPosition = new Vector3(initialPosition.x, initialPosition.y, initialPosition.z);
    // Only the height is replaced, so the later move to initialPosition is a straight drop.
    newPosition.y = 25f;
    this.gameObject.transform.localPosition = newPosition;
    mesh.transform.localRotation = Quaternion.Euler (PV.V_0_0_0);
    isToSet = false;
    isFallen = false;
  }

  void Update () {
    // isToSet makes SetObstacle start only once per enable; Init clears it again.
    if (firstPlatform.isStep && spawnedPlatform.isShown && !isToSet) {
      isToSet = true;
      StartCoroutine (SetObstacle());
    }
    if (isJumped) {
      Jump();
    }
    if (Player.Instance.gameObject.transform.position.z - 1.0f> this.transform.position.z) {
      if (Player.Instance.gameObject.transform.position.y - 3.0f > this.transform.position.y) {
        firstPlatform.isStep = false;
        isJumped = false;
        this.transform.Translate (Vector3.down * 15 * Time.deltaTime, Space.World);
      }
    }
  }

  IEnumerator SetObstacle () {
    yield return StartCoroutine (Actions.MoveTo (this.gameObject, initialPosition, 0.5f));
    targetRotation = mesh.transform.rotation;
    startPosition = transform.position;
    targetPosition = transform.position;
    targetPosition.x = transform.position.x;
    targetPosition.y -= 1.5f;
    targetPosition.z -= 1.5f;
    targetRotation = Quaternion.AngleAxis(90, Vector3.right) * targetRotation;
    isJumped = true;
  }

  public void Jump () {
    if (jumpTime < 1) {
      jumpTime += Time.deltaTime / jumpDuration;
      // The sine of PI times jumpTime rises from 0 to 1 and back to 0 over a hop. At jumpTime 0.5
      // the obstacle sits jumpHeight above the straight-line point.
      Vector3 up = Vector3.up * Mathf.Sin(Mathf.PI * jumpTime);
      up.y = up.y < 0 ? 0 : up.y;
      transform.position = Vector3.Lerp(this.startPosition, this.targetPosition, jumpTime) + (up * jumpHeight);
      mesh.transform.rotation = Quaternion.Slerp(mesh.transform.rotation, targetRotation, jumpTime);
    } else {
      // At the end of a hop the next one is prepared: the timer resets, the rotation target turns
      // 90 degrees the opposite way, and the target moves another 1.5 down and 1.5 back.
      isJumped = true;
      jumpTime = 0;
      targetRotation = Quaternion.AngleAxis(90, -Vector3.right) * targetRotation;
      startPosition = transform.position;
      targetPosition.x = transform.position.x;
      targetPosition.y -= 1.5f;
      targetPosition.z -= 1.5f;
    }
  }
}
